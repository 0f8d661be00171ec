/*
 * Shared base for a backup module. A subclass supplies its model type, its own type (used for the
 * singleton) and a RawDataTypeID. It overrides RetrieveData to collect local data for upload and
 * RestoreFromDataObject to apply downloaded data. LoadData stores the download in DownloadedData,
 * which RestoreFromDataObject reads, so LoadData must run first.
 */
using System;
using System.Threading.Tasks;
using WebApiLib;

namespace AmazonPriceChecker_mono.BackupRestore.Modules
{
    public class BaseBackupManager<TModel, TBuckupService> : IBackupManager where TModel : class
    {
        /// <summary>
        /// Static per closed generic type, so each subclass gets its own instance.
        /// Activator.CreateInstance requires a public parameterless constructor.
        /// </summary>
        private static TBuckupService _instance = default(TBuckupService);
        public static TBuckupService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Activator.CreateInstance<TBuckupService>();
                }
                return _instance;
            }
        }

        private BackupWebservice WebManager => BackupWebservice.Instance;

        protected virtual RawDataTypeID DataType => default(RawDataTypeID);

        protected virtual string ApiName => "SettingsAPI";

        /// <summary>
        /// Builds a URL such as SettingsAPI/GetRawData?typeID=N, where N is the integer value of
        /// DataType.
        /// </summary>
        private string GET_DATA_URL => string.Format("{0}/GetRawData?typeID={1}", ApiName, (int)DataType);

        private string SAVE_DATA_URL => ApiName + "/SaveRawData";

        protected TModel DownloadedData { get; set; }

        public async Task LoadData(bool throwOnNoData=false)
        {
            DownloadedData = await WebManager.GetData<TModel>(GET_DATA_URL,throwOnNoData);
        }


        public async Task BackupToRemoteServer()
        {
            var setting = RetrieveData();
            await WebManager.SaveData(SAVE_DATA_URL, setting, DataType);
        }

        public virtual void RestoreFromDataObject()
        {
            
        }

        /// <summary>
        /// The base returns null, so a subclass that does not override this uploads null.
        /// </summary>
        public virtual TModel RetrieveData()
        {
            return null;
        }
    }
}
