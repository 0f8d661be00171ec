// SOAP 1.1 plumbing for the local replacements of the .asmx services (DESIGN.md §5).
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
    public static class Soap
    {
        public static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Tempuri = "http://tempuri.org/";

        /// <summary>
        /// Serves the service named <paramref name="asmx"/> (e.g. "DiscoverService.asmx") under any path prefix, so a
        /// client's original path still reaches it once the server setting has replaced the host.
        /// The handler gets the operation name and its request element, and returns the content of the
        /// operation's Result element (null for none). An unknown operation answers a SOAP fault.
        /// </summary>
        public static void Map(WebApplication app, string asmx, Func<HttpContext, string, XElement, object> handler, XNamespace ns = null)
        {
            ns ??= Tempuri;
            app.Use(async (ctx, next) =>
            {
                if (!HttpMethods.IsPost(ctx.Request.Method) ||
                    !ctx.Request.Path.Value.EndsWith("/" + asmx, StringComparison.OrdinalIgnoreCase))
                {
                    await next();
                    return;
                }
                XDocument request;
                using (var reader = new StreamReader(ctx.Request.Body))
                    request = XDocument.Parse(await reader.ReadToEndAsync());
                var operation = request.Root.Element(Envelope + "Body")?.Elements().FirstOrDefault();
                object result;
                try
                {
                    result = operation == null ? throw new InvalidOperationException("empty SOAP body")
                        : handler(ctx, operation.Name.LocalName, operation);
                }
                catch (Exception ex)
                {
                    await Write(ctx, 500, new XElement(Envelope + "Fault",
                        new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message)));
                    return;
                }
                var name = operation.Name.LocalName;
                await Write(ctx, 200, new XElement(ns + name + "Response",
                    result == null ? null : new XElement(ns + name + "Result", result)));
            });
        }

        /// <summary>The scheme and host the client called, e.g. http://127.0.0.1:5123.</summary>
        public static string BaseUrl(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}";

        /// <summary>An ArrayOfString's content.</summary>
        public static IEnumerable<XElement> Strings(IEnumerable<string> values, XNamespace ns = null) =>
            values.Select(v => new XElement((ns ?? Tempuri) + "string", v));

        /// <summary>The text of a request parameter, or null.</summary>
        public static string Arg(XElement operation, string name) =>
            operation.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;

        private static Task Write(HttpContext ctx, int status, XElement body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            var doc = new XDocument(new XElement(Envelope + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", Envelope), new XElement(Envelope + "Body", body)));
            return ctx.Response.WriteAsync(doc.ToString(SaveOptions.DisableFormatting));
        }
    }
}
