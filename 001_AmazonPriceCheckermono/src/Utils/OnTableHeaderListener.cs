using Android.App;
using Android.Content;
using Android.Views;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// A tap on a price-table column header opens the column order and colour settings.
    /// </summary>
    public class OnTableHeaderListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly Activity act;

        public OnTableHeaderListener(Activity act)
        {
            this.act = act;
        }

        public void OnClick(View v)
        {
            act.StartActivity(new Intent(act, typeof(Activities.PricingColumnOrder)));
        }
    }
}
