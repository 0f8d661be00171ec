/*
 * Finds a removable SD card folder and checks whether it can be written. On Android API 18 and
 * below it searches /proc/mounts; on newer versions it takes the second of the app's external
 * files folders. An empty string means no folder was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Interface
{
    public class ExternalSdStorageHelper
    {
        public static string GetExternalSdCardPath()
        {
            //Some Samsung Phone ...
            if ((int)Android.OS.Build.VERSION.SdkInt <= 18)
            {
                List<string> mounts = File.ReadAllText("/proc/mounts").Split(new char[] { '\n', '\r' }).ToList();
                // Lines, including the empty ones left by splitting on both \n and \r, are dropped
                // unless they mention "storage".
                mounts.RemoveAll(s => s.IndexOf("storage", StringComparison.OrdinalIgnoreCase) < 0);

                // Picks the first line containing "ext", "sd" and "vfat" in any case, then returns
                // its first space-separated field containing "/storage/"; for example, "/dev/x
                // /storage/sdext vfat rw" yields "/storage/sdext".
                string ext_sd = mounts.FirstOrDefault(s => s.IndexOf("ext", StringComparison.OrdinalIgnoreCase) >= 0
                    && s.IndexOf("sd", StringComparison.OrdinalIgnoreCase) >= 0 && !(s.IndexOf("vfat", StringComparison.OrdinalIgnoreCase) < 0));


                if (!string.IsNullOrWhiteSpace(ext_sd))
                {
                    string[] splitText = ext_sd.Split(' ');

                    string sdCard = splitText.FirstOrDefault(s => s.IndexOf("/storage/", StringComparison.OrdinalIgnoreCase) >= 0);

                    if (string.IsNullOrWhiteSpace(sdCard))
                        return string.Empty;

                    return string.Format("{0}", sdCard);
                }
            }
            else
            {
                var externalFilesDirs = Android.App.Application.Context.GetExternalFilesDirs(null);
                // Index 0 is the primary external storage; index 1, when present and non-null, is
                // a secondary volume.
                if (externalFilesDirs.Any() && externalFilesDirs.Length > 1 && externalFilesDirs[1] != null)
                {
                    return externalFilesDirs[1].AbsolutePath.ToString();
                }
            }

            return string.Empty;
        }

        public static bool HasExternalPath()
        {
            var path = GetExternalSdCardPath();
            return !string.IsNullOrEmpty(path) && IsWriteable(path);
        }

        public static bool IsWriteable(string pathToTest)
        {
            if (string.IsNullOrEmpty(pathToTest))
                return false;

            bool flag = false;
            try
            {
                // Writes and then deletes a uniquely named file; any exception means the path
                // counts as not writable.
                string str = $"{pathToTest}/{Guid.NewGuid()}.txt";
                File.WriteAllText(str, "some test text");
                File.Delete(str);
                flag = true;
            }
            catch (Exception)
            {
            }
            return flag;
        }


    }
}
