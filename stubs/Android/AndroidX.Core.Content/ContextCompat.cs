// Stands in for AndroidX.Core.Content's ContextCompat and FileProvider: the context's own calls, and a
// content URI for a file.
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);

        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);

        public static Color GetColor(Context context, int id) => context.GetColor(id);

        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id);
    }

    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            Android.Net.Uri.Parse("content://" + authority + "/" + System.Uri.EscapeUriString(file.AbsolutePath.TrimStart('/')));
    }
}
