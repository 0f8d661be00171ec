// Stands in for the live price service (LiveQuery.asmx): price lookups, title search, rank/price charts,
// restriction checks, buyback quotes, the account calls and the manual's e-mail (logged, not sent), all
// computed from the catalogue. SOAP 1.1 in the XmlSerializer form that the WCF proxy in 002
// com/syvovia3/www/LiveQuery.cs speaks; the operations that answer a JSON string (LivePriceQuery5AbbrJson,
// LiveChartInfoRed) carry the proxy's types as JSON.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;

namespace Servers
{
    public static class LiveQuery
    {
        public const string InvalidAccountMessage = "Invalid user ID or password.";
        public const string UnpaidPlanMessage = "No paid plan: database download and live lookup are not subscribed.";

        private static readonly XNamespace T = Soap.Tempuri;
        private static readonly string[] UsedConditions = { "LN", "VG", "G", "A" };

        /// <summary>Barcodes the clients reported as not found (InsertNotFound), oldest first.</summary>
        public static readonly ConcurrentQueue<string> NotFound = new ConcurrentQueue<string>();

        public static void Map(WebApplication app)
        {
            Soap.Map(app, "LiveQuery.asmx", (ctx, operation, request) => operation switch
            {
                "LivePriceQuery5AbbrJson" => PriceQuery(request, true),
                "LivePriceQuery5Lite" => PriceQuery(request, false),
                "TitleSearch" => TitleSearch(request),
                "LiveChartInfoRed" => Chart(request, true),
                "LiveChartInfo" => Chart(request, false),
                "LiveCheckRestriction" => Restriction(request),
                "LiveBuyBackInfo" => BuyBack(request),
                "LiveBuyBackInfoPut" => PutBuyBack(request),
                "SbybAddToCart" => AddToCart(request, SellBackYourBook),
                "BooksRunAddToCart" => AddToCart(request, BooksRun),
                "SbybCheckoutCart" => CheckoutCart(request, SellBackYourBook),
                "BooksRunCheckoutCart" => CheckoutCart(request, BooksRun),
                "ZFAddToCart" => ZiffitAdd(request),
                "ZFCheckoutCart" => ZiffitCheckout(ctx, request),
                "ExistingFbaScanLogin" => ExistingLogin(request),
                "RegisterFbaScanAccount" => Register(request),
                "UserScoutlyLogin" => SignIn(request, true),
                "UserScoutlyLogout" => SignIn(request, false),
                "ActivateUserLitePlanSubscription" or "ActivateUserProPlanSubscription" => Plan(false, "No purchase of this plan was found."),
                "TerminateUserLitePlanSubscription" or "TerminateUserProPlanSubscription" => Plan(false, "This account has no active plan."),
                "RemoveUserPlan" => "This account has no active plan.",
                "HasAcitveIosSubscription" => "false",
                "GetLatestAppVersion" => (string)Catalog.Root["app"]?["latestVersion"],
                "EmailManual" => EmailManual(request),
                "InsertNotFound" => InsertNotFound(request),
                _ => throw new InvalidOperationException("unknown operation " + operation),
            });
        }

        // ---- price lookup ----

        /// <summary>
        /// The items a barcode or ASIN matches, none when it is unknown (the app shows "Not Found").
        /// As JSON (AbbrResult5, short names) or as SOAP (LivePriceQueryResult5 with MediaInfoType7 items).
        /// </summary>
        private static object PriceQuery(XElement request, bool json)
        {
            var code = Soap.Arg(request, "inputBarcode")?.Trim();
            var trend = TrendSetting(request.Elements().FirstOrDefault(e => e.Name.LocalName == "trendSetting"));
            var withBuyBack = HasArg(request, "buyBackSetting");
            var withFairPrice = HasArg(request, "fairPriceSetting");
            var signedIn = SignedIn(request);
            var items = signedIn ? Find(code).Select(i => Answer(i, code, trend, withBuyBack, withFairPrice)).ToList() : new List<ItemAnswer>();
            if (json)
            {
                var result = Result(signedIn);
                result["NumberOfRequestsAllowed"] = 0;
                result["Items"] = new JsonArray(items.Select(i => (JsonNode)i.ToJson()).ToArray());
                return result.ToJsonString();
            }
            return ResultXml(signedIn).Concat(new object[]
            {
                new XElement(T + "NumberOfRequestsAllowed", 0),
                new XElement(T + "outputMediaTypeList", items.Select(i => i.ToXml("MediaInfoType7"))),
            });
        }

