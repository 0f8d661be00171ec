// Stands in for Android.Telephony.TelephonyManager: the stand-in phone has no modem, so no device id.
namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => null;
    }
}
