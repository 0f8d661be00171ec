// Stands in for Android.Widget.PopupWindow: a window holding a content view over the screen; showing puts it
// on the host's screen (its views are found and tapped first), Dismiss takes it off.
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class PopupWindow : Java.Lang.Object
    {
        public PopupWindow()
        {
        }

        public PopupWindow(Context context)
        {
        }

        public PopupWindow(View contentView) => ContentView = contentView;

        public PopupWindow(View contentView, int width, int height) : this(contentView)
        {
            Width = width;
            Height = height;
        }

        public PopupWindow(View contentView, int width, int height, bool focusable) : this(contentView, width, height) => Focusable = focusable;

        public View ContentView { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public bool OutsideTouchable { get; set; }
        public bool Touchable { get; set; } = true;
        public int AnimationStyle { get; set; }
        public float Elevation { get; set; }
        public bool IsShowing { get; private set; }

        public void SetBackgroundDrawable(Drawable background)
        {
        }

        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y) => Show();

        public void ShowAsDropDown(View anchor) => Show();

        public void ShowAsDropDown(View anchor, int xoff, int yoff) => Show();

        public void ShowAsDropDown(View anchor, int xoff, int yoff, GravityFlags gravity) => Show();

        public void Update()
        {
        }

        public void Update(int width, int height)
        {
            Width = width;
            Height = height;
        }

        private void Show()
        {
            IsShowing = true;
            ActivityHost.PopupShown(this);
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            ActivityHost.PopupGone(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DismissEvent;
    }
}
