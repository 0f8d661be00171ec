// Stands in for Android.OS.Environment: the shared external storage is the "sdcard" folder of the device's
// data folder, always mounted.
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string DirectoryPictures = "Pictures";
        public const string MediaMounted = "mounted";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = Path.Combine(Android.App.Application.DataFolder, "sdcard");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public static string ExternalStorageState => MediaMounted;
    }
}
