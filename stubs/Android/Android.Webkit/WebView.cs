// Stands in for Android.Webkit.WebView and its clients: LoadUrl fetches the page over HTTP (on the thread pool)
// and raises the client's OnPageStarted / OnPageFinished (or OnReceivedError) on the UI queue; the page's HTML
// is kept in Html. JavaScript is not run: "javascript:" URLs and EvaluateJavascript calls are recorded, and the
// host answers them (SupplyJavascriptResult) or calls an added [JavascriptInterface] object itself
// (InvokeJavascriptInterface). One form is answered by the stand-in, as it holds the page: a scraper's capture of
// the page's HTML, window.<interface>.<method>(quoted texts + document.getElementsByTagName('html')[0].innerHTML).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
        string Method { get; }
        bool IsForMainFrame { get; }
        bool IsRedirect { get; }
    }

    public class WebView : ViewGroup
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        private readonly Queue<IValueCallback> pendingScripts = new Queue<IValueCallback>();
        private readonly List<string> history = new List<string>();
        private WebViewClient client = new WebViewClient();
        private WebChromeClient chromeClient;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected WebView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        private const string CaptureParts = @"'([^']*)'|document\.getElementsByTagName\('html'\)\[0\]\.innerHTML|\+";
        private static readonly Regex PageCapture = new Regex(@"^window\.(\w+)\.(\w+)\(((?:" + CaptureParts + @")*)\);?$");

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public string OriginalUrl => history.FirstOrDefault();

        public string Title { get; private set; }

        /// <summary>The HTML of the page loaded last.</summary>
        public string Html { get; private set; }

        public int Progress { get; private set; }

        /// <summary>Scripts the app asked to run ("javascript:" URLs and EvaluateJavascript), oldest first.</summary>
        public List<string> Scripts { get; } = new List<string>();

        public void SetWebViewClient(WebViewClient c) => client = c ?? new WebViewClient();

        public void SetWebChromeClient(WebChromeClient c) => chromeClient = c;

        public WebViewClient WebViewClient => client;

        public void AddJavascriptInterface(Java.Lang.Object @object, string name) => interfaces[name] = @object;

        public void RemoveJavascriptInterface(string name) => interfaces.Remove(name);

        public void LoadUrl(string url) => LoadUrl(url, null);

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
            {
                lock (Scripts)
                    Scripts.Add(url.Substring("javascript:".Length));
                var capture = PageCapture.Match(url.Substring("javascript:".Length));
                if (capture.Success && interfaces.ContainsKey(capture.Groups[1].Value))
                {
                    var inner = Regex.Replace(Html ?? string.Empty, @"^\s*(<!DOCTYPE[^>]*>)?\s*<html[^>]*>|</html>\s*$", string.Empty, RegexOptions.IgnoreCase);
                    var value = Regex.Replace(capture.Groups[3].Value, CaptureParts, part => part.Groups[1].Success ? part.Groups[1].Value : part.Value == "+" ? string.Empty : inner);
                    // Android calls a page's interface on a thread of its own.
                    System.Threading.Tasks.Task.Run(() => InvokeJavascriptInterface(capture.Groups[1].Value, capture.Groups[2].Value, value));
                }
                return;
            }
            Url = url;
            history.Add(url);
            Progress = 0;
            client.OnPageStarted(this, url, null);
            System.Threading.Tasks.Task.Run(async () =>
            {
                string html = null;
                Exception error = null;
                try
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        foreach (var h in additionalHttpHeaders ?? new Dictionary<string, string>())
                            request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        if (Settings.UserAgentString != null)
                            request.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
                        using (var response = await Http.SendAsync(request))
                            html = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                Android.OS.Looper.MainLooper.Enqueue(null, () =>
                {
                    if (Url != url)
                        return;
                    if (error != null)
                    {
                        client.OnReceivedError(this, ClientError.Connect, error.Message, url);
                        return;
                    }
                    Show(html, url);
                }, 0);
            });
        }

        public void LoadData(string data, string mimeType, string encoding)
        {
            Url = "data:" + mimeType;
            client.OnPageStarted(this, Url, null);
            Android.OS.Looper.MainLooper.Enqueue(null, () => Show(data, Url), 0);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl ?? "about:blank";
            client.OnPageStarted(this, Url, null);
            var url = Url;
            Android.OS.Looper.MainLooper.Enqueue(null, () => Show(data, url), 0);
        }

        private void Show(string html, string url)
        {
            Html = html;
            var title = Regex.Match(html ?? string.Empty, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Title = title.Success ? System.Net.WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : url;
            Progress = 100;
            chromeClient?.OnProgressChanged(this, 100);
            client.OnPageFinished(this, url);
        }

        /// <summary>
        /// The one script a browser answers here: a call that hands the page's own HTML to an added interface,
        /// window.NAME.METHOD('...'+document.getElementsByTagName('html')[0].innerHTML+'...'), runs on the UI queue.
        /// </summary>
        /// <summary>Records the script; its callback waits for the host's answer (SupplyJavascriptResult).</summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            lock (Scripts)
            {
                Scripts.Add(script);
                if (resultCallback != null)
                    pendingScripts.Enqueue(resultCallback);
            }
        }

        /// <summary>The host's answer to the oldest EvaluateJavascript still waiting (a JSON value, as a browser gives it).</summary>
        public bool SupplyJavascriptResult(string jsonValue)
        {
            IValueCallback callback;
            lock (Scripts)
            {
                if (pendingScripts.Count == 0)
                    return false;
                callback = pendingScripts.Dequeue();
            }
            Android.OS.Looper.MainLooper.Enqueue(null, () => callback.OnReceiveValue(new Java.Lang.String(jsonValue)), 0);
            return true;
        }

        /// <summary>What page JavaScript does through an added interface: calls its [JavascriptInterface] method by name.</summary>
        public object InvokeJavascriptInterface(string name, string method, params string[] args)
        {
            if (!interfaces.TryGetValue(name, out var target))
                throw new ArgumentException("No JavaScript interface " + name);
            var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                                     && (x.Name == method || x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method)
                                     && x.GetParameters().Length == args.Length)
                    ?? throw new ArgumentException("No JavaScript interface method " + name + "." + method);
            return m.Invoke(target, args.Cast<object>().ToArray());
        }

        public IEnumerable<string> JavascriptInterfaceNames => interfaces.Keys;

        public bool CanGoBack() => history.Count > 1;

        public void GoBack()
        {
            if (history.Count < 2)
                return;
            history.RemoveAt(history.Count - 1);
            var previous = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            LoadUrl(previous);
        }

        public void Reload()
        {
            if (Url != null && history.Count > 0)
            {
                history.RemoveAt(history.Count - 1);
                LoadUrl(Url);
            }
        }

        public void StopLoading() => Url = Url + "";

        public void ClearCache(bool includeDiskFiles)
        {
        }

        public void ClearHistory() => history.Clear();

        public void ClearFormData()
        {
        }

        public void Destroy()
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public Android.Print.PrintDocumentAdapter CreatePrintDocumentAdapter(string documentName) => new Android.Print.PrintDocumentAdapter(this, documentName);

        public static void SetWebContentsDebuggingEnabled(bool enabled)
        {
        }
    }

    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        Connect = -6,
        Timeout = -8,
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }

        public virtual void OnLoadResource(WebView view, string url)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool AllowFileAccess { get; set; } = true;
        public bool LoadsImagesAutomatically { get; set; } = true;
        public string UserAgentString { get; set; }
        public CacheModes CacheMode { get; set; }
        public bool SupportZoom { get; private set; } = true;
        public PluginState Plugins { get; private set; }

        public void SetSupportZoom(bool support) => SupportZoom = support;

        public void SetPluginState(PluginState state) => Plugins = state;

        public enum PluginState
        {
            On = 0,
            OnDemand = 1,
            Off = 2,
        }

        public void SetAppCacheEnabled(bool flag)
        {
        }
    }

    public enum CacheModes
    {
        Default = -1,
        Normal = 0,
        CacheElseNetwork = 1,
        NoCache = 2,
        CacheOnly = 3,
    }

    /// <summary>Cookies of the web views: none are kept by the stand-in's HTTP fetches.</summary>
    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptCookie(bool accept)
        {
        }

        public string GetCookie(string url) => cookies.TryGetValue(url, out var c) ? c : null;

        public void SetCookie(string url, string value) => cookies[url] = value;

        public void RemoveAllCookie() => cookies.Clear();

        public void RemoveAllCookies(IValueCallback callback) => cookies.Clear();

        public void RemoveSessionCookie()
        {
        }

        public void Flush()
        {
        }
    }

    public class CookieSyncManager : Java.Lang.Object
    {
        public static CookieSyncManager CreateInstance(Context context) => new CookieSyncManager();

        public void Sync()
        {
        }
    }
}
