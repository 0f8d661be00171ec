// Stands in for Android.Graphics.YuvImage: an NV21 camera frame. CompressToJpeg writes the region's luma as a
// grey picture in the stand-in's bitmap encoding (what BitmapFactory reads back), not real JPEG.
using System;
using System.IO;

namespace Android.Graphics
{
    public class YuvImage : Java.Lang.Object
    {
        private readonly byte[] data;

        public YuvImage(byte[] yuv, ImageFormatType format, int width, int height, int[] strides)
        {
            data = yuv ?? throw new ArgumentNullException(nameof(yuv));
            YuvFormat = format;
            Width = width;
            Height = height;
            Strides = strides ?? new[] { width, width };
        }

        public ImageFormatType YuvFormat { get; }

        public int Width { get; }

        public int Height { get; }

        public int[] Strides { get; }

        public byte[] GetYuvData() => data;

        public bool CompressToJpeg(Rect rectangle, int quality, Stream stream)
        {
            var left = Math.Max(0, rectangle.Left);
            var top = Math.Max(0, rectangle.Top);
            var w = Math.Min(Width, rectangle.Right) - left;
            var h = Math.Min(Height, rectangle.Bottom) - top;
            if (w <= 0 || h <= 0)
                return false;
            var bitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    var i = (top + y) * Strides[0] + left + x;
                    int luma = i < data.Length ? data[i] : 0;
                    bitmap.SetPixel(x, y, Color.Rgb(luma, luma, luma));
                }
            }
            return bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, stream);
        }
    }
}
