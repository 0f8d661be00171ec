// Stands in for Android.Views.LayoutInflater: builds views from a layout's XML (the app's, found by id through
// its resource table, or one of Android's own). An element names a widget by its class name (TextView,
// LinearLayout, ...), a library view by its Java name (androidx.appcompat.widget.AppCompatCheckBox,
// com.google.android.material...), or an app view by its full C# type name (also in the lower-cased namespace
// form). <include layout=...> and <merge> work as on Android. Each view gets its element's attributes
// (View.ApplyXml) and, below a parent, layout parameters from layout_width/height/weight/margins.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();

        /// <summary>Java packages of library views and the C# namespaces of their stand-ins.</summary>
        private static readonly (string Java, string CSharp)[] Packages =
        {
            ("androidx.appcompat.widget.", "AndroidX.AppCompat.Widget."),
            ("androidx.recyclerview.widget.", "AndroidX.RecyclerView.Widget."),
            ("androidx.viewpager.widget.", "AndroidX.ViewPager.Widget."),
            ("androidx.viewpager2.widget.", "AndroidX.ViewPager2.Widget."),
            ("androidx.cardview.widget.", "AndroidX.CardView.Widget."),
            ("androidx.core.widget.", "AndroidX.Core.Widget."),
            ("androidx.swiperefreshlayout.widget.", "AndroidX.SwipeRefreshLayout.Widget."),
            ("androidx.constraintlayout.widget.", "AndroidX.ConstraintLayout.Widget."),
            ("androidx.coordinatorlayout.widget.", "AndroidX.CoordinatorLayout.Widget."),
            ("com.google.android.material.appbar.", "Google.Android.Material.AppBar."),
            ("com.google.android.material.button.", "Google.Android.Material.Button."),
            ("com.google.android.material.floatingactionbutton.", "Google.Android.Material.FloatingActionButton."),
            ("com.google.android.material.bottomnavigation.", "Google.Android.Material.BottomNavigation."),
            ("com.google.android.material.slider.", "Google.Android.Material.Slider."),
            ("com.google.android.material.tabs.", "Google.Android.Material.Tabs."),
            ("com.google.android.material.textfield.", "Google.Android.Material.TextField."),
            ("android.widget.", "Android.Widget."),
            ("android.view.", "Android.Views."),
            ("android.webkit.", "Android.Webkit."),
        };

        private LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var xml = ResourceTable.LoadXml(resource)
                      ?? throw new Resources.NotFoundException($"Resource ID #0x{resource:x}");
            return Inflate(xml.Root, root, attachToRoot);
        }

        public View Inflate(XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root);
                return root;
            }
            var view = CreateView(element);
            var attrs = new XmlAttributeSet(element);
            if (root != null)
                view.LayoutParameters = root.GenerateLayoutParams(attrs);
            if (view is ViewGroup group)
                InflateChildren(element, group);
            view.FinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private void InflateChildren(XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "include":
                        var layout = XmlAttributeSet.ReferenceId((string)child.Attribute("layout"), 0);
                        var included = ResourceTable.LoadXml(layout)
                                       ?? throw new InflateException("You must specify a valid layout reference: " + (string)child.Attribute("layout"));
                        if (included.Root.Name.LocalName == "merge")
                        {
                            InflateChildren(included.Root, parent);
                            break;
                        }
                        var view = Inflate(included.Root, parent, false);
                        var attrs = new XmlAttributeSet(child);
                        var id = attrs.GetIdAttributeResourceValue(View.NoId);
                        if (id != View.NoId)
                            view.Id = id;
                        if (attrs.Android("visibility") != null)
                            view.ApplyXml(attrs);
                        if (attrs.Android("layout_width") != null)
                            view.LayoutParameters = parent.GenerateLayoutParams(attrs);
                        parent.AddView(view);
                        break;
                    case "requestFocus":
                    case "fragment":
                    case "tag":
                        break;
                    default:
                        Inflate(child, parent, true);
                        break;
                }
            }
        }

        /// <summary>Makes the view an element names, with its (Context, IAttributeSet) constructor, else its (Context) one.</summary>
        public View CreateView(XElement element)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var type = FindType(name) ?? throw new InflateException($"Binary XML file: Error inflating class {name}");
            var attrs = new XmlAttributeSet(element);
            View view;
            try
            {
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                view = withAttrs != null
                    ? (View)withAttrs.Invoke(new object[] { Context, attrs })
                    : (View)Activator.CreateInstance(type, Context);
            }
            catch (TargetInvocationException ex)
            {
                throw new InflateException($"Binary XML file: Error inflating class {name}", ex.InnerException);
            }
            view.ApplyXml(attrs);
            return view;
        }

        public static Type FindType(string name)
        {
            return Types.GetOrAdd(name, n =>
            {
                if (!n.Contains("."))
                    return ByName("Android.Widget." + n) ?? ByName("Android.Views." + n) ?? ByName("Android.Webkit." + n);
                foreach (var (java, cs) in Packages)
                {
                    if (n.StartsWith(java, StringComparison.Ordinal))
                        return ByName(cs + n.Substring(java.Length));
                }
                return ByName(n) ?? ByNameIgnoringCase(n);
            });
        }

        private static Type ByName(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = assembly.IsDynamic ? null : assembly.GetType(fullName);
                if (t != null && typeof(View).IsAssignableFrom(t))
                    return t;
            }
            return null;
        }

        private static Type ByNameIgnoringCase(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = assembly.IsDynamic ? null : assembly.GetType(fullName, false, true);
                if (t != null && typeof(View).IsAssignableFrom(t))
                    return t;
            }
            return null;
        }

        /// <summary>"match_parent" -1, "wrap_content" -2, "12dp"/"12dip"/"12sp" in pixels at the screen's density, "12px".</summary>
        internal static int Dimension(string value, int defaultValue)
        {
            value = ResourceTable.Resolve(value);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            if (value == "match_parent" || value == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            if (value == "wrap_content")
                return ViewGroup.LayoutParams.WrapContent;
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            if (!float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
                return defaultValue;
            var unit = value.Substring(number.Length);
            var density = Resources.Instance.DisplayMetrics.Density;
            return unit == "px" ? (int)f : (int)(f * density + 0.5f);
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception inner) : base(message + ": " + inner?.Message)
        {
        }
    }
}
