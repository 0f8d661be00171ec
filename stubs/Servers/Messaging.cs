// Stands in for the messaging server's REST API (009 PelnelinAzureService, api/...): MF storage locations by
// user name, kept in memory, behind Basic authentication with a catalogue account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Servers
{
    public sealed class Messaging
    {
        // Locations by user name: one entry per SKU and location pair, with the time it was last saved.
        private readonly Dictionary<string, List<JsonObject>> _locations = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);

        public static void Map(WebApplication app)
        {
            var messaging = new Messaging();
            app.MapGet("/api/Messaging/GetMfLocationList", ctx => Authorized(ctx, messaging.GetMfLocationList));
            app.MapPost("/api/mf/SaveMfLocations", ctx => Authorized(ctx, messaging.SaveMfLocations));
        }

        private Task GetMfLocationList(HttpContext ctx)
        {
            string userName = ctx.Request.Query["userName"];
            var list = new JsonArray();
            lock (_locations)
            {
                if (userName != null && _locations.TryGetValue(userName, out var saved))
                    foreach (var location in saved)
                        list.Add(location.DeepClone());
            }
            return Portal.Json(ctx, new JsonObject { ["Success"] = true, ["ErrorMessage"] = null, ["ListResult"] = list });
        }

        private async Task SaveMfLocations(HttpContext ctx)
        {
            var request = (await JsonNode.ParseAsync(ctx.Request.Body)) as JsonObject;
            string userName = (string)request?["UserName"];
            if (string.IsNullOrEmpty(userName))
            {
                await Portal.Json(ctx, new JsonObject { ["Success"] = false, ["ErrorMessage"] = "UserName is required." });
                return;
            }
            lock (_locations)
            {
                if (!_locations.TryGetValue(userName, out var saved))
                    _locations[userName] = saved = new List<JsonObject>();
                foreach (var item in (request["List"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                {
                    string sku = (string)item["SKU"], location = (string)item["Location"];
                    saved.RemoveAll(l => (string)l["SKU"] == sku && (string)l["Location"] == location);
                    saved.Add(new JsonObject { ["SKU"] = sku, ["Location"] = location, ["InsertTime"] = item["InsertTime"]?.DeepClone() });
                }
            }
            await Portal.Json(ctx, new JsonObject { ["Success"] = true, ["ErrorMessage"] = null });
        }

        /// <summary>Basic credentials of an active catalogue account, else 401.</summary>
        private static Task Authorized(HttpContext ctx, Func<HttpContext, Task> call)
        {
            string header = ctx.Request.Headers.Authorization;
            JsonObject user = null;
            if (header != null && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(':', 2);
                    user = Catalog.FindUser(pair[0]);
                    if (user != null && (pair.Length < 2 || (string)user["password"] != pair[1] || !((bool?)user["active"] ?? true)))
                        user = null;
                }
                catch (FormatException)
                {
                }
            }
            if (user == null)
            {
                ctx.Response.Headers.WWWAuthenticate = "Basic";
                return Portal.Json(ctx, new JsonObject { ["Success"] = false, ["ErrorMessage"] = Portal.DeniedText }, 401);
            }
            return call(ctx);
        }
    }
}
