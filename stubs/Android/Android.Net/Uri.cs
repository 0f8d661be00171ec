// Stands in for Android.Net.Uri: a parsed address and its path (Wearable data items are named by wear://node/path).
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly System.Uri _uri;

        private Uri(System.Uri uri)
        {
            _uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString, System.UriKind.Absolute));

        public string Path => _uri.AbsolutePath;

        public override string ToString() => _uri.OriginalString;
    }
}
