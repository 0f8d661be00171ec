// Stands in for Play services' ConnectionResult: why a GoogleApiClient failed to connect.
namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;

        public ConnectionResult(int statusCode)
        {
            ErrorCode = statusCode;
        }

        public int ErrorCode { get; }

        /// <summary>A resolution is a screen the user goes through (an update, a sign-in); the stand-in has none.</summary>
        public bool HasResolution => false;
    }
}
