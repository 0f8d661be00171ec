// Stands in for the attribute set Android hands a view it inflates from XML: the element's attributes, with
// @id/, @string/ and other references resolved through the app's resource table.
using System.Linq;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";

        private readonly XAttribute[] attributes;

        public XmlAttributeSet(XElement element)
        {
            Element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public XElement Element { get; }

        public int AttributeCount => attributes.Length;

        public string GetAttributeName(int index) => attributes[index].Name.LocalName;

        public string GetAttributeValue(int index) => attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name) =>
            (string)Element.Attribute(string.IsNullOrEmpty(namespaceUri) ? XName.Get(name) : XName.Get(name, namespaceUri))
            ?? (string)attributes.FirstOrDefault(a => a.Name.LocalName == name);

        /// <summary>An android: attribute, as written.</summary>
        public string Android(string name) => (string)Element.Attribute(XName.Get(name, AndroidNs));

        public string ResolveString(string value) => ResourceTable.Resolve(value);

        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
        {
            var v = GetAttributeValue(namespaceUri, attribute);
            return v == null ? defaultValue : v == "true";
        }

        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
        {
            var v = ResolveString(GetAttributeValue(namespaceUri, attribute));
            return int.TryParse(v, out var i) ? i : defaultValue;
        }

        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue) =>
            ReferenceId(GetAttributeValue(namespaceUri, attribute), defaultValue);

        public int GetIdAttributeResourceValue(int defaultValue) => ReferenceId(Android("id"), defaultValue);

        /// <summary>"@+id/x", "@id/x", "@android:id/x", "@drawable/x" ... → the resource id.</summary>
        public static int ReferenceId(string value, int defaultValue)
        {
            if (string.IsNullOrEmpty(value) || value[0] != '@')
                return defaultValue;
            var slash = value.IndexOf('/');
            if (slash < 0)
                return defaultValue;
            var type = value.Substring(1, slash - 1).TrimStart('+');
            var name = value.Substring(slash + 1);
            if (type.StartsWith("android:"))
            {
                type = type.Substring(8);
                name = "android:" + name;
            }
            var id = ResourceTable.IdOf(type, name);
            return id != 0 ? id : defaultValue;
        }
    }
}
