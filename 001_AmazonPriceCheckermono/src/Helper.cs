using Android.Widget;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Screen helpers called in the static form.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Sets a font from the app's assets on the view; see Extensions.SetCustomFont.
        /// </summary>
        public static void SetCustomFont(TextView textView, string fontPath, bool keepStyle = true)
        {
            textView.SetCustomFont(fontPath, keepStyle);
        }
    }
}
