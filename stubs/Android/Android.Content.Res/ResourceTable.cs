// Stands in for the compiled resource table of an Android app: the app's resources as the build left them next
// to the app (Resources/resources.txt with ids and files, Resources/values/*.xml, Resources/layout/*.xml; see
// stubs/Android/Android.targets), and the platform's own few layouts embedded in this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    internal static class ResourceTable
    {
        private static readonly object Gate = new object();
        private static Dictionary<int, (string Type, string Name, string File)> byId;
        private static Dictionary<string, int> byName;
        private static Dictionary<string, XElement> values;

        /// <summary>Android's own layouts the app names (Android.Resource.Layout) and their XML inside this assembly.</summary>
        private static readonly Dictionary<int, string> FrameworkLayouts = new Dictionary<int, string>
        {
            { Android.Resource.Layout.SimpleListItem1, "simple_list_item_1" },
            { Android.Resource.Layout.SimpleListItemChecked, "simple_list_item_checked" },
            { Android.Resource.Layout.SimpleSpinnerItem, "simple_spinner_item" },
            { Android.Resource.Layout.SimpleSpinnerDropDownItem, "simple_spinner_dropdown_item" },
            { Android.Resource.Layout.SimpleDropDownItem1Line, "simple_dropdown_item_1line" },
            { Android.Resource.Layout.SelectDialogItem, "select_dialog_item" },
        };

        /// <summary>The folder holding resources.txt: beside the app's assembly, else beside the running program.</summary>
        public static string Folder
        {
            get
            {
                var app = Android.App.ActivityHost.AppAssembly;
                if (app != null && !string.IsNullOrEmpty(app.Location))
                {
                    var dir = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
                    if (File.Exists(Path.Combine(dir, "resources.txt")))
                        return dir;
                }
                return Path.Combine(AppContext.BaseDirectory, "Resources");
            }
        }

        private static void Load()
        {
            lock (Gate)
            {
                if (byId != null)
                    return;
                var ids = new Dictionary<int, (string, string, string)>();
                var names = new Dictionary<string, int>();
                var map = Path.Combine(Folder, "resources.txt");
                if (File.Exists(map))
                {
                    foreach (var line in File.ReadAllLines(map))
                    {
                        var p = line.Split(' ');
                        if (p.Length < 3)
                            continue;
                        var id = Convert.ToInt32(p[2], 16);
                        ids[id] = (p[0], p[1], p.Length > 3 ? p[3] : null);
                        names[p[0] + "/" + p[1]] = id;
                    }
                }
                byName = names;
                byId = ids;
            }
        }

        /// <summary>Forgets what was read (the host points at another app).</summary>
        public static void Reset()
        {
            lock (Gate)
            {
                byId = null;
                byName = null;
                values = null;
            }
        }

        public static bool TryGet(int id, out (string Type, string Name, string File) entry)
        {
            Load();
            return byId.TryGetValue(id, out entry);
        }

        /// <summary>"type/name" → id (the app's; "android:" names the platform's), 0 when unknown.</summary>
        public static int IdOf(string type, string name)
        {
            Load();
            var colon = name.IndexOf(':');
            if (colon >= 0)
            {
                if (name.Substring(0, colon) == "android")
                    return FrameworkId(type, name.Substring(colon + 1));
                name = name.Substring(colon + 1);
            }
            // Ids differing only in case are distinct (mainLayout, mainlayout); file names are lower-cased, so a
            // name without an exact match is looked up ignoring case.
            return byName.TryGetValue(type + "/" + name, out var id) ? id
                : byName.FirstOrDefault(e => string.Equals(e.Key, type + "/" + name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        private static int FrameworkId(string type, string name)
        {
            var nested = type == "id" ? typeof(Android.Resource.Id) : type == "layout" ? typeof(Android.Resource.Layout) : null;
            var field = nested?.GetFields().FirstOrDefault(f => string.Equals(f.Name, name.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
            return field != null ? (int)field.GetValue(null) : 0;
        }

        public static string NameOf(int id) => TryGet(id, out var e) ? e.Name
            : typeof(Android.Resource.Id).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;

        /// <summary>The XML of a layout (or menu, xml, ...) resource; null when there is none.</summary>
        public static XDocument LoadXml(int id)
        {
            if (FrameworkLayouts.TryGetValue(id, out var builtIn))
            {
                using (var s = typeof(ResourceTable).Assembly.GetManifestResourceStream("Android.Resources.layout." + builtIn + ".xml"))
                    return s == null ? null : XDocument.Load(s);
            }
            if (TryGet(id, out var e) && e.File != null)
                return XDocument.Load(Path.Combine(Folder, e.File));
            return null;
        }

        public static string FilePath(int id) => TryGet(id, out var e) && e.File != null ? Path.Combine(Folder, e.File) : null;

        private static XElement Value(string type, string name)
        {
            lock (Gate)
            {
                if (values == null)
                {
                    values = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
                    var dir = Path.Combine(Folder, "values");
                    if (Directory.Exists(dir))
                    {
                        foreach (var file in Directory.GetFiles(dir, "*.xml"))
                        {
                            foreach (var el in XDocument.Load(file).Root.Elements())
                            {
                                var n = (string)el.Attribute("name");
                                if (n == null)
                                    continue;
                                var t = el.Name.LocalName == "string-array" || el.Name.LocalName == "integer-array" ? "array"
                                    : el.Name.LocalName == "item" ? (string)el.Attribute("type") : el.Name.LocalName;
                                values[t + "/" + n] = el;
                            }
                        }
                    }
                }
                return values.TryGetValue(type + "/" + name, out var v) ? v : null;
            }
        }

        private static XElement Value(int id) => TryGet(id, out var e) ? Value(e.Type, e.Name) : null;

        public static string GetString(int id) => Unescape(Value(id)?.Value);

        public static string[] GetArray(int id) => Value(id)?.Elements("item").Select(i => Resolve(i.Value)).ToArray();

        public static string GetRaw(int id) => Value(id)?.Value?.Trim();

        /// <summary>Text of an attribute value: @string/x (and @android:string/x) looked up, anything else as written.</summary>
        public static string Resolve(string value)
        {
            if (value == null || !value.StartsWith("@"))
                return Unescape(value);
            var slash = value.IndexOf('/');
            if (slash < 0)
                return value;
            var type = value.Substring(1, slash - 1);
            var name = value.Substring(slash + 1);
            if (type.Contains(":"))
                type = type.Substring(type.IndexOf(':') + 1);
            var el = Value(type, name);
            return el != null ? Resolve(el.Value.Trim()) : value;
        }

        private static string Unescape(string s) => s?.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        /// <summary>A colour value "#RGB", "#RRGGBB", "#AARRGGBB" or "@color/x"; null when it is none.</summary>
        public static Android.Graphics.Color? ParseColor(string value)
        {
            value = Resolve(value);
            if (string.IsNullOrEmpty(value) || value[0] != '#')
                return null;
            if (value.Length == 4)
                value = "#" + value[1] + value[1] + value[2] + value[2] + value[3] + value[3];
            try
            {
                return Android.Graphics.Color.ParseColor(value);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
