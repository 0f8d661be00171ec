// Stands in for Android.OS.Handler: so far only made (part 008 keeps one); posting to the UI thread comes with the app.
namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }
    }
}