        private sealed class Offer
        {
            public string Condition;
            public decimal Price, Shipping;
            public bool Fba, BuyBox, Amazon;
            public decimal Landed => Price + Shipping;
            public bool IsNew => Condition == "N";
        }

        private sealed class Trend
        {
            public int FairPriceDiv10;
            public int[] Ranks, Lowest, BuyBox;
        }

        /// <summary>One item's answer, worked out from its catalogue entry.</summary>
        private sealed class ItemAnswer
        {
            public string Barcode, Asin, Title, Image, Category, SizeTier, UsedBuyBoxCondition;
            public float Weight, ShipWeight, FbaFee, ClosingFee, MonthlyStorage;
            public int ReferralPercent, TotalUsed, TotalNew, UsedFba, NewFba, UsedMerchant, NewMerchant, DailySales;
            public ulong Rank, AvgRank;
            public decimal AmazonPrice, UsedBuyBox, NewBuyBox, LowestUsedFba, LowestNewFba;
            public List<Offer> Used, New;
            public List<(DateTime Date, ulong Rank)> History;
            public Trend Trend;
            public JsonArray BuyBack;

            public JsonObject ToJson() => new JsonObject
            {
                ["BC"] = Barcode, ["ASIN"] = Asin, ["Tt"] = Title, ["TotalUsed"] = TotalUsed, ["TotalNew"] = TotalNew,
                ["Rank"] = Rank, ["Img"] = Image, ["IWeight"] = Weight, ["CT"] = Category, ["FbaFee"] = FbaFee,
                ["AZ"] = AmazonPrice, ["RefPer"] = ReferralPercent, ["OneMonthStorage"] = MonthlyStorage, ["VLC"] = ClosingFee,
                ["STier"] = SizeTier, ["ShipWeight"] = ShipWeight, ["AvgRank"] = AvgRank, ["AmznPGroup"] = Category,
                ["UFbaCount"] = UsedFba, ["NFbaCount"] = NewFba, ["UMFCount"] = UsedMerchant, ["NMFCount"] = NewMerchant,
                ["BBUsedP"] = UsedBuyBox, ["BBUsedCond"] = UsedBuyBoxCondition, ["BBNewP"] = NewBuyBox,
                ["LUsedFbaP"] = LowestUsedFba, ["LNewFbaP"] = LowestNewFba, ["DailySalesCount"] = DailySales,
                ["UsedOT"] = new JsonArray(Used.Select(o => (JsonNode)OfferJson(o)).ToArray()),
                ["NewOT"] = new JsonArray(New.Select(o => (JsonNode)OfferJson(o)).ToArray()),
                ["RHist"] = new JsonArray(History.Select(h => (JsonNode)h.Rank).ToArray()),
                ["DailyRankHistory"] = new JsonArray(History.Select(h => (JsonNode)new JsonObject
                    { ["RecordedDate"] = h.Date.ToString("s", CultureInfo.InvariantCulture), ["RankValue"] = h.Rank }).ToArray()),
                ["RankPriceTrendData"] = TrendJson(Trend),
                ["BuyBackResult"] = BuyBack == null ? null : new JsonObject
                    { ["IsThisIsbnProcessed"] = true, ["VendorOffers"] = BuyBack.DeepClone() },
            };

