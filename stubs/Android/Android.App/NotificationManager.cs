// Stands in for Android.App.NotificationManager: notifications posted are kept (and logged); do-not-disturb
// policy access is granted.
using System.Collections.Generic;

namespace Android.App
{
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public bool IsNotificationPolicyAccessGranted => true;

        public void Notify(int id, Notification notification)
        {
            Posted[id] = notification;
            Android.Util.Log.Info("Notification", notification?.ToString());
        }

        public void Cancel(int id) => Posted.Remove(id);

        public void CancelAll() => Posted.Clear();
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public override string ToString() => Title + ": " + Text;
    }
}
