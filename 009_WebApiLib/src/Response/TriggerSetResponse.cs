/*
 * Trigger set as returned by the server: name, cost settings and per-media profit trigger lists.
 */
using Interface.Models;
using System.Collections.Generic;

namespace WebApiLib.Response
{
    public class TriggerSetResponse
    {
        public int ProfitTriggerSetID { get; set; }
        public bool IsDefault { get; set; }
        public string Name { get; set; }
        public decimal ShippingCostPerLb { get; set; }
        public decimal PurchaseCost { get; set; }
        public List<ProfitTriggerResponse> CategoryList { get; set; }
    }

    /// <summary>
    /// Also used by ServerTriggerStatusResponse.UpdatedTriggers to list changed categories.
    /// </summary>
    public class ProfitTriggerResponse
    {
        public int MediaID { get; set; }
        /// <summary>
        /// Starts empty, so a category with no triggers yields an empty list rather than null when
        /// the field is absent.
        /// </summary>
        public List<ProfitTrigger> ProfitTriggerList { get; set; } = new List<ProfitTrigger>();
    }
}
