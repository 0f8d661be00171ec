/*
 * An EditText that, when built from XML, sets its raw input type to plain filter text with
 * keyboard suggestions turned off.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Text.Method;
using Android.Text;

namespace AmazonPriceChecker_mono.Utils
{
    public class CustomEditText :EditText
    {
        public CustomEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.SetRawInputType(InputTypes.ClassText | InputTypes.TextVariationFilter | InputTypes.TextFlagNoSuggestions);
        }

    }

}
