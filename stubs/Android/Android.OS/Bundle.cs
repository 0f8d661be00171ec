// Stands in for Android.OS.Bundle: the state handed to callbacks (a Play services connection passes none).
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}
