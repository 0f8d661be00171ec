/*
 * Drives a slide-in WebView that signs a seller into an Amazon site and reads product search pages
 * to decide whether an item is restricted. For each finished page, RestrictedItemWebViewClient
 * injects script that posts the page's HTML back through the HTMLOUT bridge, adding the ASIN taken
 * from the URL on search pages. RestrictedItemJavaScriptInterface splits that payload and raises
 * OnPageLoaded, which the helper's constructor handles. That handler classifies the page as a
 * sign-in page or a search result, fills or captures stored credentials, and raises CookieResult,
 * ItemRestricted or SearchFinished. Sign-in state is shared through IsSignInOK, the static
 * SignedInBefore and IsCookieValid, and CheckCookie must be called before a load for that load to
 * count as a silent cookie test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using HtmlAgilityPack.CssSelectors.NetCore;
using Java.Interop;
using Java.Lang;
using Newtonsoft.Json;
using AndroidApp = Android.App.Application;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace AmazonPriceChecker_mono.Utils
{
    public class RestrictedItemHelper
    {
        Activity _act;

        /// <summary>
        /// Holds the web view and the close button; it is moved sideways on and off screen rather
        /// than hidden, so its TranslationX decides whether it is visible.
        /// </summary>
        RelativeLayout parent;
        View btnClose;
        WebView webView;
        RestrictedItemJavaScriptInterface jvInterface;
        LinearLayout webviewLayout;
        /// <summary>
        /// Words that IsSpecialCondition looks for in a restriction label; ToyCondition is used
        /// only when CurrentCategory contains "toy".
        /// </summary>
        public List<string> GeneralCondition = new List<string>() { "New", "Used" };
        public List<string> ToyCondition = new List<string>() { "New", "Collectible" };

        public RestrictedItemHelper(RelativeLayout layout, Activity act)
        {
            try
            {
                parent = layout;
                webviewLayout = parent.FindViewById<LinearLayout>(Resource.Id.webviewLayout);
                btnClose = parent.FindViewById(Resource.Id.btnClose);

                // The screen width is measured once, and the panel starts shifted left by that
                // full width so it stays off screen until ShowPage animates it to 0.
                Android.Graphics.Point asize = new Android.Graphics.Point();
                var display = act.WindowManager.DefaultDisplay;
                display.GetSize(asize);

                ScreenWidth = asize.X;
                parent.TranslationX = -ScreenWidth;

                _act = act;
                webView = parent.FindViewById<WebView>(Resource.Id.restrictedItemWebView);

                // Without a web view only the close button gets wired, and later calls that load a
                // URL would act on a null webView.
                if (webView == null)
                {
                    Interface.StaticHolder.ReportCrash("RestrictedItemHelper: ", new ApplicationException("webview is null"));
                }
                else
                {
                    webView.Settings.LoadWithOverviewMode = true;
                    // JavaScript must be on, or neither the injected scripts nor the HTMLOUT
                    // bridge calls would run.
                    webView.Settings.JavaScriptEnabled = true;
                    webView.Settings.DomStorageEnabled = true;
                    webView.Settings.BuiltInZoomControls = true;
                    webView.Settings.SetSupportZoom(true);
                    webView.Settings.UseWideViewPort = true;
                    webView.Settings.SetPluginState(WebSettings.PluginState.On);
                    webView.SetWebViewClient(new RestrictedItemWebViewClient(this));
                    webView.SetLayerType(LayerType.Software, null);

                    jvInterface = new RestrictedItemJavaScriptInterface(_act);
                    // Runs for every page the bridge reports. JavaScript bridge calls arrive off
                    // the UI thread, which is why the work on the web view below goes through
                    // RunOnUiThread.
                    jvInterface.OnPageLoaded += (s, e) =>
                    {

                        // Once signed in, any page that arrives while the panel is showing only
                        // closes the panel and is not classified.
                        if (isDisplayed && IsSignInOK)
                        {
                            ClosePage();
                            return;
                        }

                        var html = e.Html;

                        // Pages are classified by text markers: the sign-in heading, or any one of
                        // several strings found on the product search page.
                        var isSigninPage = html.Contains("Sign in to your account");
                        var isPureSearchPageOK = html.Contains("Find it on Amazon") || html.Contains("Add a Product") || (html.Contains("Search Amazon\'s catalog first") || html.Contains("a-fixed-left-grid product"));

                        SearchFinished?.Invoke(null, string.Empty);

                        if (isSigninPage)
                        {
                            var saveLogin = Interface.PreferenceClass.SaverestrictedItemCookie;
                            var username = Interface.PreferenceClass.SellerUserName;
                            var password = Interface.PreferenceClass.SellerPassword;

                            // Credentials are filled in only before sign-in succeeds and only when
                            // both are stored. JsonConvert.ToString turns each one into a quoted,
                            // escaped JavaScript string literal, and the 500 ms delay gives the
                            // form time to appear.
                            if (!IsSignInOK && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                            {
                                act.RunOnUiThread(() =>
                                {
                                    string strJs = "setTimeout(function (){document.getElementById(\"ap_email\").value = " + JsonConvert.ToString(Interface.PreferenceClass.SellerUserName) + "; document.getElementById(\"ap_password\").value = " + JsonConvert.ToString(Interface.PreferenceClass.SellerPassword) + ";}, 500);";
                                    // EvaluateJavascript exists from API 19; older versions run
                                    // the same script through a javascript: URL.
                                    if ((int)Android.OS.Build.VERSION.SdkInt >= 19)
                                    {
                                        webView.EvaluateJavascript(strJs, null);
                                    }
                                    else
                                    {
                                        webView.LoadUrl("javascript:" + strJs);
                                    }
                                });
                            }
                        }

                        // A cookie check uses up the flag on the first reported page. A sign-in
                        // page reports false and a search page reports true, and either ends the
                        // handling here. Any other page falls through to normal handling with the
                        // flag already cleared.
                        if (DoNotDisplayPage)
                        {
                            DoNotDisplayPage = false;
                            if (isSigninPage)
                            {
                                IsCookieValid = false;
                                CookieResult?.Invoke(null, false);
                                return;
                            }
                            else if (isPureSearchPageOK)
                            {
                                IsCookieValid = true;
                                CookieResult?.Invoke(null, true);
                                return;
                            }
                        }

                        if (IsSignInOK)
                        {
                            SearchFinished?.Invoke(null, string.Empty);

                            if (isPureSearchPageOK)
                            {
                                // The "sellYoursClick" marker sends the page to
                                // ParseForSpecialCondition, and ItemRestricted is raised only if a
                                // special condition comes back. Without the marker, ItemRestricted
                                // carries just the ASIN, with IsCategorySpecific false and no
                                // Category.
                                if (html.Contains("sellYoursClick"))
                                {
                                    //check if restricted brand / category
                                    string specialCategory = ParseForSpecialCondition(html);

                                    if (!string.IsNullOrEmpty(specialCategory))
                                    {
                                        //brand / category restricted
                                        ItemRestricted?.Invoke(null, new RestrictedEventArgs
                                        {
                                            Category = specialCategory,
                                            IsCategorySpecific = true,
                                            Asin = e.Asin
                                        });
                                    }
                                }
                                else
                                {
                                    //not restricted
                                    ItemRestricted?.Invoke(null, new RestrictedEventArgs
                                    {
                                        Asin = e.Asin
                                    });
                                }
                            }
                            else
                            {
                                // A sign-in page while IsSignInOK is set means the session has
                                // ended. The flags and the UseRestrictedFeature preference are
                                // reset, and the panel is shown so the user can sign in again.
                                if (isSigninPage)
                                {
                                    IsSignInOK = false;
                                    Interface.PreferenceClass.UseRestrictedFeature = false;
                                    SignedInBefore = false;
                                    ShowPage();
                                }
                                else //unhandled but also not pure search page, so just pass N/A
                                {
                                    // Neither a search page nor a sign-in page, so callers get
                                    // "N/A" instead of a result.
                                    SearchFinished?.Invoke(null, "N/A");
                                }
                            }

                        }
                        else
                        {
                            // Not yet signed in: reaching a search page shows the cookie still
                            // works, so the helper marks itself signed in and hides the panel.
                            if (isPureSearchPageOK)
                            {
                                MarkAsSigned();
                                ClosePage();
                            }
                            else if (isSigninPage)
                            {
                                IsSignInOK = false;
                                Interface.PreferenceClass.UseRestrictedFeature = false;
                                SignedInBefore = false;
                                // Show page to allow sign in
                                ShowPage();
                            }
                        }


                    };
                    // The name "HTMLOUT" must match the window.HTMLOUT calls in the scripts that
                    // RestrictedItemWebViewClient and SaveUserNamePass inject.
                    webView.AddJavascriptInterface(jvInterface, "HTMLOUT");
                }

                btnClose.Click += (s, e) =>
                {
                    ClosePage();
                };

            }
            catch (Exception ex)
            {
                // Any exception during setup is reported and swallowed, which can leave the helper
                // partly initialised.
                Interface.StaticHolder.ReportCrash("RestrictedItemHelper", ex);
            }
        }

        /// <summary>
        /// Both URLs come from arrays indexed by the integer value of the current country, so each
        /// array's order must match that enum.
        /// </summary>
        public static string ProductSearchUrl => Interface.StaticHolder.AmazonApprovalSites[(int)Interface.PreferenceClass.CurrentCountry];

        public string SignInURL => Interface.StaticHolder.AmazonSigninSites[(int)Interface.PreferenceClass.CurrentCountry];
        public bool IsSignInOK { get; set; }

        /// <summary>
        /// CookieResult answers a CheckCookie request, ItemRestricted and SearchFinished report
        /// each search, and SignedIn fires from OnSignedIn. All of them are raised with a null
        /// sender.
        /// </summary>
        public event EventHandler<bool> CookieResult;
        public event EventHandler<RestrictedEventArgs> ItemRestricted;
        public event EventHandler<string> SearchFinished;
        public event EventHandler SignedIn;
        private int ScreenWidth { get; set; }
        /// <summary>
        /// Static, so every helper instance in the process shares it. While it is false, ClosePage
        /// wipes cookies.
        /// </summary>
        private static bool SignedInBefore { get; set; }
        private bool DoNotDisplayPage { get; set; }
        public bool IsCookieValid { get; set; }
        private string CurrentCategory { get; set; }
        /// <summary>
        /// Only arms the flag; the caller must then load a page, and the next page reported is
        /// treated as the cookie test.
        /// </summary>
        public void CheckCookie()
        {
            DoNotDisplayPage = true;
        }

        /// <summary>
        /// Forces a fresh sign-in: clears the last-time flag and all cookies, loads the country's
        /// sign-in page, and shows the panel.
        /// </summary>
        public void CheckSignIn()
        {
            _act.RunOnUiThread(() =>
            {
                Interface.PreferenceClass.SignedRestrictedFeatureLastTime = false;
                ClearCookie(_act);

                webView.LoadUrl(SignInURL);
                ShowPage();
            });
        }

        /// <summary>
        /// Clears only IsSignInOK; SignedInBefore and the preferences stay as they are, so
        /// HasCookie can still return true.
        /// </summary>
        public void DisableFeature()
        {
            IsSignInOK = false;
        }

        /// <summary>
        /// Guards ShowPage and ClosePage so that repeated calls do not replay the slide animation.
        /// </summary>
        bool isDisplayed;
        public void ShowPage()
        {
            _act.RunOnUiThread(() =>
            {
                if (!isDisplayed)
                {
                    webviewLayout.Visibility = ViewStates.Visible;
                    parent.Animate().TranslationX(0f);
                    isDisplayed = true;
                }
            });
        }

        public void ClosePage()
        {
            _act.RunOnUiThread(() =>
            {
                if (isDisplayed)
                {
                    // Closing before any sign-in has ever succeeded removes the cookies, so a
                    // half-finished sign-in is not kept.
                    if (SignedInBefore == false)
                    {
                        ClearCookie(_act);
                    }
                    parent.Animate().TranslationX(-ScreenWidth);
                    isDisplayed = false;

                    webviewLayout.Visibility = ViewStates.Invisible;
                }
            });
        }

        /// <summary>
        /// Before API 21, CookieSyncManager has to be created before CookieManager is used.
        /// RemoveAllCookie clears every WebView cookie in the app, not only Amazon's.
        /// </summary>
        public void ClearCookie(Activity act)
        {
            int version = (int)Android.OS.Build.VERSION.SdkInt;
            if (version < 21)
            {
                CookieSyncManager.CreateInstance(act);
            }

            CookieManager manager = CookieManager.Instance;

            manager.RemoveAllCookie();
        }

        /// <summary>
        /// Looks inside the expander content for right-grid rows. If any row contains a list item,
        /// it takes the first of all rows that lacks sellYoursClick and reads that row's bold span.
        /// Returns an empty string when the expander is missing or nothing qualifies.
        /// </summary>
        private string ParseForSpecialCondition(string html)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);

            var element = doc.QuerySelector("div .a-box .product");

            var enode = doc.QuerySelector("div .a-expander-content .a-expander-extend-content");
            if (enode == null)
                return string.Empty;

            var nodes = enode.QuerySelectorAll("div .a-fixed-right-grid");

            var lstNode = nodes.Where(s => s.InnerHtml.Contains("a-list-item")).ToList();
            if (lstNode.Count > 0)
            {
                var node = nodes.FirstOrDefault(s => !s.InnerHtml.Contains("sellYoursClick"));

                if (node != null)
                {
                    var textNode = node.QuerySelector("span .a-text-bold");

                    if (textNode != null)
                    {
                        var textStr = textNode.InnerText;
                        // "conditions" is removed before "condition", so the plural leaves no
                        // stray "s". For example, "New conditions" becomes "New ", which contains
                        // "New" and is returned with its trailing space.
                        var conditionRestricted = textStr.Replace("conditions", string.Empty).Replace("condition", string.Empty);
                        if (IsSpecialCondition(conditionRestricted))
                            return conditionRestricted;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The check is a case-sensitive substring test: "Used " matches "Used", but "used" would
        /// not. Only the category test is case-insensitive, through ToLower.
        /// </summary>
        private bool IsSpecialCondition(string restrictedCondition)
        {
            if (!string.IsNullOrEmpty(CurrentCategory) && CurrentCategory.ToLower().Contains("toy"))
            {
                foreach (var tc in ToyCondition)
                {
                    if (restrictedCondition.Contains(tc))
                        return true;
                }
            }
            else
            {
                foreach (var gc in GeneralCondition)
                {
                    if (restrictedCondition.Contains(gc))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True if any helper in this process has signed in, or if this helper's last cookie check
        /// succeeded.
        /// </summary>
        public bool HasCookie()
        {
            return (RestrictedItemHelper.SignedInBefore || IsCookieValid);
        }

        /// <summary>
        /// MarkAsSigned runs first, so when ClosePage's UI callback runs it sees SignedInBefore as
        /// true and keeps the new cookies. The field values are then read from the page that is
        /// still loaded.
        /// </summary>
        public void OnSignedIn()
        {
            MarkAsSigned();
            ClosePage();
            SignedIn?.Invoke(null, EventArgs.Empty);
            SaveUserNamePass();
        }

        /// <summary>
        /// Saves the user name and password entered on the sign-in page so the user can be signed in automatically
        /// </summary>
        private void SaveUserNamePass()
        {
            // On API 19 and later, each field value comes back asynchronously through
            // JSValueCallback. A missing element yields the JSON text "null", which is filtered
            // out along with empty values.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 19)
            {
                webView.EvaluateJavascript("document.getElementById(\"ap_email\").value", new JSValueCallback(userName =>
                {
                    if (!string.IsNullOrEmpty(userName) && userName != "null")
                        Interface.PreferenceClass.SellerUserName = userName;
                }));

                webView.EvaluateJavascript("document.getElementById(\"ap_password\").value", new JSValueCallback(pass =>
                {
                    if (!string.IsNullOrEmpty(pass) && pass != "null")
                        Interface.PreferenceClass.SellerPassword = pass;
                }));
            }
            else
            {
                // Older versions send the values through the bridge methods OnGetUserName and
                // OnGetUserPass, which apply the same empty-or-"null" filter.
                webView.LoadUrl("javascript:window.HTMLOUT.OnGetUserName(document.getElementById(\"ap_email\").value);");
                webView.LoadUrl("javascript:window.HTMLOUT.OnGetUserPass(document.getElementById(\"ap_password\").value);");
            }
        }

        /// <summary>
        /// Passing false records the sign-in but leaves the UseRestrictedFeature preference
        /// unchanged.
        /// </summary>
        public void MarkAsSigned(bool changeSettings = true)
        {
            RestrictedItemHelper.SignedInBefore = true;
            if (changeSettings)
                Interface.PreferenceClass.UseRestrictedFeature = true;
            IsSignInOK = true;
            Interface.PreferenceClass.SignedRestrictedFeatureLastTime = true;
        }
    }

    public class RestrictedItemWebViewClient : WebViewClient
    {
        RestrictedItemHelper restrictedHelper;

        /// <summary>
        /// Set when this client takes over a navigation and cleared when a page starts loading.
        /// OnPageFinished skips injecting script while it is set, so pages passed over in a
        /// redirect are not reported.
        /// </summary>
        bool isRedirected = false;

        private string _currentASIN;

        public RestrictedItemWebViewClient(RestrictedItemHelper _restrictedHelper)
        {
            restrictedHelper = _restrictedHelper;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            // The ASIN is whatever follows the search URL prefix; for example, ProductSearchUrl +
            // "B000123" gives "B000123". The field is left unchanged on other pages.
            if (url.StartsWith(RestrictedItemHelper.ProductSearchUrl))
            {
                var parseOne = url.Replace(RestrictedItemHelper.ProductSearchUrl, string.Empty);
                _currentASIN = parseOne;
            }

            isRedirected = false;
        }

        [Obsolete]
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Every link loads in this same WebView, and returning true stops it from opening
            // elsewhere. Navigating to the sign-in URL while not signed in is handled as a
            // finished sign-in.
            view.LoadUrl(url);

            if (restrictedHelper.IsSignInOK == false && url == restrictedHelper.SignInURL)
            {
                restrictedHelper.OnSignedIn();
            }

            isRedirected = true;

            return true;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            if (!isRedirected)
            {
                // Sends the html element's innerHTML, wrapped in head tags, to processHTML. On
                // search URLs, "*|*" and the JSON-quoted ASIN are appended so the bridge can split
                // them apart again.
                string js = "javascript:window.HTMLOUT.processHTML('<head>'+document.getElementsByTagName('html')[0].innerHTML+'</head>'";

                // Also accepts the search URL with its "/hz" segment removed.
                string productSearchUrl2 = RestrictedItemHelper.ProductSearchUrl.Replace("/hz", "");
                if (url.StartsWith(RestrictedItemHelper.ProductSearchUrl) || url.StartsWith(productSearchUrl2))
                {

                    view.LoadUrl(js + "+'*|*'+" + JsonConvert.ToString(_currentASIN) + ");");
                }
                else
                {

                    view.LoadUrl(js + ");");
                }
            }
        }
    }

    public class RestrictedItemJavaScriptInterface : Object
    {
        private Context context;

        public event EventHandler<PageLoadedEventArgs> OnPageLoaded;

        public RestrictedItemJavaScriptInterface(Context context)
        {
            this.context = context;
        }

        public RestrictedItemJavaScriptInterface(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Splits the payload on "*|*" into HTML and ASIN; with no marker, the whole value is the
        /// HTML and the ASIN is empty. The Export name must match the processHTML call in the
        /// injected script.
        /// </summary>
        [Android.Webkit.JavascriptInterface]
        [Export("processHTML")]
        public void processHTML(string value)
        {
            var aSin = string.Empty;
            var valueParse = string.Empty;
            if (value.Contains("*|*"))
            {
                var parts = value.Split(new string[] { "*|*" }, StringSplitOptions.None);
                valueParse = parts[0];
                aSin = parts[1];
            }
            else
            {
                valueParse = value;
            }
            OnPageLoaded?.Invoke(null, new PageLoadedEventArgs
            {
                Html = valueParse,
                Asin = aSin
            });
        }

        /// <summary>
        /// Ignores empty values and the literal text "null" that JavaScript produces for a missing
        /// field.
        /// </summary>
        [Android.Webkit.JavascriptInterface]
        [Export("OnGetUserName")]
        public void OnGetUserName(string value)
        {
            if (!string.IsNullOrEmpty(value) && value != "null")
                Interface.PreferenceClass.SellerUserName = value;
        }

        [Android.Webkit.JavascriptInterface]
        [Export("OnGetUserPass")]
        public void OnGetUserPass(string value)
        {
            if (!string.IsNullOrEmpty(value) && value != "null")
                Interface.PreferenceClass.SellerPassword = value;
        }
    }

    public class PageLoadedEventArgs : EventArgs
    {
        public string Html { get; set; }
        public string Asin { get; set; }
    }

    public class RestrictedEventArgs
    {
        public string Asin { get; set; }
        public bool IsCategorySpecific { get; set; }

        public string Category { get; set; }
    }

    /// <summary>
    /// Converts a JavaScript result to text by removing every double quote, so the JSON string
    /// "abc" arrives as abc. A null result never reaches the action.
    /// </summary>
    public class JSValueCallback : Object, IValueCallback
    {
        private Action<string> OnReceive { get; set; }

        public JSValueCallback(Action<string> onReceive)
        {
            this.OnReceive = onReceive;
        }

        public void OnReceiveValue(Object value)
        {
            if (OnReceive != null && value != null)
            {
                var strValue = value.ToString().Replace("\"", string.Empty);
                OnReceive(strValue);
            }
        }
    }

}
