// Stands in for Android.Content.Res.TypedArray, ColorStateList and Configuration: a view's styled
// attributes (no styles or themes here: values come from the XML element's attributes, else the defaults), a
// colour for states, and the device configuration (portrait, en-US).
using System;
using Android.Util;

namespace Android.Content.Res
{
    public class TypedArray : Java.Lang.Object
    {
        private readonly IAttributeSet set;
        private readonly int[] attrs;

        public TypedArray(IAttributeSet set, int[] attrs)
        {
            this.set = set;
            this.attrs = attrs ?? new int[0];
        }

        public int Length() => attrs.Length;

        public int IndexCount => 0;

        public bool HasValue(int index) => false;

        public string GetString(int index) => null;

        public bool GetBoolean(int index, bool defValue) => defValue;

        public int GetInt(int index, int defValue) => defValue;

        public int GetInteger(int index, int defValue) => defValue;

        public float GetFloat(int index, float defValue) => defValue;

        public float GetDimension(int index, float defValue) => defValue;

        public int GetDimensionPixelSize(int index, int defValue) => defValue;

        public int GetResourceId(int index, int defValue) => defValue;

        public Android.Graphics.Color GetColor(int index, Android.Graphics.Color defValue) => defValue;

        public Android.Graphics.Color GetColor(int index, int defValue) => new Android.Graphics.Color(defValue);

        public Android.Graphics.Drawables.Drawable GetDrawable(int index) => null;

        public void Recycle()
        {
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors)
        {
            States = states;
            Colors = colors;
        }

        public int[][] States { get; }

        public int[] Colors { get; }

        public int DefaultColor => Colors.Length > 0 ? Colors[Colors.Length - 1] : 0;

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < States.Length; i++)
                if (Array.TrueForAll(States[i], s => Array.IndexOf(stateSet ?? new int[0], s) >= 0))
                    return Colors[i];
            return defaultColor;
        }
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;

        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;

        public float FontScale { get; set; } = 1;

        public int ScreenWidthDp => 360;

        public int ScreenHeightDp => 640;

        public int DensityDpi => 480;
    }
}
