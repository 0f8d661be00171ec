/*
 * Shows a web page inside this screen, chosen by intent extras: raw HTML (with an optional base
 * URL), or an `id` appended to a per-country site prefix, or a `url`. Both address cases go
 * through `WithServerUrl` before loading. `CustomWebViewClient` keeps followed links and redirects
 * inside the same view. The back button closes the screen with an OK result. `UrlForCamelWebPage`
 * builds the same id-based address without loading it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace AmazonPriceChecker_mono
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Exported = false)]
    public class CamelWebViewActivity : BaseActivity
    {
        /// <summary>
        /// Created in `OnCreate` and used only there; the layout must contain `webViewCamel`.
        /// </summary>
        private WebView _webView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CamelWebViewLayout);

            var txtTitle = FindViewById<Android.Widget.TextView>(Resource.Id.txtTitle);

            _webView = (WebView)FindViewById(Resource.Id.webViewCamel);

            //let user zoom in on the web page
            _webView.Settings.LoadWithOverviewMode = true;
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.DomStorageEnabled = true;
            _webView.Settings.BuiltInZoomControls = true;
            _webView.Settings.SetSupportZoom(true);
            _webView.Settings.UseWideViewPort = true;
            _webView.Settings.SetPluginState(WebSettings.PluginState.On);
            // Draws the view with software rendering instead of a hardware layer.
            _webView.SetLayerType(LayerType.Software, null);

            _webView.SetWebViewClient(new CustomWebViewClient()); //allows us to load another URL if the site has a redirect

            // Without a `title` extra the text from the layout stays.
            if (Intent.HasExtra("title"))
            {
                txtTitle.Text = Intent.Extras.GetString("title");
            }

            // HTML content takes priority; when it is present, the `id` and `url` extras are not
            // read at all.
            if (Intent.HasExtra("html"))
            {
                string htmlContent = Intent.GetStringExtra("html");

                string cleanDataString = htmlContent.Replace("\n", string.Empty);

                //use base url if it is provided; this should allow images to load properly 
                if (Intent.HasExtra("baseUrl"))
                {
                    // The base URL resolves relative links and images in the HTML; the history URL
                    // is left null.
                    _webView.LoadDataWithBaseURL(Intent.GetStringExtra("baseUrl"), htmlContent, "text/html", "UTF-8", null);
                }
                else
                {
                    _webView.LoadData(htmlContent, "text/html", "UTF-8");
                }
            }
            else
            {
                if (Intent.HasExtra("id"))
                {
                    string asin = Intent.Extras.GetString("id");
                    if (!string.IsNullOrEmpty(asin))
                    {
                        // The id is appended with no separator, so for prefix P and id X the
                        // address is exactly PX.
                        string camelWebPage = Interface.StaticHolder.CamelSite((int)Interface.PreferenceClass.CurrentCountry) + asin;
                        _webView.LoadUrl(Interface.PreferenceClass.WithServerUrl(camelWebPage));
                    }
                }

                // Checked independently of `id`; if both extras exist, the `url` load is issued
                // after the id page and replaces it.
                if (Intent.HasExtra("url"))
                {
                    string url = Intent.Extras.GetString("url");
                    _webView.LoadUrl(Interface.PreferenceClass.WithServerUrl(url));
                }

            }

            var btnBack = FindViewById<Android.Widget.Button>(Resource.Id.btnReturnFromCamel);
            btnBack.Click += (s, e) =>
            {
                //close with OK code
                Android.Content.Intent resultIntent = new Android.Content.Intent();
                // The caller receives this extra alongside `Result.Ok`.
                resultIntent.PutExtra("result", 23);
                SetResult(Android.App.Result.Ok, resultIntent);

                Finish();
            };
        }

        /// <summary>
        /// Same address as built in `OnCreate`, but returned without passing through
        /// `WithServerUrl`.
        /// </summary>
        public static string UrlForCamelWebPage(string asin)
        {
            string camelWebPage = Interface.StaticHolder.CamelSite((int)Interface.PreferenceClass.CurrentCountry) + asin;

            return camelWebPage;
        }
    }

    public class CustomWebViewClient : WebViewClient
    {
        /// <summary>
        /// Returning true tells the WebView the app handled the navigation; loading the URL into
        /// the same view keeps it here instead of handing it to another app.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            view.LoadUrl(url);
            return true;
        }
    }
}
