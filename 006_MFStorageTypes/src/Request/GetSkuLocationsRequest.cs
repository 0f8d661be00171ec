/*
 * Request naming SKUs through two separate lists, MfTicketNumber values and merchant SKUs, set
 * independently of each other.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Request
{
    public class GetSkuLocationsRequest : RequestBase
    {
        public IList<string> MfTicketNumberList { get; set; }

        public IList<string> MerchantSkuList { get; set; }
    }
}
