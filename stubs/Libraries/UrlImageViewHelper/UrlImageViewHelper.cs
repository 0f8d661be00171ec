// Stands in for UrlImageViewHelper: sets an image view's picture from a URL (the drawable names the URL).
using Android.Widget;

namespace UrlImageViewHelper
{
    public static class UrlImageViewHelper
    {
        public static void SetUrlDrawable(this ImageView imageView, string url) =>
            imageView.SetImageDrawable(new Android.Graphics.Drawables.Drawable { ResourceName = url });

        public static void SetUrlDrawable(this ImageView imageView, string url, int defaultResource)
        {
            if (string.IsNullOrEmpty(url))
                imageView.SetImageResource(defaultResource);
            else
                SetUrlDrawable(imageView, url);
        }
    }
}
