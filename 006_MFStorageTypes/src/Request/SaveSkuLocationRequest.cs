/*
 * Batch of SkuLocationSave entries; rejected ones come back as SaveSkuLocationFailed with a
 * reason.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Request
{
    public class SaveSkuLocationRequest : RequestBase
    {
        public IList<SkuLocationSave> SkuLocationList { get; set; }
    }
}
