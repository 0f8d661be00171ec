// Stands in for Android.Content.Res.Resources and AssetManager: resource ids are looked up in the app's
// generated Resource class (the assembly marked [ResourceDesigner(IsApplication = true)]); assets are the
// files of the app's Assets folder, copied next to the app.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public AssetManager Assets { get; } = new AssetManager();

        /// <summary>The screen of the stand-in phone: 1080x1920 at xxhdpi.</summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f, DensityDpi = 480 };

        /// <summary>"package:type/name", or name with defType and defPackage; 0 when there is no such resource.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var type = defType;
            var colon = name.IndexOf(':');
            if (colon >= 0)
                name = name.Substring(colon + 1);
            var slash = name.IndexOf('/');
            if (slash >= 0)
            {
                type = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }

            var field = ResourceClass(type)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field != null && field.FieldType == typeof(int) ? (int)field.GetValue(null) : 0;
        }

        /// <summary>The drawable (or mipmap, or colour) with this id; an unknown id throws, as on Android.</summary>
        public Drawable GetDrawable(int id)
        {
            var fromXml = DrawableFromFile(id);
            if (fromXml != null)
                return fromXml;
            foreach (var type in new[] { "drawable", "mipmap", "color" })
            {
                var field = ResourceClass(type)?.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
                if (field != null)
                    return new Drawable { ResourceName = type + "/" + field.Name };
            }
            throw new NotFoundException($"Resource ID #0x{id:x}");
        }

        /// <summary>A drawable from the app's drawable file: &lt;shape&gt; a GradientDrawable (with its solid colour),
        /// &lt;selector&gt; a StateListDrawable, &lt;layer-list&gt; a LayerDrawable, &lt;animation-list&gt; an AnimationDrawable, a bitmap a BitmapDrawable.</summary>
        private static Drawable DrawableFromFile(int id)
        {
            var path = ResourceTable.FilePath(id);
            if (path == null || !ResourceTable.TryGet(id, out var entry))
                return null;
            var name = entry.Type + "/" + entry.Name;
            if (!path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                return new BitmapDrawable(Android.Graphics.Bitmap.CreateBitmap(1, 1, Android.Graphics.Bitmap.Config.Argb8888)) { ResourceName = name };
            var root = global::System.Xml.Linq.XDocument.Load(path).Root;
            switch (root?.Name.LocalName)
            {
                case "shape":
                    var g = new GradientDrawable { ResourceName = name };
                    var solid = root.Element("solid");
                    var color = ResourceTable.ParseColor((string)solid?.Attribute(global::System.Xml.Linq.XName.Get("color", XmlAttributeSet.AndroidNs)));
                    if (color.HasValue)
                        g.SetColor(color.Value);
                    return g;
                case "selector":
                    return new StateListDrawable { ResourceName = name };
                case "layer-list":
                    return new LayerDrawable(new Drawable[0]) { ResourceName = name };
                case "animation-list":
                    return new AnimationDrawable { ResourceName = name };
                default:
                    return null;
            }
        }

        /// <summary>The platform's own resources (Resources.System): the same table here.</summary>
        public static Resources System => Instance;

        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id) =>
            ResourceTable.GetString(id) ?? throw new NotFoundException($"String resource ID #0x{id:x}");

        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Java.Lang.JavaFormat.Format(GetString(id), formatArgs);

        public string GetText(int id) => GetString(id);

        public Java.Lang.ICharSequence GetTextFormatted(int id) => new Java.Lang.String(GetString(id));

        public string[] GetStringArray(int id) => ResourceTable.GetArray(id) ?? throw new NotFoundException($"Array resource ID #0x{id:x}");

        public string[] GetTextArray(int id) => GetStringArray(id);

        public Java.Lang.ICharSequence[] GetTextArrayFormatted(int id) => Java.Lang.CharSequence.ArrayFromStringArray(GetStringArray(id));

        public int[] GetIntArray(int id) => GetStringArray(id).Select(int.Parse).ToArray();

        public Android.Graphics.Color GetColor(int id) =>
            ResourceTable.ParseColor(ResourceTable.GetRaw(id)) ?? throw new NotFoundException($"Color resource ID #0x{id:x}");

        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);

        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(GetColor(id));

        public Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        /// <summary>A dimension resource in pixels.</summary>
        public float GetDimension(int id) => Android.Views.LayoutInflater.Dimension(ResourceTable.GetRaw(id), 0);

        public int GetDimensionPixelSize(int id) => (int)GetDimension(id);

        public int GetInteger(int id) => int.Parse(ResourceTable.GetRaw(id));

        public bool GetBoolean(int id) => ResourceTable.GetRaw(id) == "true";

        public Stream OpenRawResource(int id) =>
            File.OpenRead(ResourceTable.FilePath(id) ?? throw new NotFoundException($"Resource ID #0x{id:x}"));

        public string GetResourceEntryName(int id) => ResourceTable.NameOf(id) ?? throw new NotFoundException($"Resource ID #0x{id:x}");

        public string GetResourceName(int id) => PackageNameFor(id) + ":" + (ResourceTable.TryGet(id, out var e) ? e.Type : "id") + "/" + GetResourceEntryName(id);

        private static string PackageNameFor(int id) => (id >> 24) == 1 ? "android" : Android.App.Application.AppPackageName;

        public class Theme : Java.Lang.Object
        {
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs) => false;

            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(null, attrs);

            public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);
        }

        private static readonly string[][] NestedNames =
        {
            new[] { "drawable", "Drawable" }, new[] { "layout", "Layout" }, new[] { "id", "Id" }, new[] { "string", "String" },
            new[] { "color", "Color" }, new[] { "raw", "Raw" }, new[] { "dimen", "Dimension" }, new[] { "anim", "Animation" },
            new[] { "attr", "Attribute" }, new[] { "style", "Style" }, new[] { "mipmap", "Mipmap" }, new[] { "menu", "Menu" },
            new[] { "xml", "Xml" }, new[] { "array", "Array" }, new[] { "bool", "Boolean" }, new[] { "integer", "Integer" },
        };

        private static Type ResourceClass(string type)
        {
            var nested = NestedNames.FirstOrDefault(n => n[0] == type)?[1];
            if (nested == null)
                return null;
            // The started app's Resource class first (another assembly loaded beside it may have one too).
            foreach (var assembly in new[] { Android.App.ActivityHost.AppAssembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                if (assembly == null || assembly.IsDynamic)
                    continue;
                foreach (var designer in assembly.GetCustomAttributes<ResourceDesignerAttribute>().Where(a => a.IsApplication))
                {
                    var resource = assembly.GetType(designer.FullName);
                    var found = resource?.GetNestedType(nested, BindingFlags.Public);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>Where the app's assets are: an Assets folder beside the app.</summary>
        public static string AssetsFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AssetsFolder, fileName));

        public string[] List(string path) =>
            Directory.Exists(Path.Combine(AssetsFolder, path))
                ? Directory.GetFileSystemEntries(Path.Combine(AssetsFolder, path)).Select(Path.GetFileName).ToArray()
                : new string[0];
    }
}
