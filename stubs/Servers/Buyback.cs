// Stands in for the buyback sites the app asks outside the live service (DESIGN.md §5): SellBackYourBook's quote
// API (API/getQuote.php, read by 002 sbybApiCall) and bulk API (API/bulkAPI.php, read by 004 SBYBBulkClass), and
// BookScouter's sell page (book/{isbn}, in the markup 001 BookScouterParser reads). Quotes are the catalogue
// items' buyback quotes (vendor codes as the app's BsVendorEnum).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public static class Buyback
    {
        private const int SellBackYourBook = 25;
        private const string Declaration = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";

        /// <summary>Bulk quotes handed out, by scan id: the book and the seller's e-mail.</summary>
        private static readonly ConcurrentDictionary<string, (string Isbn, string Email)> Scans = new ConcurrentDictionary<string, (string, string)>();

        /// <summary>The scan ids each seller's bulk shipment holds, by e-mail.</summary>
        public static readonly ConcurrentDictionary<string, ConcurrentQueue<string>> Shipments =
            new ConcurrentDictionary<string, ConcurrentQueue<string>>(StringComparer.OrdinalIgnoreCase);

        public static void Map(WebApplication app)
        {
            app.MapGet("/API/getQuote.php", (HttpContext ctx) => Xml(SbybQuote(ctx.Request.Query["isbn"], null)));
            app.MapGet("/API/bulkAPI.php", (HttpContext ctx) => Xml(Bulk(ctx.Request.Query)));
            app.MapGet("/book/{isbn}", (string isbn) => Results.Content(SellPage(isbn), "text/html"));
        }

        private static IResult Xml(string body) => Results.Content(body, "text/xml");

        private static JsonObject Item(string code) => LiveQuery.Find(code).FirstOrDefault();

        private static decimal SbybPrice(JsonObject item) => item == null ? 0 :
            item["buyback"].AsArray().Where(q => (int)q["vendor"] == SellBackYourBook).Select(q => (decimal)q["price"]).DefaultIfEmpty(0).Max();

        /// <summary>SellBackYourBook's quote for the code (with a scan id for a bulk quote), or an error when it does not buy it.</summary>
        private static string SbybQuote(string isbn, string scanId)
        {
            var price = SbybPrice(Item(isbn));
            if (price == 0)
                return Declaration + $"<result><error>No quote for {WebUtility.HtmlEncode(isbn)}</error></result>";
            return Declaration + "<quote><isbn>" + WebUtility.HtmlEncode(isbn) + "</isbn><price>" + price.ToString("0.00", CultureInfo.InvariantCulture) +
                   "</price><link>https://www.sellbackyourbook.com/allbookstores.php?isbn=" + WebUtility.UrlEncode(isbn) + "</link><displayprice>1</displayprice>" +
                   (scanId == null ? "" : "<scanId>" + scanId + "</scanId>") + "</quote>";
        }

        /// <summary>priceItem: a quote with a scan id for the seller; addScanIdToShipment: that scan joins the seller's shipment.</summary>
        private static string Bulk(IQueryCollection query)
        {
            string email = query["emailAddress"];
            if (string.IsNullOrWhiteSpace(email))
                return Declaration + "<result><error>An e-mail address is required for the bulk sales channel</error></result>";
            switch ((string)query["method"])
            {
                case "priceItem":
                    string isbn = query["isbn"];
                    var scanId = Guid.NewGuid().ToString("N");
                    if (SbybPrice(Item(isbn)) > 0)
                        Scans[scanId] = (isbn, email);
                    return SbybQuote(isbn, scanId);
                case "addScanIdToShipment":
                    string id = query["scanId"];
                    if (id == null || !Scans.TryGetValue(id, out var scan) || !string.Equals(scan.Email, email, StringComparison.OrdinalIgnoreCase))
                        return Declaration + "<result><error>Unknown scan id</error></result>";
                    Shipments.GetOrAdd(email, _ => new ConcurrentQueue<string>()).Enqueue(id);
                    return Declaration + $"<result><success>{WebUtility.HtmlEncode(scan.Isbn)} added to your shipment</success></result>";
                default:
                    return Declaration + "<result><error>Unknown method</error></result>";
            }
        }

        /// <summary>BookScouter's sell page: one row a vendor quote, best first, each with the vendor's exit link.</summary>
        private static string SellPage(string isbn)
        {
            var item = Item(isbn);
            var rows = new StringBuilder();
            foreach (var q in item?["buyback"].AsArray().OrderByDescending(q => (decimal)q["price"]) ?? Enumerable.Empty<JsonNode>())
            {
                var vendor = (int)q["vendor"];
                var name = (string)q["name"] ?? "Vendor" + vendor;
                rows.Append("<div class=\"ListRow_r1\"><a class=\"VendorLink_v1\" href=\"https://api.bookscouter.com/exits/sell/")
                    .Append(vendor).Append('/').Append(WebUtility.HtmlEncode(isbn)).Append("\"><span class=\"CellText_c1\">")
                    .Append(WebUtility.HtmlEncode(name)).Append("</span></a><div class=\"VendorPriceContainer_p1\"><span>$</span><span>")
                    .Append(((decimal)q["price"]).ToString("0.00", CultureInfo.InvariantCulture)).Append("</span></div></div>");
            }
            var title = WebUtility.HtmlEncode((string)item?["title"] ?? isbn);
            return $"<html><head><title>Sell {title}</title></head><body><h1>{title}</h1>" +
                   $"<section class=\"VendorsListSection_s1\">{rows}</section></body></html>";
        }
    }
}