            public XElement ToXml(string element) => new XElement(T + element,
                E("InputBarCode", Barcode), E("ASIN", Asin), E("Title", Title),
                E("UsedPrice", Used.Select(o => OfferXml(o))), E("NewPrice", New.Select(o => OfferXml(o))),
                E("TotalUsed", TotalUsed), E("TotalNew", TotalNew), E("SalesRank", Rank), E("ImageURL", Image),
                E("Weight", Weight), E("Category", Category), E("FBACost", FbaFee), E("AmazonPrice", AmazonPrice),
                E("AmazonPriceValue", AmazonPrice),
                E("ReferralFeePercentage", ReferralPercent), E("OneMonthStorage", MonthlyStorage), E("VariableClosingFee", ClosingFee),
                E("ProductSizeTier", SizeTier), E("ItemWeight", Weight), E("OutboundShippingWeight", ShipWeight),
                E("ConsolidatedPerUnitFbaFee", FbaFee),
                E("AvgSalesRank", AvgRank), E("AmznMwsProductGroup", Category), E("TotalUsedFbaOffers", UsedFba),
                E("TotalNewFbaOffers", NewFba), E("TotalUsedMerchantOffers", UsedMerchant), E("TotalNewMerchantOffers", NewMerchant),
                E("BuyBoxUsedListPrice", UsedBuyBox), E("BuyBoxUsedSubCond", UsedBuyBoxCondition), E("BuyBoxNewListPrice", NewBuyBox),
                E("LowestUsedFbaListPrice", LowestUsedFba), E("LowestNewFbaListPrice", LowestNewFba),
                E("RankHistory", History.Select(h => E("unsignedLong", h.Rank))), E("HistSize", History.Count),
                E("DailySalesCount", DailySales), TrendXml("RankPriceTrendData", Trend),
                BuyBack == null ? null : E("BuyBackResult", E("IsThisIsbnProcessed", true), E("VendorOffers", BuyBack.Select(q =>
                    E("BuyBackInfo", E("VendorCode", (int)q["VendorCode"]), E("QuotePrice", (decimal)q["QuotePrice"]))))),
                E("DailyRankHistory", History.Select(h => E("RankHistByDate", E("RecordedDate", h.Date), E("RankValue", h.Rank)))));
        }

        private static ItemAnswer Answer(JsonObject item, string code, (int Points, int Days)? trend, bool withBuyBack, bool withFairPrice)
        {
            var fees = item["fees"]?.AsObject() ?? new JsonObject();
            var offers = item["offers"].AsArray().Select(o => new Offer
            {
                Condition = (string)o["condition"], Price = (decimal)o["price"], Shipping = (decimal)o["shipping"],
                Fba = (bool)o["fba"], BuyBox = (bool)o["buyBox"], Amazon = (bool)o["amazon"],
            }).OrderBy(o => o.Landed).ToList();
            var used = offers.Where(o => !o.IsNew).ToList();
            var @new = offers.Where(o => o.IsNew).ToList();
            var history = History(item);
            var weight = (float)(double)item["weight"];
            var answer = new ItemAnswer
            {
                Barcode = code, Asin = (string)item["asin"], Title = (string)item["title"], Image = string.Empty,
                Category = (string)item["category"], Weight = weight, ShipWeight = (float)Math.Round(weight + 0.2, 2),
                SizeTier = (string)fees["sizeTier"], ReferralPercent = (int?)fees["referralPercent"] ?? 0,
                FbaFee = (float?)(double?)fees["fbaFee"] ?? 0, ClosingFee = (float?)(double?)fees["closingFee"] ?? 0,
                MonthlyStorage = (float?)(double?)fees["monthlyStorage"] ?? 0,
                Rank = (ulong)item["salesRank"], Used = used, New = @new,
                TotalUsed = used.Count, TotalNew = @new.Count,
                UsedFba = used.Count(o => o.Fba), NewFba = @new.Count(o => o.Fba),
                UsedMerchant = used.Count(o => !o.Fba), NewMerchant = @new.Count(o => !o.Fba),
                AmazonPrice = offers.FirstOrDefault(o => o.Amazon)?.Landed ?? 0,
                UsedBuyBox = used.FirstOrDefault(o => o.BuyBox)?.Landed ?? 0,
                UsedBuyBoxCondition = used.FirstOrDefault(o => o.BuyBox)?.Condition,
                NewBuyBox = @new.FirstOrDefault(o => o.BuyBox)?.Landed ?? 0,
                LowestUsedFba = used.FirstOrDefault(o => o.Fba)?.Landed ?? 0,
                LowestNewFba = @new.FirstOrDefault(o => o.Fba)?.Landed ?? 0,
                History = history.Select(h => (h.Date, h.Rank)).ToList(),
                AvgRank = history.Count == 0 ? 0 : (ulong)history.Average(h => (double)h.Rank),
                // A day whose rank improved on the day before counts as a sale; over the last 30 days.
                DailySales = history.Take(31).Zip(history.Skip(1), (day, before) => day.Rank < before.Rank).Count(s => s),
            };
            if (trend != null || withFairPrice)
                answer.Trend = MakeTrend(history, trend);
            if (withBuyBack && IsIsbn(code) && BuyBackProcessed(item))
                answer.BuyBack = new JsonArray(item["buyback"].AsArray().Select(q => (JsonNode)new JsonObject
                    { ["VendorCode"] = (int)q["vendor"], ["QuotePrice"] = (decimal)q["price"] }).OrderByDescending(q => (decimal)q["QuotePrice"]).ToArray());
            return answer;
        }

