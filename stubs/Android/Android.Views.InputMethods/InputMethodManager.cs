// Stands in for Android.Views.InputMethods.InputMethodManager and ImeAction: the soft keyboard, which the
// stand-in phone does not draw; it only remembers whether it was asked to show.
using System;
using Android.OS;
using Android.Views;

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7,
        ImeNull = 0,
    }

    [Flags]
    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    [Flags]
    public enum ShowSoftInputFlags
    {
        None = 0,
        Implicit = 1,
        Forced = 2,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsSoftInputShown { get; private set; }

        public bool IsActive => IsSoftInputShown;

        public bool ShowSoftInput(View view, ShowFlags flags) => IsSoftInputShown = true;

        public bool ShowSoftInput(View view, ShowSoftInputFlags flags) => IsSoftInputShown = true;

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            IsSoftInputShown = false;
            return true;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsSoftInputShown = !IsSoftInputShown;

        public void RestartInput(View view)
        {
        }
    }
}
