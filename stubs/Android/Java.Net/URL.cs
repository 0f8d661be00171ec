// Stands in for Java.Net.URL and URLConnection: an HTTP GET whose response body is the input stream.
using System.IO;
using System.Net.Http;

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly string spec;

        public URL(string spec) => this.spec = spec;

        public URLConnection OpenConnection() => new URLConnection(spec, Http);

        public override string ToString() => spec;
    }

    public class URLConnection : Java.Lang.Object
    {
        private readonly string url;
        private readonly HttpClient http;
        private Stream input;

        internal URLConnection(string url, HttpClient http)
        {
            this.url = url;
            this.http = http;
        }

        /// <summary>The response body, fetched on first use (a failed fetch throws Java.IO.IOException).</summary>
        public Stream InputStream
        {
            get
            {
                if (input != null)
                    return input;
                try
                {
                    var bytes = http.GetByteArrayAsync(url).GetAwaiter().GetResult();
                    return input = new MemoryStream(bytes);
                }
                catch (HttpRequestException ex)
                {
                    throw new Java.IO.IOException(ex.Message);
                }
            }
        }
    }
}
