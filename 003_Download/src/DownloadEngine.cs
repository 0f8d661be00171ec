/*
 * Coordinates a download in stages. DownloadFiles checks the events and the internet connection,
 * then asks LicenseChecker to report a key change. Its callback, HandleLicenseKeyChange, calls
 * StartDownload, which reports the user's settings and asks ClassGetServerFile for the manifest.
 * When the server callback succeeds, file names and sizes go to FileDownloader, the temporary
 * folder is recreated and the download starts. The downloader's status, progress and completion
 * events are passed on through this class's own events, and _stopDownloading links StopDownloading
 * to the server callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Interface;

namespace Download
{
  public class DownloadEngine: IDownloadEngine
  {
    #region Event handler
    public event DelEngineDownloadProgress EvtDownloadProgress;
    public event DelEngineDownloadStatus EvtDownloadStatus;
    public event DelEngineDownloadComplete EvtDownloadComplete;
    #endregion

    private readonly FileDownloader _fileDownloader;			// Download file
    private readonly ClassGetServerFile _serverFile;			// Get content of manifest file
    private readonly LicenseChecker _licenseChecker; 			// Manage subscription and trial
    /// <summary>
    /// Reset to false by each StartDownload and set by StopDownloading; GetServerFileCb reads it
    /// once, so a stop made while the server request is pending ends the run with a cancel message.
    /// </summary>
    private bool _stopDownloading;
    /// <summary>
    /// Keeps the title choice from DownloadFiles until the license callback passes it to
    /// StartDownload.
    /// </summary>
    private bool _title;
		
    public DownloadEngine()
    {
      // Server and file downloader
      _serverFile = new ClassGetServerFile();
      // The server result arrives in GetServerFileCb, which is the only place the actual file
      // download is started.
      _serverFile.EvtGetServerFileInfo += GetServerFileCb;

      _fileDownloader = new FileDownloader();
      _fileDownloader.EvtDownloadStatus += HandleDownloaderStatus;
      _fileDownloader.EvtDownloadProgress += HandleDownloadProgress;
      _fileDownloader.EvtDownloadComplete += HandleDownloadComplete;
			
      _licenseChecker = new LicenseChecker();
      _licenseChecker.EvtLicenseWorkCompleted += HandleLicenseKeyChange;
    }

    /// <summary>
    /// Callback from the license check. The new device key is always stored, even on failure. The
    /// download only goes on when isdevicekeyupdate is true, and then it uses the stored
    /// preferences and the title choice given to DownloadFiles.
    /// </summary>
    void HandleLicenseKeyChange (bool operation, bool result, bool isdevicekeyupdate, string errormsg, string newdevicekey)
    {
      PreferenceClass.DeviceKey = newdevicekey;
      if (!isdevicekeyupdate){
        if (EvtDownloadComplete != null) EvtDownloadComplete (false, errormsg);
        return;
      }
      StartDownload (PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey, _title, PreferenceClass.BookOtherMedia, PreferenceClass.NonMedia);
    }

    public void DownloadFiles(string userId, string password, string deviceKey,
    bool title, bool downloadBookAndMedia,bool downloadNonMedia)
    {
      // Returns with no event unless all three events have handlers, because the failed internet
      // check below raises EvtDownloadComplete without a null check.
      if (EvtDownloadStatus == null || EvtDownloadProgress == null || EvtDownloadComplete == null) 
        return;
				
      // Check internet connection
      string o = null;
      if (!StaticHolder.CheckInternetAvailable(ref o)){
        EvtDownloadComplete (false, o);
        return;
      }
				
      // Check license key change
      _title = title;
      string devicekey_combined = StaticHolder.GetDeviceKey_Combined ();
      // The download does not start here; it goes on only when the checker raises
      // EvtLicenseWorkCompleted and HandleLicenseKeyChange runs.
      _licenseChecker.ReportLicenseChange (PreferenceClass.UserID,  PreferenceClass.Password, deviceKey, devicekey_combined);
    }

    void StartDownload (string userId, string password, string deviceKey, bool title, bool downloadBookAndMedia, bool downloadNonMedia)
    {
      // Cleared so that a stop from an earlier run does not cancel this one.
      _stopDownloading = false;		

      // Show user credentials
      if (EvtDownloadStatus != null)
        EvtDownloadStatus("Download with user ID " + userId);
      // A key starting with "iPhone" in any case is shown without those six characters, so
      // "iPhone1234" is shown as "1234".
      if (EvtDownloadStatus!=null)
        EvtDownloadStatus(deviceKey.StartsWith("iPhone", StringComparison.CurrentCultureIgnoreCase)
          ? "License key is " + deviceKey.Substring(6)
          : "License key is " + deviceKey);

      // Both flags true gives "Book Video CD Game + Non Media", only the non-media flag gives "Non
      // Media", and neither gives an empty option text.
      var pref = downloadBookAndMedia ? "Book Video CD Game" : string.Empty;
      if (string.IsNullOrEmpty(pref))
        pref = downloadNonMedia ? "Non Media" : string.Empty;
      else
        pref += downloadNonMedia ? " + Non Media" : string.Empty;		
      if (EvtDownloadStatus!=null)
        EvtDownloadStatus("Download option is " + pref);
      if (EvtDownloadStatus!=null)
        EvtDownloadStatus("Contacting server, please wait...");
			
      // STEP 1: Contact server to get the manifest file
      // If server get some response then begin download
      _serverFile.GetServerFileInfo(userId, password, deviceKey, title);
    }

    public void StopDownloading()
    {
      _stopDownloading = true;
      // If the server request is still pending, the downloader has nothing to stop yet and the
      // flag set above cancels the run later in GetServerFileCb.
      _fileDownloader.StopDownloading();
    }

    public void DeleteFiles()
    {
      // Delete temporary location
      try {
        // All three deletes share one try, so a failure in an earlier one skips the later ones;
        // the error is reported and not thrown.
        Util.DeleteDirectory (StaticHolder.TmpDownloadPath);
        Util.DeleteDirectory (StaticHolder.UnZipPath);
        Util.DeleteDirectory (StaticHolder.DataPath);
      }
      catch (Exception ex) {
        StaticHolder.ReportCrash ("DeleteFiles", ex);
      }     

      if (Directory.Exists(StaticHolder.oldDatabaseFolder))
      {
        // Old folder for 3.7
        foreach (var file in Directory.GetFiles(StaticHolder.oldDatabaseFolder).Where(file => file.EndsWith(".zip")))
        {
          // File deletions in this method are outside the try, so their exceptions reach the
          // caller.
          File.Delete(file);
        }
      }
			
      // Delete all .zip files to release space
      if (Directory.Exists(StaticHolder.DataPath))
      {
        // This loop runs only if DataPath still exists after the deletion attempt above.
        foreach (var file in Directory.GetFiles(StaticHolder.DataPath).Where(file => file.EndsWith(".zip")))
        {
          File.Delete(file);
        }
      }
    }	

    private void HandleDownloadComplete(bool issuccess, string outputtext)
    {
      if (EvtDownloadComplete!=null)
        EvtDownloadComplete(issuccess, outputtext);
    }
		
    private void HandleDownloadProgress(long current, long total, string msg, int kbps, int remainingMinutes, int remainingSeconds)
    {
      // Adds the unzip time in whole minutes: an UnZipTime of 150 adds 2 minutes, and the leftover
      // 30 seconds are dropped.
      remainingMinutes += StaticHolder.UnZipTime / 60;
      if (EvtDownloadProgress!=null)
        EvtDownloadProgress(current, total, msg, kbps, remainingMinutes, remainingSeconds);
    }
		
    private void HandleDownloaderStatus(string msg)
    {
      if (EvtDownloadStatus!=null)
        EvtDownloadStatus(msg);
    }
    private void GetServerFileCb(bool st, string output, string[] fileDownloadUrl)
    {
      // Server error
      if (!st)
      {
        // Convert to user friend message
        if (string.Compare(output, ERR_USER_LOGIN, StringComparison.OrdinalIgnoreCase) == 0)
        {
          output =
            "\nWe can not verify your account.  The possible reason is: \n1: Your user id or password is entered wrong. \n2:Your trial or subscription is already expired. \n3:You try to use your account on another device.";
        }

        if (EvtDownloadComplete!=null)
          EvtDownloadComplete(false, output);
        return;
      }

      var listFileName=new List<string>();
      Util.ConvertArrayListToList(_serverFile.ServerFileNameArray, out listFileName);
			
      var listFileSize=new List<long>();
      Util.ConvertArrayListToList(_serverFile.ServerFileSizeArray, out listFileSize);
			
      if (EvtDownloadStatus != null)
        EvtDownloadStatus(string.Format("Program needs to download {0} files.", listFileName.Count + 1));

      // Setup file name array
      _fileDownloader.SetUrlFile(fileDownloadUrl, StaticHolder.TmpDownloadPath, listFileName, listFileSize, _serverFile.UniqueKey, _serverFile.LicenseUrl);
      // The stop flag is checked after the downloader is given its files but before the temporary
      // folder is touched.
      if (_stopDownloading)
      {
        if (EvtDownloadComplete != null) EvtDownloadComplete(false, Strings.CancelDownload);
        return;
      }
      
		  // Re-create tmp directory
		  try
			{
				// Deleting and then creating leaves an empty folder; if either step fails, the
				// crash is reported, failure is raised and Download is never called.
				Util.DeleteDirectory(StaticHolder.TmpDownloadPath);
				Directory.CreateDirectory(StaticHolder.TmpDownloadPath);
			}
			catch (Exception ex)
			{
        StaticHolder.ReportCrash ("GetServerFileCb", ex);
				if (EvtDownloadComplete!=null)
          EvtDownloadComplete (false, "Can not create download directory: " + ex.Message);
				return;
			}
      // Start download
      _fileDownloader.Download ();
    }
		
    /// <summary>
    /// The server text that marks a failed login, matched in GetServerFileCb.
    /// </summary>
    const string ERR_USER_LOGIN = "Please go to \"User Account\" menu to input correct username and password";
  }
}
