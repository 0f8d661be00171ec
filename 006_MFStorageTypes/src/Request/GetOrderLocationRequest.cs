/*
 * Request carrying order lines, each an order ID, merchant SKU and quantity, to locate.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Request
{
    public class GetOrderLocationRequest : RequestBase
    {
        public IList<AmazonOrder> SkuOrderList { get; set; }
    }
}
