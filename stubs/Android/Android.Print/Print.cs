// Stands in for Android.Print: a web view's print adapter and the print attributes; nothing is printed.
namespace Android.Print
{
    public class PrintDocumentAdapter : Java.Lang.Object
    {
        internal PrintDocumentAdapter(Android.Webkit.WebView view, string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class PrintAttributes : Java.Lang.Object
    {
    }
}