        private static JsonObject OfferJson(Offer o) =>
            new JsonObject { ["F"] = o.Fba, ["C"] = o.Condition, ["P"] = o.Landed, ["B"] = o.BuyBox, ["A"] = o.Amazon };

        private static XElement OfferXml(Offer o) => E("OfferType", E("Condition", o.Condition), E("LandedPrice", o.Landed),
            E("ShippingCost", o.Shipping), E("IsFBA", o.Fba), E("IsBuyBox", o.BuyBox), E("IsAmazon", o.Amazon));

        // ---- rank/price trend ----

        private record Day(DateTime Date, ulong Rank, decimal LowestUsed, decimal UsedBuyBox);

        /// <summary>The catalogue's dated history, newest first.</summary>
        private static List<Day> History(JsonObject item) =>
            (item["history"]?.AsArray() ?? new JsonArray()).Select(h => new Day(
                DateTime.ParseExact((string)h["date"], "yyyy-MM-dd", CultureInfo.InvariantCulture),
                (ulong)h["rank"], (decimal)h["lowestUsed"], (decimal)h["usedBuyBox"])).OrderByDescending(d => d.Date).ToList();

        /// <summary>
        /// Points <c>Days</c> apart from the newest day back, each the day itself or the nearest day before it;
        /// ranks in thousands, prices in tenths. The fair price is the average used buy box of the points
        /// (of the whole history when no trend was asked for, and then no points are returned).
        /// </summary>
        private static Trend MakeTrend(List<Day> history, (int Points, int Days)? setting)
        {
            var points = new List<Day>();
            if (history.Count > 0)
            {
                var (count, days) = setting ?? (history.Count, 1);
                for (var j = 0; j < count; j++)
                {
                    var date = history[0].Date.AddDays(-j * Math.Max(days, 1));
                    var day = history.FirstOrDefault(d => d.Date <= date);
                    if (day == null) break;
                    points.Add(day);
                }
            }
            var prices = points.Where(p => p.UsedBuyBox > 0).Select(p => p.UsedBuyBox).ToList();
            return new Trend
            {
                FairPriceDiv10 = prices.Count == 0 ? 0 : (int)Math.Round(prices.Average() * 10),
                Ranks = setting == null ? null : points.Select(p => (int)Math.Round(p.Rank / 1000.0)).ToArray(),
                Lowest = setting == null ? null : points.Select(p => (int)Math.Round(p.LowestUsed * 10)).ToArray(),
                BuyBox = setting == null ? null : points.Select(p => (int)Math.Round(p.UsedBuyBox * 10)).ToArray(),
            };
        }

