// Stands in for Xamarin.Essentials as the app calls it: Platform (Init, OnRequestPermissionsResult) and
// Permissions, which on the stand-in phone are granted; Preferences, kept in the app's shared preferences
// file "<package>.xamarinessentials" as Xamarin.Essentials keeps them.
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4,
    }

    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class StorageWrite : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public class Microphone : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();
    }

    public static class Preferences
    {
        private static Android.Content.ISharedPreferences Store =>
            Application.Context.GetSharedPreferences(Application.Context.PackageName + ".xamarinessentials", Android.Content.FileCreationMode.Private);

        public static bool ContainsKey(string key) => Store.Contains(key);

        public static string Get(string key, string defaultValue) => Store.GetString(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Store.GetBoolean(key, defaultValue);

        public static int Get(string key, int defaultValue) => Store.GetInt(key, defaultValue);

        public static void Set(string key, string value) => Store.Edit().PutString(key, value).Apply();

        public static void Set(string key, bool value) => Store.Edit().PutBoolean(key, value).Apply();

        public static void Set(string key, int value) => Store.Edit().PutInt(key, value).Apply();

        public static void Remove(string key) => Store.Edit().Remove(key).Apply();
    }
}
