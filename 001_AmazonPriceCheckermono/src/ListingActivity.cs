/*
 * Screen that runs the base activity's setup and then shows only the upcoming layout.
 */
using Android.App;
using Android.OS;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "Listing")]
    public class ListingActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_upcoming);
        }
    }
}
