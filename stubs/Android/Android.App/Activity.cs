// Stands in for Android.App.Activity: a screen of the app. So far the context it gives and RunOnUiThread.
using System;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        public Activity() : base(Application.Context)
        {
        }

        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>Runs the action on the UI thread; until the stand-in has a UI message queue, on the caller's thread.</summary>
        public void RunOnUiThread(Action action) => action();
    }
}
