// Stands in for the download service (LocalDbServiceV*/DownloadService.asmx): the licence check, which
// always refuses, the database file lists (PriceDatabase's archives) for accounts with a database subscription
// (none, unless a test's own call subscribes one), and the mirror list. SOAP 1.1 as the
// WCF proxy in 003 com/telvanor/www/DownloadService.cs speaks it (XmlSerializer, out/ref values beside the Result).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class DownloadService
    {
        /// <summary>The text the app turns into "check your user id and password" (ClassGetServerFile.cs).</summary>
        public const string WrongAccountError = "Please go to \"License\" menu to input correct username and password";

        /// <summary>The licence service's refusal.</summary>
        public const string LicenceRefused = "This device is not licensed for the database download.";

        /// <summary>The answer to a request for a database version other than the one built here.</summary>
        public const string OldVersionError = "Only the version 14 database is built here: turn on the new database version.";

        /// <summary>The file list's answer to an account without a database download subscription.</summary>
        public const string NotSubscribed = "This account has no database download subscription.";

        /// <summary>Accounts with a database download subscription: none, as every plan is unpaid; only a test's own call adds one.</summary>
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> Subscribed =
            new System.Collections.Concurrent.ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public static void Map(WebApplication app)
        {
            PriceDatabase.Map(app);
            app.Use(async (ctx, next) =>
            {
                if (!HttpMethods.IsPost(ctx.Request.Method) ||
                    !ctx.Request.Path.Value.EndsWith("/DownloadService.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    await next();
                    return;
                }
                XDocument request;
                using (var reader = new StreamReader(ctx.Request.Body))
                    request = XDocument.Parse(await reader.ReadToEndAsync());
                var operation = request.Root.Element(Soap.Envelope + "Body")?.Elements().FirstOrDefault();
                XElement body;
                try
                {
                    var name = operation?.Name.LocalName ?? throw new InvalidOperationException("empty SOAP body");
                    body = new XElement(Soap.Tempuri + name + "Response", Answer(ctx, name, operation));
                    ctx.Response.StatusCode = 200;
                }
                catch (Exception ex)
                {
                    body = new XElement(Soap.Envelope + "Fault",
                        new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                var doc = new XElement(Soap.Envelope + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", Soap.Envelope), new XElement(Soap.Envelope + "Body", body));
                await ctx.Response.WriteAsync(doc.ToString(SaveOptions.DisableFormatting));
            });
        }

        /// <summary>The response element's children: the Result, then the out/ref values by name.</summary>
        private static object[] Answer(HttpContext ctx, string operation, XElement request)
        {
            switch (operation)
            {
                case "CheckAndUpdateFbaScanLicense":
                    // The licence server always refuses (DESIGN.md §5): no key is ever accepted or updated.
                    return new object[] { Value(operation + "Result", false), Value("errorMsg", LicenceRefused), Value("isDeviceKeyUpdated", false) };
                case "GetFileUrls_DataDownloader_91":
                case "GetRegZipFileUrls_DataDownloader_91":
                    return FileUrls(ctx, operation, request);
                case "GetServerUrls2_RegZip":
                    return new object[] { Value(operation + "Result", DiscoverService.DownloadUrls(Soap.BaseUrl(ctx))) };
                default:
                    throw new InvalidOperationException("unknown operation " + operation);
            }
        }

        /// <summary>
        /// The database archives a signed-in, subscribed account may fetch for the kinds of data it asks for (zipType),
        /// their sizes, its key in the mirrors' paths and the licence archive's address (on the first mirror). Only the
        /// version-14 database is built; a wrong user or password gets the error text the app checks, an account
        /// without a subscription the refusal.
        /// </summary>
        private static object[] FileUrls(HttpContext ctx, string operation, XElement request)
        {
            var user = Catalog.FindUser(Soap.Arg(request, "userId"));
            var signedIn = user != null && (string)user["password"] == Soap.Arg(request, "password");
            if (signedIn && !Subscribed.ContainsKey((string)user["userName"]))
                return new object[] { Value(operation + "Result", false), Value("error", NotSubscribed) };
            var served = Soap.Arg(request, "version") == PriceDatabase.Version;
            var key = signedIn ? Uri.EscapeDataString((string)user["userName"]) : string.Empty;
            var files = signedIn && served ? PriceDatabase.ArchivesFor(int.Parse(Soap.Arg(request, "zipType"))).ToList() : new List<string>();
            return new object[]
            {
                Value(operation + "Result", signedIn && served),
                Value("error", !signedIn ? WrongAccountError : served ? string.Empty : OldVersionError),
                new XElement(Soap.Tempuri + "fileInfo", files.Select(f => new XElement(Soap.Tempuri + "data_file_type",
                    Value("m_file_name", f), Value("m_file_size", PriceDatabase.Archives[f].Length)))),
                Value("uniqueKey", key),
                Value("licenseUrl", signedIn && served
                    ? Soap.BaseUrl(ctx) + string.Format(PriceDatabase.MirrorPaths[0], key, PriceDatabase.LicenseArchive) : string.Empty),
            };
        }

        private static XElement Value(string name, object content) =>
            new XElement(Soap.Tempuri + name, content is bool b ? (b ? "true" : "false") : content);
    }
}
