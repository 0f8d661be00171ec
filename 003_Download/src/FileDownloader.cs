/*
 * Downloads a license file and then a list of data files, one after another, into a local
 * directory on top of FileDownloadClass, and passes its events on with a time-remaining estimate.
 * SetUrlFile stores mirror URL templates and the list, with the license URL put first. Download
 * starts entry 0. Each successful completion checks the file size and starts the next entry from
 * inside the completion handler, so the batch advances through events and not through a loop. The
 * DownloadManager or worker path is picked per file from the BackgroundDownload and
 * WriteToExternalSD preferences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Interface;
using AlertDialog = Android.App.AlertDialog;
using File = Java.IO.File;
using Path = System.IO.Path;

namespace Download
{
    public class FileDownloader
    {
        public delegate void DelDownloadStatus(string msg);

        /// <summary>
        /// remainingMinutes and remainingSeconds are an estimate for the whole batch, not for the
        /// current file.
        /// </summary>
        public delegate void DelDownloadUpdate(long current, long total, string msg, int kbps,
            int remainingMinutes, int remainingSeconds);

        public delegate void DelDownlodComplete(bool isSuccess, string outputText);

        /// <summary>
        /// Index into _downloadFileNameArray; entry 0 is the license URL.
        /// </summary>
        private int _currentDownloadFileIndex;
        private List<string> _downloadFileNameArray;
        private string[] _urls;

        private string _licenseUrl;

        /// <summary>
        /// Carried from one file to the next, so the worker path starts each file on the mirror
        /// that finished the previous one.
        /// </summary>
        private int _hostIndex;
        private bool _stopDownloading;

        /// <summary>
        /// Sum of the sizes given to SetUrlFile; the time estimate subtracts
        /// FileDownloadClass.CurrentDownloadSize from it.
        /// </summary>
        private long _totalDownloadFilesSize;

        private readonly FileDownloadClass _fileDownloadClass;
        private readonly Activity _downloadActivity;

        private string _localDirectory = string.Empty;

        private string _uniqueKey = string.Empty;


        public FileDownloader()
        {
            _fileDownloadClass = new FileDownloadClass();
            _fileDownloadClass.EvtDownloadProgress += HandleDownloadClassOneFileProgress;
            _fileDownloadClass.EvtDownloadStatus += HandleDownloadClassStatus;
            _fileDownloadClass.EvtDownloadComplete += HandleDownloadClassOneFileComplete;
            _downloadActivity = StaticHolder.MainUI;
        }


        /// <summary>
        /// Total from the most recent progress event; VerifyFileSize compares the finished file
        /// against it.
        /// </summary>
        private long _totalFileSize;

        private string _writeFileName;

        /// <summary>
        /// Checks run in order: a user stop first, then failure, then either the last entry or the
        /// next file. The stop check comes first so a cancel is reported as such and not as a plain
        /// failure.
        /// </summary>
        private void HandleDownloadClassOneFileComplete(bool st, string message, int hostIndex)
        {
            _hostIndex = hostIndex;
            _fileDownloadClass.StopBroadcastReceiver();

            if (_stopDownloading)
            {
                EvtDownloadComplete?.Invoke(false, string.IsNullOrEmpty(message)? Strings.CancelDownload:message);
                return;
            }

            if (!st)
            {
                EvtDownloadComplete?.Invoke(false, message);
                return;
            }


            // Count - 1 includes the license entry inserted at index 0.
            if (_currentDownloadFileIndex == _downloadFileNameArray.Count - 1)
            {

                
                if (VerifyFileSize(_totalFileSize, _writeFileName))
                {
                    EvtDownloadStatus.Invoke("Finish downloading " + Path.GetFileName(_writeFileName));
                    EvtDownloadComplete?.Invoke(true, string.Empty);
                }
                else
                {

                    // When the last file's size doesn't match, the active network state chooses
                    // between a plain failure message and a "No Internet access" message.
                    NetworkInfo activeNetworkInfo = null;
                    try
                    {
                        ConnectivityManager connMgr = (ConnectivityManager)_downloadActivity.GetSystemService(Context.ConnectivityService);
                        if (connMgr != null)
                        {
                            activeNetworkInfo = connMgr.ActiveNetworkInfo;
                        }
                    }
                    catch (Exception ex)
                    {
                        StaticHolder.ReportCrash("HandleDownloadClassOneFileComplete", ex, 134, "HandleDownloadClassOneFileComplete");
                    }

                    if (activeNetworkInfo != null)
                    {
                        EvtDownloadComplete?.Invoke(false, "Fail to download " + Path.GetFileName(_writeFileName));
                    }

                    else
                    {
                        EvtDownloadComplete?.Invoke(false, "No Internet access.  Fail to download " + Path.GetFileName(_writeFileName));
                    }
                }

            }
            else
            {
                try
                {
                    if (VerifyFileSize(_totalFileSize, _writeFileName))
                    {
                        EvtDownloadStatus.Invoke("Finish downloading " + Path.GetFileName(_writeFileName)) ;
                        _currentDownloadFileIndex++;
                        // The next file starts synchronously inside this handler, so the batch
                        // continues on the thread that raised the completion.
                        DoDownloadOneFile().GetAwaiter().GetResult();
                    }
                    else
                    {


                        EvtDownloadComplete?.Invoke(false, "File size does not match. Fail to download " + Path.GetFileName(_writeFileName));

                    }
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("VerifyFileSize: ", ex, 173, "HandleDownloadClassOneFileComplete");
                    EvtDownloadComplete?.Invoke(false, ex.Message);
                }
            }

        }

        /// <summary>
        /// With BackgroundDownload on, only URLs containing "https" in any case are kept. The list
        /// passed in is changed in place: the license URL is inserted at its front on each call.
        /// </summary>
        public void SetUrlFile(string[] url, string localDrive, List<string> downloadFileArray,
            IEnumerable<long> downloadFileSize, string uniqueKey, string licenseUrl)
        {
            if (PreferenceClass.BackgroundDownload)
            {
                url = url.ToList().Where(c => c.ToLower().Contains("https")).ToArray();

            }
            _urls = url;
            _localDirectory = localDrive;
            _downloadFileNameArray = downloadFileArray;
            _totalDownloadFilesSize = downloadFileSize.Sum();
            _uniqueKey = uniqueKey;
            _licenseUrl = licenseUrl;
            _downloadFileNameArray.Insert(0, _licenseUrl);
        }

        /// <summary>
        /// Resets the batch byte count and the stop flag before starting entry 0.
        /// </summary>
        public void Download()
        {
            _fileDownloadClass.CurrentDownloadSize = 0;
            _stopDownloading = false;

            try
            {

                _currentDownloadFileIndex = 0;

                // The task's result is observed here, so exceptions thrown inside DoDownloadOneFile
                // are caught by this try.
                DoDownloadOneFile().GetAwaiter().GetResult();
                
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("Download:"+ _downloadFileNameArray[_currentDownloadFileIndex], ex, 225, "Download");
                EvtDownloadComplete?.Invoke(false, ex.Message);
            }
        }

        

        /// <summary>
        /// Entry 0 is fetched from its own URL, with its name taken from the URL path. Later
        /// entries fill every non-empty mirror template, with {0} as the unique key and {1} as the
        /// entry name. A name with more than two dot-separated parts loses the middle ones, so
        /// "data.part.zip" is saved as "data.zip".
        /// </summary>
        private async Task DoDownloadOneFile()
        {
            var localFileName = _downloadFileNameArray[_currentDownloadFileIndex];
            string[] urlArray;
            if (_currentDownloadFileIndex != 0)
            {
                var tempStringArray = _downloadFileNameArray[_currentDownloadFileIndex].Split('.');
                if (tempStringArray.Length>2)
                {
                    localFileName = tempStringArray[0] + "." + tempStringArray[2];
                }

                urlArray = new string[_urls.Length];
                var index = 0;
                foreach (var url in _urls)
                {
                    if (string.IsNullOrEmpty(url))
                    {
                        continue;
                    }
                    urlArray[index++] = string.Format(url, _uniqueKey, _downloadFileNameArray[_currentDownloadFileIndex]);
                }
            }
            else
            {
                localFileName = Path.GetFileName(new System.Uri(_downloadFileNameArray[_currentDownloadFileIndex]).LocalPath);
                urlArray = new[] { _downloadFileNameArray[_currentDownloadFileIndex] };
            }

            if (string.IsNullOrEmpty(localFileName))
            {
                throw new ApplicationException("Download file name is empty");
            }

            _writeFileName = Path.Combine(_localDirectory, localFileName);



            // The DownloadManager path picks a random mirror for each file; the worker path passes
            // the carried index and gets it back unchanged.
            if (PreferenceClass.BackgroundDownload && !PreferenceClass.WriteToExternalSD)
            {
                var randomIndex = new System.Random();
                _hostIndex = randomIndex.Next(urlArray.Length);
                EvtDownloadStatus?.Invoke("Begin downloading " + localFileName);
                _fileDownloadClass.DownloadManagerDownloadOneFile(urlArray[_hostIndex], localFileName);
            }
            else
            {
                _hostIndex = _fileDownloadClass.DownloadOneFile(urlArray,
               _hostIndex, _writeFileName);
            }
        }



        /// <summary>
        /// The flag is set before cancelling, so the completion handler reports a cancel.
        /// </summary>
        public void StopDownloading()
        {
            _stopDownloading = true;
            _fileDownloadClass.StopDownloading();
        }



        /// <summary>
        /// Always true on the DownloadManager path. Otherwise the file length must equal the
        /// reported total; for example, 9999000 against 10000000 gives false, and any error reading
        /// the file also gives false.
        /// </summary>
        private static bool VerifyFileSize(long totalFileSize, string writeFileName)
        {
            if (PreferenceClass.BackgroundDownload && !PreferenceClass.WriteToExternalSD)
            {
                return true;
            }
            try
            {
                var fi = new FileInfo(writeFileName);

                return fi.Length == totalFileSize;
            }
            catch (Exception)
            {

                return false;
            }
        }

        private void HandleDownloadClassStatus(string msg)
        {
            EvtDownloadStatus?.Invoke(msg);
        }

        /// <summary>
        /// Remaining minutes are remaining batch bytes / (kbps × 1000 bytes per second) / 60. For
        /// example, 90000000 bytes left at 1000 kbps gives 1.5, which is shown as 1 minute and 0.5
        /// × 100 × 0.6 = 30 seconds.
        /// </summary>
        private void HandleDownloadClassOneFileProgress(long current, long total, string dstFileName, int kbps)
        {
            // current is per hostfile download
            try
            {
                _totalFileSize = total;
                var timeRemaining1 = (_totalDownloadFilesSize - _fileDownloadClass.CurrentDownloadSize) /
                                     (kbps * 1000.0) / 60.0;
                var timeMinute = (int) timeRemaining1;
                var timeSecond = (int) ((timeRemaining1 % 1) * 100 * 0.6);
                
                EvtDownloadProgress?.Invoke(current, total, Path.GetFileName(dstFileName), kbps, timeMinute, timeSecond);                
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("WorkerReportDownloadProgress", ex, 383, "HandleDownloadClassOneFileProgress");
                
            }
        }



        private static int count;
        

        public event DelDownloadUpdate EvtDownloadProgress;

        public event DelDownlodComplete EvtDownloadComplete;

        public event DelDownloadStatus EvtDownloadStatus;
    }
}
