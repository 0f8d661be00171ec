/*
 * Backs up the sales rank colors of every category held by TriggerManager, keyed by media type id.
 * On restore, it replaces each category's colors with the matching backed-up entry and saves all
 * categories together.
 */
using System.Collections.Generic;
using System.Linq;
using Interface.Models;

namespace AmazonPriceChecker_mono.BackupRestore.Modules
{
    public class SalesRankColorBackup:BaseBackupManager<List<SalesRankColorData>, SalesRankColorBackup>
    {
        protected override WebApiLib.RawDataTypeID DataType => WebApiLib.RawDataTypeID.SalesRank;

        public override void RestoreFromDataObject()
        {
            var colorModel = DownloadedData;
            // A null or empty download skips the restore entirely, so no category is cleared.
            if (colorModel != null && colorModel.Count > 0)
            {
                var categoryList = TriggerManager.Instance.CategoryList;
                foreach (var category in categoryList)
                {
                    // Matches on MediaTypeId; with duplicate MediaID entries, only the first is
                    // applied.
                    var colorItem = colorModel.FirstOrDefault(s => s.MediaID == category.MediaTypeId);
                    // Cleared before the match check, so a category missing from the backup is
                    // left with no colors.
                    category.SalesRankColors.Clear();
                    if (colorItem == null)
                        continue;
                    foreach (var colorData in colorItem.SalesRankColorList)
                    {
                        category.SalesRankColors.Add(colorData);
                    }
                }

                // Saves once, after every category has been updated.
                TriggerManager.Instance.SaveCategories(categoryList);
            }
        }

        public override List<SalesRankColorData> RetrieveData()
        {
            List<SalesRankColorData> dataModel = new List<SalesRankColorData>();
            var categoryList = TriggerManager.Instance.CategoryList;
            foreach (var category in categoryList)
            {
                // ToList copies the colors into a new list, so the uploaded data is independent of
                // the live collection.
                dataModel.Add(new SalesRankColorData { MediaID = category.MediaTypeId, SalesRankColorList=category.SalesRankColors.ToList() });
            }

            return dataModel;
        }

    }

    /// <summary>
    /// Pairs a media type id with its sales rank colors for upload and download.
    /// </summary>
    public class SalesRankColorData
    {
        public int MediaID
        {
            get; set;
        }

        public List<SalesRankModel> SalesRankColorList { get; set; } = new List<SalesRankModel>();
    }
}
