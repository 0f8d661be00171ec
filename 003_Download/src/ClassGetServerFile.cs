/*
 * Fetches, on a background worker, the list of data files a user may download and an ordered list
 * of download URL templates, then reports the outcome through EvtGetServerFileInfo.
 * GetServerFileInfo stores the credentials and starts the worker. CheckServerFileInfo finds the
 * service endpoints (using two built-in pairs if none are found), tries query URLs in turn until a
 * file-list call succeeds, fills ServerFileNameArray and ServerFileSizeArray, and orders the
 * download URLs. FinishCheckServerFileInfo then raises the event. The worker field is static, so
 * every cancellation check here, including the one in the static DiscoverServerUrls, looks at
 * whichever worker was started last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Interface;
using HostUrlClientSample;

namespace Download
{
    public class ClassGetServerFile
    {
        #region Delegate
        /// <summary>
        /// st is the success flag and output is the error or cancel text. fileDownloadUrl is null
        /// when starting the worker throws or a cancel is pending, and an empty array when no files
        /// were found.
        /// </summary>
        public delegate void DelGetServerFileInfo(bool st, string output, string[] fileDownloadUrl);
        #endregion


        #region EventHandler
        public event DelGetServerFileInfo EvtGetServerFileInfo;

        #endregion

        /// <summary>
        /// Passed by ref to the file-list service call, so the server's value replaces whatever was
        /// set here; LicenseUrl is filled the same way.
        /// </summary>
        public string UniqueKey = string.Empty;
        private string _userId = string.Empty, _license = string.Empty, _pass = string.Empty;
        /// <summary>
        /// Parallel lists: the entry at index i of the size list belongs to the file name at index
        /// i of the name list.
        /// </summary>
        public readonly ArrayList ServerFileSizeArray, ServerFileNameArray;
        public string LicenseUrl;
        private string _errorMsg;
        private List<string> _downloadUrLs;

        private com.telvanor.www.DownloadService _service;            
        private bool _enableTitleSearchDownload;

        public ClassGetServerFile()
        {
            ServerFileNameArray = new ArrayList();
            ServerFileSizeArray = new ArrayList();
            _service = new com.telvanor.www.DownloadService();
        }


        #region Actions

        /// <summary>
        /// Returns at once; the answer arrives only through EvtGetServerFileInfo. Each call creates
        /// a new worker and stores it in the static field, replacing the previous reference.
        /// </summary>
        public void GetServerFileInfo(string userId, string pass, string license, bool enableTitleSearchDownload)
        {
            _userId = userId;
            _pass = pass;
            _license = license;
            _enableTitleSearchDownload = enableTitleSearchDownload;
            ServerFileNameArray.Clear();
            ServerFileSizeArray.Clear();
            try
            {
                _getServerFilesBackgroundWorker = new BackgroundWorker();
                _getServerFilesBackgroundWorker.DoWork += CheckServerFileInfo;
                _getServerFilesBackgroundWorker.RunWorkerCompleted += FinishCheckServerFileInfo;
                _getServerFilesBackgroundWorker.WorkerSupportsCancellation = true;
                _getServerFilesBackgroundWorker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                EvtGetServerFileInfo?.Invoke(false, ex.Message, null);
            }
        }


        /// <summary>
        /// The early returns in CheckServerFileInfo leave e.Result unset, so the pending-cancel
        /// check must come before the bool cast below.
        /// </summary>
        private void FinishCheckServerFileInfo(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_getServerFilesBackgroundWorker.CancellationPending)
            {
                EvtGetServerFileInfo?.Invoke(false, Strings.CancelDownload, null);
                return;
            }

            // On success _errorMsg holds whatever text the last service call left in error, which
            // may be empty.
            EvtGetServerFileInfo?.Invoke((bool)e.Result, _errorMsg, _downloadUrLs?.ToArray());

        }

        private static BackgroundWorker _getServerFilesBackgroundWorker;
        private void CheckServerFileInfo(object sender, DoWorkEventArgs e)
        {
            var error = string.Empty;

            ServerFileNameArray.Clear();
            ServerFileSizeArray.Clear();

            com.telvanor.www.ServerUrl2[] backendUrls = null;
            #region Get Urls
            try
            {
                // DiscoverServerUrls throws when it finds no endpoints; the exception is only
                // written to the console and the built-in defaults below are used instead.
                backendUrls = DiscoverServerUrls();
            }
            catch (Exception ex)
            {   
                Console.WriteLine(ex.Message);
            }

            if (_getServerFilesBackgroundWorker != null && _getServerFilesBackgroundWorker.CancellationPending)
            {
                return;
            }


            if (backendUrls == null || backendUrls.Length == 0)
            {
                backendUrls = DoFillDefaultUrl();                
            }

            #endregion

            bool istGetFileUrlSucceed;
            var istUrLs = new List<string>();
            var dtUrLs = new List<string>();

            // Each endpoint contributes one query URL and one download template, both passed
            // through PreferenceClass.WithServerUrl, so the two lists stay index-aligned.
            foreach (var url in backendUrls)
            {
                istUrLs.Add(PreferenceClass.WithServerUrl(url.AmazonServiceUrl));
                dtUrLs.Add(PreferenceClass.WithServerUrl(url.DownloadUrl));
            }

            var istServiceUrl = new DownloadUrl("key1");
            istServiceUrl.GenerateUrlArray();
            istServiceUrl.UpdateUrLs(istUrLs);

            var dtServiceUrl = new DownloadUrl("key3");
            dtServiceUrl.GenerateUrlArray();
            dtServiceUrl.UpdateUrLs(dtUrLs);

            // One attempt per query URL. The loop ends on the first success or on the first call
            // that returns false; an exception instead records its message and moves on to the
            // next URL.
            for (var i = 0; i < istServiceUrl.Length; i++)
            {
                try
                {
                    if (_getServerFilesBackgroundWorker != null && _getServerFilesBackgroundWorker.CancellationPending)
                    {
                        return;
                    }
                    
                    if (_service == null) _service = new com.telvanor.www.DownloadService();
                    // With BackgroundDownload on, this keeps advancing until the chosen URL
                    // contains "https" (compared in lower case), so plain-http endpoints are
                    // skipped.
                    do
                    {
                        _service.Url = istServiceUrl.SelectNextUrl();
                      

                    } while (PreferenceClass.BackgroundDownload && !_service.Url.ToLower().Contains("https"));
                    
                    // zipType is built by adding flag values. For example, title search on plus
                    // NonMedia gives 1 + 8 + 16 = 25. With every option off the sum is 0, which is
                    // turned into 1 below.
                    int zipType = 0;
                    if (_enableTitleSearchDownload)
                    {
                        zipType = 1;
                    }
                    if (PreferenceClass.BookOtherMedia)
                        zipType += 4;
                    if (PreferenceClass.NonMedia)
                        zipType += 8;

                      if (PreferenceClass.IncludeHistoryInDB)
                        zipType += 32;

                    if (_enableTitleSearchDownload)
                    {
                        zipType += 16;
                    }


                    if (zipType == 0)
                        zipType = 1;

                    if (_getServerFilesBackgroundWorker != null && _getServerFilesBackgroundWorker.CancellationPending)
                    {
                        return;
                    }
                    var versionStr = PreferenceClass.NewDatabaseVersion ? "14.0.0.0" : "12.5.0.0";
                    // An empty array is passed by ref; the service call replaces it with the file
                    // list.
                    var fileInfo = new com.telvanor.www.data_file_type[0];
                    // Both calls take the same arguments and fill error, fileInfo, UniqueKey and
                    // LicenseUrl. Only a load-balanced United States setup uses the first one.
                    if (PreferenceClass.LoadBalance && PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedStates)
                    {
                        istGetFileUrlSucceed = _service.GetFileUrls_DataDownloader_91(_userId, _pass, _license,
                            versionStr, zipType, ref error, ref fileInfo, ref UniqueKey, ref LicenseUrl);
                    }
                    else
                    {
                        istGetFileUrlSucceed =
                            _service.GetRegZipFileUrls_DataDownloader_91(_userId, _pass, _license, versionStr,
                                zipType, ref error,
                                ref fileInfo, ref UniqueKey, ref LicenseUrl);
                    }


                    if (istGetFileUrlSucceed)
                    {
                        // Cleared again so the lists hold only the files from the attempt that
                        // succeeded.
                        ServerFileNameArray.Clear();
                        ServerFileSizeArray.Clear();
                        foreach (var file in fileInfo)
                        {
                            // A file whose name contains "title" anywhere, ignoring case (for
                            // example "Title_01.zip"), is kept only when title search download is
                            // enabled.
                            if (_enableTitleSearchDownload || file.m_file_name.IndexOf("title", StringComparison.InvariantCultureIgnoreCase) < 0) //not add title files
                            {
                                ServerFileNameArray.Add(file.m_file_name);
                                ServerFileSizeArray.Add(file.m_file_size);
                            }
                        }
                    }
                    else
                    {
                        // A false return ends the search without trying the remaining URLs, unlike
                        // an exception.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    istGetFileUrlSucceed = false;
                    error = ex.Message;
                }
                if (istGetFileUrlSucceed) break;
            }
            _downloadUrLs = new List<string>();
            // No files counts as failure, including the case where every returned file was
            // filtered out as a title file. Only the one exact server message below is swapped for
            // longer text.
            if (ServerFileNameArray.Count == 0)
            {
                if (error != null)
                {
                    if (error == "Please go to \"License\" menu to input correct username and password")
                        error = "We can not verify your account.  Please check to make sure you input correct user id and password.  \n\nIf you cannot resolve this issue, contact us immediately.";

                    _errorMsg = error;
                }
                e.Result = false;
                return;
            }


            // The list is rotated so that it starts at the URL SelectNextUrl returns. For example,
            // UrlArray [A, B, C] with current B gives B, C, A. If the current URL is not in
            // UrlArray, it is followed by every entry in UrlArray order.
            var currUrl = dtServiceUrl.SelectNextUrl();
            _downloadUrLs.Add(currUrl);
            var urlStarted = false;
            foreach (var url in dtServiceUrl.UrlArray)
            {
                if (urlStarted)
                {
                    _downloadUrLs.Add(url);
                }
                else
                {
                    if (string.Compare(currUrl, url, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        urlStarted = true;
                    }
                }
            }
            // add those not urls not in sequence.
            foreach (var url in dtServiceUrl.UrlArray)
            {
                if (string.Compare(currUrl, url, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    break;
                }
                _downloadUrLs.Add(url);
            }

            e.Result = true;
            _errorMsg = error;
        }


        /// <summary>
        /// Two fixed endpoint pairs, used only when discovery yields nothing. Each download
        /// template has two format placeholders.
        /// </summary>
        private static com.telvanor.www.ServerUrl2[] DoFillDefaultUrl()
        {
            return new[]
            {          
                new com.telvanor.www.ServerUrl2
                {
                    AmazonServiceUrl = "http://www.service-a.example/LocalDbServiceV12/DownloadService.asmx",
                    DownloadUrl = "http://www.service-a.example/Data12/{0}/SDownload/{1}"
                },
                new com.telvanor.www.ServerUrl2
                {
                    AmazonServiceUrl = "http://www.service-c.example/LocalDbServiceV12/DownloadService.asmx",
                    DownloadUrl = "http://www.service-c.example/Data12/{0}/SDownload/{1}"
                }
            };
        }        

        /// <summary>
        /// First asks HostUrlManager for the V125 endpoints and passes each URL through
        /// WithServerUrl. If that throws, it reports the crash and asks each hard-coded service in
        /// order, keeping the first non-empty answer as returned. An empty array from
        /// HostUrlManager does not trigger that fallback and leads straight to the throw at the
        /// end.
        /// </summary>
        public static com.telvanor.www.ServerUrl2[] DiscoverServerUrls()
        {
            com.telvanor.www.ServerUrl2[] backendUrls = null;
            string[] urls =
            {
                "http://www.service-a.example/LocalDbServiceV12/DownloadService.asmx",
                "http://www.service-b.example/LocalDbServiceV12/DownloadService.asmx",
                "http://www.service-c.example/LocalDbServiceV12/DownloadService.asmx",
                "http://www.service-d.example/LocalDbServiceV12/DownloadService.asmx"
            };
            try
            {
                var backendDownload125Urls =
                    HostUrlManager.GetAllDownloadUrls(HostUrlManager.DownloadVersion.V125);
                backendUrls = new com.telvanor.www.ServerUrl2[backendDownload125Urls.Length];
                for (var i = 0; i < backendDownload125Urls.Length; i++)
                {
                    backendUrls[i] = new com.telvanor.www.ServerUrl2
                    {
                        AmazonServiceUrl = PreferenceClass.WithServerUrl(backendDownload125Urls[i].AmazonServiceUrl),
                        DownloadUrl = PreferenceClass.WithServerUrl(backendDownload125Urls[i].DownloadUrl),
                        DisplayText = backendDownload125Urls[i].DisplayText
                    };
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("DiscoverServerUrls: HostUrlManager.GetAllDownloadUrls", ex, 427);

                com.telvanor.www.DownloadService service = new com.telvanor.www.DownloadService();
                foreach (var url in urls)
                {
                    if (_getServerFilesBackgroundWorker != null && _getServerFilesBackgroundWorker.CancellationPending)
                    {
                        // A pending cancel on the shared worker makes this return null rather than
                        // throw.
                        return null;
                    }
                    try
                    {
                        service.Url = PreferenceClass.WithServerUrl(url);
                        backendUrls = service.GetServerUrls2_RegZip();
                        if (backendUrls != null && backendUrls.Length > 0)
                            break;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            if (backendUrls != null && backendUrls.Length > 0)
            {
                return backendUrls;
            }

            // Reached whenever both paths leave no endpoints.
            throw new ApplicationException(StaticHolder.NoInternetErrorMsg);

        }
        #endregion
    }
}
