/*
 * Declares restore from a data object, an asynchronous backup to a remote server, and asynchronous
 * data loading.
 */
using System.Threading.Tasks;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono.BackupRestore.Modules
{
    public interface IBackupManager
    {
        void RestoreFromDataObject();

        Task BackupToRemoteServer();

        Task LoadData(bool throwOnNoData = false);
    }
}