        private static JsonObject TrendJson(Trend t) => t == null ? null : new JsonObject
        {
            ["FairPriceDiv10"] = t.FairPriceDiv10,
            ["RankMultiply1000Desc"] = Ints(t.Ranks), ["LowestUsedDiv10Desc"] = Ints(t.Lowest), ["UsedBBDiv10Desc"] = Ints(t.BuyBox),
        };

        private static XElement TrendXml(string element, Trend t) => t == null ? null : E(element, E("FairPriceDiv10", t.FairPriceDiv10),
            t.Ranks == null ? null : E("RankMultiply1000Desc", t.Ranks.Select(v => E("int", v))),
            t.Lowest == null ? null : E("LowestUsedDiv10Desc", t.Lowest.Select(v => E("int", v))),
            t.BuyBox == null ? null : E("UsedBBDiv10Desc", t.BuyBox.Select(v => E("int", v))));

        private static JsonArray Ints(int[] values) => values == null ? null : new JsonArray(values.Select(v => (JsonNode)v).ToArray());

        private static (int, int)? TrendSetting(XElement setting)
        {
            if (setting == null || setting.Attributes().Any(a => a.Name.LocalName == "nil" && a.Value == "true") || !setting.HasElements)
                return null;
            return (int.Parse(Soap.Arg(setting, "NumOfDataPointsInTrend")), int.Parse(Soap.Arg(setting, "NumOfDaysSeparatedInTrend")));
        }

        /// <summary>An item's rank/price trend (LiveChartResult), as JSON or SOAP.</summary>
        private static object Chart(XElement request, bool json)
        {
            var signedIn = SignedIn(request);
            var item = signedIn ? Find(Soap.Arg(request, "asin")).FirstOrDefault() : null;
            var setting = TrendSetting(request.Elements().FirstOrDefault(e => e.Name.LocalName == "trendSetting")) ?? (122, 6);
            var trend = item == null ? null : MakeTrend(History(item), setting);
            var error = !signedIn ? null : item == null ? "Item not found." : null;
            if (json)
            {
                var result = Result(signedIn && item != null, error);
                result["RankPriceTrendData"] = TrendJson(trend);
                return result.ToJsonString();
            }
            return ResultXml(signedIn && item != null, error).Append(TrendXml("RankPriceTrendData", trend));
        }

        // ---- title search, restriction, buyback ----

        /// <summary>Items whose titles hold every word searched; within the media type when the catalogue knows it.</summary>
        private static object TitleSearch(XElement request)
        {
            var signedIn = SignedIn(request);
            var words = (Soap.Arg(request, "title") ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var mediaType = Soap.Arg(request, "mediaType");
            var items = Catalog.Items.OfType<JsonObject>().ToList();
            if (items.Any(i => string.Equals((string)i["category"], mediaType, StringComparison.OrdinalIgnoreCase)))
                items = items.Where(i => string.Equals((string)i["category"], mediaType, StringComparison.OrdinalIgnoreCase)).ToList();
            if (signedIn && words.Length == 0) return ResultXml(false, "Enter a title to search.");
            var matches = !signedIn ? new List<JsonObject>()
                : items.Where(i => words.All(w => ((string)i["title"]).Contains(w, StringComparison.OrdinalIgnoreCase))).ToList();
            return ResultXml(signedIn).Append(E("MatchedItems", matches.Select(i => E("MediaInfoType",
                E("ASIN", (string)i["asin"]), E("Title", (string)i["title"]), E("SalesRank", (ulong)i["salesRank"]),
                E("ImageURL", string.Empty), E("Category", (string)i["category"])))));
        }

        /// <summary>Whether the seller may list the item: allowed, restricted in the listed conditions, or unknown.</summary>
        private static object Restriction(XElement request)
        {
            var signedIn = SignedIn(request);
            var item = signedIn ? Find(Soap.Arg(request, "asin")).FirstOrDefault() : null;
            var restricted = item?["restricted"]?.AsArray().Select(c => (string)c).ToList() ?? new List<string>();
            return ResultXml(signedIn).Concat(new object[]
            {
                E("IsAllowed", item != null && restricted.Count == 0), E("IsRetricted", restricted.Count > 0),
                E("IsUnknown", item == null), E("IsMerchantIdNotFound", false), E("IsMwsAuthExpired", false),
                E("RestrictedDetails", restricted.Select(c => E("RestrictedCondition", E("SCondId", c)))),
            });
        }

