/*
 * Response carrying the unshipped orders as a list of OrderRow entries.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Response.Order
{
    public class GetUnshippedOrdersResponse : ResponseBase
    {
        public IList<OrderRow> OrderRowList { get; set; }
    }
}
