/*
 * Batch of SkuMap entries; rejected ones come back as SkuMapFailed with a reason code.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Request
{
    public class SetupSkuMapRequest : RequestBase
    {
        public IList<SkuMap> SkuMapList { get; set; }
    }
}
