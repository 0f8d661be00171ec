using Android.Graphics;
using Java.Nio;
using System;
using System.IO;

namespace AmazonPriceChecker_mono.GoogleVision
{
    /// <summary>
    /// Turns a camera preview frame (NV21 bytes) into an upright bitmap.
    /// </summary>
    public static class BitmapUtils
    {
        /// <summary>
        /// Null when the frame cannot be decoded.
        /// </summary>
        public static Bitmap GetBitmap(ByteBuffer data, FrameMetadata metadata)
        {
            try
            {
                data.Rewind();
                var bytes = new byte[data.Limit()];
                data.Get(bytes, 0, bytes.Length);
                var image = new YuvImage(bytes, ImageFormatType.Nv21, metadata.getWidth(), metadata.getHeight(), null);
                using (var stream = new MemoryStream())
                {
                    image.CompressToJpeg(new Rect(0, 0, metadata.getWidth(), metadata.getHeight()), 80, stream);
                    var jpeg = stream.ToArray();
                    var bitmap = BitmapFactory.DecodeByteArray(jpeg, 0, jpeg.Length);
                    return RotateBitmap(bitmap, metadata.getRotation(), metadata.getCameraFacing());
                }
            }
            catch (Exception ex)
            {
                Interface.StaticHolder.ReportCrash("BitmapUtils.GetBitmap", ex);
                return null;
            }
        }

        /// <summary>
        /// rotation counts quarter turns (0-3); the front camera's image is mirrored back.
        /// </summary>
        private static Bitmap RotateBitmap(Bitmap bitmap, int rotation, int facing)
        {
            var matrix = new Matrix();
            matrix.PostRotate(rotation * 90);
            if (facing == 1)
                matrix.PostScale(-1.0f, 1.0f);
            var rotated = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
            if (rotated != bitmap)
                bitmap.Recycle();
            return rotated;
        }
    }
}
