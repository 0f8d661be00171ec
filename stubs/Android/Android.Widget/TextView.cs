// Stands in for Android.Widget.TextView: a view that keeps its text and text colour.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual string Text { get; set; } = string.Empty;

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public virtual void SetTextColor(Color color) => CurrentTextColor = color;
    }
}
