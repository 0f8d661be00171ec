// Stands in for Play services' DataMap: the keyed values of a Wearable data item.
using System.Collections.Generic;

namespace Android.Gms.Wearable
{
    public class DataMap : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutByteArray(string key, byte[] value)
        {
            lock (_values)
                _values[key] = value == null ? null : (byte[])value.Clone();
        }

        public byte[] GetByteArray(string key)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) && value is byte[] bytes ? (byte[])bytes.Clone() : null;
        }

        internal DataMap Copy()
        {
            var copy = new DataMap();
            lock (_values)
                foreach (var pair in _values)
                    copy._values[pair.Key] = pair.Value is byte[] bytes ? bytes.Clone() : pair.Value;
            return copy;
        }
    }
}
