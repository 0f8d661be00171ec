// Stands in for the portal web API (009 WebApiService: Portal/Token and Portal/api/...): bearer tokens for the
// catalogue's accounts, the accounts' profit trigger sets and settings backups, kept in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public sealed class Portal
    {
        public const string IncorrectUserText = "Incorrect user ID or password";
        public const string IncorrectPasswordText = "The user name or password is incorrect.";
        public const string InactiveText = "Account is inactive";
        public const string DeniedText = "Authorization has been denied for this request.";

        private readonly SignalRHub _hub;
        private readonly ConcurrentDictionary<string, string> _tokens = new ConcurrentDictionary<string, string>();
        // Trigger sets by owner (a child account uses its parent's), settings backups by user and type.
        private readonly Dictionary<string, JsonArray> _triggerSets = new Dictionary<string, JsonArray>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, string> _rawData = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private int _lastSetId;

        private Portal(SignalRHub hub)
        {
            _hub = hub;
        }

        public static void Map(WebApplication app)
        {
            var portal = new Portal(SignalRHub.For(app));
            app.MapPost("/Portal/Token", portal.Token);
            app.MapGet("/Portal/api/ProfitTriggerAPI/IsCurrentUserChild", ctx => portal.Api(ctx, portal.IsCurrentUserChild));
            app.MapGet("/Portal/api/ProfitTriggerAPI/GetProfitTriggers", ctx => portal.Api(ctx, portal.GetProfitTriggers));
            app.MapPost("/Portal/api/ProfitTriggerAPI/SaveProfitTriggersData", ctx => portal.Api(ctx, portal.SaveProfitTriggersData));
            app.MapPost("/Portal/api/ProfitTriggerAPI/CheckProfitTriggerStatus", ctx => portal.Api(ctx, portal.CheckProfitTriggerStatus));
            app.MapPost("/Portal/api/ProfitTriggerAPI/SendDataToWndClient", ctx => portal.Api(ctx, portal.SendDataToWndClient));
            app.MapGet("/Portal/api/SettingsAPI/GetRawData", ctx => portal.Api(ctx, portal.GetRawData));
            app.MapPost("/Portal/api/SettingsAPI/SaveRawData", ctx => portal.Api(ctx, portal.SaveRawData));
        }

        /// <summary>The OAuth password grant: a token for an active catalogue account, else error and error_description.</summary>
        private async Task Token(HttpContext ctx)
        {
            var form = await ctx.Request.ReadFormAsync();
            if (form["grant_type"] != "password")
            {
                await Json(ctx, new JsonObject { ["error"] = "unsupported_grant_type" }, 400);
                return;
            }
            var user = Catalog.FindUser(form["Username"]);
            string error = user == null ? IncorrectUserText
                : (string)user["password"] != form["password"] ? IncorrectPasswordText
                : !IsActive(user) ? InactiveText
                : null;
            if (error != null)
            {
                await Json(ctx, new JsonObject { ["error"] = "invalid_grant", ["error_description"] = error }, 400);
                return;
            }
            var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()) + Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            _tokens[token] = (string)user["userName"];
            await Json(ctx, new JsonObject
            {
                ["access_token"] = token,
                ["token_type"] = "bearer",
                ["expires_in"] = 1209599,
                ["userName"] = (string)user["userName"],
            });
        }

        /// <summary>Runs an API call for the bearer token's account; 401 without a known token.</summary>
        private async Task Api(HttpContext ctx, Func<HttpContext, JsonObject, Task<JsonObject>> call)
        {
            string header = ctx.Request.Headers.Authorization;
            JsonObject user = null;
            if (header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                && _tokens.TryGetValue(header.Substring(7).Trim(), out var userName))
                user = Catalog.FindUser(userName);
            if (user == null)
            {
                await Json(ctx, Failure(DeniedText), 401);
                return;
            }
            JsonObject answer;
            try
            {
                answer = await call(ctx, user);
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                answer = Failure(e.Message);
            }
            answer["ServerDateUtc"] = DateTime.UtcNow;
            await Json(ctx, answer);
        }

        private Task<JsonObject> IsCurrentUserChild(HttpContext ctx, JsonObject caller)
        {
            string name = ctx.Request.Query["userName"];
            var user = string.IsNullOrEmpty(name) ? caller : Catalog.FindUser(name);
            if (user == null)
                return Task.FromResult(Failure(IncorrectUserText));
            return Task.FromResult(new JsonObject
            {
                ["IsChildUser"] = IsChild(user),
                ["ParentUsername"] = IsChild(user) ? (string)user["parentUserName"] : null,
                ["MessagingChannelSufix"] = (string)user["userName"],
                ["Success"] = true,
                ["ErrorMessage"] = null,
            });
        }

        private Task<JsonObject> GetProfitTriggers(HttpContext ctx, JsonObject user)
        {
            lock (_triggerSets)
            {
                var answer = Success();
                answer["ListResult"] = Sets(Owner(user)).DeepClone();
                return Task.FromResult(answer);
            }
        }

        /// <summary>
        /// Stores the sets sent: a set with no ID yet gets one, name and costs stay as stored, and a trigger whose
        /// rule differs from the stored one gets the next record version. The owner's accounts are told by the hub.
        /// </summary>
        private async Task<JsonObject> SaveProfitTriggersData(HttpContext ctx, JsonObject user)
        {
            var request = await Body(ctx);
            if (!(request?["List"] is JsonArray list) || list.Count == 0)
                return Failure("No trigger sets sent.");
            var owner = Owner(user);
            lock (_triggerSets)
            {
                var stored = Sets(owner);
                var saved = new JsonArray();
                foreach (var set in list.OfType<JsonObject>())
                {
                    int id = (int?)set["ProfitTriggerSetID"] ?? 0;
                    var old = stored.OfType<JsonObject>().FirstOrDefault(s => (int)s["ProfitTriggerSetID"] == id);
                    var categories = new JsonArray();
                    foreach (var category in (set["CategoryList"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    {
                        var triggers = new JsonArray();
                        foreach (var trigger in (category["ProfitTriggerList"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                        {
                            var copy = trigger.DeepClone().AsObject();
                            var before = FindTrigger(old, (int?)category["MediaID"] ?? 0, (int?)trigger["TriggerIndex"] ?? 0);
                            if (before != null)
                                copy["RecordVersion"] = SameRule(before, copy) ? (int)before["RecordVersion"]
                                    : Math.Max((int?)before["RecordVersion"] ?? 0, (int?)copy["RecordVersion"] ?? 0) + 1;
                            triggers.Add(copy);
                        }
                        categories.Add(new JsonObject { ["MediaID"] = (int?)category["MediaID"] ?? 0, ["ProfitTriggerList"] = triggers });
                    }
                    saved.Add(new JsonObject
                    {
                        ["ProfitTriggerSetID"] = old != null ? id : ++_lastSetId,
                        ["IsDefault"] = (bool?)set["IsDefault"] ?? false,
                        ["Name"] = old != null ? (string)old["Name"] : DefaultSetName,
                        ["ShippingCostPerLb"] = old != null ? (decimal)old["ShippingCostPerLb"] : DefaultShippingCostPerLb,
                        ["PurchaseCost"] = old != null ? (decimal)old["PurchaseCost"] : 0m,
                        ["CategoryList"] = categories,
                    });
                }
                _triggerSets[owner] = saved;
            }
            foreach (var account in Family(owner))
                _hub.SendToUser((string)account["userName"], PortalSync(IsChild(account), true));
            return Success();
        }

        /// <summary>Compares the device's set and record versions with the owner's default set.</summary>
        private async Task<JsonObject> CheckProfitTriggerStatus(HttpContext ctx, JsonObject caller)
        {
            var request = await Body(ctx) ?? new JsonObject();
            var user = Catalog.FindUser((string)request["CurrentUserName"]) ?? caller;
            lock (_triggerSets)
            {
                var sets = Sets(Owner(user)).OfType<JsonObject>().ToList();
                var set = sets.FirstOrDefault(s => (bool)s["IsDefault"]) ?? sets[0];
                int setId = (int)set["ProfitTriggerSetID"];
                bool setChange = ((int?)request["MobileDefaultTriggerSetID"] ?? 0) != setId;
                var updated = new JsonArray();
                if (!setChange)
                {
                    foreach (var category in (request["TriggerVersionList"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    {
                        int mediaId = (int?)category["CategoryID"] ?? 0;
                        var changed = new JsonArray();
                        foreach (var version in (category["Versions"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                        {
                            var trigger = FindTrigger(set, mediaId, (int?)version["TriggerIndex"] ?? 0);
                            if (trigger != null && (int?)trigger["RecordVersion"] != (int?)version["RecordVersion"])
                                changed.Add(trigger.DeepClone());
                        }
                        if (changed.Count > 0)
                            updated.Add(new JsonObject { ["MediaID"] = mediaId, ["ProfitTriggerList"] = changed });
                    }
                }
                var answer = Success();
                answer["isChildAccount"] = IsChild(user);
                answer["IsHidden"] = (bool?)user["hidden"] ?? false;
                answer["CountryID"] = (int?)user["countryId"] ?? 0;
                answer["IsDefaultTriggerChange"] = setChange;
                answer["IsTriggersChange"] = updated.Count > 0;
                answer["NewTriggerSetID"] = setId;
                answer["TriggerCogs"] = (decimal)set["PurchaseCost"];
                answer["TriggerShippingCost"] = (decimal)set["ShippingCostPerLb"];
                answer["UpdatedTriggers"] = updated;
                return answer;
            }
        }

        /// <summary>Hands a scanned number to the account's desktop client (its hub connections other than phones).</summary>
        private async Task<JsonObject> SendDataToWndClient(HttpContext ctx, JsonObject user)
        {
            var request = await Body(ctx) ?? new JsonObject();
            var message = new JsonObject
            {
                ["MessageType"] = 1,
                ["TurbolisterMobileMessages"] = new JsonObject { ["Barcode"] = (string)request["Data"], ["PingMessage"] = null, ["MsgType"] = 2 },
                ["PortalMessaging"] = null,
            };
            int sent = _hub.SendToUser((string)user["userName"], message.ToJsonString(), exceptDevice: "phone");
            return sent > 0 ? Success() : Failure("No desktop client is connected.");
        }

        private Task<JsonObject> GetRawData(HttpContext ctx, JsonObject user)
        {
            if (!int.TryParse(ctx.Request.Query["typeID"], out int typeId))
                return Task.FromResult(Failure("typeID is required."));
            var answer = Success();
            answer["Result"] = _rawData.TryGetValue(user["userName"] + "/" + typeId, out var json) ? json : "";
            return Task.FromResult(answer);
        }

        private async Task<JsonObject> SaveRawData(HttpContext ctx, JsonObject user)
        {
            var request = await Body(ctx);
            if (request == null || (int?)request["TypeID"] == null)
                return Failure("TypeID is required.");
            _rawData[user["userName"] + "/" + (int)request["TypeID"]] = (string)request["Json"] ?? "";
            var answer = Success();
            answer["Result"] = "";
            return answer;
        }

        #region accounts and trigger sets

        private static bool IsActive(JsonObject user) => (bool?)user["active"] ?? true;

        private static bool IsChild(JsonObject user) => (bool?)user["isChild"] ?? false;

        /// <summary>The account whose triggers a user works with: the parent of a child account.</summary>
        private static string Owner(JsonObject user) =>
            IsChild(user) && user["parentUserName"] != null ? (string)user["parentUserName"] : (string)user["userName"];

        private static IEnumerable<JsonObject> Family(string owner) =>
            Catalog.Users.OfType<JsonObject>().Where(u => string.Equals(Owner(u), owner, StringComparison.OrdinalIgnoreCase));

        /// <summary>The owner's saved sets, or before anything is saved the sets the catalogue names for the account (the first its default), else the one default set the app builds; all with default rules.</summary>
        private JsonArray Sets(string owner)
        {
            if (!_triggerSets.TryGetValue(owner, out var sets))
            {
                var names = (Catalog.FindUser(owner)?["triggerSets"] as JsonArray)?.Select(n => (string)n).ToList() ?? new List<string> { DefaultSetName };
                _triggerSets[owner] = sets = new JsonArray(names.Select((n, i) => (JsonNode)DefaultSet(++_lastSetId, n, i == 0)).ToArray());
            }
            return sets;
        }

        private static JsonObject FindTrigger(JsonObject set, int mediaId, int triggerIndex) =>
            (set?["CategoryList"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(c => (int)c["MediaID"] == mediaId)?["ProfitTriggerList"]
                ?.AsArray().OfType<JsonObject>().FirstOrDefault(t => (int?)t["TriggerIndex"] == triggerIndex);

        /// <summary>The same rule, whatever the record version.</summary>
        private static bool SameRule(JsonObject a, JsonObject b) =>
            RuleFields.All(field => JsonNode.DeepEquals(a[field], b[field]));

        private const string DefaultSetName = "Default trigger Set";
        private const decimal DefaultShippingCostPerLb = 0.35m;

        /// <summary>The media categories of a default set (Book, DVD, VHS, CD, Video Game, Software, Other).</summary>
        private static readonly int[] DefaultMediaIds = { 0, 1, 2, 3, 4, 5, 6 };

        /// <summary>
        /// The default rules of 004's ProfitTrigger.DefaultTriggers: SalesCount, SalesCount2, SaleRank, SaleRank2,
        /// FBAOfferIndex, UsedOfferIndex, NewOfferIndex, UseLastUsedOffer, SelectUsedBBWhenLower, SelectUsedBBWhenHigher,
        /// NewBBDiscount, AmazonPriceDiscount, Profit.
        /// </summary>
        private static readonly (int, int, ulong, ulong, int, int, int, bool, bool, bool, int, int, decimal)[] DefaultRules =
        {
            (151, 186, 1, 50000, 5, 1, 2, true, false, true, 5, 10, 2),
            (115, 150, 50000, 125000, 4, 1, 2, true, false, true, 5, 10, 2),
            (71, 114, 125000, 250000, 3, 1, 1, true, false, true, 5, 10, 2.5m),
            (55, 70, 250000, 400000, 3, 1, 1, true, false, true, 5, 10, 2.5m),
            (46, 54, 400000, 500000, 3, 1, 1, true, false, true, 5, 10, 2.5m),
            (35, 45, 500000, 700000, 2, 5, 1, false, true, true, 5, 10, 3),
            (25, 34, 700000, 900000, 2, 5, 1, false, true, true, 5, 10, 3),
            (20, 24, 900000, 1000000, 1, 5, 1, false, true, true, 5, 10, 4),
            (13, 19, 1000000, 1400000, 1, 4, 1, false, true, true, 5, 10, 4),
            (6, 12, 1400000, 2000000, 1, 4, 1, false, true, true, 5, 10, 5),
            (3, 5, 2000000, 3000000, 1, 2, 1, false, true, false, 5, 10, 10),
            (1, 2, 3000000, 6000000, 1, 1, 1, false, true, false, 5, 20, 20),
            (0, 0, 6000000, 10000000, 1, 1, 1, false, true, false, 5, 20, 50),
            (0, 0, 10000000, 30000000, 1, 1, 1, false, true, false, 20, 20, 100),
            (2, 2, 3000000, 9000000, 1, 1, 1, false, true, false, 20, 20, 300),
            (1, 1, 4000000, 6000000, 1, 1, 1, false, true, false, 20, 25, 40),
            (0, 0, 6000000, 12000000, 1, 1, 1, false, true, false, 20, 25, 60),
            (0, 0, 12000000, 20000000, 1, 1, 1, false, true, false, 20, 25, 80),
            (0, 0, 20000000, 40000000, 1, 1, 1, false, true, false, 20, 25, 100),
            (1, 1, 5000000, 6000000, 1, 1, 1, false, true, false, 25, 30, 40),
        };

        /// <summary>The fields that make a rule (declared after DefaultRules, which builds them).</summary>
        private static readonly string[] RuleFields =
            DefaultTrigger(DefaultRules[0], 0).Select(p => p.Key).Where(k => k != "RecordVersion").ToArray();

        private static JsonObject DefaultSet(int id, string name, bool isDefault) => new JsonObject
        {
            ["ProfitTriggerSetID"] = id,
            ["IsDefault"] = isDefault,
            ["Name"] = name,
            ["ShippingCostPerLb"] = DefaultShippingCostPerLb,
            ["PurchaseCost"] = 0m,
            ["CategoryList"] = new JsonArray(DefaultMediaIds.Select(m => (JsonNode)new JsonObject
            {
                ["MediaID"] = m,
                ["ProfitTriggerList"] = new JsonArray(DefaultRules.Select((r, i) => (JsonNode)DefaultTrigger(r, i)).ToArray()),
            }).ToArray()),
        };

        /// <summary>One default rule under the JSON names of 004's ProfitTrigger, with the settings all default rules share.</summary>
        private static JsonObject DefaultTrigger((int, int, ulong, ulong, int, int, int, bool, bool, bool, int, int, decimal) r, int index) => new JsonObject
        {
            ["Enabled"] = index <= 12,
            ["AudioSound"] = 5,
            ["Info"] = "Accept",
            ["UseSaleCount"] = true,
            ["SalesCount"] = r.Item1,
            ["SalesCount2"] = r.Item2,
            ["NoSalesRank"] = false,
            ["UseAvgRank"] = true,
            ["UseOnlySalesRank"] = false,
            ["SaleRank"] = r.Item3,
            ["SaleRank2"] = r.Item4,
            ["RequireBothCountAndRank"] = false,
            ["UseMaxOfferNumber"] = false,
            ["MaxOfferNumberType"] = 2,
            ["MaxOfferNumber"] = 999,
            ["CheckMinMFPrice"] = false,
            ["MinMFPrice"] = 5m,
            ["UseFBAOffer"] = true,
            ["FBAOfferIndex"] = r.Item5,
            ["IgnoreNewFBAOffers"] = false,
            ["UseUsedOffer"] = true,
            ["UsedOfferIndex"] = r.Item6,
            ["UseLastUsedOffer"] = r.Item8,
            ["UseNewOffer"] = true,
            ["NewOfferIndex"] = r.Item7,
            ["UseUsedBbPrice"] = r.Item9 || r.Item10,
            ["SkipBBDiscount"] = false,
            ["SelectUsedBBWhenLower"] = r.Item9,
            ["SelectUsedBBWhenHigher"] = r.Item10,
            ["NewBBDiscount"] = r.Item11,
            ["AmazonPriceDiscount"] = r.Item12,
            ["Profit"] = r.Item13,
            ["UseFBAFormulaForProfit"] = true,
            ["Color"] = "DarkGreen",
            ["TriggerIndex"] = index,
            ["RecordVersion"] = 1,
        };

        #endregion

        #region JSON

        /// <summary>The hub message (MessageType 2, PortalSync) that makes the app check its trigger status.</summary>
        public static string PortalSync(bool isChild, bool isTriggerChange) => new JsonObject
        {
            ["MessageType"] = 2,
            ["TurbolisterMobileMessages"] = null,
            ["PortalMessaging"] = new JsonObject { ["IsChild"] = isChild, ["IsTriggerChange"] = isTriggerChange },
        }.ToJsonString();

        private static JsonObject Success() => new JsonObject { ["Success"] = true, ["ErrorMessage"] = null };

        private static JsonObject Failure(string message) => new JsonObject { ["Success"] = false, ["ErrorMessage"] = message };

        private static async Task<JsonObject> Body(HttpContext ctx)
        {
            var node = await JsonNode.ParseAsync(ctx.Request.Body);
            return node as JsonObject;
        }

        public static Task Json(HttpContext ctx, JsonNode body, int status = 200)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(body.ToJsonString());
        }

        #endregion
    }
}
