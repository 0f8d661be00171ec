// Stands in for Android.Widget.Toast: a short message; shown toasts are written to the log and kept in
// Toast.Shown for the device's screen.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        /// <summary>Texts of the toasts shown so far, oldest first; the host may read and clear it.</summary>
        public static readonly List<string> Shown = new List<string>();

        private string text;

        public Toast(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public View View { get; set; }

        public ToastLength Duration { get; set; }

        public GravityFlags Gravity { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) =>
            new Toast(context) { text = text, Duration = duration };

        public void SetText(string text) => this.text = text;

        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;

        public void Show()
        {
            var message = View is TextView tv ? tv.Text : text;
            lock (Shown)
                Shown.Add(message);
            Android.Util.Log.Info("Toast", message);
        }
    }
}