        /// <summary>The buyback quotes for an ISBN, best first.</summary>
        private static object BuyBack(XElement request)
        {
            var signedIn = SignedIn(request);
            var code = Soap.Arg(request, "inputBarcode");
            var item = signedIn && IsIsbn(code) ? Find(code).FirstOrDefault() : null;
            if (item == null)
                return ResultXml(false, signedIn ? "No buyback quotes for " + code : InvalidAccountMessage,
                    signedIn ? "BuybackInfoNotFound" : "InvalidAccount");
            // An ISBN the service has not gathered quotes for yet (buybackProcessed false) comes without offers.
            var processed = BuyBackProcessed(item);
            return ResultXml(true).Append(E("BuyBackResult", E("IsThisIsbnProcessed", processed),
                E("VendorOffers", item["buyback"].AsArray().Where(q => processed).OrderByDescending(q => (decimal)q["price"]).Select(q =>
                    E("BuyBackInfo", E("VendorCode", (int)q["vendor"]), E("QuotePrice", (decimal)q["price"]))))));
        }

        /// <summary>Quotes the app gathered elsewhere join the item's quotes, replacing the same vendor's.</summary>
        private static object PutBuyBack(XElement request)
        {
            var item = SignedIn(request) ? Find(Soap.Arg(request, "inputBarcode")).FirstOrDefault() : null;
            if (item == null) return "false";
            var quotes = item["buyback"].AsArray();
            lock (quotes)
            {
                foreach (var offer in request.Descendants().Where(e => e.Name.LocalName == "BuyBackInfo"))
                {
                    var vendor = int.Parse(Soap.Arg(offer, "VendorCode"));
                    var price = decimal.Parse(Soap.Arg(offer, "QuotePrice"), CultureInfo.InvariantCulture);
                    foreach (var old in quotes.Where(q => (int)q["vendor"] == vendor).ToList()) quotes.Remove(old);
                    quotes.Add(new JsonObject { ["vendor"] = vendor, ["price"] = price });
                }
                item.Remove("buybackProcessed");
            }
            return "true";
        }

        // ---- buyback carts (vendor codes as the app's BsVendorEnum) ----

        private const int SellBackYourBook = 25, BooksRun = 809, Ziffit = 836;

        /// <summary>Open Ziffit carts by id: the accepted barcodes and prices.</summary>
        private static readonly ConcurrentDictionary<string, List<(string Barcode, decimal Price)>> ZiffitCarts =
            new ConcurrentDictionary<string, List<(string, decimal)>>();

        /// <summary>The vendor's quote for a barcode, 0 when it does not buy it.</summary>
        private static decimal Quote(string barcode, int vendor) =>
            Find(barcode).SelectMany(i => i["buyback"].AsArray()).Where(q => (int)q["vendor"] == vendor)
                .Select(q => (decimal)q["price"]).DefaultIfEmpty(0).Max();

        /// <summary>The vendor confirms its quote for the book, or 0 and why not.</summary>
        private static object AddToCart(XElement request, int vendor)
        {
            if (!SignedIn(request)) return ResultXml(false);
            var price = Quote(Soap.Arg(request, "inputBarcode"), vendor);
            return ResultXml(true).Concat(new object[]
            {
                price == 0 ? E("ErrorMessage", "The vendor is not buying this book.") : null,
                E("CartData", E("CurrentConfirmedPrice", price)),
            });
        }

        /// <summary>The books' confirmed total.</summary>
        private static object CheckoutCart(XElement request, int vendor)
        {
            if (!SignedIn(request)) return ResultXml(false);
            var total = request.Descendants().Where(e => e.Name.LocalName == "BuyBackCartItem")
                .Sum(i => Quote(Soap.Arg(i, "Barcode"), vendor));
            return ResultXml(true).Append(E("CartData", E("CurrentConfirmedPrice", total)));
        }

