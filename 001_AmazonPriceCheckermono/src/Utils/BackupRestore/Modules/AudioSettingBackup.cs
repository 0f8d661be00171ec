/*
 * Backs up and restores the audio settings as a plain list of ints taken from AudioConfigActivity.
 * On restore, a null download does nothing. Any value that is not a defined member of
 * Interface.AudioFilesType is replaced with 0 before the list is saved, so the saved array keeps
 * the downloaded length and order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using WebApiLib;

namespace AmazonPriceChecker_mono.Utils.BackupRestore.Modules
{
    public class AudioSettingBackup : AmazonPriceChecker_mono.BackupRestore.Modules.BaseBackupManager<List<int>,AudioSettingBackup>
    {

        protected override RawDataTypeID DataType { get => RawDataTypeID.Audio; }

        public override void RestoreFromDataObject()
        {
            if(DownloadedData == null)
            {
                return;
            }
            var list = new List<int>();
            // Each value is checked on its own; for example, a download of three values where only
            // the middle one is undefined saves the first and third unchanged and 0 in the middle.
            foreach(var value in DownloadedData)
            {
                if (Enum.IsDefined(typeof(Interface.AudioFilesType), value))
                {
                    list.Add(value);
                }
                else
                {
                    list.Add(0);
                }
            }
            
            AudioConfigActivity.SaveChanges(list.ToArray(), false);
        }

        public override List<int> RetrieveData()
        {
            var ret = AudioConfigActivity.GetAudioData();
            return ret.ToList();
        }
    }
}
