// Stands in for Android.Util's small types: ComplexUnitType and TypedValue (unit conversion at the stand-in
// screen's density), SparseBooleanArray and SparseArray, Size.
using System.Collections.Generic;

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Px: return value;
                case ComplexUnitType.Dip: case ComplexUnitType.Sp: return value * metrics.Density;
                case ComplexUnitType.Pt: return value * metrics.DensityDpi / 72f;
                case ComplexUnitType.In: return value * metrics.DensityDpi;
                default: return value * metrics.DensityDpi / 25.4f;
            }
        }
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        private readonly SortedDictionary<int, bool> values = new SortedDictionary<int, bool>();

        public void Put(int key, bool value) => values[key] = value;

        public bool Get(int key) => values.TryGetValue(key, out var v) && v;

        public bool Get(int key, bool valueIfKeyNotFound) => values.TryGetValue(key, out var v) ? v : valueIfKeyNotFound;

        public int Size() => values.Count;

        public int KeyAt(int index) => new List<int>(values.Keys)[index];

        public bool ValueAt(int index) => new List<bool>(values.Values)[index];
    }

    public class SparseArray : Java.Lang.Object
    {
        private readonly SortedDictionary<int, Java.Lang.Object> values = new SortedDictionary<int, Java.Lang.Object>();

        public void Put(int key, Java.Lang.Object value) => values[key] = value;

        public void Append(int key, Java.Lang.Object value) => values[key] = value;

        public Java.Lang.Object Get(int key) => values.TryGetValue(key, out var v) ? v : null;

        public int Size() => values.Count;

        public int KeyAt(int index) => new List<int>(values.Keys)[index];

        public Java.Lang.Object ValueAt(int index) => new List<Java.Lang.Object>(values.Values)[index];
    }

    public sealed class Size : Java.Lang.Object
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
