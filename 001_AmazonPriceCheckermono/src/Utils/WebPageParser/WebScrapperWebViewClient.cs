/*
 * Scrapes a page by loading its URL in an off-screen WebView and pulling the rendered HTML back
 * into C#. When a page finishes loading, WebScrapperWebViewClient runs a javascript: URL that
 * passes the markup and the static request ID to BuyBackJavaScriptInterface, whose event
 * BaseParser handles. BaseParser checks the markup with HasRequiredTag and reruns the script after
 * short delays while the check fails. It then calls OnPageCompletelyLoaded or SetEmptyResult,
 * which subclasses override to complete the Task from GetItems through SetResult. The static ID is
 * shared by every parser instance.
 */
using System;
using Android.Webkit;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Content;
using Interface;
using AmazonPriceChecker_mono.Utils;
using Java.Interop;
using Java.Lang;
using static Interface.StaticHolder;
using System.Threading.Tasks;

namespace AmazonPriceChecker_mono.Utils.WebPageParser
{
    public class BaseParser<T>
    {
        //Uses a hidden WebView and a required tag check to detect that the page finished loading
        BuyBackJavaScriptInterface jvInterface;
        Android.Webkit.WebView webView;
        readonly Android.App.Activity context;
        protected TaskCompletionSource<T> completionSource;
        bool isPageFullyLoaded;

        string CurrentID { get; set; }
        protected virtual int AttemptsToWaitLoading { get; } = 6;
        private int triedToLoad;

        public BaseParser(Android.App.Activity ctx)
        {
            context = ctx;
            Init();
        }

        public Task<T> GetItems(string url, string id = null)
        {
            // A request still pending is handed to SetEmptyResult before its TaskCompletionSource
            // is replaced. The base SetEmptyResult does nothing, so a subclass must override it to
            // finish the old task.
            if (completionSource != null && !completionSource.Task.IsCompleted)
            {
                SetEmptyResult();
            }

            completionSource = new TaskCompletionSource<T>();

            isPageFullyLoaded = false;
            // A null id keeps the previous CurrentID and static ID, so callbacks are then matched
            // against the last id given.
            if (id != null)
            {
                CurrentID = id;
                WebScrapperWebViewClient.ID = id;
            }
            triedToLoad = 0;
            // WebView calls must run on the UI thread, hence RunOnUiThread here and in the retry
            // below.
            context.RunOnUiThread(() =>
            {
                webView.LoadUrl(PreferenceClass.WithServerUrl(url));
            });

            return completionSource.Task;
        }

        void Init()
        {
            webView = new Android.Webkit.WebView(context);
            webView.Settings.LoadWithOverviewMode = true;
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.BuiltInZoomControls = true;
            webView.Settings.SetSupportZoom(true);
            webView.Settings.UseWideViewPort = true;
            webView.Settings.SetPluginState(WebSettings.PluginState.On);

            webView.SetWebViewClient(new WebScrapperWebViewClient());
            webView.SetLayerType(Android.Views.LayerType.Software, null);
            
            jvInterface = new BuyBackJavaScriptInterface(context);
            jvInterface.OnPageLoaded += async (s, e) =>
            {
                // processHTML is called on a WebView background thread. The filter below drops
                // callbacks whose ID belongs to another request, and it accepts every callback
                // while CurrentID is empty.
                var html = e.Html;
                var id = e.ID;
                //need only validated to prevent 2 same requests from appeared
                if (string.IsNullOrEmpty(CurrentID) ||
                  (!string.IsNullOrEmpty(CurrentID) && CurrentID == id))
                {
                    bool pgValidated = false;

                    try
                    {
                        // An exception in the check is reported and counted as a failed check.
                        pgValidated = HasRequiredTag(html);
                    }
                    catch (System.Exception ex)
                    {
                        StaticHolder.ReportCrash($"HasRequiredTag triedToLoad={triedToLoad}", ex);
                    }

                    if (pgValidated == false) //load again  
                    {
                        // Limit check: with 6 attempts the HTML is captured again up to 6
                        // times, 200 ms apart, before the empty result is set.
                        if (triedToLoad < AttemptsToWaitLoading)
                        {
                            await Task.Delay(200);
                            triedToLoad++;
                            // JScriptForHTML reads the static ID when it is built, so the ID is
                            // reset to this request's ID in case another parser changed it.
                            WebScrapperWebViewClient.ID = CurrentID;

                            context.RunOnUiThread(() =>
                            {
                                webView.LoadUrl(WebScrapperWebViewClient.JScriptForHTML);
                            });
                        }
                        else
                        {
                            //return error result
                            SetEmptyResult();
                        }
                        return;
                    }
                    else if (isPageFullyLoaded == true)
                    {
                        // it mean after validation another completion came, skipping it
                        return;
                    }

                    isPageFullyLoaded = true; // stop other call back, this is final
                    OnPageCompletelyLoaded(e);
                }
            };
            webView.AddJavascriptInterface(jvInterface, "HTMLOUT");
        }
        /// <summary>
        /// The base version rejects every page, so a subclass must override it or every request
        /// ends in SetEmptyResult after the retries.
        /// </summary>
        protected virtual bool HasRequiredTag(string html)
        {
            return false;
        }

        protected virtual void OnPageCompletelyLoaded(WebPageLoadedEventArgs e)
        {

        }

        /// <summary>
        /// TrySetResult ignores a second completion instead of throwing.
        /// </summary>
        protected void SetResult(T result)
        {
            completionSource.TrySetResult(result);
        }
        protected virtual void SetEmptyResult()
        {

        }
    }

    public class WebScrapperWebViewClient : WebViewClient
    {
        public static string JScriptForHTML
        {
            get
            {
                // The ID is spliced inside single quotes, and '*|*' separates it from the markup
                // so processHTML can split the two.
                return "javascript:window.HTMLOUT.processHTML('<HTML>'+document.getElementsByTagName('html')[0].innerHTML+'</HTML>'+'*|*'+'" + ID + "');";
            }
        }

        /// <summary>
        /// Fires after each page load and sends the current HTML together with the static ID.
        /// </summary>
        public override void OnPageFinished(WebView view, string url)
        {
            view.LoadUrl(JScriptForHTML);
        }
        public static string ID { get; set; } = string.Empty;
    }

    public class BuyBackJavaScriptInterface : Java.Lang.Object
    {
        Context context;

        public BuyBackJavaScriptInterface(Context context)
        {
            this.context = context;
        }

        public BuyBackJavaScriptInterface(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        public event EventHandler<WebPageLoadedEventArgs> OnPageLoaded;

        /// <summary>
        /// Export and JavascriptInterface make this method callable from page script as
        /// window.HTMLOUT.processHTML, the name registered in BaseParser.Init.
        /// </summary>
        [Export("processHTML")]
        [JavascriptInterface]
        public void processHTML(string value)
        {
            // parts[0] is the markup and parts[1] the request ID, following the format built by
            // JScriptForHTML.
            string[] parts = value.Split(new string[] { "*|*" }, StringSplitOptions.None);

            var html = parts[0];
            var id = parts[1];

            OnPageLoaded?.Invoke(null, new WebPageLoadedEventArgs()
            {
                Html = html,
                ID = id
            });
        }
    }

    public class WebPageLoadedEventArgs
    {
        public string Html { get; set; }
        public string ID { get; set; }
    }
}