        /// <summary>Adds a book to a Ziffit cart (a new one when no id is given) when Ziffit quotes it.</summary>
        private static object ZiffitAdd(XElement request)
        {
            if (!SignedIn(request)) return ResultXml(false);
            var barcode = Soap.Arg(request, "inputBarcode");
            var cartId = Soap.Arg(request, "cartId");
            if (string.IsNullOrEmpty(cartId)) cartId = Guid.NewGuid().ToString("N");
            var cart = ZiffitCarts.GetOrAdd(cartId, _ => new List<(string, decimal)>());
            var price = Quote(barcode, Ziffit);
            lock (cart)
            {
                if (price > 0) cart.Add((barcode, price));
                return ResultXml(true).Append(ZiffitCart(cartId, cart, price > 0, null));
            }
        }

        /// <summary>Closes a Ziffit cart and hands out its checkout page.</summary>
        private static object ZiffitCheckout(Microsoft.AspNetCore.Http.HttpContext ctx, XElement request)
        {
            var cartId = Soap.Arg(request, "cartId") ?? string.Empty;
            if (!SignedIn(request)) return ResultXml(false);
            if (!ZiffitCarts.TryRemove(cartId, out var cart) || cart.Count == 0)
                return ResultXml(false, "The cart is empty.");
            return ResultXml(true).Append(ZiffitCart(cartId, cart, true, Soap.BaseUrl(ctx) + "/ziffit/checkout/" + cartId));
        }

        private static XElement ZiffitCart(string cartId, List<(string Barcode, decimal Price)> cart, bool accepted, string checkoutUrl) =>
            E("CartData", E("CartId", cartId), E("IsLatestItemAccepted", accepted),
                accepted ? null : E("ErrorMsg", "Ziffit is not buying this book."),
                E("ItemsConfirmed", cart.Select(i => E("ZFCartItem", E("Barcode", i.Barcode), E("ConfirmedPrice", i.Price)))),
                checkoutUrl == null ? null : E("CheckoutUrl", checkoutUrl));

        private static object InsertNotFound(XElement request)
        {
            foreach (var barcode in request.Descendants().Where(e => !e.HasElements && e.Parent?.Name.LocalName == "barcodes"))
                NotFound.Enqueue(barcode.Value);
            return null;
        }

        // ---- accounts ----

        /// <summary>The account check: sign-in, and plans that are all unpaid (said in its message).</summary>
        private static object ExistingLogin(XElement request)
        {
            var signedIn = SignedIn(request);
            return new[]
            {
                E("IsAuthen", signedIn), E("Msg", signedIn ? UnpaidPlanMessage : InvalidAccountMessage),
                E("IsDbDownloadSubscribed", false), E("DaysLeftOnDbDownload", 0),
                E("IsLiveLookupSubscribed", false), E("ScanLeftForLiveLookup", 0),
            };
        }

        /// <summary>Makes an account (kept in memory) and hands out its new password.</summary>
        private static object Register(XElement request)
        {
            var userId = Soap.Arg(request, "userId")?.Trim();
            lock (Catalog.Users)
            {
                if (string.IsNullOrEmpty(userId) || Catalog.FindUser(userId) != null)
                    return new[] { E("IsRegistered", false), E("Msg", string.IsNullOrEmpty(userId) ? "A user ID is required." : "This user ID is already taken.") };
                var password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
                Catalog.Users.Add(new JsonObject { ["userName"] = userId, ["password"] = password, ["email"] = Soap.Arg(request, "email") });
                return new[] { E("IsRegistered", true), E("Msg", "Account created."), E("NewPassword", password) };
            }
        }

