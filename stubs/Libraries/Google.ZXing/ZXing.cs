// Stands in for the Java ZXing binding (Google.ZXing: Code128Writer, MultiFormatWriter, BitMatrix,
// BarcodeFormat), handing the encoding to the real ZXing.Net.
using System.Collections.Generic;

namespace Google.ZXing
{
    public enum BarcodeFormat
    {
        Code128,
        QrCode,
        Ean13,
        UpcA,
    }

    public enum EncodeHintType
    {
        Margin,
        CharacterSet,
    }

    public class MultiFormatWriter
    {
        public Common.BitMatrix Encode(string contents, BarcodeFormat format, int width, int height, IDictionary<EncodeHintType, Java.Lang.Object> hints = null)
        {
            var writer = new global::ZXing.MultiFormatWriter();
            return new Common.BitMatrix(writer.encode(contents, Convert(format), width, height));
        }

        internal static global::ZXing.BarcodeFormat Convert(BarcodeFormat format)
        {
            switch (format)
            {
                case BarcodeFormat.QrCode: return global::ZXing.BarcodeFormat.QR_CODE;
                case BarcodeFormat.Ean13: return global::ZXing.BarcodeFormat.EAN_13;
                case BarcodeFormat.UpcA: return global::ZXing.BarcodeFormat.UPC_A;
                default: return global::ZXing.BarcodeFormat.CODE_128;
            }
        }
    }
}

namespace Google.ZXing.OneD
{
    public class Code128Writer
    {
        public Common.BitMatrix Encode(string contents, BarcodeFormat format, int width, int height) =>
            new Common.BitMatrix(new global::ZXing.OneD.Code128Writer().encode(contents, MultiFormatWriter.Convert(format), width, height));
    }
}

namespace Google.ZXing.Common
{
    public class BitMatrix
    {
        private readonly global::ZXing.Common.BitMatrix matrix;

        internal BitMatrix(global::ZXing.Common.BitMatrix matrix) => this.matrix = matrix;

        public int Width => matrix.Width;

        public int Height => matrix.Height;

        public bool Get(int x, int y) => matrix[x, y];
    }
}
