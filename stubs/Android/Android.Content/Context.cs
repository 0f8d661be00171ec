// Stands in for Android.Content.Context and ContextWrapper: the app's access to its preferences, files,
// resources and system services. Everything lives under the device's data folder (Application.DataFolder).
using System;
using System.IO;
using Android.Content.Res;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768,
        MultiProcess = 4,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string TelephonyService = "phone";
        public const string DownloadService = "download";

        /// <summary>The receivers registered so far, across the process, with the filters they were registered with.</summary>
        private static readonly System.Collections.Generic.List<(BroadcastReceiver Receiver, IntentFilter Filter)> Receivers =
            new System.Collections.Generic.List<(BroadcastReceiver, IntentFilter)>();

        protected Context()
        {
        }

        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual string PackageName => Android.App.Application.AppPackageName;

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual Resources Resources => Resources.Instance;

        public virtual AssetManager Assets => Resources.Assets;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        /// <summary>The app's private folder: &lt;data&gt;/data/&lt;package&gt;.</summary>
        internal static string AppDataDir => Path.Combine(Android.App.Application.DataFolder, "data", Android.App.Application.AppPackageName);

        public virtual Java.IO.File FilesDir => Folder(Path.Combine(AppDataDir, "files"));

        public virtual Java.IO.File CacheDir => Folder(Path.Combine(AppDataDir, "cache"));

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Open(Path.Combine(AppDataDir, "shared_prefs", name + ".xml"));
        }

        /// <summary>&lt;external storage&gt;/Android/data/&lt;package&gt;/files[/type], created on demand.</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var path = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Android", "data", PackageName, "files");
            return Folder(string.IsNullOrEmpty(type) ? path : Path.Combine(path, type));
        }

        /// <summary>One entry per storage volume; the device has the primary volume only.</summary>
        public virtual Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case DownloadService: return Android.App.DownloadManager.Instance;
                default: return null;
            }
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
                Receivers.Add((receiver, filter));
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
            {
                if (Receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>Hands the intent to every registered receiver whose filter has its action; until the stand-in
        /// has a UI message queue, on the caller's thread.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            (BroadcastReceiver Receiver, IntentFilter Filter)[] matching;
            lock (Receivers)
                matching = Receivers.FindAll(r => r.Filter.HasAction(intent.Action)).ToArray();
            foreach (var (receiver, _) in matching)
                receiver.OnReceive(this, intent);
        }

        private static Java.IO.File Folder(string path)
        {
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    /// <summary>Hands every call on to its base context, or answers itself when it has none.</summary>
    public class ContextWrapper : Context
    {
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context @base) => BaseContext = @base;
    }

    /// <summary>Stands in for Android.Content.ContentResolver: the handle that settings are read through.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }
}
