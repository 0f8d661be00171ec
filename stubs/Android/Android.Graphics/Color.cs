// Stands in for Android.Graphics.Color: an ARGB colour value.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private readonly uint argb;

        public Color(int argb)
        {
            this.argb = unchecked((uint)argb);
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            argb = (uint)(((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF));
        }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => unchecked((int)argb);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static int GetRedComponent(int color) => (color >> 16) & 0xFF;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xFF;
        public static int GetBlueComponent(int color) => color & 0xFF;

        /// <summary>"#RRGGBB" or "#AARRGGBB"; anything else throws.</summary>
        public static Color ParseColor(string colorString)
        {
            if (string.IsNullOrEmpty(colorString) || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
                throw new ArgumentException("Unknown color");
            var value = long.Parse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (colorString.Length == 7)
                value |= 0xFF000000;
            return new Color(unchecked((int)value));
        }

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Transparent => new Color(0);
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));
        public static Color Magenta => new Color(unchecked((int)0xFFFF00FF));
        public static Color MediumVioletRed => new Color(unchecked((int)0xFFC71585));
        public static Color Gold => new Color(unchecked((int)0xFFFFD700));
        public static Color DarkGreen => new Color(unchecked((int)0xFF006400));
        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public static Color Purple => new Color(unchecked((int)0xFF800080));
        public static Color Pink => new Color(unchecked((int)0xFFFFC0CB));
        public static Color LightPink => new Color(unchecked((int)0xFFFFB6C1));
        public static Color Navy => new Color(unchecked((int)0xFF000080));
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Gray => new Color(unchecked((int)0xFF888888));

        public static implicit operator int(Color color) => color.ToArgb();

        public static bool operator ==(Color left, Color right) => left.argb == right.argb;

        public static bool operator !=(Color left, Color right) => left.argb != right.argb;

        public bool Equals(Color other) => argb == other.argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => (int)argb;

        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";
    }
}
