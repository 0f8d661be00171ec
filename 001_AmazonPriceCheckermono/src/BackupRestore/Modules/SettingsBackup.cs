/*
 * Backs up and restores general app settings as a single SettingData object. Restore first removes
 * a fixed set of stored preference keys and then writes the downloaded settings through
 * SettingsActivity.SaveSettings. Any exception during restore is reported through
 * StaticHolder.ReportCrash and not rethrown, so the manager's restore loop goes on to the next
 * module. This is the first module in BackupRestoreManager, so its download is made with
 * throwOnNoData set.
 */
using System;
using Interface;
using WebApiLib;

namespace AmazonPriceChecker_mono.BackupRestore.Modules
{
    public class SettingsBackup:BaseBackupManager<SettingData, SettingsBackup>
    {
        protected override RawDataTypeID DataType => RawDataTypeID.Settings;

        public override void RestoreFromDataObject()
        {
            try
            {
                var dat = DownloadedData;
                // With a null download, nothing is removed or written, and the existing
                // preferences stay as they are.
                if (dat != null)
                {
                    // Keys are removed before saving, so any listed key that SaveSettings does not
                    // write ends up absent instead of keeping its old value.
                    ClearPreviousData();
                    SettingsActivity.SaveSettings(dat);
                }
            }
            catch (Exception ex)
            {
                // The method returns normally after reporting, so the caller sees no failure from
                // this module.
                StaticHolder.ReportCrash("Restore Setting items(Restore/Backup): ", ex, 35, "RestoreFromDataObject");
                return;
            }
        }

        public override SettingData RetrieveData()
        {
            // Reads the current settings from storage for upload.
            var settings = SettingsActivity.GetSettingFromStorage();
            return settings;
        }

        /// <summary>
        /// Removes the stored value for each listed preference key. A setting that should be reset
        /// before a restore needs its key added here, spelled exactly as it is stored.
        /// </summary>
        private static void ClearPreviousData()
        {
            PreferenceClass.RemoveKey("VoiceSalesRank");
            PreferenceClass.RemoveKey("VoiceLowest");
            PreferenceClass.RemoveKey("VoiceLowestNew");
            PreferenceClass.RemoveKey("VoiceTitle");
            PreferenceClass.RemoveKey("VoiceOnly");
            PreferenceClass.RemoveKey("DisableSound");
            PreferenceClass.RemoveKey("DisplayRankColor");
            PreferenceClass.RemoveKey("CameraByShake");
            PreferenceClass.RemoveKey("InternalBrowser");
            PreferenceClass.RemoveKey("DisplayAvgRank");
            PreferenceClass.RemoveKey("VoiceLowestFBA");
            PreferenceClass.RemoveKey("ScreenOnInLockMode");
            PreferenceClass.RemoveKey("UseRestrictedFeature");
            PreferenceClass.RemoveKey("ShowIndication");
            PreferenceClass.RemoveKey("AdvAndBasicTriggers");
            PreferenceClass.RemoveKey("AutoAddToBuyList");
            PreferenceClass.RemoveKey("UseCamera");
            PreferenceClass.RemoveKey("LetterForCondition");
            PreferenceClass.RemoveKey("CalculateProfitonFBA");
            PreferenceClass.RemoveKey("BackgroundDownload");
            PreferenceClass.RemoveKey("IsThreeColumn");
            PreferenceClass.RemoveKey("UseProfitTrigger");
            PreferenceClass.RemoveKey("NewDatabaseVersion");
            PreferenceClass.RemoveKey("Vibration");
            PreferenceClass.RemoveKey("CheckRestrictionOnAccept");
            PreferenceClass.RemoveKey("DisplayFBAVsMFProfit");
            PreferenceClass.RemoveKey("TwoDBarcodeForPickList");
            PreferenceClass.RemoveKey("ShowHistoryChart");
            PreferenceClass.RemoveKey("ShowBuyBack");
        }
    }

    /// <summary>
    /// A snapshot of boolean app settings that is serialized for upload and download.
    /// </summary>
    public class SettingData : IHasDefault
    {
        public bool ShowBuybackInDB;

        public bool VoiceSalesRank { get; set; }

        public bool VoiceLowest { get; set; }

        public bool VoiceLowestNew { get; set; }

        public bool VoiceTitle { get; set; }

        public bool VoiceOnly { get; set; }

        public bool DisableSound { get; set; }

        public bool DisplayRankColor { get; set; }

        public bool CameraByShake { get; set; }

        public bool InternalBrowser { get; set; }

        public bool DisplayAvgRank { get; set; }

        public bool VoiceLowestFBA { get; set; }

        public bool ScreenOnInLockMode { get; set; }

        public bool UseRestrictedFeature { get; set; }

        public bool ShowIndication { get; set; }

        public bool AdvAndBasicTriggers { get; set; }

        public bool AutoAddToBuyList { get; set; }

        public bool UseCamera { get; set; }

        public bool LetterForCondition { get; set; }

        public bool CalculateProfitonFBA { get; set; }

        public bool BackGroundDownload { get; set; }

        public bool IsThreeColumn { get; set; }

        public bool UseProfitTrigger { get; set; }

        public bool NewDatabaseVersion { get; set; }

        public bool DisplayTitleOnTop { get; set; }

        public bool LoadBalance { get; set; }

        public bool DisplayFBAVsMFProfit { get; set; }

        public bool TwoDBarcodeForPickList { get; set; }

        public bool Vibration { get; set; }

        public bool CheckRestrictionOnAccept { get; set; }

        public bool ShowSalesRankChart { get; set; }

        public bool ShowBuyBack { get; set; }

        public bool AutoSubmitISBN { get; set; }

        public bool DisplayNetColumn { get; set; }

        public bool LargerPricingRow { get; set; }

        public bool AutoStartSMG { get; set; }

        public bool CheckRestrictionForISBN { get; set; }

        /// <summary>
        /// Starts as true on a new instance and stays true until something sets it otherwise.
        /// </summary>
        public bool HasDefaultValues { get; set; } = true;
    }
}
