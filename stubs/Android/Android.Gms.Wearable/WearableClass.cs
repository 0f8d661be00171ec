// Stands in for Play services' Wearable (Xamarin's WearableClass): the API and its data, message and node parts,
// which reach the stand-in's paired watch (PairedWatch).
using Android.Gms.Common.Apis;

namespace Android.Gms.Wearable
{
    public static class WearableClass
    {
        public static Api API { get; } = new Api("Wearable.API");

        public static DataApi DataApi { get; } = new DataApi();

        public static MessageApi MessageApi { get; } = new MessageApi();

        public static NodeApi NodeApi { get; } = new NodeApi();
    }
}
