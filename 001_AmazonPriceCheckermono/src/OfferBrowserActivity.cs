/*
 * Shows a web page in a full-screen WebView with a title, taking the title, an ASIN and a URL from
 * the launching intent's extras. Only http or https URLs are loaded, after passing through
 * PreferenceClass.WithServerUrl. The close button finishes the activity.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using Android.Webkit;
using Java.Interop;
using System;
using System.Runtime;
using System.Text;
using AndroidX.ViewPager.Widget;
using Android.Graphics;
using static Interface.PreferenceClass;
using Interface;
using Android.Content;
using FFImageLoading;
using FFImageLoading.Work;
using Android.Views;
using Application = Android.App.Application;

namespace AmazonPriceChecker_mono
{
    [Activity(Exported = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class OfferBrowserActivity : BaseActivity
    {
        WebView _webView;
        WebView webView2;
        public string ASIN { get; private set; }
        ProgressDialog progressDialog;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.offer_browser);

            var titleTextView = FindViewById<TextView>(Resource.Id.titleTxt);
            _webView = (WebView)FindViewById(Resource.Id.webView);
            InitWebview(_webView);
            // With a WebViewClient set, links that are followed open inside this WebView instead
            // of an external browser.
            _webView.SetWebViewClient(new WebViewClient());

            if (Intent.HasExtra("title"))
            {
                titleTextView.Text = Intent.Extras.GetString("title");
            }
            if (Intent.HasExtra("asin"))
            {
                ASIN = Intent.Extras.GetString("asin");
            }
            // A missing or non-web URL leaves the WebView blank; no error is shown.
            if (Intent.HasExtra("url"))
            {
                string url = Intent.Extras.GetString("url");
                if (IsWebUrl(url))
                {
                    _webView.LoadUrl(PreferenceClass.WithServerUrl(url));
                }
            }

            var close = FindViewById<Button>(Resource.Id.btnClose);
            close.Click += (s, e) => {
                Finish();
            };
        }


        /// <summary>
        /// Case-insensitive scheme test: "HTTPS" passes, while null, empty or a file scheme returns
        /// false.
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            string scheme = Android.Net.Uri.Parse(url)?.Scheme;
            return string.Equals(scheme, "http", StringComparison.OrdinalIgnoreCase)
                || string.Equals(scheme, "https", StringComparison.OrdinalIgnoreCase);
        }

        void WebClient_PageLoaded(object sender, EventArgs e) {
            _webView.SetWebViewClient(null);
        }

        /// <summary>
        /// Enables JavaScript, DOM storage, pinch zoom and wide-viewport fitting. It also renders
        /// the view in a software layer.
        /// </summary>
        void InitWebview(WebView webView)
        {
            webView.Settings.LoadWithOverviewMode = true;
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.SetSupportZoom(true);
            webView.Settings.UseWideViewPort = true;
            webView.Settings.SetPluginState(WebSettings.PluginState.On);
            webView.SetLayerType(Android.Views.LayerType.Software, null);
        }

    }
}
