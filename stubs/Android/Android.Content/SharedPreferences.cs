// Stands in for Android.Content.ISharedPreferences and its Editor: one XML file per name
// (<data>/data/<package>/shared_prefs/<name>.xml, Android's own <map> format), read again when the file
// changes, so values survive a restart of the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool Contains(string key);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Opened = new Dictionary<string, SharedPreferences>();
        private readonly string file;
        private Dictionary<string, object> values = new Dictionary<string, object>();
        private DateTime stamp = DateTime.MinValue;
        private long length = -1;

        private SharedPreferences(string file)
        {
            this.file = file;
        }

        internal static SharedPreferences Open(string file)
        {
            lock (Opened)
            {
                if (!Opened.TryGetValue(file, out var prefs))
                    Opened[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        private Dictionary<string, object> Values
        {
            get
            {
                lock (this)
                {
                    var info = new FileInfo(file);
                    var newStamp = info.Exists ? info.LastWriteTimeUtc : DateTime.MinValue;
                    var newLength = info.Exists ? info.Length : -1;
                    if (newStamp != stamp || newLength != length)
                    {
                        values = info.Exists ? Read(file) : new Dictionary<string, object>();
                        stamp = newStamp;
                        length = newLength;
                    }
                    return values;
                }
            }
        }

        public bool Contains(string key) => Values.ContainsKey(key);

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public float GetFloat(string key, float defValue) => Get(key, defValue);

        public int GetInt(string key, int defValue) => Get(key, defValue);

        public string GetString(string key, string defValue) => Get(key, defValue);

        /// <summary>A value stored with another type throws, as Android's ClassCastException does.</summary>
        private T Get<T>(string key, T defValue)
        {
            if (key == null || !Values.TryGetValue(key, out var value) || value == null)
                return defValue;
            if (value is T typed)
                return typed;
            throw new InvalidCastException($"{value.GetType().Name} cannot be cast to {typeof(T).Name} (key {key})");
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Write(Dictionary<string, object> changes, HashSet<string> removed)
        {
            lock (this)
            {
                var current = new Dictionary<string, object>(Values);
                foreach (var key in removed)
                    current.Remove(key);
                foreach (var change in changes)
                {
                    if (change.Value == null)
                        current.Remove(change.Key);
                    else
                        current[change.Key] = change.Value;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var map = new XElement("map", current.Select(ToElement));
                var temp = file + ".bak";
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(temp);
                File.Copy(temp, file, true);
                File.Delete(temp);
                values = current;
                var info = new FileInfo(file);
                stamp = info.LastWriteTimeUtc;
                length = info.Length;
            }
        }

        private static XElement ToElement(KeyValuePair<string, object> entry)
        {
            var name = new XAttribute("name", entry.Key);
            switch (entry.Value)
            {
                case string s: return new XElement("string", name, s);
                case bool b: return new XElement("boolean", name, new XAttribute("value", b ? "true" : "false"));
                case int i: return new XElement("int", name, new XAttribute("value", i.ToString(CultureInfo.InvariantCulture)));
                case long l: return new XElement("long", name, new XAttribute("value", l.ToString(CultureInfo.InvariantCulture)));
                case float f: return new XElement("float", name, new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture)));
                case ICollection<string> set: return new XElement("set", name, set.Select(v => new XElement("string", v)));
                default: throw new ArgumentException("Unsupported preference type " + entry.Value.GetType());
            }
        }

        private static Dictionary<string, object> Read(string file)
        {
            var result = new Dictionary<string, object>();
            var root = XDocument.Load(file).Root;
            foreach (var e in root.Elements())
            {
                var key = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": result[key] = e.Value; break;
                    case "boolean": result[key] = value == "true"; break;
                    case "int": result[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "long": result[key] = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "float": result[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "set": result[key] = e.Elements("string").Select(s => s.Value).ToList(); break;
                }
            }
            return result;
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private readonly HashSet<string> removed = new HashSet<string>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key)
            {
                removed.Add(key);
                return this;
            }

            public bool Commit()
            {
                owner.Write(changes, removed);
                return true;
            }

            public void Apply() => Commit();
        }
    }
}
