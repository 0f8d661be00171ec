// Stands in for Android.OS.Bundle: a map of keyed values (intent extras, saved state).
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
                PutAll(other);
        }

        public ICollection<string> KeySet() => values.Keys;

        public bool IsEmpty => values.Count == 0;

        public int Size() => values.Count;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void Remove(string key) => values.Remove(key);

        public void Clear() => values.Clear();

        public void PutAll(Bundle other)
        {
            foreach (var pair in other.values)
                values[pair.Key] = pair.Value;
        }

        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        internal void Put(string key, object value) => values[key] = value;

        public void PutString(string key, string value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutLong(string key, long value) => values[key] = value;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public void PutDouble(string key, double value) => values[key] = value;
        public void PutFloat(string key, float value) => values[key] = value;
        public void PutStringArray(string key, string[] value) => values[key] = value;
        public void PutStringArrayList(string key, IList<string> value) => values[key] = value;
        public void PutIntArray(string key, int[] value) => values[key] = value;
        public void PutFloatArray(string key, float[] value) => values[key] = value;
        public float[] GetFloatArray(string key) => Get(key) as float[];
        public void PutBundle(string key, Bundle value) => values[key] = value;
        public void PutSerializable(string key, Java.IO.ISerializable value) => values[key] = value;
        public void PutParcelable(string key, IParcelable value) => values[key] = value;

        public string GetString(string key) => Get(key)?.ToString();
        public string GetString(string key, string defaultValue) => Get(key)?.ToString() ?? defaultValue;
        public int GetInt(string key, int defaultValue = 0) => Convert<int>(key, defaultValue);
        public long GetLong(string key, long defaultValue = 0) => Convert<long>(key, defaultValue);
        public bool GetBoolean(string key, bool defaultValue = false) => Convert<bool>(key, defaultValue);
        public double GetDouble(string key, double defaultValue = 0) => Convert<double>(key, defaultValue);
        public float GetFloat(string key, float defaultValue = 0) => Convert<float>(key, defaultValue);
        public string[] GetStringArray(string key) => Get(key) as string[];
        public IList<string> GetStringArrayList(string key) => Get(key) as IList<string>;
        public int[] GetIntArray(string key) => Get(key) as int[];
        public Bundle GetBundle(string key) => Get(key) as Bundle;
        public Java.IO.ISerializable GetSerializable(string key) => Get(key) as Java.IO.ISerializable;
        public Java.Lang.Object GetParcelable(string key) => Get(key) as Java.Lang.Object;

        private T Convert<T>(string key, T defaultValue)
        {
            var v = Get(key);
            if (v is T t)
                return t;
            if (v is string s)
            {
                try
                {
                    return (T)System.Convert.ChangeType(s, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (System.FormatException)
                {
                    return defaultValue;
                }
            }
            if (v != null && !(v is T) && v is System.IConvertible)
                return (T)System.Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            return defaultValue;
        }
    }

    public interface IParcelable
    {
    }
}
