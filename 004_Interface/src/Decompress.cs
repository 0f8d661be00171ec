/*
 * Extracts downloaded data archives into a staging folder, then moves that folder into the data
 * folder, reporting status, progress and the result through events. UnZipAsync works on a
 * thread-pool task. It recreates StaticHolder.UnZipPath empty, then runs WorkerUnZipSevenZip when
 * load balancing is on and the country is the United Kingdom, or WorkerUnZip otherwise. Both
 * workers delete the data folder, extract each file of _zipFiles in order and, on success, replace
 * StaticHolder.DataPath with the staging folder. Events are marshalled to the UI thread through
 * StaticHolder.MainUI, so subscribers run there.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using Android.OS;

namespace Interface
{
    public class Decompress
    {
        public delegate void DelUnzipStatus(string message);
        public event DelUnzipStatus EvtUnzipStatus;

        public delegate void DelUnzipProgressChanges(int percent, string message);
        public event DelUnzipProgressChanges EvtProgressChanges;

        public delegate void DelUnzipFinished(bool st, string errorMsg);
        public event DelUnzipFinished EvtUnzipFinished;

        public bool isUnzipping { get; private set; } = false;

        /// <summary>
        /// Archive paths as given; they are processed in array order and also set the progress
        /// total.
        /// </summary>
        private readonly string[] _zipFiles;

        public Decompress(string[] zipFiles)
        {
            _zipFiles = zipFiles;
        }

        public async Task UnZipAsync()
        {
            await Task.Run(() =>
            {
                // Any staging folder left from an earlier run is removed, so copies and extraction
                // start in an empty folder.
                if (Directory.Exists(StaticHolder.UnZipPath))
                    Util.DeleteDirectory(StaticHolder.UnZipPath);
                Directory.CreateDirectory(StaticHolder.UnZipPath);
                
                if (PreferenceClass.LoadBalance && PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedKingdom)
                    WorkerUnZipSevenZip();
                else
                   WorkerUnZip();
            });

            isUnzipping = true;
        }

        private void WorkerProgressChangedUnZip(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Maps BackgroundWorker progress codes: 0 carries only status text, 1 resets progress
            // to 0 with its text, and any other value is passed on as a percentage.
            if (e.ProgressPercentage == 0)
            {
                if (!string.IsNullOrEmpty(e.UserState as string))
                    EvtUnzipStatus?.Invoke(e.UserState as string);
            }
            else if (e.ProgressPercentage == 1)
            {
                EvtProgressChanges?.Invoke(0, e.UserState as string);
            }
            else
            {
                EvtProgressChanges?.Invoke(e.ProgressPercentage, e.UserState as string);
            }
        }

        //do completed after unzip
        private void WorkerFinishUnZip(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            isUnzipping = false;
            var backgroundWorkerResult = (BackgroundWorkerResultType)e.Result;
            EvtUnzipFinished?.Invoke(backgroundWorkerResult.Success, backgroundWorkerResult.Message);
            StaticHolder.TotalSampleNumber = 0;
        }

        private void FinishUnZip(BackgroundWorkerResultType result)
        {
            // Called from each worker's finally block, so the finished event fires once per run on
            // the UI thread, whether the run succeeded or not.
            StaticHolder.MainUI.RunOnUiThread(() => EvtUnzipFinished?.Invoke(result.Success, result.Message));
            StaticHolder.TotalSampleNumber = 0;
        }

        private struct BackgroundWorkerResultType
        {
            public bool Success;
            public string Message;
        }

        private void WorkerUnZipSevenZip()
        {
            BackgroundWorkerResultType result = new BackgroundWorkerResultType();

            try
            {
                reportUnzipStatus(string.Format("Extracting... Please wait {0} minutes:", StaticHolder.UnSevenZipTime/60));
                // The old data folder is removed before extraction starts, so a failed run leaves
                // no data folder until a later run succeeds.
                Util.DeleteDirectory(StaticHolder.DataPath);

                SevenZip mSzExtractor = new SevenZip(reportUnzipProgress, reportUnzipStatus);

                foreach (var zipFilePath in _zipFiles)
                {
                    // A missing file ends the run with a failure; the return still passes through
                    // finally, which reports it.
                    if (!File.Exists(zipFilePath))
                    {
                        result.Success = false;
                        result.Message = $"Fail to download {zipFilePath}.  Please download again";
                        return;
                    }

                    using (FileStream zipFileStream = File.OpenRead(zipFilePath))
                    {
                        var zipFileName = Path.GetFileName(zipFilePath);
                        var zipFileExt = Path.GetExtension(zipFilePath);

                        // Each file falls into one of three cases. A non-.zip file is copied
                        // as-is, a .zip whose path contains "license" is read as a regular zip,
                        // and any other .zip goes to the SevenZip extractor.
                        if (String.Compare(zipFileExt, ".zip", StringComparison.CurrentCultureIgnoreCase) != 0)
                        {
                            File.Copy(zipFilePath, Path.Combine(StaticHolder.UnZipPath, zipFileName));
                        }
                        else if (zipFilePath.ToLower().Contains("license"))
                        {
                            // Progress for the license archive starts from 0 and is measured
                            // against the size of all files. A 1 MB license among 100 MB of files
                            // therefore reports at most 1%.
                            long currentFinishedUnZipFilesSize = 0;
                            long totalUnzipFilesSize = Enumerable.Sum(_zipFiles, f => new FileInfo(f).Length);

                            UnzipRegularZipFile(zipFilePath, currentFinishedUnZipFilesSize, totalUnzipFilesSize);
                        }
                        else
                        {
                            // Set the full file path of the 7z file.
                            mSzExtractor.SetSevenZipFilePath(zipFilePath);

                            // Extract the 7z file contents to working directory.
                            reportUnzipStatus("Extract " + Path.GetFileName(zipFilePath) + ".");

                            string exceptionMessage = null;
                            // On failure, the extractor's exception text becomes the result
                            // message and the run stops.
                            if (!mSzExtractor.ExtractSevenZip(StaticHolder.UnZipPath, out exceptionMessage))
                            {
                                result.Success = false;
                                result.Message = exceptionMessage;
                                return;
                            }
                        }
                    }
                }

                reportUnzipStatus("Copy load balance files");
                // Directory.Move fails if the destination exists, so the data folder is deleted
                // again just before the move.
                Util.DeleteDirectory(StaticHolder.DataPath);
                Directory.Move(StaticHolder.UnZipPath, StaticHolder.DataPath);

                result.Success = true;
                result.Message = "Finish downloading data files.  Please tap close button.";
            }
            catch (Exception ex)
            {
                result.Success = false;
                // Errors are sorted by message text. "sdcard" gets an SD card hint with no crash
                // report, "Disk full" gets a storage message, and anything else keeps the raw
                // message; the last two cases are sent to crash reporting.
                if (ex.Message.Contains("sdcard"))
                {
                    result.Message = "Replace your SD card: " + ex.Message;
                }
                else if (ex.Message.Contains("Disk full"))
                {
                    result.Message = "Phone memory is full, please delete some files and try again";
                    StaticHolder.ReportCrash(nameof(WorkerUnZipSevenZip), ex);
                }
                else
                {
                    result.Message = ex.Message;
                    StaticHolder.ReportCrash(nameof(WorkerUnZipSevenZip), ex);
                }
            }
            finally
            {
                FinishUnZip(result);
            }
        }

        private void WorkerUnZip()
        {
            BackgroundWorkerResultType result = new BackgroundWorkerResultType();

            try
            {
                reportUnzipStatus(string.Format("Extracting... Please wait {0} minutes:", StaticHolder.UnZipTime / 60));
                Util.DeleteDirectory(StaticHolder.DataPath);

                // Progress is the running sum of the entries' compressed sizes over the sum of all
                // archive file sizes, carried from one archive to the next.
                long currentFinishedUnZipFilesSize = 0;
                long totalUnzipFilesSize = 0;

                foreach (var zipFilePath in _zipFiles)
                {
                    FileInfo zipFile = new FileInfo(zipFilePath);
                    totalUnzipFilesSize += zipFile.Length;
                }

                foreach (var zipFilePath in _zipFiles)
                {
                    if (!File.Exists(zipFilePath))
                    {
                        result.Success = false;
                        result.Message = $"Fail to download {zipFilePath}.  Please download again";
                        return;
                    }

                    // The returned running total is passed into the next call, so progress keeps
                    // rising across archives.
                    currentFinishedUnZipFilesSize = this.UnzipRegularZipFile(zipFilePath, currentFinishedUnZipFilesSize, totalUnzipFilesSize);
                }

                reportUnzipStatus("Copy files");
                Util.DeleteDirectory(StaticHolder.DataPath);
                Directory.Move(StaticHolder.UnZipPath, StaticHolder.DataPath);

                result.Success = true;
                result.Message = "Finish downloading data files.  Please tap close button.";
            }
            catch (Exception ex)
            {
                result.Success = false;
                if (ex.Message.Contains("sdcard"))
                {
                    result.Message = "Replace your SD card: " + ex.Message;
                }
                else if (ex.Message.Contains("Disk full"))
                {
                    result.Message = "Phone memory is full, please delete some files and try again";
                    StaticHolder.ReportCrash(nameof(WorkerUnZip), ex);
                }
                else
                {
                    result.Message = ex.Message;
                    StaticHolder.ReportCrash(nameof(WorkerUnZip), ex);
                }
            }
            finally
            {
                FinishUnZip(result);
            }
        }


        /// <summary>
        /// Extracts one file into the staging folder and returns the running compressed-size total
        /// after it. A non-.zip file is only copied and leaves the total unchanged.
        /// </summary>
        private long UnzipRegularZipFile(string zipFile, long currentFinishedUnZipFilesSize, long totalUnzipFilesSize)
        {
            using (var zipStream = File.OpenRead(zipFile))
            {
                if (String.Compare(Path.GetExtension(zipFile), ".zip", StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    File.Copy(zipFile, Path.Combine(StaticHolder.UnZipPath, Path.GetFileName(zipFile)));
                }
                else
                {
                    using (var inputZip = new ZipInputStream(zipStream))
                    {
                        ZipEntry zipEntry;

                        // Entries are read in stream order. A directory part creates its folder,
                        // and an entry with an empty file name writes no file.
                        while ((zipEntry = inputZip.GetNextEntry()) != null)
                        {
                            var directoryName = Path.GetDirectoryName(zipEntry.Name);
                            var fileName = Path.GetFileName(zipEntry.Name);
                            currentFinishedUnZipFilesSize += zipEntry.CompressedSize;

                            // create directory
                            if (!string.IsNullOrEmpty(directoryName))
                            {
                                Directory.CreateDirectory(GetEntryPath(StaticHolder.UnZipPath, directoryName));
                            }

                            if (fileName != string.Empty)
                            {
                                //unzip file
                                using (var streamWriter = File.Create(GetEntryPath(StaticHolder.UnZipPath, zipEntry.Name)))
                                {
                                    // Entry data is copied in 2048-byte chunks until Read returns
                                    // 0, which marks the end of the current entry.
                                    var data = new byte[2048];
                                    while (true)
                                    {
                                        var size = inputZip.Read(data, 0, data.Length);
                                        if (size > 0)
                                        {
                                            streamWriter.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    // Example: with 200 MB of archives and 50 MB of compressed
                                    // entries done, this reports 25.
                                    reportUnzipProgress((int)(currentFinishedUnZipFilesSize * 100 / totalUnzipFilesSize));
                                }
                            }
                        }
                    }
                }
            }
            return currentFinishedUnZipFilesSize;
        }

        private static string GetEntryPath(string baseDir, string entryName)
        {
            // Adding one trailing separator stops a sibling folder such as "unzipX" from passing
            // the prefix check against "unzip".
            var basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            // An entry name that resolves outside the staging folder, such as "../x", throws
            // InvalidDataException, which the worker's catch turns into a failed result.
            if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
                throw new InvalidDataException("Invalid entry path in archive: " + entryName);
            return fullPath;
        }

        private void reportUnzipStatus(string message)
        {
            // Events are raised on the UI thread, so handlers may update views directly.
            StaticHolder.MainUI.RunOnUiThread(() => EvtUnzipStatus?.Invoke(message));
        }

        private void reportUnzipProgress(int percentage)
        {
            StaticHolder.MainUI.RunOnUiThread(() => EvtProgressChanges?.Invoke(percentage, string.Empty));
        }
    }
}
