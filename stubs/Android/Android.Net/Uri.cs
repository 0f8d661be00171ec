// Stands in for Android.Net.Uri: a parsed URI string (web addresses, file:// paths, mailto:/tel: parts).
using System;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string value;

        private Uri(string value)
        {
            this.value = value;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (string.IsNullOrEmpty(fragment) ? "" : "#" + fragment));

        private System.Uri Parsed => System.Uri.TryCreate(value, UriKind.Absolute, out var u) ? u : null;

        public string Scheme => value.Contains(":") ? value.Substring(0, value.IndexOf(':')) : null;

        public string Host => Parsed?.Host;

        public string Path => Parsed?.AbsolutePath;

        public string Query => Parsed?.Query.TrimStart('?');

        public string GetQueryParameter(string key)
        {
            foreach (var part in (Query ?? "").Split('&'))
            {
                var kv = part.Split(new[] { '=' }, 2);
                if (kv[0] == key)
                    return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : "";
            }
            return null;
        }

        public override string ToString() => value;
    }
}
