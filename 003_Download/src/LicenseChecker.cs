/*
 * Reports a license device-key change to the download service on a background worker and raises
 * EvtLicenseWorkCompleted with the outcome. ReportLicenseChange stores its inputs in fields and
 * starts the single worker created in the constructor. CheckLicenseWork tries each discovered
 * endpoint until one answers, and CheckLicenseWorkCompleted unpacks the result struct into the
 * event. If a check is still running, a new call waits through up to five 3-second sleeps and
 * gives up silently if the worker is still busy.
 */
using System;
using System.ComponentModel;
using System.Threading;
using HostUrlClientSample;
using Interface;

namespace Download
{
    public class LicenseChecker
    {
     
        private readonly BackgroundWorker _bgWorker;
        private string _userId;
        private string _password;
        private string _newDeviceKey;
        private string _oldDeviceKey;
        /// <summary>
        /// operation says whether a service call completed; result is that call's return value.
        /// newDeviceKey is the key given to the latest ReportLicenseChange call.
        /// </summary>
        public delegate void DelCheckLicenseWorkCompleted(bool operation, bool result, bool isDeviceKeyUpdate,
            string errorMsg, string newDeviceKey);

        public event DelCheckLicenseWorkCompleted EvtLicenseWorkCompleted;

        public LicenseChecker()
        {
            _bgWorker = new BackgroundWorker();
            _bgWorker.DoWork += CheckLicenseWork;
            _bgWorker.RunWorkerCompleted += CheckLicenseWorkCompleted;
        }

        /// <summary>
        /// Raises no event when userId or password is null or empty, when the worker stays busy, or
        /// when starting it throws; that last case is only sent to ReportCrash.
        /// </summary>
        public void ReportLicenseChange(string userId, string password, string oldDeviceKey, string newDeviceKey)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(password))
            {
                return;
            }
            _userId = userId;
            _password = password;
            _newDeviceKey = newDeviceKey;
            _oldDeviceKey = oldDeviceKey;
            var timedOut = 0;
            while (_bgWorker.IsBusy && timedOut < 5) // wait if necessary!
            {
                timedOut++;
                Thread.Sleep(3000);
            }
            if (_bgWorker.IsBusy)
            {
                return;
            }

            try
            {
                _bgWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("ReportLicenseChange", ex, 59);
            }
        }

        /// <summary>
        /// A cancelled run raises no event. An exception thrown by the work is reported with
        /// operation and result both false.
        /// </summary>
        private void CheckLicenseWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }
            if (e.Error != null)
            {
                EvtLicenseWorkCompleted?.Invoke(false, false, false, e.Error.Message, _newDeviceKey);
                return;
            }
            var result = (BackgroundWorkerResultType) e.Result;
            EvtLicenseWorkCompleted?.Invoke(result.Operation, result.Result, result.IsDeviceKeyUpdated, result.ErrorMsg, _newDeviceKey);
        }

        /// <summary>
        /// Equal old and new keys count as success without any network call. Otherwise the first
        /// endpoint whose call returns, true or false, decides the result. If every call throws,
        /// the last exception message is reported; if discovery throws, its message is reported.
        /// AmazonServiceUrl is used exactly as DiscoverServerUrls returned it.
        /// </summary>
        private void CheckLicenseWork(object sender, DoWorkEventArgs e)
        {
            var service = new com.telvanor.www.DownloadService();
            var result = new BackgroundWorkerResultType();

            if (_oldDeviceKey == _newDeviceKey)
            {                
                result.Operation = true;
                result.Result = true;
                result.IsDeviceKeyUpdated = true;
                result.ErrorMsg = "";
                e.Result = result;
                
                return;
            }

            try
            {              
                    var urls = ClassGetServerFile.DiscoverServerUrls();
                    
                    foreach (var url in urls)
                {
                    service.Url = url.AmazonServiceUrl;                
                    try
                    {
                        bool r;
                        string errorMsg;
                        bool bIsDeviceKeyUpdated;
                        r = service.CheckAndUpdateFbaScanLicense(_userId, _password, _oldDeviceKey, _newDeviceKey, out errorMsg, out bIsDeviceKeyUpdated);
                        result.Operation = true;
                        result.Result = r;
                        result.IsDeviceKeyUpdated = bIsDeviceKeyUpdated;
                        result.ErrorMsg = errorMsg;
                        e.Result = result;
                        return;
                    }
                    catch (Exception ex)
                    {
                        result.Operation = false;
                        result.Result = false;
                        result.ErrorMsg = ex.Message;
                    }

                }
                
            }
            catch (Exception ex)
            {
                result.Operation = false;
                result.Result = false;
                result.ErrorMsg = ex.Message;
            }
            
            e.Result = result;
        }

        /// <summary>
        /// Carries the outcome from the worker thread to the completion handler through e.Result.
        /// IsDeviceKeyUpdated stays false on the failure paths.
        /// </summary>
        private struct BackgroundWorkerResultType
        {
            public bool Result;
            public bool IsDeviceKeyUpdated;
            public string ErrorMsg;
            public bool Operation;
        }
    }
}
