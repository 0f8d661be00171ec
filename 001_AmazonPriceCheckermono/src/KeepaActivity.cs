using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Interface;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Shows the Keepa price history page of the ASIN passed in the "data" extra, for the
    /// current marketplace.
    /// </summary>
    [Activity(Label = "Keepa", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class KeepaActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_keepa);
            var asin = Intent.GetStringExtra("data");
            FindViewById<TextView>(Resource.Id.tvKeepaTitle).Text = "Keepa " + asin;
            var webView = FindViewById<WebView>(Resource.Id.keepaWebView);
            webView.Settings.JavaScriptEnabled = true;
            webView.SetWebViewClient(new WebViewClient());
            if (!string.IsNullOrEmpty(asin))
                webView.LoadUrl(PreferenceClass.WithServerUrl(StaticHolder.Keepa[(int)PreferenceClass.CurrentCountry] + asin));
        }
    }
}
