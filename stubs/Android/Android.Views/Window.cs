// Stands in for Android.Views.Window and the window manager: the decor view holding an activity's (or a
// dialog's) content, and the window flags, soft-input mode and attributes the code sets.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2,
        BlurBehind = 4,
        NotFocusable = 8,
        NotTouchable = 16,
        KeepScreenOn = 128,
        LayoutNoLimits = 512,
        Fullscreen = 1024,
        ForceNotFullscreen = 2048,
        Secure = 8192,
        ShowWhenLocked = 524288,
        TurnScreenOn = 2097152,
        TranslucentStatus = 67108864,
        TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }

    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        Progress = 2,
        LeftIcon = 3,
        ActionBar = 8,
    }

    public class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
            Context = context;
            var decor = new Android.Widget.FrameLayout(context);
            ContentParent = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            decor.AddView(ContentParent);
            DecorView = decor;
        }

        public Context Context { get; }

        public View DecorView { get; }

        internal ViewGroup ContentParent { get; }

        public WindowManagerFlags Flags => Attributes.Flags;

        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        public SoftInput SoftInputMode { get; private set; }

        public Color StatusBarColor { get; private set; }

        public Color NavigationBarColor { get; private set; }

        public Drawable BackgroundDrawable { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;

        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;

        public void SetBackgroundDrawableResource(int resId)
        {
        }

        public void SetLayout(int width, int height)
        {
            Attributes.Width = width;
            Attributes.Height = height;
        }

        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;

        public void SetDimAmount(float amount) => Attributes.DimAmount = amount;

        public void SetWindowAnimations(int resId)
        {
        }

        public bool RequestFeature(WindowFeatures featureId) => true;

        public T FindViewById<T>(int id) where T : View => DecorView.FindViewById<T>(id);

        public View CurrentFocus => DecorView.FindFocus();
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public WindowManagerFlags Flags { get; set; }
        public GravityFlags Gravity { get; set; }
        public float ScreenBrightness { get; set; } = -1;
        public float DimAmount { get; set; }
        public float Alpha { get; set; } = 1;
        public int X { get; set; }
        public int Y { get; set; }
        public int WindowAnimations { get; set; }
        public SoftInput SoftInputMode { get; set; }
    }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public static readonly WindowManagerImpl Instance = new WindowManagerImpl();

        public Display DefaultDisplay { get; } = new Display();

        public void AddView(View view, ViewGroup.LayoutParams @params) => view.LayoutParameters = @params;

        public void RemoveView(View view)
        {
        }

        public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params) => view.LayoutParameters = @params;
    }

    /// <summary>The phone's screen: the size in Resources.DisplayMetrics.</summary>
    public class Display : Java.Lang.Object
    {
        private static Android.Util.DisplayMetrics Metrics => Android.Content.Res.Resources.Instance.DisplayMetrics;

        public int Width => Metrics.WidthPixels;

        public int Height => Metrics.HeightPixels;

        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;

        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = Metrics.WidthPixels;
            outMetrics.HeightPixels = Metrics.HeightPixels;
            outMetrics.Density = Metrics.Density;
            outMetrics.DensityDpi = Metrics.DensityDpi;
        }

        public void GetRealMetrics(Android.Util.DisplayMetrics outMetrics) => GetMetrics(outMetrics);

        public void GetSize(Point outSize)
        {
            outSize.X = Metrics.WidthPixels;
            outSize.Y = Metrics.HeightPixels;
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }
}
