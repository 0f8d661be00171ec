// Stands in for Android.Telephony.TelephonyManager: the stand-in phone has no modem, so no device id.
namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => null;
    }
}

namespace Android.Telephony
{
    /// <summary>Stands in for Android.Telephony.PhoneNumberUtils: digits of a phone number.</summary>
    public static class PhoneNumberUtils
    {
        public static string StripSeparators(string phoneNumber) =>
            phoneNumber == null ? null : new string(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(phoneNumber, c => char.IsDigit(c) || c == '+' || c == '*' || c == '#')));

        public static bool IsGlobalPhoneNumber(string phoneNumber) =>
            !string.IsNullOrEmpty(phoneNumber) && System.Text.RegularExpressions.Regex.IsMatch(phoneNumber, @"^\+?[0-9]+$");

        public static string FormatNumber(string source, string defaultCountryIso) => source;
    }
}
