/*
 * Partial-success response: located lines in SkuLocationOrderList, rejected lines in FailedItems,
 * and IsAllItemsProcessed as a flag separate from the base IsSuccessful.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Response
{
    public class GetOrderLocationResponse : ResponseBase
    {
        public List<SkuLocationOrder> SkuLocationOrderList { get; set; }

        public bool IsAllItemsProcessed { get; set; }

        public IList<GetOrderLocationFailed> FailedItems { get; set; }
    }
}
