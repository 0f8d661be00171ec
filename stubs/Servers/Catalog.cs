// The local servers' one small catalogue (DESIGN.md §5): data/catalog.json, plus what clients save, kept in memory.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    public static class Catalog
    {
        private static readonly Lazy<JsonObject> _root = new Lazy<JsonObject>(() =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "catalog.json"))).AsObject());

        public static JsonObject Root => _root.Value;

        public static JsonArray Users => Root["users"].AsArray();

        public static JsonArray Items => Root["items"].AsArray();

        /// <summary>The catalogue user of that name (case-insensitive), or null.</summary>
        public static JsonObject FindUser(string userName) =>
            Users.OfType<JsonObject>().FirstOrDefault(u => string.Equals((string)u["userName"], userName, StringComparison.OrdinalIgnoreCase));
    }
}
