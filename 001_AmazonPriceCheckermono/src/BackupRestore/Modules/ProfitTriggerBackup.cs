/*
 * Backs up the profit triggers of the currently selected trigger set, grouped per category under a
 * MediaId. On restore, each category's trigger list is replaced with the backed-up triggers for
 * that category, and the set is saved once at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Interface.Models;

namespace AmazonPriceChecker_mono.BackupRestore.Modules
{
    public class ProfitTriggerBackup : BaseBackupManager<List<ProfitTriggerDataData>, ProfitTriggerBackup>
    {
        protected override WebApiLib.RawDataTypeID DataType => WebApiLib.RawDataTypeID.ProfitTriggers;

        public override void RestoreFromDataObject()
        {
            var triggerModel = DownloadedData;
            // Returning early on an empty download keeps the current triggers; past this point,
            // every category gets cleared.
            if (triggerModel == null || triggerModel.Count <= 0)
                return;

            var categoryList = ProfitTriggerSetManager.Instance.SelectedSet.CategoryList;
            foreach (var category in categoryList)
            {
                // Matches a category's CategoryID against MediaId; if several entries share an id,
                // only the first is used.
                var triggerItem = triggerModel.FirstOrDefault(s => s.MediaId == category.CategoryID);
                // Cleared for every category, so a category with no entry in the backup ends up
                // with no triggers.
                category.ProfitTriggerList.Clear();
                if (triggerItem != null)
                {
                    foreach (var trigger in triggerItem.ProfitTriggerList)
                    {
                        category.ProfitTriggerList.Add(trigger);
                    }
                }
            }

            ProfitTriggerSetManager.Instance.Save();
        }

        public override List<ProfitTriggerDataData> RetrieveData()
        {
            var categoryList = ProfitTriggerSetManager.Instance.SelectedSet.CategoryList;
            // Each entry holds the category's own list object, not a copy.
            return categoryList.Select(category => new ProfitTriggerDataData { MediaId = category.CategoryID, ProfitTriggerList = category.ProfitTriggerList }).ToList();
        }
    }

    /// <summary>
    /// Pairs a category id with its profit triggers for upload and download.
    /// </summary>
    public class ProfitTriggerDataData
    {
        public int MediaId { get; set; }

        public List<ProfitTrigger> ProfitTriggerList { get; set; } = new List<ProfitTrigger>();
    }
}
