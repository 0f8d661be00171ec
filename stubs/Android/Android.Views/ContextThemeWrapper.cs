// Stands in for Android.Views.ContextThemeWrapper: a context with a theme, the base of Activity.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context baseContext) : base(baseContext)
        {
        }

        protected ContextThemeWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
