/*
 * Mapping result listing only the failed SkuMap entries, plus an IsAllItemsProcessed flag.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Response
{
    public class SetupSkuMapResponse : ResponseBase
    {
        public bool IsAllItemsProcessed { get; set; }

        public IList<SkuMapFailed> FailedItems { get; set; }
    }
}
