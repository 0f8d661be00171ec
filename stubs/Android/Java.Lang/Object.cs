// Stands in for Java.Lang.Object (Mono.Android): the base of every class handed to the Android API.
// Here it is a plain .NET object; Handle and the JniHandleOwnership constructor exist so subclasses compile.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable, IJavaObject
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            Handle = IntPtr.Zero;
        }
    }
}
