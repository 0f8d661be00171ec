/*
 * Uploads the display setting taken from PricingColumnOrder and, on restore, saves a downloaded
 * one back through PricingColumnOrder.SaveChanges, using the DisplaySettings data type.
 */
using Activities = AmazonPriceChecker_mono.Activities;

namespace AmazonPriceChecker_mono.BackupRestore.Modules
{
    public class DisplaySettingsBackup : BaseBackupManager<Activities.DisplaySetting, DisplaySettingsBackup>
    {
        protected override WebApiLib.RawDataTypeID DataType => WebApiLib.RawDataTypeID.DisplaySettings;

        public override void RestoreFromDataObject()
        {
            Activities.DisplaySetting downloadedColumnData = DownloadedData;
            // A null download leaves the current display setting unchanged.
            if (downloadedColumnData != null)
            {
                Activities.PricingColumnOrder.SaveChanges(downloadedColumnData);
            }
        }

        public override Activities.DisplaySetting RetrieveData()
        {
            Activities.DisplaySetting dispSetting = Activities.PricingColumnOrder.GetDisplaySetting();
            return dispSetting;
        }
    }
}
