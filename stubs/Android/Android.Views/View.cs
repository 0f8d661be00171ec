// Stands in for Android.Views.View: a view keeps its state (id, tag, visibility, enabled, focus, background,
// padding, layout parameters, listeners); nothing is drawn. Clicks, long clicks, touches, keys and focus
// changes reach the code through the listener interfaces and the C# events Xamarin adds (Click, Touch, ...).
// PerformClick raises the click; a tap (DispatchTouchEvent of a down and an up) goes to the touch listener
// first and becomes a click when none consumes it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        private readonly Dictionary<int, Java.Lang.Object> keyedTags = new Dictionary<int, Java.Lang.Object>();
        private IOnClickListener clickListener;
        private IOnLongClickListener longClickListener;
        private IOnTouchListener touchListener;
        private IOnKeyListener keyListener;
        private IOnFocusChangeListener focusListener;
        private bool focused;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
        {
        }

        protected View(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            Context = Android.App.Application.Context;
        }

        public Context Context { get; }

        public virtual int Id { get; set; } = NoId;

        public Java.Lang.Object Tag { get; set; }

        public Java.Lang.Object GetTag(int key) => keyedTags.TryGetValue(key, out var v) ? v : null;

        public void SetTag(int key, Java.Lang.Object tag) => keyedTags[key] = tag;

        public virtual ViewStates Visibility { get; set; }

        /// <summary>Visible itself and all its parents visible.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);

        public virtual bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool Pressed { get; set; }
        public bool HapticFeedbackEnabled { get; set; } = true;
        public bool SoundEffectsEnabled { get; set; } = true;
        public bool KeepScreenOn { get; set; }
        public string ContentDescription { get; set; }
        public float Alpha { get; set; } = 1;
        public float Elevation { get; set; }
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;
        public void SetX(float x) => TranslationX = x - Left;
        public void SetY(float y) => TranslationY = y - Top;
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }
        public SystemUiFlags SystemUiVisibility { get; set; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }

        /// <summary>The stand-in lays nothing out: a view's size is what its layout parameters give in pixels, else 0.</summary>
        public int Width => LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : Right - Left;
        public int Height => LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : Bottom - Top;
        public int MeasuredWidth => Width;
        public int MeasuredHeight => Height;

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            int ow = Right - Left, oh = Bottom - Top;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            if (changed)
                OnSizeChanged(r - l, b - t, ow, oh);
            OnLayout(changed, l, t, r, b);
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnFinishInflate()
        {
        }

        internal void FinishInflate() => OnFinishInflate();

        public Drawable Background { get; set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int PaddingStart => PaddingLeft;
        public int PaddingEnd => PaddingRight;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public View RootView
        {
            get
            {
                var v = this;
                while (v.Parent is View p)
                    v = p;
                return v;
            }
        }

        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.Instance;

        public Android.OS.IBinder WindowToken => null;

        public Android.OS.Handler Handler => new Android.OS.Handler(Android.OS.Looper.MainLooper);

        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.GetDrawable(resid);

        public virtual void SetBackgroundDrawable(Drawable d) => Background = d;

        public void SetBackground(Drawable d) => Background = d;

        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);

        public void SetMinimumHeight(int h) => MinimumHeight = h;

        public void SetMinimumWidth(int w) => MinimumWidth = w;

        public void Invalidate()
        {
        }

        public LayerType LayerType { get; private set; }

        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        public bool GetLocalVisibleRect(Rect r)
        {
            r.Set(0, 0, Width, Height);
            return IsShown;
        }

        /// <summary>Inflates the layout into root (as LayoutInflater.Inflate with attach).</summary>
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public void PostInvalidate()
        {
        }

        public void RequestLayout()
        {
        }

        public void ForceLayout()
        {
        }

        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;

        public void BringToFront()
        {
        }

        public void GetLocationOnScreen(int[] location)
        {
            location[0] = (int)GetX();
            location[1] = (int)GetY();
        }

        public void GetLocationInWindow(int[] location) => GetLocationOnScreen(location);

        public bool GetGlobalVisibleRect(Rect r)
        {
            r.Set(Left, Top, Right, Bottom);
            return IsShown;
        }

        public void GetHitRect(Rect outRect) => outRect.Set(Left, Top, Right, Bottom);

        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public void StartAnimation(Animations.Animation animation) => animation?.RunOn(this);

        public void ClearAnimation()
        {
        }

        public Animations.Animation Animation { get; set; }

        // ---- views below this one ----

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;

        public View FindViewById(int id) => FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => id == Id && id != NoId ? this : null;

        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);

        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;

        // ---- focus ----

        public bool IsFocused => focused;

        public virtual bool HasFocus => focused;

        public View FindFocus() => FindFocusTraversal();

        internal virtual View FindFocusTraversal() => focused ? this : null;

        public bool RequestFocus()
        {
            if (!IsShown || !Enabled)
                return false;
            if (RootView is ViewGroup root)
                root.FindFocusTraversal()?.SetFocused(false);
            SetFocused(true);
            return true;
        }

        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus();

        public bool RequestFocusFromTouch() => RequestFocus();

        public void ClearFocus() => SetFocused(false);

        internal void SetFocused(bool value)
        {
            if (focused == value)
                return;
            focused = value;
            OnFocusChanged(value, FocusSearchDirection.Down, null);
            focusListener?.OnFocusChange(this, value);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(value));
        }

        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
        }

        // ---- listeners and events ----

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;

        public void SetOnClickListener(IOnClickListener l)
        {
            clickListener = l;
            Clickable = true;
        }

        public void SetOnLongClickListener(IOnLongClickListener l)
        {
            longClickListener = l;
            LongClickable = true;
        }

        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

        public void SetOnKeyListener(IOnKeyListener l) => keyListener = l;

        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => focusListener = l;

        public IOnFocusChangeListener OnFocusChangeListener
        {
            get => focusListener;
            set => focusListener = value;
        }

        public bool HasOnClickListeners => clickListener != null || Click != null;

        /// <summary>Raises the click: the listener, then the Click event. False when nothing listens.</summary>
        public virtual bool PerformClick()
        {
            if (!Enabled)
                return false;
            var any = HasOnClickListeners;
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return any;
        }

        public bool CallOnClick() => PerformClick();

        public virtual bool PerformLongClick()
        {
            if (!Enabled)
                return false;
            var handled = longClickListener?.OnLongClick(this) ?? false;
            if (LongClick != null)
            {
                var e = new LongClickEventArgs(true);
                LongClick(this, e);
                handled |= e.Handled;
            }
            return handled;
        }

        /// <summary>A touch: the touch listener and Touch event first; if neither consumes it, OnTouchEvent (which clicks on the up).</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Enabled && touchListener != null && touchListener.OnTouch(this, e))
                return true;
            if (Enabled && Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                    return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled)
                return Clickable;
            if (e.Action == MotionEventActions.Down)
            {
                Pressed = true;
                return Clickable || HasOnClickListeners || LongClickable;
            }
            if (e.Action == MotionEventActions.Up)
            {
                var wasPressed = Pressed;
                Pressed = false;
                if (wasPressed && (Clickable || HasOnClickListeners))
                {
                    if (!IsFocused && FocusableInTouchMode)
                        RequestFocus();
                    PerformClick();
                    return true;
                }
            }
            return Clickable;
        }

        /// <summary>A key: the key listener and KeyPress event first, then OnKeyDown/OnKeyUp.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (Enabled && keyListener != null && keyListener.OnKey(this, e.KeyCode, e))
                return true;
            if (Enabled && KeyPress != null)
            {
                var args = new KeyEventArgs(true, e.KeyCode, e);
                KeyPress(this, args);
                if (args.Handled)
                    return true;
            }
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }

        // Enter presses a clickable view on its way down and clicks it on the way up, when the down reached it too.
        private bool keyPressed;

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            keyPressed = (keyCode == Keycode.Enter || keyCode == Keycode.DpadCenter) && (Clickable || HasOnClickListeners);
            return keyPressed;
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if ((keyCode == Keycode.Enter || keyCode == Keycode.DpadCenter) && keyPressed)
            {
                keyPressed = false;
                return PerformClick();
            }
            return false;
        }

        public bool Post(Action action) => Handler.Post(action);

        public bool Post(Java.Lang.IRunnable action) => Handler.Post(action);

        public bool PostDelayed(Action action, long delayMillis) => Handler.PostDelayed(action, delayMillis);

        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => Handler.PostDelayed(action, delayMillis);

        public bool RemoveCallbacks(Java.Lang.IRunnable action) => true;

        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener)
        {
        }

        internal void RaiseAttached() => ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));

        /// <summary>The inflater hands a view the attributes of its XML element once it is made: a plain view keeps id,
        /// visibility, enabled, clickable, focusable, tag and content description; widgets read more.</summary>
        protected internal virtual void ApplyXml(Android.Content.Res.XmlAttributeSet xml)
        {
            var id = xml.GetIdAttributeResourceValue(NoId);
            if (id != NoId)
                Id = id;
            switch (xml.Android("visibility"))
            {
                case "gone": Visibility = ViewStates.Gone; break;
                case "invisible": Visibility = ViewStates.Invisible; break;
            }
            if (xml.Android("enabled") == "false")
                Enabled = false;
            if (xml.Android("clickable") == "true")
                Clickable = true;
            if (xml.Android("focusable") == "true")
                Focusable = true;
            var tag = xml.Android("tag");
            if (tag != null)
                Tag = xml.ResolveString(tag);
            var cd = xml.Android("contentDescription");
            if (cd != null)
                ContentDescription = xml.ResolveString(cd);
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnKeyListener
        {
            bool OnKey(View v, Keycode keyCode, KeyEvent e);
        }

        public interface IOnFocusChangeListener
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public interface IOnLayoutChangeListener
        {
            void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
        }

        public interface IOnApplyWindowInsetsListener
        {
            WindowInsets OnApplyWindowInsets(View v, WindowInsets insets);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) => Handled = handled;
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                Handled = handled;
                KeyCode = keyCode;
                Event = e;
            }

            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) => HasFocus = hasFocus;
            public bool HasFocus { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
        }

        public class ScrollChangeEventArgs : EventArgs
        {
        }

        public class ViewAttachedToWindowEventArgs : EventArgs
        {
            public ViewAttachedToWindowEventArgs(View attachedView) => AttachedView = attachedView;
            public View AttachedView { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
        }
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    public enum FeedbackConstants
    {
        LongPress = 0,
        VirtualKey = 1,
        KeyboardTap = 3,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LowProfile = 1,
        HideNavigation = 2,
        Fullscreen = 4,
        LayoutStable = 256,
        LayoutHideNavigation = 512,
        LayoutFullscreen = 1024,
        Immersive = 2048,
        ImmersiveSticky = 4096,
    }


    public class WindowInsets : Java.Lang.Object
    {
        public int SystemWindowInsetTop { get; set; }
        public int SystemWindowInsetBottom { get; set; }
        public int SystemWindowInsetLeft { get; set; }
        public int SystemWindowInsetRight { get; set; }
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Top = 48,
        Bottom = 80,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        CenterHorizontal = 1,
        Center = 17,
        Start = 8388611,
        End = 8388613,
        FillVertical = 112,
        FillHorizontal = 7,
        Fill = 119,
    }
}