        /// <summary>
        /// Sign-in and sign-out carry no password, only a signature keyed with it (004 PelnelinSignatureManager:
        /// chained HMAC-SHA256 of the date, user id, sub id and signer string); it is checked against the
        /// catalogue password.
        /// </summary>
        private static object SignIn(XElement request, bool signIn)
        {
            var user = Catalog.FindUser(Soap.Arg(request, "userId"));
            var date = DateTime.Parse(Soap.Arg(request, "currentUtc"), CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            var ok = user != null && string.Equals(Soap.Arg(request, "signature"),
                Signature((string)user["userName"], (string)user["password"], date), StringComparison.OrdinalIgnoreCase);
            return new[] { E("IsSuccessful", ok), E("ErrorMsg", ok ? string.Empty : InvalidAccountMessage) };
        }

        private static string Signature(string userId, string password, DateTime date)
        {
            static byte[] Hash(byte[] key, string data) => HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(data));
            var key = Encoding.UTF8.GetBytes("PELNELINSign" + password);
            var hash = Hash(Hash(Hash(Hash(key, date.ToString("yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture)), userId),
                "SubscriptionByiOS"), userId + "||");
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>The manual for a catalogue account, to the address given: the mail is logged, not sent; empty when done.</summary>
        private static object EmailManual(XElement request)
        {
            if (!SignedIn(request)) return InvalidAccountMessage;
            Console.WriteLine($"LiveQuery: the manual mailed to {Soap.Arg(request, "email")} for {Soap.Arg(request, "userId")}");
            return string.Empty;
        }

        private static object Plan(bool ok, string message) => new[] { E("IsSuccessful", ok), E("ErrorMsg", ok ? string.Empty : message) };

        private static bool SignedIn(XElement request)
        {
            var user = Catalog.FindUser(Soap.Arg(request, "userId"));
            return user != null && (string)user["password"] == Soap.Arg(request, "password");
        }

        // ---- helpers ----

        /// <summary>The catalogue items found by this code: their ASIN or one of their barcodes (leading zeros aside).</summary>
        internal static IEnumerable<JsonObject> Find(string code)
        {
            if (string.IsNullOrWhiteSpace(code)) return Enumerable.Empty<JsonObject>();
            code = code.Trim();
            bool Same(string a) => string.Equals(a, code, StringComparison.OrdinalIgnoreCase) ||
                                   (a.All(char.IsDigit) && code.All(char.IsDigit) && a.TrimStart('0') == code.TrimStart('0'));
            return Catalog.Items.OfType<JsonObject>().Where(i =>
                Same((string)i["asin"]) || i["barcodes"].AsArray().Any(b => Same((string)b)));
        }

        private static bool BuyBackProcessed(JsonObject item) => (bool?)item["buybackProcessed"] != false;

        private static bool IsIsbn(string code) =>
            code != null && ((code.Length == 10 && code.Take(9).All(char.IsDigit)) || (code.Length == 13 && (code.StartsWith("978") || code.StartsWith("979"))));

        private static bool HasArg(XElement request, string name) =>
            request.Elements().Any(e => e.Name.LocalName == name && e.HasElements);

        private static JsonObject Result(bool ok, string error = null) => new JsonObject
        {
            ["IsSuccessful"] = ok,
            ["FailedErrorCode"] = ok || error != null ? 0 : 1,
            ["ErrorMessage"] = ok ? null : error ?? InvalidAccountMessage,
        };

        /// <summary>BaseResult's members; the error code by its ErrorType name.</summary>
        private static IEnumerable<object> ResultXml(bool ok, string error = null, string code = null) => new object[]
        {
            E("IsSuccessful", ok),
            E("FailedErrorCode", code ?? (ok || error != null ? "NoError" : "InvalidAccount")),
            ok ? null : E("ErrorMessage", error ?? InvalidAccountMessage),
        };

        private static XElement E(string name, params object[] content) =>
            new XElement(T + name, content.Select(c => c is XElement || c is IEnumerable<XElement> || c == null ? c : Text(c)));

        private static string Text(object value) => value switch
        {
            bool b => b ? "true" : "false",
            DateTime d => d.ToString("s", CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };
    }
}
