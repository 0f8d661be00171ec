/*
 * Clears the clicked view's text. A view that is not an EditText makes the cast null, so the
 * assignment throws.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono
{   
    public class ClickListener : Java.Lang.Object, View.IOnClickListener
    {
        public void OnClick(View v)
        {
            var editText = v as EditText;
            editText.Text = string.Empty;
        }
    }
}
