/*
 * Extension helpers that choose between older and newer Android APIs by the running SDK level.
 * Setting a background from a resource ID first resolves the drawable through the view's context,
 * then applies it with whichever setter that level supports.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace AmazonPriceChecker_mono
{
    public static class BackgroundHelper
    {
        public static void SetBackground(this View widget, int resID)
        {
            Drawable d = GetDrawable(widget, resID);
            SetBackground(widget, d);
        }

        public static void SetBackground(this View widget, Drawable drawable)
        {
            int sdk_version = (int)Build.VERSION.SdkInt;
            // Below API 16 only the older SetBackgroundDrawable call is used; from 16 up the
            // Background property is assigned instead.
            if (sdk_version < 16)
            {
	            widget.SetBackgroundDrawable(drawable);
            }
            else
            {
                widget.Background = drawable;
            }

        }

        public static Drawable GetDrawable(this View view, int resID)
        {
            return GetDrawable(view.Context, resID);
        }

        public static Drawable GetDrawable(Context context, int resID)
        {
            Drawable drawable = null;

            // Using ContextCompat.GetDrawable in >API 21 gives Depricated message
            int sdk_version = (int)Build.VERSION.SdkInt;
            // From API 21 the drawable is resolved with the context's theme, so themed attributes
            // apply; earlier levels use the overload without a theme.
            if (sdk_version >= 21)
            {
                drawable = context.Resources.GetDrawable(resID, context.Theme);
            }
            else
            {
                drawable = context.Resources.GetDrawable(resID);
            }

            return drawable;
        }
    }
}
