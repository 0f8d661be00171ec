namespace Encode_Decode_FairValue_BuyBack_eBaySold
{
    /// <summary>
    /// Packs three prices and a vendor code into four bytes: one value byte per price plus a shared
    /// byte holding three 2-bit scale codes and a 2-bit vendor code.
    /// </summary>
    public class Encode_Decode_FairValue_BuyBack_eBaySold_Class
    {
        /// <summary>
        /// Only vendor types 25, 836 and 809 survive a round trip; any other value encodes as 0 and
        /// decodes back as 0.
        /// </summary>
        public static byte[] Encode_FairValue_BuyBack_eBaySold(decimal fairValue, int buybackVendorType, decimal buybackPrice, decimal eBaySold)
        {
            byte fairValueenc, fairValueencbits, buybackpriceenc, buybackpriceencbits, eBaySoldenc, eBaySoldencbits;

            Encode10Bits(fairValue, out fairValueenc, out fairValueencbits);
            Encode10Bits(buybackPrice, out buybackpriceenc, out buybackpriceencbits);
            Encode10Bits(eBaySold, out eBaySoldenc, out eBaySoldencbits);

            byte buybackVendorBits;
            if (buybackVendorType == 25)
            {
                buybackVendorBits = 1;
            }
            else if (buybackVendorType == 836)
            {
                buybackVendorBits = 2;
            }
            else if (buybackVendorType == 809)
            {
                buybackVendorBits = 3;
            }
            else
            {
                buybackVendorBits = 0;
            }

            byte[] encodeBytes = new byte[4];
            encodeBytes[0] = fairValueenc;//first 8 bits to represent fair value
            encodeBytes[1] = buybackpriceenc;//second 8 bits to represent buyback price
            encodeBytes[2] = eBaySoldenc;//third 8 bits to represent eBay sold price
            // Bit layout of the last byte from low to high: fair value scale in bits 0-1, buyback
            // scale in bits 2-3, eBay sold scale in bits 4-5, vendor code in bits 6-7. Each scale
            // code is 1 to 3, so the fields never overlap.
            encodeBytes[3] = (byte)(fairValueencbits + (byte)(buybackpriceencbits << 2) + (byte)(eBaySoldencbits << 4) + (byte)(buybackVendorBits << 6));
            return encodeBytes;
        }

        /// <summary>
        /// Inverse of Encode_FairValue_BuyBack_eBaySold. Expects at least four bytes; a shorter
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public static void Decode_FairValue_BuyBack_eBaySold(byte[] encodeBytes, out decimal fairValue, out int buybackVendorType, out decimal buybackPrice, out decimal eBaySold)
        {
            byte fairValueenc = encodeBytes[0];
            byte buybackpriceenc = encodeBytes[1];
            byte eBaySoldenc = encodeBytes[2];

            byte fairValueencbits = (byte)(encodeBytes[3] & 3); //Last two bits to represent  if the fair value is represented by bits or byte;
            byte buybackpriceencbits = (byte)((encodeBytes[3] & 12) >> 2); //next two bits to represent  if the buyback price is represented by bits or byte
            byte eBaySoldencbits = (byte)((encodeBytes[3] & 48) >> 4); //next two bits to represent  if the eBay sold price is represented by bits or byte
            byte buybackVendorBits = (byte)((encodeBytes[3] & 192) >> 6); //Next two bits to represent the vendor type

            if (buybackVendorBits == 1)
            {
                buybackVendorType = 25;
            }

            else if (buybackVendorBits == 2)
            {
                buybackVendorType = 836;
            }

            else if (buybackVendorBits == 3)
            {
                buybackVendorType = 809;
            }

            else
            {
                buybackVendorType = 0;
            }

            Decode10Bits(fairValueenc, fairValueencbits, out fairValue);
            Decode10Bits(buybackpriceenc, buybackpriceencbits, out buybackPrice);
            Decode10Bits(eBaySoldenc, eBaySoldencbits, out eBaySold);
        }

        /// <summary>
        /// Scale code 1 means hundredths, 2 means tenths, and anything else means whole units. For
        /// example, byte 199 with code 1 gives 1.99, and with code 2 it gives 19.9.
        /// </summary>
        private static void Decode10Bits(byte ValueByte, byte ValueEncodeBits, out decimal decimalValue)
        {
            if (ValueEncodeBits == 1)
            {
                decimalValue = ValueByte / 100.00m;
            }

            else if (ValueEncodeBits == 2)
            {
                decimalValue = ValueByte / 10.00m;
            }

            else
            {
                // Code 0 also lands here. An all-zero code byte therefore decodes each value byte
                // as whole units.
                decimalValue = ValueByte;
            }
        }
        /// <summary>
        /// Picks the finest scale that still fits in one byte. Values are clamped to 0 through 255
        /// first, so the byte casts below cannot overflow.
        /// </summary>
        private static void Encode10Bits(decimal value, out byte encode_value, out byte encode_bits)
        {
            if (value < 0) value = 0;
            if (value > 255m) value = 255m;

            if (value < 2.56m) //Times hundred for 8 bits/2 decimal places; works for prices up to 2.55
            {
                // The cast truncates toward zero rather than rounding; 1.999 encodes as 199 and
                // decodes as 1.99.
                encode_value = (byte)(value * 100);
                encode_bits = 1;
            }

            else if (value < 25.6m) //Times ten for 8 bits/1 decimal places; works for prices up to 25.5
            {
                // For example, 12.34 becomes 123 and decodes as 12.3. Precision past one decimal
                // place is lost.
                encode_value = (byte)(value * 10);
                encode_bits = 2;
            }

            else              //8 bits/0 decimal places; works for prices up to 255.0
            {
                // For example, 99.99 becomes 99. Anything at or above 255 is stored as 255.
                encode_value = (byte)value;
                encode_bits = 3;
            }
        }
    }
}
