// Stands in for the MF storage manage service (005 MFStorageRestCaller: POST <discovered address>/<operation> with the
// JSON of 006's request type, answered by its response type): per user, in memory, the ticket-to-SKU maps and the
// stock kept at each shelf location, and report requests; the unshipped orders and inventory come from catalog.json
// ("mfOrders", "mfInventory"). Basic credentials of a catalogue user, else 401.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public sealed class MfStorage
    {
        // The codes of 006 MFStorageFailedReasonEnum.
        private const int TicketMappedToAnotherSku = 1011;
        private const int SkuMappedToAnotherTicket = 1012;
        private const int TicketNotFound = 1013;
        private const int SkuNotFound = 1014;
        private const int InsufficientQty = 1015;
        private const int NoStock = 1016;
        private const int NoLocation = 1017;

        // 006 ConditionType, whose values run from 1 in this order.
        private static readonly string[] Conditions =
        {
            "LikeNew", "VeryGood", "Good", "Acceptable", "CollectibleLikeNew", "CollectibleVeryGood", "CollectibleGood",
            "CollectibleAcceptable", "UsedRefurbished", "Refurbished", "New",
        };

        private const string UnshippedReport = "Unshipped";
        private const string AllOrdersReport = "AllOrders";

        private sealed class SkuMap
        {
            public string Ticket, Sku, Prefix, PostFix;
        }

        private sealed class Location
        {
            public string Ticket, Zone, Aisle, Bay, Shelf;
            public int Qty;

            public bool IsAt(JsonObject save) =>
                Ticket == Str(save, "MfTicketNumber") && Zone == (Str(save, "Zone") ?? "") && Aisle == (Str(save, "Aisle") ?? "")
                && Bay == (Str(save, "Bay") ?? "") && Shelf == (Str(save, "Shelf") ?? "");
        }

        /// <summary>One user's data.</summary>
        private sealed class Store
        {
            public readonly string UserName;
            public readonly List<SkuMap> Maps = new List<SkuMap>();
            public readonly List<Location> Locations = new List<Location>();
            // Report requests by id (kind and days), and the last downloaded report of each kind.
            public readonly Dictionary<string, (string Kind, int? Days)> Reports = new Dictionary<string, (string, int?)>();
            public readonly Dictionary<string, (string Content, DateTime Date)> LastSaved = new Dictionary<string, (string, DateTime)>();

            public Store(string userName) => UserName = userName;

            public bool Knows(string ticket) => Maps.Any(m => m.Ticket == ticket) || Locations.Any(l => l.Ticket == ticket);

            public IEnumerable<Location> Stock(string ticket) => Locations.Where(l => l.Ticket == ticket && l.Qty > 0);
        }

        private readonly Dictionary<string, Store> _stores = new Dictionary<string, Store>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Func<JsonObject, Store, JsonObject>> _operations;

        private MfStorage()
        {
            _operations = new Dictionary<string, Func<JsonObject, Store, JsonObject>>(StringComparer.OrdinalIgnoreCase)
            {
                ["SetupSkuMaps"] = SetupSkuMaps,
                ["SaveSkuLocation"] = SaveSkuLocation,
                ["RemoveAllQtyFromSkuLocation"] = RemoveAllQtyFromSkuLocation,
                ["GetOrderLocation"] = GetOrderLocation,
                ["GetSkuLocations"] = GetSkuLocations,
                ["GetAllSkuLocations"] = GetAllSkuLocations,
                ["UnshippedReportSubmit"] = (request, store) => SubmitReport(store, UnshippedReport, null),
                ["UnshippedReportDownload"] = (request, store) => DownloadReport(request, store, UnshippedReport),
                ["UnshippedReportGetLastSaved"] = (request, store) => LastSavedReport(store, UnshippedReport),
                ["AllOrdersReportSubmit"] = (request, store) => SubmitReport(store, AllOrdersReport, (int?)request["NumberOfDays"]),
                ["AllOrdersReportDownload"] = (request, store) => DownloadReport(request, store, AllOrdersReport),
                ["AllOrdersReportGetLastSaved"] = (request, store) => LastSavedReport(store, AllOrdersReport),
                ["GetAllInvItems3"] = GetAllInvItems3,
                ["GetUnshippedOrders"] = (request, store) => Success(new JsonObject { ["OrderRowList"] = new JsonArray(Orders(store).Where(o => !(bool)o["shipped"]).Select(OrderRow).ToArray()) }),
            };
        }

        public static void Map(WebApplication app)
        {
            var service = new MfStorage();
            app.MapPost("/mfstorageservice/manage/{operation}", service.Call);
        }

        private async Task Call(HttpContext ctx)
        {
            if (!_operations.TryGetValue((string)ctx.Request.RouteValues["operation"], out var operation))
            {
                await Portal.Json(ctx, Failure(404, "Unknown operation."), 404);
                return;
            }
            var user = BasicUser(ctx);
            if (user == null)
            {
                ctx.Response.Headers.WWWAuthenticate = "Basic";
                await Portal.Json(ctx, Failure(401, Portal.IncorrectPasswordText), 401);
                return;
            }
            JsonObject answer;
            try
            {
                var request = await JsonNode.ParseAsync(ctx.Request.Body) as JsonObject ?? new JsonObject();
                Store store;
                lock (_stores)
                {
                    string userName = (string)user["userName"];
                    if (!_stores.TryGetValue(userName, out store))
                        _stores[userName] = store = new Store(userName);
                }
                lock (store)
                    answer = operation(request, store);
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                answer = Failure(400, "The request could not be read.", e.Message);
            }
            await Portal.Json(ctx, answer);
        }

        /// <summary>The catalogue user whose name and password the Basic header carries, or null.</summary>
        private static JsonObject BasicUser(HttpContext ctx)
        {
            string header = ctx.Request.Headers.Authorization;
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = credentials.IndexOf(':');
            var user = colon < 0 ? null : Catalog.FindUser(credentials.Substring(0, colon));
            return user != null && (string)user["password"] == credentials.Substring(colon + 1) ? user : null;
        }

        #region Ticket maps and locations

        private static JsonObject SetupSkuMaps(JsonObject request, Store store)
        {
            var failed = new JsonArray();
            foreach (var map in Items(request, "SkuMapList"))
            {
                string ticket = Str(map, "MfTicketNumber"), sku = Str(map, "MerchantSku");
                var byTicket = store.Maps.FirstOrDefault(m => m.Ticket == ticket);
                var bySku = store.Maps.FirstOrDefault(m => m.Sku == sku);
                if (string.IsNullOrEmpty(ticket))
                    failed.Add(Failed(map, TicketNotFound, "The MF ticket number is missing."));
                else if (string.IsNullOrEmpty(sku))
                    failed.Add(Failed(map, SkuNotFound, "The merchant SKU is missing."));
                else if (byTicket != null && byTicket.Sku != sku)
                    failed.Add(Failed(map, TicketMappedToAnotherSku, $"Ticket {ticket} is already mapped to SKU {byTicket.Sku}."));
                else if (bySku != null && bySku.Ticket != ticket)
                    failed.Add(Failed(map, SkuMappedToAnotherTicket, $"SKU {sku} is already mapped to ticket {bySku.Ticket}."));
                else
                {
                    store.Maps.Remove(byTicket);
                    store.Maps.Add(new SkuMap { Ticket = ticket, Sku = sku, Prefix = Str(map, "SkuPrefix"), PostFix = Str(map, "SkuPostFix") });
                }
            }
            return Processed(new JsonObject(), failed);
        }

        /// <summary>Adds each entry's quantity to its ticket's stock at that location.</summary>
        private static JsonObject SaveSkuLocation(JsonObject request, Store store)
        {
            var failed = new JsonArray();
            foreach (var save in Items(request, "SkuLocationList"))
            {
                if (string.IsNullOrEmpty(Str(save, "MfTicketNumber")))
                {
                    failed.Add(Failed(save, TicketNotFound, "The MF ticket number is missing."));
                    continue;
                }
                var location = store.Locations.FirstOrDefault(l => l.IsAt(save));
                if (location == null)
                    store.Locations.Add(location = new Location
                    {
                        Ticket = Str(save, "MfTicketNumber"), Zone = Str(save, "Zone") ?? "", Aisle = Str(save, "Aisle") ?? "",
                        Bay = Str(save, "Bay") ?? "", Shelf = Str(save, "Shelf") ?? "",
                    });
                location.Qty += (int?)save["Qty"] ?? 0;
            }
            return Processed(new JsonObject(), failed);
        }

        /// <summary>Sets the stock of each entry's ticket at that location to 0.</summary>
        private static JsonObject RemoveAllQtyFromSkuLocation(JsonObject request, Store store)
        {
            var failed = new JsonArray();
            foreach (var save in Items(request, "SkuLocationList"))
            {
                var location = store.Locations.FirstOrDefault(l => l.IsAt(save) && l.Qty > 0);
                if (location == null)
                    failed.Add(Failed(save, NoLocation, $"Ticket {Str(save, "MfTicketNumber")} has no stock at this location."));
                else
                    location.Qty = 0;
            }
            return Processed(new JsonObject(), failed);
        }

        /// <summary>The stock of the tickets asked for, by ticket number or by the merchant SKU mapped to one.</summary>
        private static JsonObject GetSkuLocations(JsonObject request, Store store)
        {
            var stock = new JsonArray();
            var failed = new JsonArray();
            foreach (var ticket in Strings(request, "MfTicketNumberList"))
                AddStock(store, ticket, null, stock, failed);
            foreach (var sku in Strings(request, "MerchantSkuList"))
            {
                var map = store.Maps.FirstOrDefault(m => m.Sku == sku);
                if (map == null)
                    failed.Add(StockFailed(null, sku, SkuNotFound, $"SKU {sku} is mapped to no ticket."));
                else
                    AddStock(store, map.Ticket, sku, stock, failed);
            }
            return Processed(new JsonObject { ["SkuStockList"] = stock }, failed);
        }

        private static void AddStock(Store store, string ticket, string sku, JsonArray stock, JsonArray failed)
        {
            var locations = store.Stock(ticket).ToList();
            if (locations.Count > 0)
                locations.ForEach(l => stock.Add(SkuStock(l)));
            else if (store.Knows(ticket))
                failed.Add(StockFailed(ticket, sku, NoLocation, $"Ticket {ticket} has no stock at any location."));
            else
                failed.Add(StockFailed(ticket, sku, TicketNotFound, $"Ticket {ticket} was not found."));
        }

        private static JsonObject GetAllSkuLocations(JsonObject request, Store store) =>
            Success(new JsonObject { ["SkuStockList"] = new JsonArray(store.Locations.Where(l => l.Qty > 0).Select(SkuStock).ToArray()) });

        /// <summary>Where each order line's merchant SKU is kept: the locations of the ticket mapped to it, when their stock covers the line.</summary>
        private static JsonObject GetOrderLocation(JsonObject request, Store store)
        {
            var locations = new JsonArray();
            var failed = new JsonArray();
            foreach (var order in Items(request, "SkuOrderList"))
            {
                string sku = Str(order, "MerchantSku");
                var map = store.Maps.FirstOrDefault(m => m.Sku == sku);
                var stock = map == null ? new List<Location>() : store.Stock(map.Ticket).ToList();
                int inStock = stock.Sum(l => l.Qty);
                if (map == null)
                    failed.Add(Failed(order, SkuNotFound, $"SKU {sku} is mapped to no ticket."));
                else if (inStock == 0)
                    failed.Add(Failed(order, NoStock, $"SKU {sku} has no stock."));
                else if (inStock < ((int?)order["Qty"] ?? 0))
                    failed.Add(Failed(order, InsufficientQty, $"SKU {sku} has {inStock} in stock, fewer than the order wants."));
                else
                    foreach (var l in stock)
                        locations.Add(new JsonObject
                        {
                            ["MerchantSku"] = sku, ["Zone"] = l.Zone, ["Aisle"] = l.Aisle, ["Bay"] = l.Bay, ["Shelf"] = l.Shelf,
                            ["SkuPrefix"] = map.Prefix, ["SkuSuffix"] = map.PostFix,
                        });
            }
            return Processed(new JsonObject { ["SkuLocationOrderList"] = locations }, failed);
        }

        private static JsonObject SkuStock(Location l) => new JsonObject
        {
            ["MfTicketNumber"] = l.Ticket, ["Zone"] = l.Zone, ["Aisle"] = l.Aisle, ["Bay"] = l.Bay, ["Shelf"] = l.Shelf, ["InStockQuantity"] = l.Qty,
        };

        private static JsonObject StockFailed(string ticket, string sku, int reason, string message) => new JsonObject
        {
            ["MfTicketNumber"] = ticket, ["MerchantSku"] = sku, ["FailedErrorCode"] = reason, ["ErrorMsgFriendly"] = message, ["ErrorMsg_InternalDebug"] = null,
        };

        #endregion

        #region Orders, reports and inventory (catalog.json)

        /// <summary>The user's orders in the catalogue.</summary>
        private static IEnumerable<JsonObject> Orders(Store store) =>
            (Catalog.Root["mfOrders"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(o => string.Equals((string)o["userName"], store.UserName, StringComparison.OrdinalIgnoreCase));

        private static string Title(string asin) =>
            (string)Catalog.Items.OfType<JsonObject>().FirstOrDefault(i => (string)i["asin"] == asin)?["title"];

        private static JsonNode OrderRow(JsonObject o) => new JsonObject
        {
            ["OrderId"] = (string)o["orderId"], ["OrderItemId"] = (string)o["orderItemId"], ["SKU"] = (string)o["sku"],
            ["AmznAsin"] = (string)o["asin"], ["ProductName"] = Title((string)o["asin"]), ["QtyPurchased"] = (int)o["qty"],
            ["ShipServiceLevel"] = (string)o["shipServiceLevel"], ["ShipCity"] = (string)o["shipCity"], ["ShipState"] = (string)o["shipState"],
            ["ShipPostalCode"] = (string)o["shipPostalCode"], ["ShipCountry"] = (string)o["shipCountry"],
        };

        private static JsonObject SubmitReport(Store store, string kind, int? days)
        {
            var id = Guid.NewGuid().ToString("N");
            store.Reports[id] = (kind, days);
            return Success(new JsonObject { ["ReportRequestId"] = id });
        }

        /// <summary>
        /// The requested report as tab-separated text with a header line (the unshipped orders, or all orders bought within
        /// the requested days, with their status); it becomes the last saved report of its kind.
        /// </summary>
        private static JsonObject DownloadReport(JsonObject request, Store store, string kind)
        {
            if (!store.Reports.TryGetValue(Str(request, "ReportRequestId") ?? "", out var report) || report.Kind != kind)
                return Failure(404, "The report request was not found.");
            var orders = Orders(store).Where(o => kind == AllOrdersReport
                ? report.Days == null || (int)o["daysAgo"] <= report.Days
                : !(bool)o["shipped"]).ToList();
            if (orders.Count == 0)
                return Success(new JsonObject { ["IsReportDownloaded"] = false, ["IsNoData_StopClientLooping"] = true, ["ReportContent"] = null });
            var columns = "OrderId\tOrderItemId\tPurchaseDate\tSKU\tAmznAsin\tProductName\tQtyPurchased\tShipServiceLevel\tShipCity\tShipState\tShipPostalCode\tShipCountry";
            var content = new StringBuilder(kind == AllOrdersReport ? columns + "\tStatus\n" : columns + "\n");
            foreach (var o in orders)
            {
                content.Append(string.Join("\t", (string)o["orderId"], (string)o["orderItemId"], DateTime.UtcNow.Date.AddDays(-(int)o["daysAgo"]).ToString("yyyy-MM-dd"),
                    (string)o["sku"], (string)o["asin"], Title((string)o["asin"]), (int)o["qty"], (string)o["shipServiceLevel"], (string)o["shipCity"],
                    (string)o["shipState"], (string)o["shipPostalCode"], (string)o["shipCountry"]));
                content.Append(kind == AllOrdersReport ? ((bool)o["shipped"] ? "\tShipped\n" : "\tUnshipped\n") : "\n");
            }
            store.LastSaved[kind] = (content.ToString(), DateTime.UtcNow);
            return Success(new JsonObject { ["IsReportDownloaded"] = true, ["IsNoData_StopClientLooping"] = false, ["ReportContent"] = content.ToString() });
        }

        private static JsonObject LastSavedReport(Store store, string kind)
        {
            store.LastSaved.TryGetValue(kind, out var saved);
            return Success(new JsonObject { ["LastSavedReportContent"] = saved.Content, ["LastSavedDate"] = saved.Date });
        }

        /// <summary>The user's inventory in the catalogue, with as many fields as the return option asks for.</summary>
        private static JsonObject GetAllInvItems3(JsonObject request, Store store)
        {
            int option = (int?)request["ReturnOption"] ?? 0;
            if (option < 1 || option > 3)
                return Failure(400, "Choose what to return.");
            var items = new JsonArray();
            foreach (var inv in (Catalog.Root["mfInventory"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(i => string.Equals((string)i["userName"], store.UserName, StringComparison.OrdinalIgnoreCase)))
            {
                string asin = (string)inv["asin"];
                var item = new JsonObject { ["S"] = (string)inv["sku"], ["A"] = asin };
                if (option < 3)
                {
                    var listed = Catalog.Items.OfType<JsonObject>().FirstOrDefault(i => (string)i["asin"] == asin);
                    item["C"] = Array.IndexOf(Conditions, (string)inv["condition"]) + 1;
                    item["Q"] = (int)inv["qty"];
                    item["P"] = (decimal?)inv["price"];
                    item["F"] = (bool)inv["fba"];
                    item["ASR"] = (int?)listed?["salesRank"];
                    if (option == 1)
                        item["FN"] = Title(asin);
                }
                items.Add(item);
            }
            return Success(new JsonObject { ["InvItemList"] = items });
        }

        #endregion

        #region Answers

        private static JsonObject Success(JsonObject answer)
        {
            answer["IsSuccessful"] = true;
            answer["ErrorCode"] = 0;
            answer["ErrorMsgFriendly"] = null;
            answer["ErrorMsgInternal_DebugOnly"] = null;
            return answer;
        }

        private static JsonObject Failure(int code, string message, string debug = null) => new JsonObject
        {
            ["IsSuccessful"] = false, ["ErrorCode"] = code, ["ErrorMsgFriendly"] = message, ["ErrorMsgInternal_DebugOnly"] = debug,
        };

        /// <summary>A call that went through, with the entries that failed.</summary>
        private static JsonObject Processed(JsonObject answer, JsonArray failed)
        {
            answer["IsAllItemsProcessed"] = failed.Count == 0;
            answer["FailedItems"] = failed;
            return Success(answer);
        }

        /// <summary>The entry as sent, with why it failed.</summary>
        private static JsonObject Failed(JsonObject entry, int reason, string message)
        {
            var failed = entry.DeepClone().AsObject();
            failed["FailedErrorCode"] = reason;
            failed["ErrorMsgFriendly"] = message;
            failed["ErrorMsg_InternalDebug"] = null;
            return failed;
        }

        private static IEnumerable<JsonObject> Items(JsonObject request, string name) =>
            (request[name] as JsonArray ?? new JsonArray()).OfType<JsonObject>();

        private static IEnumerable<string> Strings(JsonObject request, string name) =>
            (request[name] as JsonArray ?? new JsonArray()).Select(n => (string)n).Where(s => s != null);

        private static string Str(JsonObject o, string name) => (string)o[name];

        #endregion
    }
}
