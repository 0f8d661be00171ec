// Stands in for AndroidX.Fragment.App.FragmentActivity: an activity (no fragments are used by the app).
using System;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
