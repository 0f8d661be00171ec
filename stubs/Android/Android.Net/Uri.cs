// Stands in for Android.Net.Uri: a parsed URI string.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => System.Uri.TryCreate(text, System.UriKind.Absolute, out var uri) ? uri.Scheme : null;

        public override string ToString() => text;
    }
}
