// Stands in for Android.Util.IAttributeSet: the XML attributes of a view element being inflated.
namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
        int GetIdAttributeResourceValue(int defaultValue);
    }
}
