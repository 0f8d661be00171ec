/*
 * Renders a sequence of HTML strings into one multi-page PDF file using an off-screen WebView.
 * SafeHTMLToPDF sizes the shared WebView, attaches a new WebViewCallBack, and loads the pages one
 * at a time, awaiting each load. The callback draws every finished page into its PdfDocument and
 * writes the document to the given path on the page flagged as last. A TaskCompletionSource,
 * completed from OnPageFinished, links the page-finished callback to the await.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.Net;
using Android.OS;
using Android.Print;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Java.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
namespace AmazonPriceChecker_mono.Utils
{
    public class HtmlToPdfHelper
    {
        public static WebView webpage;
        private static TaskCompletionSource<string> taskCompletionSource;

        public static async Task SafeHTMLToPDF(Context context, List<string> htmlPages, string filename)
        {
            // The WebView is created once and reused by later calls; it is never attached to a
            // window, so Layout gives it a size to draw at.
            if (webpage == null)
                webpage = new WebView(context); // recycle webview

            {
                // A4 210 × 297 mm, 8.3 × 11.7 in
                int width = 2102;
                int height = 2973;
                webpage.Layout(0, 0, width, height); // do A4
            }

            // Each call gets a new callback and with it a new PdfDocument, so pages from earlier
            // calls never appear in this file.
            var callBack = new WebViewCallBack($"{filename}");
            webpage.SetWebViewClient(callBack);
            // With an empty htmlPages list nothing is loaded and no file is written.
            var index = 1;
            foreach (var html in htmlPages)
            {
                // Set before loading, so OnPageFinished for the final page knows to write the
                // file.
                callBack.IsLastPage = index == htmlPages.Count;
                await ConvertToPdfPage(callBack, html);
                index++;
            }
        }


        private static Task ConvertToPdfPage(WebViewCallBack callBack, string html)
        {
            // Replaced for every page, so only one page load can be pending at a time; the
            // sequential await in SafeHTMLToPDF keeps it that way.
            taskCompletionSource = new TaskCompletionSource<string>();
            webpage.LoadDataWithBaseURL("", html, "text/html", "UTF-8", null);

            callBack.OnComplete = () =>
            {
                taskCompletionSource.SetResult("some result");
            };

            return taskCompletionSource.Task;
        }

        class WebViewCallBack : WebViewClient
        {
            string fileNameWithPath;
            PdfDocument document;
            public WebViewCallBack(string path)
            {
                fileNameWithPath = path;
            }

            public Action OnComplete { get; set; } // call back

            public bool IsLastPage { get; set; }

            public override void OnPageFinished(WebView myWebview, string url)
            {
                if (document == null)
                    document = new PdfDocument();

                // Each finished load becomes one page, numbered 1 in its PageInfo and drawn from
                // the WebView's current content.
                PdfDocument.Page page = document.StartPage(new PdfDocument.PageInfo.Builder(2120, 3000, 1).Create());
                myWebview.Draw(page.Canvas);
                document.FinishPage(page);

                if (IsLastPage)
                {
                    // The document is serialized to memory first and then copied in one write;
                    // append is false, so an existing file is replaced.
                    Stream filestream = new MemoryStream();

                    try
                    {
                        // Opened inside the try, so a path that cannot be written is logged and the
                        // awaited task still completes below.
                        FileOutputStream output = new FileOutputStream(fileNameWithPath, false);
                        document.WriteTo(filestream);

                        output.Write(((MemoryStream)filestream).ToArray(), 0, (int)filestream.Length);
                        output.Close();
                    }
                    catch (Exception exc)
                    {
                        Log.Error("HTML to PDF error:", exc.Message);
                    }
                }

                OnComplete?.Invoke();
            }
        }
    }
}
