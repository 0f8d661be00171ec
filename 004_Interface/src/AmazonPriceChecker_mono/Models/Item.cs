/*
 * Data model for one item read from JSON. Each property maps to the JSON key of the same name, and
 * the price, sales rank and sales count stay as strings rather than numbers.
 */
using Newtonsoft.Json;

namespace AmazonPriceChecker_mono.Models
{
    /// <summary>
    /// Deriving from Java.Lang.Object lets an instance be passed where Android APIs expect a Java
    /// object.
    /// </summary>
    public class Item: Java.Lang.Object
    {
        [JsonProperty("ID")]
        public int ID { get; set; }

        [JsonProperty("ImageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("Barcode")]
        public string Barcode { get; set; }

        [JsonProperty("MinimumPrice")]
        public string MinimumPrice { get; set; }

        [JsonProperty("SalesRank")]
        public string SalesRank { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Category")]
        public string Category { get; set; }

        [JsonProperty("IsRestricted")]
        public bool IsRestricted { get; set; }

        [JsonProperty("SalesCount")]
        public string SalesCount { get; set; }
    }
}
