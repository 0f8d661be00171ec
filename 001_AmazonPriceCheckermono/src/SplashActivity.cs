using Android.App;
using Android.Content;
using Android.OS;
using Interface;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The app's start: a signed-in user gets the Dashboard, or the main screen when the Dashboard's
    /// "Do not show again" is ticked, either told it comes from here (fromSplashScreen); anyone else
    /// signs in first.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            PreferenceClass.ApplicationContext = ApplicationContext;

            var intent = PreferenceClass.IsLogIn
                ? new Intent(this, PreferenceClass.HideDashboardNextTime ? typeof(MainActivity) : typeof(DashboardActivity))
                    .PutExtra(BaseActivity.FromSplashScreenKey, true)
                : new Intent(this, typeof(LoginActivity));
            StartActivity(intent);
            Finish();
        }
    }
}
