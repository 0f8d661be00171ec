// Stands in for Play services' DataEventBuffer and DataEvent: the changed data items handed to data listeners.
using System.Collections;
using System.Collections.Generic;
using Android.Gms.Common.Apis;

namespace Android.Gms.Wearable
{
    public static class DataEvent
    {
        public const int TypeChanged = 1;
        public const int TypeDeleted = 2;
    }

    public interface IDataEvent
    {
        int Type { get; }

        IDataItem DataItem { get; }
    }

    public class DataEventBuffer : Java.Lang.Object, IEnumerable<IDataEvent>
    {
        private readonly List<IDataEvent> _events;

        internal DataEventBuffer(IEnumerable<IDataEvent> events)
        {
            _events = new List<IDataEvent>(events);
        }

        public Statuses Status { get; } = new Statuses(0);

        public int Count => _events.Count;

        public IEnumerator<IDataEvent> GetEnumerator() => _events.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal sealed class Event : IDataEvent
        {
            public Event(int type, IDataItem dataItem)
            {
                Type = type;
                DataItem = dataItem;
            }

            public int Type { get; }

            public IDataItem DataItem { get; }
        }
    }
}
