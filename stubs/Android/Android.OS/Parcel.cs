// Stands in for Android.OS.Parcel and IParcelableCreator: a parcel is a list of values written and read back in
// order (the app's parcelables copy themselves through it).
using System.Collections.Generic;

namespace Android.OS
{
    public interface IParcelableCreator
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    [System.Flags]
    public enum ParcelableWriteFlags
    {
        None = 0,
        ReturnValue = 1,
    }

    public sealed class Parcel : Java.Lang.Object
    {
        private readonly List<object> values = new List<object>();
        private int position;

        public static Parcel Obtain() => new Parcel();

        public void WriteString(string value) => values.Add(value);
        public void WriteInt(int value) => values.Add(value);
        public void WriteLong(long value) => values.Add(value);
        public void WriteDouble(double value) => values.Add(value);
        public void WriteFloat(float value) => values.Add(value);
        public void WriteByte(sbyte value) => values.Add(value);

        public string ReadString() => (string)values[position++];
        public int ReadInt() => (int)values[position++];
        public long ReadLong() => (long)values[position++];
        public double ReadDouble() => (double)values[position++];
        public float ReadFloat() => (float)values[position++];
        public sbyte ReadByte() => (sbyte)values[position++];

        public int DataPosition() => position;

        public void SetDataPosition(int pos) => position = pos;

        public void Recycle() => values.Clear();
    }
}
