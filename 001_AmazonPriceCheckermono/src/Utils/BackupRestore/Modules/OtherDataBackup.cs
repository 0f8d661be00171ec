/*
 * Carries the download country and operation mode through backup as ints in a GeneralSettings
 * object. RetrieveData casts each enum preference to int, and RestoreFromDataObject casts the ints
 * back and writes them to PreferenceClass, doing nothing when no data was downloaded.
 */
using Interface;
using WebApiLib;
using Newtonsoft.Json;

namespace AmazonPriceChecker_mono.Utils.BackupRestore.Modules
{
    public class OtherDataBackup : AmazonPriceChecker_mono.BackupRestore.Modules.BaseBackupManager<GeneralSettings,OtherDataBackup>
    {
       
        protected override RawDataTypeID DataType { get => RawDataTypeID.Other; }
        
        public override void RestoreFromDataObject()
        {
            if (DownloadedData != null)
            {
                PreferenceClass.CurrentCountry = (StaticHolder.SupportedCountry)DownloadedData.DownloadCountry;
                PreferenceClass.OperationMode = (OperationModeType)DownloadedData.OperationMode;
            }

        }

        public override GeneralSettings RetrieveData()
        {
            var ret = new GeneralSettings();
            ret.DownloadCountry = (int)PreferenceClass.CurrentCountry;
            ret.OperationMode = (int)PreferenceClass.OperationMode;
            return ret;
        }
    }

    /// <summary>
    /// Plain transfer shape for the backup; both fields hold enum values stored as ints.
    /// </summary>
    public class GeneralSettings
    {
        public int OperationMode { get; set; }
        public int DownloadCountry { get; set; }

    }
}
