/*
 * Request bodies for saving trigger sets: a generic list wrapper, and a set grouping per-media
 * profit trigger lists.
 */
using Interface.Models;
using System.Collections.Generic;
using WebApiLib.Response;

namespace WebApiLib.Requests
{
    public class ListRequest<T>
    {
        public List<T> List { get; set; }
    }

    public class TriggerSetRequest
    {
        public int ProfitTriggerSetID { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null unless assigned or deserialized.
        /// </summary>
        public List<ProfitTriggerRequest> CategoryList { get; set; }
    }

    public class ProfitTriggerRequest
    {
        public int MediaID { get; set; }
        public List<ProfitTrigger> ProfitTriggerList { get; set; } = new List<ProfitTrigger>();
    }
}
