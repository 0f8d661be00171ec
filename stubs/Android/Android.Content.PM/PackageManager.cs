// Stands in for Android.Content.PM: the package manager (this app's own package info, permissions always
// granted) and the enums the [Activity] attribute and permission calls use.
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10,
        UserLandscape = 11,
        UserPortrait = 12,
        FullUser = 13,
        Locked = 14,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1,
        Mnc = 2,
        Locale = 4,
        Touchscreen = 8,
        Keyboard = 16,
        KeyboardHidden = 32,
        Navigation = 64,
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
        LayoutDirection = 8192,
        FontScale = 1073741824,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
        Signatures = 64,
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";

        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>This app's own package; the version is the app assembly's.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Android.App.Application.AppPackageName)
                throw new NameNotFoundException(packageName);
            var version = Android.App.ActivityHost.AppAssembly?.GetName().Version ?? new Version(1, 0);
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = version.ToString(3),
                VersionCode = version.Major * 10000 + version.Minor * 100 + version.Build,
                LongVersionCode = version.Major * 10000 + version.Minor * 100 + version.Build,
            };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public bool HasSystemFeature(string name) => true;

        public Permission CheckPermission(string permission, string packageName) => Permission.Granted;

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => new List<ResolveInfo> { new ResolveInfo() };

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags) => QueryIntentActivities(intent, (PackageInfoFlags)flags);

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }
}
