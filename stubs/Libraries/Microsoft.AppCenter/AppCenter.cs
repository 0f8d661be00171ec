// Stands in for Microsoft.AppCenter Analytics and Crashes: events and handled errors are written to the
// device's log instead of being sent to the App Center service.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Log.Info("AppCenterAnalytics", name + AppCenterLog.Format(properties));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Log.Error("AppCenterCrashes", exception?.GetType().Name + ": " + exception?.Message + AppCenterLog.Format(properties));
        }

        /// <summary>The user's answer to sending crash reports: only logged, nothing is sent.</summary>
        public static void NotifyUserConfirmation(UserConfirmation userConfirmation) => Log.Info("AppCenterCrashes", "confirmation " + userConfirmation);
    }

    public enum UserConfirmation
    {
        DontSend = 0,
        Send = 1,
        AlwaysSend = 2,
    }
}

namespace Microsoft.AppCenter
{
    /// <summary>Starting the SDK records the services started; nothing is sent.</summary>
    public static class AppCenter
    {
        public static bool Configured { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            Log.Info("AppCenter", "started " + string.Join(", ", services.Select(s => s.Name)));
        }
    }

    internal static class AppCenterLog
    {
        internal static string Format(IDictionary<string, string> properties) =>
            properties == null || properties.Count == 0 ? string.Empty
                : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
