// Stands in for Play services' MessageApi: messages the phone sends to a connected node go to the paired watch
// (PairedWatch keeps them); messages the watch sends reach the phone's message listeners.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Gms.Common.Apis;

namespace Android.Gms.Wearable
{
    public interface IMessageApiMessageListener
    {
        void OnMessageReceived(IMessageEvent messageEvent);
    }

    public interface IMessageEvent
    {
        int RequestId { get; }

        string Path { get; }

        string SourceNodeId { get; }

        byte[] GetData();
    }

    public interface IMessageApiSendMessageResult
    {
        Statuses Status { get; }

        int RequestId { get; }
    }

    public class MessageApi : Java.Lang.Object
    {
        public const int UnknownRequestId = -1;
        /// <summary>The status code of a message sent to a node that is not connected.</summary>
        private const int TargetNodeNotConnected = 4000;

        private readonly List<IMessageApiMessageListener> _listeners = new List<IMessageApiMessageListener>();
        private int _lastRequestId;

        internal MessageApi()
        {
        }

        public Task<Statuses> AddListenerAsync(GoogleApiClient client, IMessageApiMessageListener listener)
        {
            lock (_listeners)
                if (!_listeners.Contains(listener))
                    _listeners.Add(listener);
            return Task.FromResult(new Statuses(0));
        }

        public Task<Statuses> RemoveListenerAsync(GoogleApiClient client, IMessageApiMessageListener listener)
        {
            lock (_listeners)
                _listeners.Remove(listener);
            return Task.FromResult(new Statuses(0));
        }

        public Task<IMessageApiSendMessageResult> SendMessageAsync(GoogleApiClient client, string nodeId, string path, byte[] data)
        {
            if (nodeId != PairedWatch.NodeId)
                return Task.FromResult<IMessageApiSendMessageResult>(new Result(new Statuses(TargetNodeNotConnected), UnknownRequestId));
            PairedWatch.Receive(path, data == null ? new byte[0] : (byte[])data.Clone());
            return Task.FromResult<IMessageApiSendMessageResult>(new Result(new Statuses(0), Interlocked.Increment(ref _lastRequestId)));
        }

        /// <summary>A message from the watch, handed to the phone's listeners on the caller's thread.</summary>
        internal void Deliver(string path, byte[] data)
        {
            IMessageApiMessageListener[] listeners;
            lock (_listeners)
                listeners = _listeners.ToArray();
            var messageEvent = new MessageEvent(Interlocked.Increment(ref _lastRequestId), path, data);
            foreach (var listener in listeners)
                listener.OnMessageReceived(messageEvent);
        }

        private sealed class Result : IMessageApiSendMessageResult
        {
            public Result(Statuses status, int requestId)
            {
                Status = status;
                RequestId = requestId;
            }

            public Statuses Status { get; }

            public int RequestId { get; }
        }

        private sealed class MessageEvent : IMessageEvent
        {
            private readonly byte[] _data;

            public MessageEvent(int requestId, string path, byte[] data)
            {
                RequestId = requestId;
                Path = path;
                _data = data ?? new byte[0];
            }

            public int RequestId { get; }

            public string Path { get; }

            public string SourceNodeId => PairedWatch.NodeId;

            public byte[] GetData() => (byte[])_data.Clone();
        }
    }
}
