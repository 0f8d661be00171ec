/*
 * Downloads one file, either through a BackgroundWorker that streams HTTP responses into a local
 * file or through the Android DownloadManager, and reports status, progress and completion through
 * three events. In the worker path, DownloadOneFile starts the worker with the destination and the
 * mirror list, and BackgroundWorkerDownloadFile loops over the mirrors. HttpRequestDownload writes
 * the bytes and resumes with a Range header. Progress code 0 carries a status string and code 1 a
 * progress struct, which BackgroundWorkerProgressChanged tells apart. In the DownloadManager path,
 * DownloadManagerDownloadOneFile enqueues the request, registers a DOWNLOAD_COMPLETE receiver and
 * starts a one-second timer that polls the download's row. StopDownloading and
 * StopBroadcastReceiver end either path.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using Android.App;
using Android.Content;
using Interface;
using Java.Lang;
using Exception = System.Exception;
using Thread = System.Threading.Thread;

namespace Download
{
    public class FileDownloadClass
    {
        /// <summary>
        /// The int is the mirror index in use when the download ended, so the caller can start the
        /// next file on the same mirror.
        /// </summary>
        public delegate void DelDownloadComplete(bool st, string msg, int hostIndex);

        public delegate void DelDownloadStatus(string msg);

        /// <summary>
        /// kbps receives the CalculateKbps result, which is bytes per millisecond, that is,
        /// kilobytes of 1000 bytes per second.
        /// </summary>
        public delegate void DelDownloadUpdate(long current, long total, string msg, int kbps);

        /// <summary>
        /// Running byte count across every file of a batch. It is added to on each read and reset
        /// by the caller. When a resume has to restart, it is lowered by the bytes already held.
        /// </summary>
        public long CurrentDownloadSize;
        /// <summary>
        /// One worker instance serves every file, so RunWorkerAsync must not be called again while
        /// it is still busy, or BackgroundWorker throws.
        /// </summary>
        private readonly BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Cast to Activity for RunOnUiThread, and used to reach system services and to register
        /// the receiver.
        /// </summary>
        private readonly Context _downloadActivity;
        /// <summary>
        /// Timer that polls DownloadManager; it is null whenever no polling is running.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// Byte count and time of the previous poll sample; the speed in the DownloadManager path
        /// is measured against them.
        /// </summary>
        private long lastBytesReceived = 0L;
        private DateTime lastUpdateTime = DateTime.Now;
        private DateTime lastProgress = DateTime.Now;
        private int previousProgress = 0;
        
        /// <summary>
        /// Written by CalculateKbps inside the UI-thread lambda of the poll handler.
        /// </summary>
        private int currentBps = 0;

        public event DelDownloadUpdate EvtDownloadProgress;

        public event DelDownloadStatus EvtDownloadStatus;

        public event DelDownloadComplete EvtDownloadComplete;

        public FileDownloadClass()
        {
            _downloadActivity = StaticHolder.MainUI;

            // Handlers are attached once here; every later download on this instance reuses them.
            _backgroundWorker = new BackgroundWorker {WorkerSupportsCancellation = true, WorkerReportsProgress = true};
            _backgroundWorker.DoWork += BackgroundWorkerDownloadFile;
            _backgroundWorker.ProgressChanged += BackgroundWorkerProgressChanged;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorkerRunWorkerCompleted;
        }

        /// <summary>
        /// Each return path of BackgroundWorkerDownloadFile sets e.Result, including both cancel
        /// exits, so the cast finds a result struct.
        /// </summary>
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var res = (BackgroundWorkerResultType) e.Result;
            EvtDownloadComplete?.Invoke(res.Result, res.Message, res.HostIndex);
        }

        private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Percentage 0 marks a plain status text, such as "timeout Retry(2) in 5s...", which
            // goes to EvtDownloadStatus. Percentage 1 carries a BackgroundWorkerProgressType.
            if (e.ProgressPercentage == 0)
            {
                EvtDownloadStatus?.Invoke(e.UserState as string);
                return;
            }
            var res = (BackgroundWorkerProgressType) e.UserState;
            EvtDownloadProgress?.Invoke(res.Current, res.Total, res.Msg, res.CurrentBps);
        }

        /// <summary>
        /// Payload of ReportProgress(1, ...), raised at most about once a second and once more at
        /// the end of each response.
        /// </summary>
        private struct BackgroundWorkerProgressType
        {
            public long Current;
            public long Total;
            public int CurrentBps;
            public string Msg;
        }

        /// <summary>
        /// Value placed in e.Result; HostIndex tells the caller which mirror was in use at the end.
        /// </summary>
        private struct BackgroundWorkerResultType
        {
            public bool Result;
            public string Message;
            public int HostIndex;
        }

        /// <summary>
        /// Worker argument. Because it is a struct unboxed into a local, the HostIndex changes in
        /// the worker touch only that copy, and the final index travels back through the result.
        /// </summary>
        private struct BackgroundWorkerType
        {
            public string DstFile;
            public int HostIndex;
            public string[] Urls;
        }

        /// <summary>
        /// Retries with no limit until the bytes held reach the total. Each failure waits 5 s, and
        /// a failure other than a restart request moves to the next mirror. For example, with 3
        /// URLs a failure on index 2 gives 3, which wraps to 0 on the next pass. A pass with bytes
        /// already held resumes from them after checking the file length.
        /// </summary>
        private void BackgroundWorkerDownloadFile(object sender, DoWorkEventArgs e)
        {
            var argument = (BackgroundWorkerType) e.Argument;
            long totalSize = 0;
            FileStream dstStream = null;
            BinaryWriter writer = null;
            // Bytes of this file held on disk. It is passed by ref, so the bytes written before an
            // exception are still counted and the next pass can resume from them.
            int currentDownloadSize = 0;
            var failedCount = 0;

            try
            {
                while (true)
                {
                    // Checked at the top of every pass, so a cancel requested during the 5-second
                    // wait ends the loop on the next pass.
                    if (_backgroundWorker.CancellationPending)
                    {
                        var resCancel = new BackgroundWorkerResultType
                        {
                            Result = false, 
                            Message = Strings.CancelDownload, 
                            HostIndex = argument.HostIndex
                        };
                        e.Result = resCancel;
                        return;
                    }

                    try
                    {
                        if (argument.HostIndex >= argument.Urls.Length)
                        {
                            argument.HostIndex = 0;
                        }

                        // A fresh start deletes and recreates the file so that no stale bytes
                        // remain before offset 0.
                        if (currentDownloadSize == 0)
                        {
                            writer = DoCloseAndReCreateWriter(argument.DstFile, writer, ref dstStream);
                        }
                        else
                        {
                            // Check if the existing downloaded file size matches the expected currentDownloadSize
                            // Don't use try catch to hide the exception, to make download loop
                            if (writer != null)
                            {
                                // The flush pushes buffered bytes to disk so the length read below
                                // includes them.
                                writer.Flush();
                                Thread.Sleep(1000);
                            }

                            var file = new System.IO.FileInfo(argument.DstFile);
                            var fileSize = file.Length;

                            // A length that differs from the counted bytes means the two can't be
                            // trusted, so the download restarts from byte 0 on the same mirror
                            // into a truncated file.
                            if (fileSize != currentDownloadSize)
                            {
                                // If not, Download again without using the stored currentDownloadSize
                                currentDownloadSize = 0;
                                writer = DoCloseAndReCreateWriter(argument.DstFile, writer, ref dstStream);
                            }
                        }
                        
                        // A completed call leaves currentDownloadSize and totalSize updated
                        // through ref, and the check after the catch blocks decides whether to
                        // stop.
                        HttpRequestDownload(argument.Urls[argument.HostIndex], writer, ref currentDownloadSize, ref totalSize);
                    }
                    catch (WebException webEx)
                    {
                        // A cancel that surfaces as an exception, such as the one thrown inside
                        // the read loop, still ends with the cancel result and not a retry.
                        if (_backgroundWorker.CancellationPending)
                        {
                            var resCancel = new BackgroundWorkerResultType
                            {
                                Result = false,
                                Message = Strings.CancelDownload,
                                HostIndex = argument.HostIndex
                            };
                            e.Result = resCancel;
                            return;
                        }

                        // Network and HTTP-status failures switch to the next mirror; the held
                        // bytes stay counted, so the next mirror is asked to resume.
                        argument.HostIndex++;
                        failedCount++;

                        if (_backgroundWorker.IsBusy)
                        {
                            _backgroundWorker.ReportProgress(0, $"{webEx.Message} Retry({failedCount}) in 5s...");
                        }

                        Thread.Sleep(5000);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        if (_backgroundWorker.CancellationPending)
                        {
                            var resCancel = new BackgroundWorkerResultType
                            {
                                Result = false,
                                Message = Strings.CancelDownload,
                                HostIndex = argument.HostIndex
                            };
                            e.Result = resCancel;
                            return;
                        }

                        // This exact message comes from HttpRequestDownload when a resume length
                        // doesn't add up. Zeroing the count keeps the same mirror and makes the
                        // next pass recreate the file.
                        if (string.Compare(ex.Message, "Download from start", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            currentDownloadSize = 0;
                        }
                        else
                        {
                            argument.HostIndex++;
                        }

                        failedCount++;

                        if (_backgroundWorker.IsBusy)
                        {
                            _backgroundWorker.ReportProgress(0, $"{ex.Message} Retry({failedCount}) in 5s...");
                        }

                        Thread.Sleep(5000);
                        continue;
                    }

                    // This test is only reached after a pass without an exception, since both
                    // catch branches skip it with continue. A zero-length response sets both
                    // values to 0 and ends the loop.
                    if (currentDownloadSize >= totalSize)
                    {
                        break;
                    }
                }
                
                // The mirror that finished is returned, so the next file starts there.
                var res = new BackgroundWorkerResultType
                {
                    Result = true,
                    Message = "Finish Downloading " + Path.GetFileName(argument.DstFile),
                    HostIndex = argument.HostIndex
                };
                e.Result = res;
            }
            finally
            {
                // Runs on every exit, including cancel. Close errors are reported and swallowed,
                // so the result already set still reaches RunWorkerCompleted.
                try
                {
                    if (writer != null)
                    {
                        writer.Flush();
                        writer.Close();
                    }

                    dstStream?.Close();
                }
                catch (Exception closeEx)
                {
                    StaticHolder.ReportCrash("BackgroundWorkerDoWork-Finally", closeEx, 284, "BackgroundWorkerDownloadFile");
                }
            }
        }

        /// <summary>
        /// Returns at once with the index it was given; the index actually used arrives later
        /// through EvtDownloadComplete.
        /// </summary>
        public int DownloadOneFile(string[] url, int hostIndex, string dstFile)
        {
            var argument = new BackgroundWorkerType {DstFile = dstFile, HostIndex = hostIndex, Urls = url};
            _backgroundWorker.RunWorkerAsync(argument);
            return hostIndex;
        }



        /// <summary>
        /// Picks the path with the same preference test that decides how a download is started.
        /// DownloadManager.Remove returns the number of downloads removed, so 1 means the enqueued
        /// id was removed. CancelAsync only raises a flag that the worker notices at its next
        /// check.
        /// </summary>
        public void StopDownloading()
        {
            if (PreferenceClass.BackgroundDownload && !PreferenceClass.WriteToExternalSD)
            {
                var downloadManager = (DownloadManager)_downloadActivity.GetSystemService(Context.DownloadService);
                var removeResult = downloadManager?.Remove(downloadId);
                if (removeResult == 1)
                    EvtDownloadComplete?.Invoke(false, "Background download is canceled.", 0);
                else
                    EvtDownloadStatus?.Invoke("Background download can't be canceled");
            }
            else
            {
                _backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Deletes the file, ignoring errors, closes the old writer and stream, and opens a new
        /// stream with FileMode.Create, which truncates. writeStream is by ref so the caller's
        /// variable points at the new stream that the finally block later closes.
        /// </summary>
        private static BinaryWriter DoCloseAndReCreateWriter(string dstFile, BinaryWriter writer, ref FileStream writeStream)
        {
            try
            {
                if (File.Exists(dstFile))
                {
                    File.Delete(dstFile);
                }
            }
            catch
            {
                // ignored
            }

            writer?.Close();
            writeStream?.Close();
            writeStream = new FileStream(dstFile, FileMode.Create);
            writer = new BinaryWriter(writeStream);
            return writer;
        }

        /// <summary>
        /// Builds a GET request. A nonzero currentSize becomes a Range header of the form
        /// bytes=currentSize-, for example bytes=4000000-, asking for the rest of the file.
        /// </summary>
        private static HttpWebRequest DoCreateWebRequest(string url, int currentSize)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            if (request == null)
            {
                throw new ApplicationException("Can not make request to server");
            }

            request.AllowWriteStreamBuffering = true;
            request.KeepAlive = false;
            request.ContentType = "application/x-www-form-urlencoded";
            request.AllowAutoRedirect = true;
            request.MaximumAutomaticRedirections = 10;
            // The caller replaces this 60-second timeout with 5 seconds after the request is
            // built.
            request.Timeout = (int)TimeSpan.FromSeconds(60).TotalMilliseconds;
            request.UserAgent = @"Mozilla/3.0 (compatible; My Browser/1.0)";
            request.Credentials = CredentialCache.DefaultCredentials;
            if (currentSize != 0)
            {
                request.AddRange(currentSize);
            }

            return request;
        }

        /// <summary>
        /// Enqueues the URL with DownloadManager into the app's external files directory under
        /// Downloads/datatemp, then tracks it through a broadcast receiver and a polling timer. The
        /// id and the receiver are kept in fields for StopDownloading, the timer and
        /// StopBroadcastReceiver.
        /// </summary>
        public void DownloadManagerDownloadOneFile(string url, string outputFileName)
        {
            var downloadManager = (DownloadManager) ((Activity)_downloadActivity).GetSystemService(Context.DownloadService);
            var request = new DownloadManager.Request(Android.Net.Uri.Parse(url));
            // Allowed on Wi-Fi and mobile data, but not while roaming.
            request.SetAllowedNetworkTypes(DownloadNetwork.Wifi | DownloadNetwork.Mobile);
            request.SetAllowedOverRoaming(false);
            var filePath = Path.Combine(StaticHolder.TmpDownloadPath, outputFileName);
            request.SetDestinationInExternalFilesDir(StaticHolder.MainUI, global::Android.OS.Environment.DirectoryDownloads, Path.Combine("datatemp",outputFileName));
            if (!Directory.Exists(StaticHolder.TmpDownloadPath))
            {
                Directory.CreateDirectory(StaticHolder.TmpDownloadPath);
            }
            request.SetNotificationVisibility(DownloadVisibility.Visible);
            
            if (downloadManager != null)
            {
                var downloadUri = Android.Net.Uri.Parse(url);
                downloadFileName = Path.GetFileName(url);

                if (_backgroundWorker.IsBusy)
                {
                    _backgroundWorker.ReportProgress(0, "Downloading " + downloadFileName + " from " + PreferenceClass.LastURLDisplayText + ".");
                }
                try
                {
                    // The returned id names the download's row; the receiver and each timer query
                    // filter on it.
                    downloadId = downloadManager.Enqueue(request);


                    downloadBroadcastReceiver = new DownloadReceiver2();
                    downloadBroadcastReceiver.DownloadId = downloadId;
                    // Completion is routed through HandleDownloadManagerDownloadComplete so that
                    // polling stops before the event is raised.
                    downloadBroadcastReceiver.HandleDownloadComplete = HandleDownloadManagerDownloadComplete;
                    // Copies the event's current delegate; delegates are immutable, so handlers
                    // added later won't be called by the receiver.
                    downloadBroadcastReceiver.HandleDownloadProgress = EvtDownloadProgress;
                    downloadBroadcastReceiver.URL = url;


                    // Listens for the system DOWNLOAD_COMPLETE broadcast. The flag lets
                    // StopBroadcastReceiver unregister exactly once.
                    var filter = new IntentFilter();
                    filter.AddAction("android.intent.action.DOWNLOAD_COMPLETE");
                    _downloadActivity.RegisterReceiver(downloadBroadcastReceiver, filter);
                    _isRegisterReceiverDownloadBroadcastReceiver = true;

                    StartTimerforReportDownloadManagerProgress();
                }
                catch (IllegalArgumentException ex)
                {
                    EvtDownloadComplete?.Invoke(false, "Invalid download request: " + ex.Message, 0);
                }
                catch (SecurityException ex)
                {
                    EvtDownloadComplete?.Invoke(false, "Permission denied: " + ex.Message, 0);
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("DownloadManagerDownloadOneFile: ", ex, 519, "DownloadManagerDownloadOneFile");
                    EvtDownloadComplete?.Invoke(false, "Error: "+ex.Message, 0);
                }
                
            }
        }

        /// <summary>
        /// Only one DownloadManager download is tracked; a new enqueue overwrites the id.
        /// </summary>
        private long downloadId;
        private string downloadFileName;
        private DownloadReceiver2 downloadBroadcastReceiver;
        private bool _isRegisterReceiverDownloadBroadcastReceiver;

        /// <summary>
        /// Reports host index 0, since this path doesn't walk through mirrors.
        /// </summary>
        private void HandleDownloadManagerDownloadComplete(bool st, string msg)
        {
            var hostIndex = 0;
            StopTimerforReportDownloadManagerProgress();
            EvtDownloadComplete?.Invoke(st, msg, hostIndex);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread every 1000 ms, which is why
        /// the handler posts events to the UI thread.
        /// </summary>
        private void StartTimerforReportDownloadManagerProgress()
        {
            _timer = new System.Timers.Timer(1000); // 1-second interval
            _timer.Elapsed += OnTimerElapsedforReportDownloadManagerProgress;
            _timer.Enabled = true;
        }

        /// <summary>
        /// Repeat calls do nothing once the timer is null, so both the completion callback and the
        /// failure branch may call it.
        /// </summary>
        private void StopTimerforReportDownloadManagerProgress()
        {
            if (_timer != null)
            {
                _timer.Enabled = false;
                _timer.Elapsed -= OnTimerElapsedforReportDownloadManagerProgress;
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// Each tick reads bytes_so_far, total_size and status for the tracked id. A running
        /// download with new bytes raises progress on the UI thread. A failure maps its reason to a
        /// message, raises completion and stops polling. The cursor is closed at the end of every
        /// tick.
        /// </summary>
        private void OnTimerElapsedforReportDownloadManagerProgress(object sender, System.Timers.ElapsedEventArgs e)
        {
            var downloadManager = (DownloadManager)_downloadActivity.GetSystemService(Context.DownloadService);
            DownloadManager.Query query = new DownloadManager.Query();
            query.SetFilterById(downloadId);
            var cursor = downloadManager?.InvokeQuery(query);

            int bytesDownloaded;
            int bytesTotal;

            if (cursor != null && cursor.MoveToFirst())
            {
                bytesDownloaded = cursor.GetInt(cursor.GetColumnIndex("bytes_so_far"));
                bytesTotal = cursor.GetInt(cursor.GetColumnIndex("total_size"));
                // Only logged. For example, 2500000 of 10000000 gives 25.
                var percentDone = (int)(((float)bytesDownloaded / bytesTotal) * 100);
                Console.WriteLine("OnTimerElapsedforReportDownloadManagerProgress: Downloaded {0} of {1} bytes ({2}%)", bytesDownloaded, bytesTotal, percentDone);
                var columnIndexStatus = cursor.GetColumnIndex("status");
                var downloadStatus = cursor.GetInt(columnIndexStatus);
                if (downloadStatus == (int)DownloadStatus.Running)
                {
                    DateTime now;
                    // Progress is raised only when the byte count changed since the last sample,
                    // so a stalled download raises no event.
                    if (lastBytesReceived != bytesDownloaded)
                    {
                        ((Activity)_downloadActivity).RunOnUiThread(() =>
                        {
                            now = DateTime.Now;
                            // Speed over the time since the previous sample. For example, 1000000
                            // new bytes over 1000 ms gives 1000.
                            CalculateKbps(lastBytesReceived, bytesDownloaded, lastUpdateTime, now, out currentBps);

                            lastBytesReceived = bytesDownloaded;
                            lastUpdateTime = now;
                            

                            EvtDownloadProgress?.Invoke(bytesDownloaded, bytesTotal, string.Empty, currentBps);

                        });
                    }
                }
                else
                {
                    string errorMsg = string.Empty;
                    switch (downloadStatus)
                    {
                        case (int)DownloadStatus.Paused:
                            errorMsg = "Download paused";
                            break;
                        case (int)DownloadStatus.Pending:
                            errorMsg = "Download pending";
                            break;
                        case (int)DownloadStatus.Failed:
                            columnIndexStatus = cursor.GetColumnIndex("reason");
                            var downloadError = (DownloadError)cursor.GetInt(columnIndexStatus);
                            switch (downloadError)
                            {
                                case DownloadError.UnhandledHttpCode:
                                    errorMsg = "Download failed: Unhandled HTTP code";
                                    break;
                                case DownloadError.CannotResume:
                                    errorMsg = "Download failed: Cannot resume";
                                    break;
                                case DownloadError.DeviceNotFound:
                                    errorMsg = "Download failed: Device not found";
                                    break;
                                case DownloadError.FileAlreadyExists:
                                    errorMsg = "Download failed: File already exists";
                                    break;
                                case DownloadError.FileError:
                                    errorMsg = "Download failed: File I/O error";
                                    break;
                                case DownloadError.HttpDataError:
                                    errorMsg = "Download failed: HTTP data error";
                                    break;
                                case DownloadError.InsufficientSpace:
                                    errorMsg = "Download failed: Insufficient space";
                                    break;
                                default:
                                    errorMsg = $"Download failed: Unknown reason ({downloadError})";
                                    break;
                            }
                            break;
                    }
                    // A successful status is left to the DOWNLOAD_COMPLETE receiver. Only a failure
                    // is reported and stops polling; a paused or pending download goes on.
                    if (downloadStatus == (int)DownloadStatus.Failed)
                    {
                        ((Activity)_downloadActivity).RunOnUiThread(() =>
                        {
                            EvtDownloadComplete?.Invoke(false, errorMsg, 0);
                        });
                        StopTimerforReportDownloadManagerProgress();
                    }

                }
            }

            cursor?.Close();
        }

        /// <summary>
        /// Makes one request that starts at currentSize and requires 200 for a fresh start or 206
        /// for a resume. It copies the body in 250001-byte chunks into the writer while updating
        /// currentSize and CurrentDownloadSize. Progress is reported at most once a second, plus a
        /// final report. The outer loop runs once: it ends with break after a full stream, or
        /// through an exception.
        /// </summary>
        private void HttpRequestDownload(string url, BinaryWriter binaryWriter, ref int currentSize, ref long totalSize)
        {
            try
            {
                string fileName = Path.GetFileName(new Uri(url).LocalPath);
                string baseUrl = new Uri(url).GetLeftPart(UriPartial.Authority);
                while(true)
                {
                    // Stores the URL and a display name for status messages; the name comes from
                    // substring tests or else from DownloadUrl.GetHostName.
                    PreferenceClass.Lasturl = url;

                    if (url.ToLower().Contains("pelnelin28"))
                        PreferenceClass.LastURLDisplayText = "aesOne";
                    else if (url.ToLower().Contains("vz"))
                        PreferenceClass.LastURLDisplayText = "aesTwo";
                    else
                        PreferenceClass.LastURLDisplayText = DownloadUrl.GetHostName(url);

                    if (_backgroundWorker.IsBusy)
                    {
                        _backgroundWorker.ReportProgress(0, currentSize == 0
                                ? "Downloading " + fileName + " from " + PreferenceClass.LastURLDisplayText + "."
                                : $"Continue to download {fileName} from {PreferenceClass.LastURLDisplayText}. ({currentSize / StaticHolder.OneMillion:F1}Mb)");

                    }


                    System.Net.ServicePointManager.SecurityProtocol = (SecurityProtocolType)12288; // Tls13, which netstandard2.1 does not name
                    var request = DoCreateWebRequest(url, currentSize);
                    // 5 s here, 10 s per read below.
                    request.Timeout = 5000;  // 5 sec

                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        // A 200 on a resume means the server ignored the Range and would resend
                        // the whole file. That is thrown as a WebException, so the caller moves
                        // on.
                        if ((currentSize == 0 && response.StatusCode != HttpStatusCode.OK) || (currentSize != 0 && response.StatusCode != HttpStatusCode.PartialContent))
                        {
                            throw new WebException("Fail to download: " + fileName + " Error: " + response.StatusCode.ToString());
                        }

                        if (currentSize == 0)
                        {
                            // The total is taken only from a fresh response, so a resume compares
                            // against the size the first response gave.
                            totalSize = response.ContentLength;
                        }
                        else
                        {
                            // For a resume, the response length plus the bytes held must equal the
                            // original total. For example, 4000000 held and 6000000 returned must
                            // give 10000000. On a mismatch, the overall counter is rolled back and
                            // the caller starts again from byte 0 on the same host, with the file
                            // truncated first, since this writer would append after the bytes
                            // already held.
                            if (totalSize != response.ContentLength + currentSize)
                            {
                                CurrentDownloadSize -= currentSize;
                                currentSize = 0;

                                throw new ApplicationException("Download from start");
                            }
                        }

                        if (totalSize == 0)
                        {
                            currentSize = 0;
                            return;
                        }

                        using (var responseStream = response.GetResponseStream())
                        {
                            if (responseStream == null)
                            {
                                throw new WebException("Response stream is null");
                            }

                            var byteBuffer = new byte[250001];

                            using (var reader = new BinaryReader(responseStream))
                            {
                                // Each read may block for up to 10 s before failing as a
                                // WebException, so the caller moves to another mirror. A stream
                                // without read timeouts (.NET's HttpWebResponse) keeps the request's.
                                if (responseStream.CanTimeout)
                                    responseStream.ReadTimeout = 10000;

                                int bytesRead;

                                // time1 and tempSize mark the start of this request, so the
                                // reported speed is averaged over the whole request. tempTime only
                                // throttles how often a report is sent.
                                var time1 = DateTime.Now;
                                var tempSize = currentSize;
                                var tempTime = time1;

                                do
                                {
                                    // Thrown as an ApplicationException; the caller sees
                                    // CancellationPending and returns the cancel result.
                                    if (_backgroundWorker.CancellationPending)
                                    {
                                        throw new ApplicationException(Strings.CancelDownload);
                                    }

                                    try
                                    {
                                        // Read returns 0 at the end of the stream; that 0 is
                                        // written as nothing and ends the loop.
                                        bytesRead = reader.Read(byteBuffer, 0, 250001);
                                        CurrentDownloadSize += bytesRead;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any read failure becomes a WebException, so the caller
                                        // moves to another mirror. The bytes counted so far are
                                        // already on their way to the file, so the next mirror
                                        // resumes from them.
                                        throw new WebException("Download data error: " + ex.Message, ex);
                                    }

                                    binaryWriter.Write(byteBuffer, 0, bytesRead);
                                    currentSize += bytesRead;

                                    var time2 = DateTime.Now;
                                    var timeSpan = time2 - tempTime;
                                    if (timeSpan.TotalSeconds < 1)
                                    {
                                        continue;
                                    }

                                    tempTime = time2;

                                    // For example, 3000000 bytes over 2000 ms since this request
                                    // began gives 1500.
                                    CalculateKbps(tempSize, currentSize, time1, DateTime.Now, out var currentBps);
                                    var resProgress = new BackgroundWorkerProgressType
                                    {
                                        Current = currentSize,
                                        Total = totalSize,
                                        Msg = string.Empty,
                                        CurrentBps = currentBps
                                    };

                                    if (_backgroundWorker.IsBusy)
                                    {
                                        _backgroundWorker.ReportProgress(1, resProgress);
                                    }
                                } while (bytesRead > 0);

                                // The final report covers bytes read after the last once-a-second
                                // report.
                                CalculateKbps(tempSize, currentSize, time1, DateTime.Now, out var currentBps2);



                                var resProgress2 = new BackgroundWorkerProgressType
                                {
                                    Current = currentSize,
                                    Total = totalSize,
                                    Msg = string.Empty,
                                    CurrentBps = currentBps2
                                };



                                if (_backgroundWorker.IsBusy)
                                {
                                    _backgroundWorker.ReportProgress(1, resProgress2);
                                }
                            }
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown unchanged. The finally block flushes on
                // every exit, so the file length the caller checks includes every counted byte.
                System.Console.WriteLine("An error occurred: " + ex.Message);
                throw;
            }
            finally
            {
                binaryWriter.Flush();
            }
        }

        /// <summary>
        /// Speed in bytes per millisecond, truncated to an int. For example, going from 0 to
        /// 2500000 bytes in 2000 ms gives 1250.
        /// </summary>
        public static void CalculateKbps(long previousSize, long currentSize, 
            DateTime previousTime,  DateTime now, out int currentBps)
        {
            var elapsedMilliseconds = (now - previousTime).TotalMilliseconds;
            var bytesTransferred = (uint)(currentSize - previousSize);
            currentBps = (int) (bytesTransferred / elapsedMilliseconds);
        }

        /// <summary>
        /// Unregisters the DownloadManager receiver. The guard makes repeat calls do nothing, and
        /// the fields are cleared even when unregistering throws.
        /// </summary>
        public void StopBroadcastReceiver()
        {
            if (downloadBroadcastReceiver == null || !_isRegisterReceiverDownloadBroadcastReceiver)
            {
                return;
            }

            try
            {
                _downloadActivity.UnregisterReceiver(downloadBroadcastReceiver);
            }
            catch (System.Exception ex)
            {
                StaticHolder.ReportCrash("StopBroadcastReceiver:", ex, 933, "StopBroadcastReceiver");
                
            }

            downloadBroadcastReceiver = null;

            _isRegisterReceiverDownloadBroadcastReceiver = false;
        }

    }
}
