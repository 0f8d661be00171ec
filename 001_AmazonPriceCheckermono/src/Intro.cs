using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The first page of the tutorial that IntroManager walks through.
    /// </summary>
    [Activity(Label = "Intro", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Intro : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_intro);
            var next = FindViewById<Button>(Resource.Id.btnIntroNext);
            if (!IntroManager.HasNext())
                next.Visibility = ViewStates.Gone;
            next.Click += (s, e) => IntroManager.ShowNext(this);
            FindViewById<Button>(Resource.Id.btnIntroClose).Click += (s, e) => Finish();
        }
    }
}
