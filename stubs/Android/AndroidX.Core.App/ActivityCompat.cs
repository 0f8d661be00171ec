// Stands in for AndroidX.Core.App.ActivityCompat: the activity's own permission request (granted here).
using Android.App;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
    }
}
