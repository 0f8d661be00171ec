// Stands in for Play services' PutDataMapRequest and PutDataRequest: a data item to put, named by its path.
namespace Android.Gms.Wearable
{
    public class PutDataMapRequest : Java.Lang.Object
    {
        private PutDataMapRequest(string path)
        {
            Path = path;
        }

        public static PutDataMapRequest Create(string path) => new PutDataMapRequest(path);

        public string Path { get; }

        public DataMap DataMap { get; } = new DataMap();

        /// <summary>The request as it is now; later changes to DataMap do not reach it.</summary>
        public PutDataRequest AsPutDataRequest() => new PutDataRequest(Path, DataMap.Copy());
    }

    public class PutDataRequest : Java.Lang.Object
    {
        internal PutDataRequest(string path, DataMap dataMap)
        {
            Path = path;
            DataMap = dataMap;
        }

        internal string Path { get; }

        internal DataMap DataMap { get; }
    }
}
