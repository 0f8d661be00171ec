// Stands in for Android.Util.Log (logcat, written to standard error) and Android.Util.DisplayMetrics.
using System;

namespace Android.Util
{
    public static class Log
    {
        private static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level}/{tag}: {msg}");
            return msg?.Length ?? 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int DensityDpi { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
    }
}
