/*
 * Response with a SkuStock list and, unlike GetSkuLocationsResponse, no failed-item list.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Response
{
    public class GetAllSkuLocationsResponse : ResponseBase
    {
        public List<SkuStock> SkuStockList { get; set; }
    }
}
