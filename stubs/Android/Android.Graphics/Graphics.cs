// Stands in for Android.Graphics' drawing types (Bitmap, Canvas, Paint, Typeface, Matrix, Point, PointF, Rect,
// RectF, PorterDuff): they keep sizes, colours and settings; nothing is rendered. A bitmap has a size and
// pixels; a canvas draws nothing.
using System;
using System.IO;

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string family, TypefaceStyle style)
        {
            Family = family;
            Style = style;
        }

        public string Family { get; }

        public TypefaceStyle Style { get; }

        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;

        public bool IsItalic => (Style & TypefaceStyle.Italic) != 0;

        public static readonly Typeface Default = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface DefaultBold = new Typeface("sans-serif", TypefaceStyle.Bold);
        public static readonly Typeface SansSerif = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static readonly Typeface Serif = new Typeface("serif", TypefaceStyle.Normal);
        public static readonly Typeface Monospace = new Typeface("monospace", TypefaceStyle.Normal);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family ?? "sans-serif", style);

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
    }

    public class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }
    }

    public class PointF : Java.Lang.Object
    {
        public PointF()
        {
        }

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public void Set(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom) => Set(left, top, right, bottom);

        public Rect(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
        {
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public int CenterX() => (Left + Right) / 2;
        public int CenterY() => (Top + Bottom) / 2;
        public float ExactCenterX() => (Left + Right) / 2f;
        public float ExactCenterY() => (Top + Bottom) / 2f;
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
        public bool Contains(Rect r) => r.Left >= Left && r.Right <= Right && r.Top >= Top && r.Bottom <= Bottom;
        public bool Intersect(Rect r) => Left < r.Right && r.Left < Right && Top < r.Bottom && r.Top < Bottom;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom) => Set(left, top, right, bottom);

        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
        {
        }

        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) / 2;
        public float CenterY() => (Top + Bottom) / 2;
        public bool Contains(float x, float y) => x >= Left && x < Right && y >= Top && y < Bottom;

        public void Set(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Matrix : Java.Lang.Object
    {
        private readonly float[] values = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public Matrix()
        {
        }

        public Matrix(Matrix src) => Set(src);

        public void Set(Matrix src)
        {
            if (src != null)
                Array.Copy(src.values, values, 9);
        }

        public void Reset() => Set(new Matrix());

        public void GetValues(float[] v) => Array.Copy(values, v, 9);

        public void SetValues(float[] v) => Array.Copy(v, values, 9);

        public bool PostTranslate(float dx, float dy)
        {
            values[2] += dx;
            values[5] += dy;
            return true;
        }

        public bool PostScale(float sx, float sy)
        {
            for (int i = 0; i < 3; i++)
            {
                values[i] *= sx;
                values[3 + i] *= sy;
            }
            return true;
        }

        public bool PostScale(float sx, float sy, float px, float py)
        {
            PostTranslate(-px, -py);
            PostScale(sx, sy);
            return PostTranslate(px, py);
        }

        public bool PostRotate(float degrees) => true;

        public bool PostRotate(float degrees, float px, float py) => true;

        public void SetScale(float sx, float sy)
        {
            Reset();
            PostScale(sx, sy);
        }

        public void SetTranslate(float dx, float dy)
        {
            Reset();
            PostTranslate(dx, dy);
        }

        public void SetRotate(float degrees) => Reset();

        public bool PreScale(float sx, float sy) => PostScale(sx, sy);

        public bool MapRect(RectF rect) => true;

        public void MapPoints(float[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i += 2)
            {
                var x = pts[i];
                var y = pts[i + 1];
                pts[i] = values[0] * x + values[1] * y + values[2];
                pts[i + 1] = values[3] * x + values[4] * y + values[5];
            }
        }

        public const int MscaleX = 0;
        public const int MskewX = 1;
        public const int MtransX = 2;
        public const int MskewY = 3;
        public const int MscaleY = 4;
        public const int MtransY = 5;
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            Clear = 0,
            Src = 1,
            Dst = 2,
            SrcOver = 3,
            SrcIn = 5,
            SrcAtop = 9,
            Multiply = 13,
            Screen = 14,
        }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags) => Flags = flags;

        public PaintFlags Flags { get; set; }
        public Color Color { get; set; } = Color.Black;
        public int Alpha { get; set; } = 255;
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12;
        public Style PaintStyle { get; set; }
        public Typeface Typeface { get; set; }
        public bool AntiAlias { get; set; }
        public Align TextAlign { get; set; }
        public ColorFilter ColorFilter { get; set; }

        public void SetStyle(Style style) => PaintStyle = style;

        public void SetTypeface(Typeface tf) => Typeface = tf;

        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);

        public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor)
        {
        }

        /// <summary>Text width at a fixed advance of 0.55 em a character (no fonts here).</summary>
        public float MeasureText(string text) => (text?.Length ?? 0) * TextSize * 0.55f;

        public void GetTextBounds(string text, int start, int end, Rect bounds) =>
            bounds.Set(0, -(int)TextSize, (int)MeasureText(text.Substring(start, end - start)), 0);

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2,
        }

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }
    }

    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y)
        {
        }

        public void LineTo(float x, float y)
        {
        }

        public void Close()
        {
        }

        public void Reset()
        {
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap) => Bitmap = bitmap;

        public Bitmap Bitmap { get; }

        public int Width => Bitmap?.Width ?? 0;

        public int Height => Bitmap?.Height ?? 0;

        public void DrawColor(Color color)
        {
            Bitmap?.EraseColor(color);
        }

        public void DrawRect(RectF rect, Paint paint)
        {
        }

        public void DrawRect(Rect rect, Paint paint)
        {
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
        }

        public int Save() => 1;

        public void Restore()
        {
        }

        public void Translate(float dx, float dy)
        {
        }

        public void Scale(float sx, float sy)
        {
        }

        public void Rotate(float degrees)
        {
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        private readonly int[] pixels;

        private Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            BitmapConfig = config;
            pixels = new int[Math.Max(0, width * height)];
        }

        public int Width { get; }

        public int Height { get; }

        public Config BitmapConfig { get; }

        public bool IsRecycled { get; private set; }

        public int ByteCount => pixels.Length * 4;

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => new Bitmap(width, height, source.BitmapConfig);

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) =>
            new Bitmap(width, height, source.BitmapConfig);

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src.BitmapConfig);

        public int GetPixel(int x, int y) => pixels[y * Width + x];

        public void SetPixel(int x, int y, Color color) => pixels[y * Width + x] = color.ToArgb();

        public void GetPixels(int[] outPixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (int row = 0; row < height; row++)
                Array.Copy(pixels, (y + row) * Width + x, outPixels, offset + row * stride, width);
        }

        public void EraseColor(Color color)
        {
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = color.ToArgb();
        }

        /// <summary>Writes a PNG: here the raw size and pixels behind a PNG signature, enough to store and read back.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var w = new BinaryWriter(stream);
            w.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            w.Write(Width);
            w.Write(Height);
            foreach (var p in pixels)
                w.Write(p);
            w.Flush();
            return true;
        }

        public Bitmap Copy(Config config, bool isMutable)
        {
            var b = new Bitmap(Width, Height, config);
            Array.Copy(pixels, b.pixels, pixels.Length);
            return b;
        }

        public void Recycle() => IsRecycled = true;

        internal static Bitmap Read(Stream stream)
        {
            var r = new BinaryReader(stream);
            var sig = r.ReadBytes(4);
            if (sig.Length < 4 || sig[1] != 0x50)
                return null;
            try
            {
                var b = new Bitmap(r.ReadInt32(), r.ReadInt32(), Config.Argb8888);
                for (int i = 0; i < b.pixels.Length; i++)
                    b.pixels[i] = r.ReadInt32();
                return b;
            }
            catch (EndOfStreamException)
            {
                return new Bitmap(1, 1, Config.Argb8888);
            }
        }

        public sealed class Config : Java.Lang.Object
        {
            private readonly string name;

            private Config(string name) => this.name = name;

            public static readonly Config Argb8888 = new Config("ARGB_8888");
            public static readonly Config Rgb565 = new Config("RGB_565");
            public static readonly Config Alpha8 = new Config("ALPHA_8");

            public override string ToString() => name;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat()
            {
            }

            public static readonly CompressFormat Png = new CompressFormat();
            public static readonly CompressFormat Jpeg = new CompressFormat();
            public static readonly CompressFormat Webp = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeFile(string pathName)
        {
            if (!File.Exists(pathName))
                return null;
            using (var s = File.OpenRead(pathName))
                return Bitmap.Read(s);
        }

        public static Bitmap DecodeStream(Stream stream) => Bitmap.Read(stream);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            using (var s = new MemoryStream(data, offset, length))
                return Bitmap.Read(s);
        }

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
        }
    }
}
