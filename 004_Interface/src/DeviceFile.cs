/*
 * Saves a user's login details, a device identifier and a title-search flag as a small text file
 * in the application folder, away from the calling thread. The public method checks the shared
 * application path and starts a task. The task reads that path again, replaces any existing file,
 * and reports any exception through the shared crash reporter instead of throwing it.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Interface
{
    public static class DeviceFile
    {
        public static void WriteDeviceFile(string userId, string password, string deviceId, bool downloadTitleSearch)
        {
            if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
            {
                return;
            }
            // The task is started but neither returned nor awaited, so callers get no signal when
            // the file has been written or when writing fails.
            Task task = new Task(delegate
            {
                WriteDeviceFileTask(userId, password, deviceId, downloadTitleSearch);
            });
            task.Start();
        }

        private static void WriteDeviceFileTask(string userID, string password, string deviceID, bool downloadTitleSearch)
        {
            try
            {
                string applicationPath = StaticHolder.ApplicationPath;
                if (string.IsNullOrEmpty(applicationPath))
                {
                    return;
                }

                string text = Path.Combine(applicationPath, "lic.txt");
                if (File.Exists(text))
                {
                    File.Delete(text);
                    Thread.Sleep(1000);
                }
                // The four values go on separate lines joined by CRLF, with no line break after
                // the last one; the bool is written as True or False, so the file ends with a
                // fourth line such as False.
                using (StreamWriter streamWriter = new StreamWriter(text, false))
                {
                    streamWriter.Write(userID);
                    streamWriter.Write("\r\n");
                    streamWriter.Write(password);
                    streamWriter.Write("\r\n");
                    streamWriter.Write(deviceID);
                    streamWriter.Write("\r\n");
                    streamWriter.Write(downloadTitleSearch); //Download title search
                    streamWriter.Flush();
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("WriteDeviceFile", ex, 61, "WriteDeviceFileTask");
            }
        }
    }
}
