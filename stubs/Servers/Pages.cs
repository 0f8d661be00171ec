// Stands in for the web sites whose pages the app loads in its own web views (the internal browser, Keepa,
// CamelCamelCamel) or scrapes in a hidden one (eBay sold listings), under the paths the app's addresses name:
// Keepa's price history (/, the item picked by the address's #!product/<domain>-<ASIN> fragment, which names an
// element of the page), CamelCamelCamel (/product/<ASIN>), eBay search (/sch/i.html?_nkw=<code or title>, sold
// listings with LH_Sold=1, in the markup EbaySoldParser reads; an item's sold listings are the catalogue's
// "ebaySold": date, price, shipping), Google and BookFinder searches (/search?q=, /search/?isbn=), AddAll
// (/New/submitNew.cgi?query=), Seller Central's listing form (/abis/listing/syh?asin=) and the product page
// (/gp/product/<ASIN>). All computed from the catalogue.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class Pages
    {
        private static readonly int[] KeepaDomains = { 1, 6, 2, 4, 3, 8, 9, 5 };

        public static void Map(WebApplication app)
        {
            app.MapGet("/", ctx => Page(ctx, "Keepa price history", Catalog.Items.OfType<JsonObject>(), i =>
                string.Concat(KeepaDomains.Select(d => $"<a id=\"!product/{d}-{(string)i["asin"]}\"></a>")) + Item(i) + History(i)));
            app.MapGet("/product/{asin}", (HttpContext ctx, string asin) =>
                Page(ctx, "CamelCamelCamel price history", LiveQuery.Find(asin), i => Item(i) + History(i)));
            app.MapGet("/sch/i.html", ctx => Page(ctx, "eBay", Search(ctx.Request.Query["_nkw"]), i => Ebay(i, ctx.Request.Query["LH_Sold"] == "1")));
            app.MapGet("/search", ctx => Page(ctx, ctx.Request.Query.ContainsKey("isbn") ? "BookFinder" : "Google",
                Search(ctx.Request.Query["isbn"].ToString() + ctx.Request.Query["q"]), i => Item(i) + Offers(i)));
            app.MapGet("/New/submitNew.cgi", ctx => Page(ctx, "AddAll", Search(ctx.Request.Query["query"]), i => Item(i) + Offers(i)));
            app.MapGet("/abis/listing/syh", ctx => Page(ctx, "Seller Central: list an offer", LiveQuery.Find(ctx.Request.Query["asin"]), Item));
            app.MapGet("/gp/product/{asin}", (HttpContext ctx, string asin) => Page(ctx, "Amazon", LiveQuery.Find(asin), i => Item(i) + Offers(i)));
        }

        /// <summary>The items found by a code (ASIN or barcode), else those whose title holds each longer word of the text.</summary>
        private static IEnumerable<JsonObject> Search(string text)
        {
            var found = LiveQuery.Find(text).ToList();
            var words = (text ?? "").Split(new[] { ' ', '(', ')', ',', '[', ']' }, StringSplitOptions.RemoveEmptyEntries).Where(w => w.Length > 2).ToList();
            return found.Count > 0 || words.Count == 0 ? found : Catalog.Items.OfType<JsonObject>()
                .Where(i => words.All(w => ((string)i["title"]).Contains(w, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>The site's page of the items found; titled with the item when one is found.</summary>
        private static Task Page(HttpContext ctx, string site, IEnumerable<JsonObject> found, Func<JsonObject, string> render)
        {
            var items = found.ToList();
            var body = string.Concat(items.Select(render));
            var title = (items.Count == 1 ? Html(items[0]["title"]) + " | " : "") + site;
            ctx.Response.ContentType = "text/html; charset=utf-8";
            return ctx.Response.WriteAsync($"<!DOCTYPE html><html><head><title>{title}</title></head><body><h1>{site}</h1>"
                                           + (body.Length > 0 ? body : "<p>No results</p>") + "</body></html>");
        }

        private static string Item(JsonObject i) =>
            $"<h2>{Html(i["title"])}</h2><p>ASIN {i["asin"]}, {string.Join(", ", i["barcodes"].AsArray())}</p>";

        private static string Offers(JsonObject i) => "<table>" + string.Concat(i["offers"].AsArray().Select(o =>
            $"<tr><td>{o["condition"]}</td><td>{Money(o["price"])}</td><td>+{Money(o["shipping"])} shipping</td></tr>")) + "</table>";

        private static string History(JsonObject i) => "<table><tr><th>Date</th><th>Sales rank</th><th>Lowest used</th><th>Used buy box</th></tr>"
            + string.Concat(i["history"].AsArray().Select(h => $"<tr><td>{h["date"]}</td><td>{h["rank"]}</td><td>{Money(h["lowestUsed"])}</td><td>{Money(h["usedBuyBox"])}</td></tr>")) + "</table>";

        /// <summary>An eBay result list: the item's sold listings, or its offers as the active ones.</summary>
        private static string Ebay(JsonObject i, bool sold)
        {
            var rows = sold
                ? (i["ebaySold"]?.AsArray() ?? new JsonArray()).Select(s => (Tag: "Sold  " + DateTime.Parse((string)s["date"], CultureInfo.InvariantCulture).ToString("MMM d, yyyy", CultureInfo.InvariantCulture), s["price"], s["shipping"]))
                : i["offers"].AsArray().Select(o => (Tag: (string)null, o["price"], o["shipping"]));
            return "<ul><li class=\"srp-results\"><div class=\"srp-list\"><div class=\"clearfix\"><ul>" + string.Concat(rows.Select(r =>
                "<li><div class=\"s-item\"><div class=\"s-item__pl-on-bottom\">"
                + $"<div><div class=\"s-item__title\">{Html(i["title"])}</div>"
                + (r.Tag == null ? "" : $"<div class=\"s-item__title--tag\"><span><span class=\"POSITIVE\">{r.Tag}</span></span></div>") + "</div>"
                + $"<span><span class=\"s-item__price\"><span><span class=\"POSITIVE\">{Money(r.Item2)}</span></span></span></span>"
                + "<span><span class=\"s-item__shipping\"><span class=\"s-item__logisticsCost\"><span><span class=\"s-item__shipping\"><span class=\"s-item__logisticsCost\">"
                + $"+{Money(r.Item3)} shipping</span></span></span></span></span></span></div></div></li>")) + "</ul></div></div></li></ul>";
        }

        private static string Money(JsonNode value) => "$" + ((double)value).ToString("0.00", CultureInfo.InvariantCulture);

        private static string Html(JsonNode value) => WebUtility.HtmlEncode((string)value);
    }
}
