// Stands in for Plugin.Connectivity (CrossConnectivity): whether the phone is online. The stand-in phone is on
// this machine's network (as the Android.Net.ConnectivityManager stand-in says), so it is connected and the
// connectivity does not change.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new Connectivity();

        private sealed class Connectivity : IConnectivity
        {
            public bool IsConnected => true;

            public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
            {
                add { }
                remove { }
            }
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
