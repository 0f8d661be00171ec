// Stands in for Play services' DataItem and DataMapItem: a data item (wear://node/path) and its data map.
namespace Android.Gms.Wearable
{
    public interface IDataItem
    {
        Android.Net.Uri Uri { get; }
    }

    public class DataMapItem : Java.Lang.Object
    {
        private DataMapItem(DataMap dataMap)
        {
            DataMap = dataMap;
        }

        public static DataMapItem FromDataItem(IDataItem dataItem) => new DataMapItem(((DataItem)dataItem).DataMap.Copy());

        public DataMap DataMap { get; }
    }

    internal sealed class DataItem : Java.Lang.Object, IDataItem
    {
        public DataItem(string nodeId, string path, DataMap dataMap)
        {
            Uri = Android.Net.Uri.Parse("wear://" + nodeId + path);
            DataMap = dataMap;
        }

        public Android.Net.Uri Uri { get; }

        public DataMap DataMap { get; }
    }
}
