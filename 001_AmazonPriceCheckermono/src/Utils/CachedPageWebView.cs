/*
 * Slides a full-screen in-app browser panel in from the left and back out, loading a page into its
 * WebView and optionally showing a buy bar. The constructor parks the panel one screen width off
 * to the left. DisplayCachedPage loads the URL and calls ShowPage to animate the panel to zero.
 * ClosePage animates it back and raises OnClose, and the isDisplayed flag keeps either animation
 * from repeating. CustomWebViewClient reports finished page loads and redirects through events.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Graphics;
using Android.App;
using Android.Graphics.Drawables;
using Interface;

namespace AmazonPriceChecker_mono.Utils
{
    public class CachedPageWebView
    {
        private Button btnClose;
        private RelativeLayout parent;
        /// <summary>
        /// True while the panel is on screen; ShowPage and ClosePage check it, so a repeated call
        /// does nothing.
        /// </summary>
        private bool isDisplayed = false;
        private int ScreenWidth { get; set; }
        private bool IsFirstLoad = true;
        private WebView webView;
        private LinearLayout buyLayout;
        private CustomWebViewClient webClient;
        private Activity _act;
        private ProgressDialog progressDialog;

        public event EventHandler OnClose;

        /// <summary>
        /// Expects layout to contain the close button, buy bar and WebView ids; the panel is left
        /// Visible but shifted off screen, so showing it later only needs a translation.
        /// </summary>
        public CachedPageWebView(RelativeLayout layout, Activity act)
        {
            this.parent = layout;

            btnClose = parent.FindViewById<Button>(Resource.Id.webbrowser_buttonclose);
            buyLayout = parent.FindViewById<LinearLayout>(Resource.Id.webbrowser_buypage_linear);
            webView = parent.FindViewById<WebView>(Resource.Id.webbrowser_webview);
            InitControls();

            btnClose.Alpha = 0.8f;
            btnClose.Click += (s, e) => ClosePage();

            var size = new Point();
            var display = act.WindowManager.DefaultDisplay;
            display.GetSize(size);
            ScreenWidth = size.X;

            // For a display 1080 pixels wide, the panel sits at -1080, just past the left edge.
            layout.TranslationX = -ScreenWidth;
            layout.Visibility = ViewStates.Visible;

            this._act = act;
        }

        private void InitControls()
        {
            webClient = new CustomWebViewClient();

            webView.Settings.LoadWithOverviewMode = true;
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.SetSupportZoom(true);
            webView.Settings.UseWideViewPort = true;
            webView.Settings.SetPluginState(WebSettings.PluginState.On);
            webView.SetLayerType(Android.Views.LayerType.Software, null);
            webView.SetWebViewClient(webClient);
        }

        /// <summary>
        /// The page load starts before the slide-in animation; displayHeader decides whether the
        /// buy bar takes space (Visible) or collapses (Gone).
        /// </summary>
        public void DisplayCachedPage(string url = null , bool displayHeader = false)
        {
            webView.LoadUrl(url);
            ShowPage();

            if(displayHeader)
            {
                buyLayout.Visibility = ViewStates.Visible;
            } else
            {
                buyLayout.Visibility = ViewStates.Gone;
            }
        }

        private void ShowPage()
        {
            if (!isDisplayed)
            {

                parent.Animate()
                    .TranslationX(0.0f);

                isDisplayed = true;
            }
        }

        public void ClosePage()
        {
            if (isDisplayed)
            {
                parent.Animate()
                .TranslationX(-ScreenWidth);
                isDisplayed = false;
                // Subscribers receive null for both the sender and the event args.
                OnClose?.Invoke(null, null);
            }
        }
    }

    public class CustomWebViewClient : WebViewClient
    {
        public event EventHandler<EventArgs> PageLoaded;
        public event EventHandler<EventArgs> Redirected;

        /// <summary>
        /// A redirect raises Redirected, but the base decision is still returned, so the WebView
        /// keeps loading the redirect itself.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            if (request.IsRedirect)
                Redirected?.Invoke(this, EventArgs.Empty);
            return base.ShouldOverrideUrlLoading(view, request);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            // The WebView that finished loading is passed as the event sender.
            PageLoaded?.Invoke(view, EventArgs.Empty);
        }
    }
}
