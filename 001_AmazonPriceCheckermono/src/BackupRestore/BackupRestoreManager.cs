/*
 * Downloads and applies backups of several groups of app data through a fixed list of backup
 * modules, and uploads them again. Restore runs in two phases: every module downloads its data in
 * turn, and only after all downloads finish does each module apply what it downloaded. Because of
 * this order, a failed download stops the restore before any local data changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AmazonPriceChecker_mono.BackupRestore.Modules;
using AmazonPriceChecker_mono.Utils.BackupRestore.Modules;

namespace AmazonPriceChecker_mono.BackupRestore
{
    public class BackupRestoreManager
    {
        /// <summary>
        /// The order matters: index 0 gets special handling during restore, and both restore and
        /// upload walk the modules in this order.
        /// </summary>
        private readonly List<IBackupManager> _backupManagers;

        private static BackupRestoreManager _instance;

        /// <summary>
        /// Creates one shared manager lazily on first access and returns that same object
        /// afterwards.
        /// </summary>
        public static BackupRestoreManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BackupRestoreManager();
                }
                return _instance;
            }
        }

        public BackupRestoreManager()
        {
            _backupManagers = new List<IBackupManager>()
            {
                SettingsBackup.Instance,
                SalesRankColorBackup.Instance,
                ProfitTriggerBackup.Instance,
                CustomActionBackup.Instance,
                AudioSettingBackup.Instance,
                OtherDataBackup.Instance
            };
        }

        public async Task RestoreFromRemoteServer()
        {
            for (int i = 0; i < _backupManagers.Count; i++)
            {
                // Only the first module, SettingsBackup, passes true for throwOnNoData.
                if (i == 0)
                {
                    await _backupManagers[i].LoadData(true);
                }
                else
                {
                    await _backupManagers[i].LoadData();
                }
            }

            // This loop runs only if every LoadData above completed. An exception from any
            // download propagates out of the method, so no module restores anything.
            foreach (var backupManager in _backupManagers)
            {
                backupManager.RestoreFromDataObject();
            }
        }

        /// <summary>
        /// Uploads modules one at a time in list order. If one upload throws, the modules after it
        /// are not uploaded.
        /// </summary>
        public async Task BackupDataToRemoteServer()
        {
            foreach (var backupManager in _backupManagers)
            {
                await backupManager.BackupToRemoteServer();
            }
        }

        /// <summary>
        /// Uploads a single module without touching the others in the list.
        /// </summary>
        public async Task BackupDataToRemoteServer(IBackupManager backupItem)
        {
            await backupItem.BackupToRemoteServer();
        }
    }
}
