// Stands in for Android.Net.ConnectivityManager and NetworkInfo: the stand-in phone is on Wi-Fi (this
// machine's network) and has no mobile network.
namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => GetNetworkInfo(ConnectivityType.Wifi);

        public NetworkInfo GetNetworkInfo(ConnectivityType networkType) =>
            networkType == ConnectivityType.Wifi ? new NetworkInfo(networkType, true) : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public NetworkInfo(ConnectivityType type, bool connected)
        {
            Type = type;
            IsConnected = connected;
        }

        public ConnectivityType Type { get; }

        public bool IsConnected { get; }

        public bool IsConnectedOrConnecting => IsConnected;

        public bool IsRoaming => false;

        public bool IsAvailable => IsConnected;
    }
}
