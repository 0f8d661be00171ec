// Stands in for Android.App.Application: the app's process-wide context. Its static DataFolder and
// AppPackageName are the host's settings: where the phone's storage lives on this machine, and the package
// whose private folder the app uses.
using System;
using System.IO;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        private static Context context;

        public Application() : base((Context)null)
        {
            context = this;
        }

        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            context = this;
        }

        /// <summary>The running application; a plain one is made if the host has created none.</summary>
        public static Context Context => context ?? new Application();

        /// <summary>The phone's storage on this machine.</summary>
        public static string DataFolder { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), ".device");

        public static string AppPackageName { get; set; } = "com.example.app";

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }
    }
}
