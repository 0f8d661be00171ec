// Stands in for Android.Provider.Settings.Secure: ANDROID_ID is a random 64-bit hex id made on the
// device's first use and kept in its data folder.
using System;
using System.IO;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var file = Path.Combine(Android.App.Application.DataFolder, "data", "system", AndroidId);
                lock (typeof(Secure))
                {
                    if (!File.Exists(file))
                    {
                        var bytes = new byte[8];
                        new Random().NextBytes(bytes);
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        File.WriteAllText(file, BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant());
                    }
                    return File.ReadAllText(file).Trim();
                }
            }
        }
    }
}
