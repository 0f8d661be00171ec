/*
 * Wraps the IPWorks Zip Sevenzip component to scan and extract a 7-Zip archive, passing progress
 * and error messages to two callbacks given at construction. Callers set and scan the archive with
 * SetSevenZipFilePath, then call ExtractSevenZip with a target folder. The component's events fire
 * while extraction runs. Failures clear PreferenceClass.LoadBalance and are sent through
 * StaticHolder.ReportCrash, and PreferenceClass.SevenZipUncompressFail counts extraction attempts
 * that did not finish.
 */
using nsoftware.IPWorksZip;
using System;

namespace Interface
{
    /// <summary>
    /// Unzip file utility class.
    /// </summary>
    class SevenZip
    {
        /// <summary>
        /// Container that owns the component; both are disposed by the finalizer.
        /// </summary>
        private readonly System.ComponentModel.IContainer components;
        private readonly Sevenzip sevenZip;
        /// <summary>
        /// Receives the percent processed, always invoked on the main UI thread.
        /// </summary>
        private readonly Action<int> DelReportProgress;
        /// <summary>
        /// Receives the message for every extraction error, whether it was ignored or aborted the
        /// run.
        /// </summary>
        private readonly Action<string> DelReportError;

        /// <summary>
        /// Reports installed as we unzip, and show error if occurs
        /// </summary>
        /// <param name="delReportProgress"></param>
        /// <param name="delReportError"></param>
        public SevenZip(Action<int> delReportProgress, Action<string> delReportError)
        {
            this.components = new System.ComponentModel.Container();

            this.sevenZip = new Sevenzip(this.components);
            this.sevenZip.RuntimeLicense = "YOUR_IPWORKS_RUNTIME_LICENSE";

            this.sevenZip.OnBeginFile += this.SevenZip_OnBeginFile;
            this.sevenZip.OnEndFile += this.SevenZip_OnEndFile;
            this.sevenZip.OnError += this.SevenZipOnError;
            this.sevenZip.OnProgress += this.SevenZipOnProgress;

            // Turns off the component's PreserveModifiedTime setting for extracted files.
            sevenZip.Config("PreserveModifiedTime =False");

            DelReportProgress = delReportProgress;
            DelReportError = delReportError;
        }

        private void SevenZip_OnEndFile(object sender, SevenzipEndFileEventArgs e)
        {
            System.Console.WriteLine(string.Format("SevenZip_OnEndFile: index = {0}", e.Index));
            //One of my tests shows that without Sleep method, SevenZip_OnBeginFile may not be called.
            System.Threading.Thread.Sleep(10);
        }

        private void SevenZip_OnBeginFile(object sender, SevenzipBeginFileEventArgs e)
        {
            System.Console.WriteLine(string.Format("SevenZip_OnBeginFile: index = {0} {1} {2}", e.Index, e.ToString(), sender));
        }

        ~SevenZip()
        {
            this.components.Dispose();
            this.sevenZip.Dispose();
        }

        /// <summary>
        /// Sets 7zip file path on object
        /// </summary>
        /// <param name="zipFilePath"></param>
        public void SetSevenZipFilePath(string zipFilePath)
        {
            try
            {
                // Any exception from setting the path or scanning clears LoadBalance and is
                // rethrown to the caller.
                sevenZip.ArchiveFile = zipFilePath;
                sevenZip.Scan();
            }
            catch (Exception)
            {
                PreferenceClass.LoadBalance = false;
                throw;
            }
        }

        //--------------------------------------------------------------------------------
        // 
        // Event Handlers
        //
        //--------------------------------------------------------------------------------

        private void SevenZipOnProgress(object sender, SevenzipProgressEventArgs e)
        {
            System.Console.WriteLine("SevenZipOnProgress: " + e.PercentProcessed);
            // Progress events are marshalled through StaticHolder.MainUI so the callback can touch
            // views.
            StaticHolder.MainUI.RunOnUiThread(() => { DelReportProgress(e.PercentProcessed); });
        }

        private void SevenZipOnError(object sender, SevenzipErrorEventArgs e)
        {
            // The failing entry's name is looked up by the event's index in the scanned file list.
            string msg = "An error occurred while extracting " +
                         this.sevenZip.Files[e.Index].DecompressedName + ".  \r\n\r\n" +
                         e.Description;

            // Errors with code 128 are marked Ignore so extraction goes on, and are only logged.
            // Any other code clears LoadBalance, reports a crash and aborts the extraction.
            if (e.ErrorCode == 128)
            {
                e.Ignore = true;
                Console.WriteLine(msg);
            }
            else
            {
                PreferenceClass.LoadBalance = false;
                StaticHolder.ReportCrash("SevenZipOnError: ", new ApplicationException(msg));
                sevenZip.Abort();
            }

            // Runs on the component's event thread rather than through RunOnUiThread, unlike
            // progress.
            DelReportError(msg);
        }

        /// <summary>
        /// Extracts 7zip file to given path
        /// </summary>
        /// <param name="outputPath"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ExtractSevenZip(string outputPath, out string errorMsg)
        {
            // Stays empty on success; on false it holds the caught exception's message.
            errorMsg = string.Empty;
            sevenZip.ExtractToPath = outputPath;

            try
            {
                // Raised before extracting and reset to 0 only after ExtractAll returns, so a run
                // that never returns leaves the count raised.
                PreferenceClass.SevenZipUncompressFail++;
                sevenZip.ExtractAll();
                PreferenceClass.SevenZipUncompressFail = 0;
                return true;
            }
            catch (IPWorksZipException ex)
            {
                // A library exception overwrites the counter with 5 and reports its error code
                // along with its message.
                PreferenceClass.SevenZipUncompressFail = 5;
                errorMsg = string.Format("IPWorksZipException: code={0} msg={1}", ex.Code, ex.Message);
                StaticHolder.ReportCrash(string.Format("ExtractSevenZip: IPWorksZipException: code={0} msg={1}", ex.Code, ex.Message), new ApplicationException("IPWorksZipException: " + ex.Message));
            }
            catch (Exception ex)
            {
                // Any other exception is reported as is, and the counter keeps its raised value.
                errorMsg = ex.Message;
                StaticHolder.ReportCrash("ExtractSevenZip: ", ex);
            }

            return false;
        }
    }
}
