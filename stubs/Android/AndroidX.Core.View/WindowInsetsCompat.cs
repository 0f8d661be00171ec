// Stands in for AndroidX.Core.View's WindowInsetsCompat, ViewCompat and IOnApplyWindowInsetsListener: the
// stand-in screen has no status bar or cut-out, so every inset is zero; a listener is called once on the UI queue.
using Android.Views;

namespace AndroidX.Core.View
{
    public interface IOnApplyWindowInsetsListener
    {
        WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets);
    }

    public class WindowInsetsCompat : Java.Lang.Object
    {
        public static readonly WindowInsetsCompat Consumed = new WindowInsetsCompat();

        public AndroidX.Core.Graphics.Insets GetInsets(int typeMask) => AndroidX.Core.Graphics.Insets.None;

        public int SystemWindowInsetTop => 0;

        public int SystemWindowInsetBottom => 0;

        public static class Type
        {
            public static int StatusBars() => 1;
            public static int NavigationBars() => 2;
            public static int DisplayCutout() => 128;
            public static int SystemBars() => 7;
        }
    }

    public static class ViewCompat
    {
        public static void SetOnApplyWindowInsetsListener(Android.Views.View v, IOnApplyWindowInsetsListener listener)
        {
            if (listener != null)
                Android.OS.Looper.MainLooper.Enqueue(null, () => listener.OnApplyWindowInsets(v, new WindowInsetsCompat()), 0);
        }

        public static void RequestApplyInsets(Android.Views.View v)
        {
        }
    }
}

namespace AndroidX.Core.Graphics
{
    public sealed class Insets : Java.Lang.Object
    {
        public static readonly Insets None = new Insets();

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}
