/*
 * Renders text as a Code 128 or QR barcode bitmap using ZXing. The encoder yields a BitMatrix,
 * each set module becomes a black pixel and each clear one white, and the row-major pixel array is
 * copied into an ARGB_8888 bitmap. The Code 128 path lets encoding errors propagate, while the QR
 * path returns null on any exception.
 */
using System;
using Android.Graphics;
using Google.ZXing;
using Google.ZXing.Common;
using Java.Util;

namespace AmazonPriceChecker_mono.MFHelper
{
    public class BarcodeGenerator
    {     
        public static Bitmap GenerateCODE128(string barcodeValue, int widthPixels, int heightPixels)
        {
            // The writer may widen the matrix past widthPixels to fit the content, so the loops
            // below use the matrix size and not the requested one.
            BitMatrix bitMatrix = new Google.ZXing.OneD.Code128Writer().Encode(barcodeValue,
                Google.ZXing.BarcodeFormat.Code128,  widthPixels, heightPixels);

            int[] pixels = new int[bitMatrix.Width * bitMatrix.Height];
            Color blackpix = Color.Black;
            Color whitepix = Color.White;
            for (int y = 0; y < bitMatrix.Height; y++)
            {
                // Row-major index: with a 300-wide matrix, module (5, 2) lands at 2 * 300 + 5 =
                // 605.
                int offset = y * bitMatrix.Width;
                for (int x = 0; x < bitMatrix.Width; x++)
                {
                    if (bitMatrix.Get(x, y))
                    {
                        pixels[offset + x] = (int)blackpix;
                    }
                    else
                    {
                        pixels[offset + x] = (int)whitepix;
                    }
                }
            }

            Bitmap bitmap = Bitmap.CreateBitmap(bitMatrix.Width, bitMatrix.Height, Bitmap.Config.Argb8888);
            // Stride equals the matrix width because the array holds rows back to back with no
            // padding.
            bitmap.SetPixels(pixels, 0, bitMatrix.Width, 0, 0, bitMatrix.Width, bitMatrix.Height);

            return bitmap;
        }

        public static Bitmap GenerateQRCode (string barcodeValue, int widthPixels, int heightPixels)
        {
            BitMatrix bitMatrix;
            try
            {
                bitMatrix = new MultiFormatWriter().Encode (barcodeValue,
                    BarcodeFormat.QrCode,
                    widthPixels,
                    widthPixels,
                    null);
            }
            catch ( Exception )
            {
                return null;
            }

            int width = bitMatrix.Width;
            int height = bitMatrix.Height;
            int [] pixels = new int [width * height];
            for ( int y = 0; y < height; y++ )
            {
                int offset = y * width;
                for ( int x = 0; x < width; x++ )
                {
                    pixels [offset + x] = (int)( bitMatrix.Get (x, y) ? Color.Black : Color.White );
                }
            }
            Bitmap bitmap = Bitmap.CreateBitmap (width, height, Bitmap.Config.Argb8888);
            bitmap.SetPixels (pixels, 0, width, 0, 0, width, height);


            return bitmap;        
        }
    }
}
