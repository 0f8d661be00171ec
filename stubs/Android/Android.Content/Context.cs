// Stands in for Android.Content.Context and ContextWrapper: the app's access to its preferences, files,
// resources and system services. Everything lives under the device's data folder (Application.DataFolder).
using System;
using System.IO;
using System.Linq;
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

    public abstract partial class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string TelephonyService = "phone";
        public const string DownloadService = "download";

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
                default: return SystemServices.Get(name, this);
            }
        }

        public virtual Java.Lang.Object GetSystemService(Java.Lang.Class serviceClass) => SystemServices.Get(serviceClass.Type, this);

        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;

        public virtual Resources.Theme Theme => new Resources.Theme();

        public virtual void SetTheme(int resid)
        {
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public string GetText(int resId) => Resources.GetText(resId);

        public Android.Graphics.Color GetColor(int id) => Resources.GetColor(id);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs) => new TypedArray(set, attrs);

        public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);

        public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(null, attrs);

        /// <summary>Starts the activity the intent names (through the host, on the UI queue).</summary>
        public virtual void StartActivity(Intent intent) => Android.App.ActivityHost.Launch(intent, null, -1);

        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual ComponentName StartService(Intent service) => Android.App.ActivityHost.StartService(service, this);

        public virtual ComponentName StartForegroundService(Intent service) => StartService(service);

        public virtual bool StopService(Intent service) => Android.App.ActivityHost.StopService(service);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => false;

        public virtual void UnbindService(IServiceConnection conn)
        {
        }

        public virtual void SendBroadcast(Intent intent) => BroadcastReceiver.Send(this, intent);

        /// <summary>An ordered broadcast: the registered receivers, then the result receiver with the initial result.</summary>
        public virtual void SendOrderedBroadcast(Intent intent, string receiverPermission, BroadcastReceiver resultReceiver, Android.OS.Handler scheduler,
            Android.App.Result initialCode, string initialData, Android.OS.Bundle initialExtras)
        {
            BroadcastReceiver.Send(this, intent);
            if (resultReceiver != null)
            {
                resultReceiver.ResultCode = initialCode;
                resultReceiver.ResultData = initialData;
                resultReceiver.SetResultExtras(initialExtras);
                Android.OS.Looper.MainLooper.Enqueue(null, () => resultReceiver.OnReceive(this, intent), 0);
            }
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            BroadcastReceiver.Register(receiver, filter);
            return null;
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) => RegisterReceiver(receiver, filter);

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => BroadcastReceiver.Unregister(receiver);

        /// <summary>Permissions are granted on the stand-in phone.</summary>
        public virtual Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;

        public virtual Android.Content.PM.Permission CheckCallingOrSelfPermission(string permission) => Android.Content.PM.Permission.Granted;

        public virtual Java.IO.File ExternalCacheDir => Folder(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Android", "data", PackageName, "cache"));

        public virtual Java.IO.File DataDir => Folder(AppDataDir);

        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => Folder(Path.Combine(AppDataDir, "app_" + name));

        public virtual Java.IO.File GetFileStreamPath(string name) => new Java.IO.File(Path.Combine(FilesDir.Path, name));

        public virtual Java.IO.File GetDatabasePath(string name) => new Java.IO.File(Path.Combine(Folder(Path.Combine(AppDataDir, "databases")).Path, name));

        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(Path.Combine(FilesDir.Path, name), (mode & FileCreationMode.Append) != 0 ? FileMode.Append : FileMode.Create);

        public virtual Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(FilesDir.Path, name));

        public virtual bool DeleteFile(string name)
        {
            var path = Path.Combine(FilesDir.Path, name);
            if (!File.Exists(path))
                return false;
            File.Delete(path);
            return true;
        }

        public virtual string[] FileList() => Directory.GetFiles(FilesDir.Path).Select(Path.GetFileName).ToArray();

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
