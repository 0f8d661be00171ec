// Stands in for the watch paired with the stand-in phone, always connected (the other Wearable node and its watch app): it keeps the
// data items and messages the phone sends it, and the device (or a test) sends the phone what the watch app would:
// a message (SendMessage) or a data item (PutDataItem), handed to the phone's listeners.
using System.Collections.Generic;

namespace Android.Gms.Wearable
{
    public static class PairedWatch
    {
        public const string NodeId = "watch";
        public const string DisplayName = "Watch";
        internal const string PhoneNodeId = "phone";

        private static readonly Dictionary<string, DataMap> _dataItems = new Dictionary<string, DataMap>();
        private static readonly List<KeyValuePair<string, byte[]>> _messages = new List<KeyValuePair<string, byte[]>>();

        /// <summary>The data map last put under a path, or null.</summary>
        public static DataMap GetDataItem(string path)
        {
            lock (_dataItems)
                return _dataItems.TryGetValue(path, out var map) ? map.Copy() : null;
        }

        /// <summary>The messages received so far (path and data), oldest first.</summary>
        public static IReadOnlyList<KeyValuePair<string, byte[]>> Messages
        {
            get
            {
                lock (_messages)
                    return _messages.ToArray();
            }
        }

        /// <summary>The watch app sends the phone a message.</summary>
        public static void SendMessage(string path, byte[] data) => WearableClass.MessageApi.Deliver(path, data);

        /// <summary>The watch app puts a data item, which the phone's data listeners see changed.</summary>
        public static void PutDataItem(string path, DataMap dataMap) =>
            WearableClass.DataApi.Deliver(new DataItem(NodeId, path, dataMap.Copy()));

        internal static void Receive(string path, DataMap dataMap)
        {
            lock (_dataItems)
                _dataItems[path] = dataMap;
        }

        internal static void Receive(string path, byte[] data)
        {
            lock (_messages)
                _messages.Add(new KeyValuePair<string, byte[]>(path, data));
        }
    }
}
