/*
 * Finds when the app's data was last updated by reading a "dt" attribute from Config.xml in the
 * data folder, and falls back to file timestamps when that read fails. LastUpdateTime forwards to
 * GetLastUpdateTime. That method resolves the folder through GetDataFileStorageLocation, lists
 * Config.xml with GetLocalFiles, which creates the folder if needed, and then parses the date.
 * Failures come back as text in the errorMsg ref parameter rather than as exceptions, and some are
 * also sent to Interface.StaticHolder.ReportCrash.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using CyvaNix.DataType;

namespace CyvaNix.Controller
{
    static class DataFile
    {
        /// <summary>
        /// Check datatable path
        /// </summary>
        /// <param name="errorMsg">Error Message</param>
        /// <param name="lastDatabaseDateTime">last update date time</param>
        public static void LastUpdateTime(ref string errorMsg, out DateTime? lastDatabaseDateTime)
        {
            GetLastUpdateTime(ref errorMsg, out lastDatabaseDateTime);
        }

        /// <summary>
        /// Check datatable path and checking date
        /// </summary>
        /// <param name="errorMsg">Error Message</param>
        /// <param name="lastDatabaseDateTime">last update date time</param>
        static private void GetLastUpdateTime(ref string errorMsg, out DateTime? lastDatabaseDateTime)
        {
            lastDatabaseDateTime = null;

            try
            {
                // Throws ApplicationException when DataPath is unset, and the general catch below
                // turns that into errorMsg and a crash report.
                GetDataFileStorageLocation();
                if (string.IsNullOrEmpty(GetDataFileStorageLocation()) == false)
                {
                    string try_error_msg = string.Empty;
                    FileInfo[] files = GetLocalFiles(ref try_error_msg);

                    if (files == null)
                    {
                        // Uses the message from GetLocalFiles when it has more than two non-space
                        // characters, otherwise a prompt to download data.
                        errorMsg = ((try_error_msg.Trim().Length > 2) ? try_error_msg : "No data file found. Do data download");
                        return;
                    }
                    else
                    {
                        // read from Config.xml  
                        var dataPath = Path.Combine(GetDataFileStorageLocation(), "Config.xml");
                        var dt = "";
                        try
                        {
                            XmlReader textReader = new XmlTextReader(dataPath) { XmlResolver = null };
                            // Only the first node is checked, so the file must start directly with
                            // a settings element; a leading XML declaration leaves the date null.
                            textReader.Read();
                            if (textReader.Name == "settings")
                            {
                                textReader.MoveToAttribute("dt");
                                dt = textReader.Value;
                                // Parsed with en-US rules, so numeric dates are read month first;
                                // a bad value throws into the fallback below.
                                lastDatabaseDateTime = Convert.ToDateTime(dt.Trim(),
                                    CultureInfo.GetCultureInfo("en-US"));
                                textReader.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            if (lastDatabaseDateTime != null)
                                Interface.StaticHolder.ReportCrash("GetLastUpdateTime " + lastDatabaseDateTime, ex, 67,
                                    "GetLastUpdateTime");
                            // GetFiles returns an empty array rather than null when Config.xml is
                            // absent, and the reader opens the file only on Read, so a missing
                            // file ends here with the no-data message.
                            if (files.Length > 0)
                            {
                                FileInfo maxFile = files[0];
                                if (maxFile != null)
                                {
                                    // With a single matched file, the fallback date is that file's
                                    // last write time.
                                    DateTime latestDate = maxFile.LastWriteTime;
                                    for (int i = 1; i < files.Length; i++)
                                    {
                                        if (DateTime.Compare(latestDate, files[i].CreationTime) < 0)
                                        {
                                            latestDate = files[i].LastWriteTime;
                                        }
                                    }

                                    lastDatabaseDateTime = latestDate;
                                }
                            }
                            else
                            {
                                errorMsg = "There is no data file";
                            }
                        }
                    }
                }
                else
                    errorMsg = "There is no data file";
            }
            catch (System.IO.FileNotFoundException)
            {
                errorMsg = "There is no data file";
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                Interface.StaticHolder.ReportCrash("GetLastUpdateTime", ex, 118, "GetLastUpdateTime");
            }
        }


        /// <summary>
        /// get all data file path and sorted descending
        /// </summary>
        /// <returns>if not exist any files then return empty array</returns>
        static private FileInfo[] GetLocalFiles(ref string output)
        {
            // Returns null on failure with the reason in output; otherwise returns the Config.xml
            // entries, which may be an empty array.
            try
            {
                if (string.IsNullOrEmpty(GetDataFileStorageLocation()) == true)
                    return null;

                if (System.IO.Directory.Exists(GetDataFileStorageLocation()) == false)
                {
                    // The folder is checked again after creation, so a failed create yields a
                    // message instead of a later exception.
                    System.IO.Directory.CreateDirectory(GetDataFileStorageLocation());

                    if (System.IO.Directory.Exists(GetDataFileStorageLocation()) == false)
                    {
                        output = "Can not create data directory";
                        return null;
                    }
                }

                DirectoryInfo di = new DirectoryInfo(GetDataFileStorageLocation());
                return di.GetFiles("Config.xml");

            }
            catch (Exception ex)
            {
                output = ex.Message;
            }
            return null;
        }


        /// <summary>
        /// An unset DataPath throws, so callers never receive an empty string.
        /// </summary>
        internal static string GetDataFileStorageLocation()
        {
            string tmp = Interface.StaticHolder.DataPath;

            if (string.IsNullOrEmpty(tmp))
            {
                throw new System.ApplicationException("Data folder is not available");
            }
            else
            {
                return tmp;
            }
        }
    }
}
