// Stands in for Java.IO.ISerializable: a marker for values put into bundles and intents.
namespace Java.IO
{
    public interface ISerializable
    {
    }
}
