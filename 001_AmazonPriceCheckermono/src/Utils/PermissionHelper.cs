/*
 * Extension helpers for checking and requesting Android runtime permissions, plus a dialog that
 * sends the user to the app's settings page after a denial. Both checks and requests depend on the
 * API level: below 23 the checks report true and the requests do nothing.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using System;
using System.Linq;
using Android.Net;
using Android.Widget;
using Android.App;

namespace AmazonPriceChecker_mono.Utils
{
    public static class PermissionHelper
    {

        public static bool HasPermissionFor(this Android.App.Activity activity, string permission)
        {
            var apiVersionInNumber = (int)Build.VERSION.SdkInt;
            //If it's above Api 28 we do not need to ask for any write permission
            if (permission == Android.Manifest.Permission.WriteExternalStorage && apiVersionInNumber > 28)
                return true;// it's always true

            // From API 23 the answer comes from ContextCompat.CheckSelfPermission; the storage
            // shortcut above is tested first.
            if (apiVersionInNumber >= 23)
            {
                // Check if we have permission
                var result = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(activity, permission);

                var hasPermission = result == Android.Content.PM.Permission.Granted;
                return hasPermission;
            }
            else
            {
                return true;
                //api < 23 permission is checked at install time
            }
        }
        public static void AskPermissionFor(this Android.App.Activity activity, string permission, int requestCode)
        {
            var apiVersionInNumber = (int)Build.VERSION.SdkInt;
            // Below API 23 no request is made, so no permission result arrives for this
            // requestCode.
            if (apiVersionInNumber >= 23)
            {
                AndroidX.Core.App.ActivityCompat.RequestPermissions(activity,
                    new[] { permission }, requestCode);
            }
        }
        /// <summary>
        /// Same as the single-permission overload, with all permissions sent in one request under
        /// one requestCode.
        /// </summary>
        public static void AskPermissionFor(this Android.App.Activity activity, string[] permissions, int requestCode)
        {
            var apiVersionInNumber = (int)Build.VERSION.SdkInt;
            if (apiVersionInNumber >= 23)
            {
                AndroidX.Core.App.ActivityCompat.RequestPermissions(activity,
                    permissions, requestCode);
            }
        }

        /// <summary>
        /// resourceName must have at least one character, since its first character is read before
        /// the dialog is built.
        /// </summary>
        public static void ShowPermissionDeniedMessage(Android.App.Activity act, string resourceName, Action onDismiss = null)
        {
            var name = resourceName.First().ToString().ToUpper() + resourceName.Substring(1);
            var builder = new AlertDialog.Builder(act);
            builder.SetTitle("Enable Permissions");
            builder.SetMessage($"Please tap Open Permissions button and enable listed permissions under Application Info -> Permissions. We do NOT see your info. Your privacy is strictly protected by Google and Android system.");
            // Opens this app's details page in system settings through a package URI; this button
            // does not run onDismiss.
            builder.SetPositiveButton("Open Permissions", (s, args) =>
            {

                var intent = new Intent();
                intent.SetAction("android.settings.APPLICATION_DETAILS_SETTINGS");
                Android.Net.Uri uri = Android.Net.Uri.FromParts("package", act.PackageName, null);
                intent.SetData(uri);
                act.StartActivity(intent);
            });

            // Only Cancel dismisses the dialog itself and runs onDismiss.
            builder.SetNegativeButton("Cancel", (s, args) =>
            {
                var dialog = (Dialog)s;
                dialog.Dismiss();
                onDismiss?.Invoke();

            });

            var alert = builder.Create();
            alert.Show();

        }
    }
}
