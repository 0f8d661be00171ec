// Stands in for Android.Content.BroadcastReceiver and its [BroadcastReceiver] attribute: a receiver is handed
// the broadcasts whose action its IntentFilter names once it is registered with Context.RegisterReceiver.
using System;

namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;

        public bool Exported { get; set; }

        public string Name { get; set; }
    }
}
