using System;
using System.Collections.Generic;

namespace WebApiLib.Response
{
    /// <summary>
    /// Common envelope for portal replies. Success and ErrorMessage only hold what the JSON
    /// supplied; missing fields stay false and null.
    /// </summary>
    public class ResponseBase
    {
        #region public properties

        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime ServerDateUtc { get; set; }

        #endregion
    }

    public class ListResponse<T> : ResponseBase
    {
        public List<T> ListResult { get; set; }
    }

    public class ResultResponse<T> : ResponseBase
    {
        public T Result { get; set; }
    }

    public class ServerTriggerStatusResponse : ResponseBase
    {
        /// <summary>
        /// The lowercase name maps to JSON by Newtonsoft's case-insensitive matching when
        /// deserializing.
        /// </summary>
        public bool isChildAccount { get; set; }

        /// <summary>
        /// Hides shipping cost by mark
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Used to set price sign
        /// </summary>
        public int CountryID { get; set; }

        /// <summary>
        /// Mark that current device has wrong default set and have to re-apply triggers values and have to refresh device names window
        /// </summary>
        public bool IsDefaultTriggerChange { get; set; }

        /// <summary>
        /// Mark that trigger set has updates changes and have to re-apply triggers values
        /// </summary>
        public bool IsTriggersChange { get; set; }

        /// <summary>
        /// Server determine new default trigger set id for mobile if update is required
        /// </summary>
        public int NewTriggerSetID { get; set; }

        /// <summary>
        /// Trigger COGS value in current currency
        /// </summary>
        public decimal TriggerCogs { get; set; }

        /// <summary>
        /// Shipping cost value per kg in current currency
        /// </summary>
        public decimal TriggerShippingCost { get; set; }

        /// <summary>
        /// List of changed categories that require greed refresh
        /// </summary>
        public List<ProfitTriggerResponse> UpdatedTriggers { get; set; }
    }
}
