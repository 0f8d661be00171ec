// Stands in for Play services' GoogleApiClient, its Builder (with Xamarin's lambda forms of the callbacks) and
// the callback interfaces. Every API is there on the stand-in phone and connecting never fails: Connect runs the
// connected callbacks at once, on the caller's thread.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common.Apis
{
    public class GoogleApiClient : Java.Lang.Object
    {
        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);

            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        private readonly List<Action<Bundle>> _onConnected;

        private GoogleApiClient(List<Action<Bundle>> onConnected)
        {
            _onConnected = onConnected;
        }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            if (IsConnected)
                return;
            IsConnected = true;
            foreach (var onConnected in _onConnected.ToArray())
                onConnected(null);
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly List<Action<Bundle>> _onConnected = new List<Action<Bundle>>();

            public Builder(Context context)
            {
            }

            public Builder AddApi(Api api) => this;

            /// <summary>The connection is never suspended on the stand-in, so only onConnected is kept.</summary>
            public Builder AddConnectionCallbacks(Action<Bundle> onConnected, Action<int> onConnectionSuspended = null)
            {
                if (onConnected != null)
                    _onConnected.Add(onConnected);
                return this;
            }

            /// <summary>Connecting never fails on the stand-in, so the listener is not kept.</summary>
            public Builder AddOnConnectionFailedListener(Action<ConnectionResult> onConnectionFailed) => this;

            public GoogleApiClient Build() => new GoogleApiClient(_onConnected);
        }
    }
}
