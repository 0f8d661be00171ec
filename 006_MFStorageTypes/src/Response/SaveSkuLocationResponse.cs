/*
 * Save result holding no success list, only IsAllItemsProcessed and the entries that failed.
 */
using System.Collections.Generic;

namespace MFStorageTypes.Response
{
    public class SaveSkuLocationResponse : ResponseBase
    {
        public bool IsAllItemsProcessed { get; set; }

        public IList<SaveSkuLocationFailed> FailedItems { get; set; }
    }
}
