// Stands in for Play services' Status (Xamarin's Statuses): the outcome of a call, success when the code is 0.
namespace Android.Gms.Common.Apis
{
    public class Statuses : Java.Lang.Object
    {
        public Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public bool IsSuccess => StatusCode <= 0;
    }
}
