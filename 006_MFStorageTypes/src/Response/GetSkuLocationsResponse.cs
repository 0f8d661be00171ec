/*
 * Partial-success response pairing found SkuStock entries with GetSkuAllStockFailed entries, plus
 * an IsAllItemsProcessed flag separate from the base IsSuccessful.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Response
{
    public class GetSkuLocationsResponse : ResponseBase
    {
        public List<SkuStock> SkuStockList { get; set; }

        public bool IsAllItemsProcessed { get; set; }

        public IList<GetSkuAllStockFailed> FailedItems { get; set; }
    }
}
