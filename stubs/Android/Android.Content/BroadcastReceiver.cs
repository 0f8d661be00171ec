// Stands in for Android.Content.BroadcastReceiver and IntentFilter: receivers registered for actions get the
// broadcasts sent in the process (SendBroadcast), on the UI queue.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        private static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Registered = new List<(BroadcastReceiver, IntentFilter)>();

        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>The result of an ordered broadcast, as the broadcast set it and earlier receivers changed it.</summary>
        public Android.App.Result ResultCode { get; set; }

        public string ResultData { get; set; }

        private Android.OS.Bundle resultExtras;

        public Android.OS.Bundle GetResultExtras(bool makeMap)
        {
            if (resultExtras == null && makeMap)
                resultExtras = new Android.OS.Bundle();
            return resultExtras;
        }

        public void SetResultExtras(Android.OS.Bundle extras) => resultExtras = extras;

        internal static void Register(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Registered)
                Registered.Add((receiver, filter));
        }

        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (Registered)
                Registered.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>Delivers the intent to every receiver whose filter has its action.</summary>
        public static void Send(Context context, Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (Registered)
                targets = Registered.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            foreach (var t in targets)
                Android.OS.Looper.MainLooper.Enqueue(null, () => t.OnReceive(context, intent), 0);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action) => actions.Add(action);

        public void AddAction(string action) => actions.Add(action);

        public bool HasAction(string action) => actions.Contains(action);

        public int Priority { get; set; }
    }

    [Flags]
    public enum ReceiverFlags
    {
        VisibleToInstantApps = 1,
        Exported = 2,
        NotExported = 4,
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1,
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    /// <summary>Stands in for Android.Content.ClipboardManager: holds the last clip.</summary>
    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }

        public string Text
        {
            get => PrimaryClip?.GetItemAt(0)?.Text;
            set => PrimaryClip = ClipData.NewPlainText("", value);
        }

        public bool HasPrimaryClip => PrimaryClip != null;

        public ClipDescription PrimaryClipDescription => PrimaryClip == null ? null : new ClipDescription(PrimaryClip.Label);
    }

    public class ClipDescription : Java.Lang.Object
    {
        public const string MimetypeTextPlain = "text/plain";

        public ClipDescription(string label) => Label = label;

        public string Label { get; }

        public bool HasMimeType(string mimeType) => mimeType == MimetypeTextPlain;
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> items = new List<Item>();

        public ClipData(string label, Item item)
        {
            Label = label;
            items.Add(item);
        }

        public string Label { get; }

        public int ItemCount => items.Count;

        public Item GetItemAt(int index) => items[index];

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, new Item(text));

        public class Item : Java.Lang.Object
        {
            public Item(string text) => Text = text;

            public string Text { get; }
        }
    }
}
