// Stands in for Play services' DataApi: data items put by the phone go to the paired watch (PairedWatch keeps
// them); data items the watch puts reach the phone's data listeners.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Common.Apis;

namespace Android.Gms.Wearable
{
    public interface IDataApiDataListener
    {
        void OnDataChanged(DataEventBuffer dataEvents);
    }

    public interface IDataApiDataItemResult
    {
        Statuses Status { get; }

        IDataItem DataItem { get; }
    }

    public class DataApi : Java.Lang.Object
    {
        private readonly List<IDataApiDataListener> _listeners = new List<IDataApiDataListener>();

        internal DataApi()
        {
        }

        public Task<Statuses> AddListenerAsync(GoogleApiClient client, IDataApiDataListener listener)
        {
            lock (_listeners)
                if (!_listeners.Contains(listener))
                    _listeners.Add(listener);
            return Task.FromResult(new Statuses(0));
        }

        public Task<Statuses> RemoveListenerAsync(GoogleApiClient client, IDataApiDataListener listener)
        {
            lock (_listeners)
                _listeners.Remove(listener);
            return Task.FromResult(new Statuses(0));
        }

        public Task<IDataApiDataItemResult> PutDataItemAsync(GoogleApiClient client, PutDataRequest request)
        {
            var item = new DataItem(PairedWatch.PhoneNodeId, request.Path, request.DataMap.Copy());
            PairedWatch.Receive(request.Path, request.DataMap.Copy());
            return Task.FromResult<IDataApiDataItemResult>(new Result(new Statuses(0), item));
        }

        /// <summary>A data item from the watch, handed to the phone's listeners on the caller's thread.</summary>
        internal void Deliver(IDataItem item)
        {
            IDataApiDataListener[] listeners;
            lock (_listeners)
                listeners = _listeners.ToArray();
            foreach (var listener in listeners)
                listener.OnDataChanged(new DataEventBuffer(new[] { new DataEventBuffer.Event(DataEvent.TypeChanged, item) }));
        }

        private sealed class Result : IDataApiDataItemResult
        {
            public Result(Statuses status, IDataItem dataItem)
            {
                Status = status;
                DataItem = dataItem;
            }

            public Statuses Status { get; }

            public IDataItem DataItem { get; }
        }
    }
}
