// Stands in for Java.Lang.Object (Mono.Android): the base of every class handed to the Android API.
// Here it is a plain .NET object; Handle and the JniHandleOwnership constructor exist so subclasses compile.
// The peer's own members (Handle, Class) are no data of a subclass: serializers skip them.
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

        [System.Runtime.Serialization.IgnoreDataMember]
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

        [System.Runtime.Serialization.IgnoreDataMember]
        public Class Class => new Class(GetType());

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(float value) => new Float(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Integer)value).IntValue();
        public static explicit operator long(Object value) => value is Long l ? l.LongValue() : ((Integer)value).IntValue();
        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();
    }

    /// <summary>A Java class: here the .NET type behind it.</summary>
    public sealed class Class : Object
    {
        public Class(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        public string Name => Type.FullName;

        public string SimpleName => Type.Name;

        public static Class FromType(Type type) => new Class(type);

        public Reflect.Field[] GetDeclaredFields() => new Reflect.Field[0];
    }
}
