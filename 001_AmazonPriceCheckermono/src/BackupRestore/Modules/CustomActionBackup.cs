/*
 * Uploads the user's custom links and, on restore, saves the downloaded links back through
 * CustomLinksHelper.
 */
using System.Collections.Generic;
using AmazonPriceChecker_mono.Utils;

namespace AmazonPriceChecker_mono.BackupRestore.Modules
{
    public class CustomActionBackup : BaseBackupManager<List<CustomLink>, CustomActionBackup>
    {
        protected override WebApiLib.RawDataTypeID DataType => WebApiLib.RawDataTypeID.CustomAction;

        public override void RestoreFromDataObject()
        {
            var links = DownloadedData;
            // A null or empty download returns without saving, so existing links are kept instead
            // of being wiped.
            if (links != null && links.Count > 0)
            {
                CustomLinksHelper.SaveCustomLinks(links, false);
            }
        }

        public override List<CustomLink> RetrieveData()
        {
            var links = CustomLinksHelper.GetCustomLinks();
            return links;
        }
    }
}
