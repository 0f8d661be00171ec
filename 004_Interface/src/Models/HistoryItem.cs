/*
 * Describes one history entry that Newtonsoft.Json serializes under explicit property names. The
 * constructor gives each instance a fresh ID and sets Category, SalesRank and MinPrice to empty
 * strings.
 */
using Newtonsoft.Json;
using System;

namespace Interface.Models
{
    public class HistoryItem
    {
        private string _title;

        public HistoryItem()
        {
            Category = string.Empty;
            SalesRank = string.Empty;
            MinPrice = string.Empty;
            ID = Guid.NewGuid();
        }

        [Ignore]
        public Guid ID { get; private set; }

        [JsonProperty("Title")]
        public string Title
        {
            get
            {
                // Title never returns null, because a null backing value is replaced by an empty
                // string on read.
                return _title ?? (_title = string.Empty);
            }
            set
            {
                _title = value;
            }
        }

        /// <summary>
        /// ItemNumber and Url are not set by the constructor and stay null until assigned.
        /// </summary>
        [JsonProperty("ItemNumber")]
        public string ItemNumber { get; set; }

        [JsonProperty("IsFavorite")]
        public bool IsFavorite { get; set; }

        [JsonProperty("Selected")]
        public bool Selected { get; set; }

        [JsonProperty("Url")]
        public string Url { get; set; }

        [JsonProperty("Category")]
        public string Category { get; set; }

        [JsonProperty("SalesRank")]
        public string SalesRank { get; set; }

        [JsonProperty("MinPrice")]
        public string MinPrice { get; set; }
    }
}
