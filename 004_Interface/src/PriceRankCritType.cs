/*
 * Holds the per-step price and rank trigger settings for one media type, with switches for how
 * offers and missing ranks are treated. The constructor builds three parallel arrays of equal
 * length, and every property is marked for Json.NET serialization.
 */
using Newtonsoft.Json;

namespace Interface
{
    public class PriceRankCritType
    {
        [JsonProperty]
        public int[] CritPriceIndex { get; set; }

        [JsonProperty]
        public int[] CritRankIndex { get; set; }

        [JsonProperty]
        public bool[] IsTriggerEnabled { get; set; }

        [JsonProperty]
        public MediaType Media { get; set; }

        [JsonProperty]
        public PricingTriggerType TriggerType { get; set; }

        [JsonProperty]
        public bool IgnoreFBAOffer { get; set; }

        [JsonProperty]
        public bool IgnoreNewFBAOffer { get; set; }

        [JsonProperty]
        public bool UseAverageSalesRank { get; set; }

        [JsonProperty]
        public bool EnableNoRank { get; set; }
        [JsonProperty]
        public int NoRankPrice { get; set; }

        /// <summary>
        /// The three arrays all get length steps, so index i in each one refers to the same step.
        /// Entries start at 0 or false, and IsTriggerEnabled stays all false until the caller sets
        /// it. IgnoreNewFBAOffer, EnableNoRank and NoRankPrice keep their default values.
        /// </summary>
        public PriceRankCritType(MediaType media, int steps)
        {
            CritPriceIndex = new int[steps];
            CritRankIndex = new int[steps];
            IsTriggerEnabled = new bool[steps];

            Media = media;
            for (int i = 0; i < steps; i++)
            {
                CritPriceIndex[i] = 0;
                CritRankIndex[i] = 0;
            }

            IgnoreFBAOffer = false;
            UseAverageSalesRank = false;

            TriggerType = PricingTriggerType.LowestAll;
        }

        /// <summary>
        /// Passes the value to StaticHolder.DescriptionAttr, which gives the same text that
        /// PricingArray lists for that trigger.
        /// </summary>
        public static string GetDescription(PricingTriggerType triggerType)
        {
            string str = StaticHolder.DescriptionAttr(triggerType);
            return str;
        }
    }
}
