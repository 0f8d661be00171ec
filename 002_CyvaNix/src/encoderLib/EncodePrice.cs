/*
 * Unpacks fixed-width bit fields from byte buffers into offer counts, sales ranks, price ladders,
 * fees and flags. Decode reads one buffer of at least 22 bytes and yields a rank scale plus up to
 * five used and five new prices. Decode2 and Decode3 read other layouts where some fields are
 * offsets added to prices passed in, such as a lowest new price or the fifth used price. Each
 * field is read through GetValuefromBits or direct shifts and masks. Changing a layout therefore
 * means keeping every reader's byte index, starting bit and width in step with the writer.
 */
using System.Collections.Generic;

namespace encoderLib
{
    class EncodePrice
    {
        /// <summary>
        /// Largest 8-bit used-price step. DecodeSoldHistoryRate also treats a raw value equal to
        /// this as the marker it turns into -1.
        /// </summary>
        public const int MaxUsedDiff = 255;
        /// <summary>
        /// Largest 7-bit new-price step. DecodeNewPrice uses it as the mask for the fourth step.
        /// </summary>
        public const int MaxNewDiff = 127;
        /// <summary>
        /// Largest 9-bit value, the width DecodeOffer assembles for each offer count.
        /// </summary>
        private static int MaxOfferNumber = 511;
        /// <summary>
        /// Largest 12-bit value, the width of the first used price and the first new price.
        /// </summary>
        public const int MaxLowestPrice = 4095;
        /// <summary>
        /// Byte index of the first isFBA flag byte in the Decode buffer.
        /// </summary>
        private const int StartingBytesOffsetForPAPI = 16;

        /// <summary>
        /// Builds an 11-bit remainder from byte 6 plus single high bits taken from byte 1 bit 4,
        /// byte 2 bit 7 and byte 3 bit 7, and adds it to lowestNewPrice. Those high bits sit in
        /// spare bits of fields that are only seven bits wide in the media layout. All 11 bits set
        /// (2047) yields 0 instead of a sum. Example: lowestNewPrice 1500 and remainder 230 give
        /// 1730.
        /// </summary>
        private static void DecodeBuyBoxPriceMedia(int lowestNewPrice, byte[] input, out int BuyBoxPrice)
        {
            byte priceRemainderlow = GetValuefromBits(input, 6, 0, 8);
            int priceRemainderHigh = GetValuefromBits(input, 1, 4, 1);

            priceRemainderHigh += (GetValuefromBits(input, 2, 7, 1) << 1);
            priceRemainderHigh += (GetValuefromBits(input, 3, 7, 1) << 2);

            int priceRemainder = ((priceRemainderHigh << 8) + (priceRemainderlow));

            if (priceRemainder == 2047)
            {
                BuyBoxPrice = 0;
            }
            else
                BuyBoxPrice = lowestNewPrice + priceRemainder;
        }

        /// <summary>
        /// The remainder is byte 1 with bits 0-2 of byte 2 as its high part, added to
        /// lowestUsedPrice; 2047 yields 0.
        /// </summary>
        private static void DecodeUsedBuyBoxPrice(int lowestUsedPrice, byte[] input, out int UsedBuyBoxPrice)
        {
            byte priceRemainderlow = GetValuefromBits(input, 1, 0, 8);
            int priceRemainderHigh = GetValuefromBits(input, 2, 0, 3);

            int priceRemainder = ((priceRemainderHigh << 8)  + (priceRemainderlow));

            if (priceRemainder == 2047)
            {
                UsedBuyBoxPrice = 0;
            }
            else
                UsedBuyBoxPrice = lowestUsedPrice + priceRemainder;
        }

        /// <summary>
        /// Same scheme using byte 3 and bits 3-5 of byte 2, with the remainder added to the fifth
        /// used price; 2047 yields 0.
        /// </summary>
        private static void DecodeLargestUsedPrice(int fifthtUsedPrice, byte[] input, out int largestUsedPrice)
        {
            byte priceRemainderlow = GetValuefromBits(input, 3, 0, 8);
            int priceRemainderHigh = GetValuefromBits(input, 2, 3, 3);

            int priceRemainder = ((priceRemainderHigh << 8) + (priceRemainderlow));

            if (priceRemainder == 2047)
            {
                largestUsedPrice = 0;
            }
            else
                largestUsedPrice = fifthtUsedPrice + priceRemainder;

        }
        /// <summary>
        /// Takes the whole of byte 0. A raw 255 is returned as -1, so callers can tell it apart
        /// from a real rate.
        /// </summary>
        private static void DecodeSoldHistoryRate(byte[] input, out int soldHistoryRate)
        {
            soldHistoryRate = GetValuefromBits(input, 0, 0, 8);

            if (soldHistoryRate == MaxUsedDiff)
            {
                soldHistoryRate = -1;
            }
        }


        /// <summary>
        /// Reads byte 2 bit 6.
        /// </summary>
        private static void DecodeLargestUsedPriceFulfillment(byte[] input, out bool isFBA)
        {
            isFBA = GetValuefromBits(input, 2, 6, 1) == 1;
        }

        /// <summary>
        /// Reads byte 2 bit 7, the last spare bit of byte 2 in this layout.
        /// </summary>
        private static void DecodeSaleCountComplete(byte[] input, out bool isComplete)
        {
            isComplete = GetValuefromBits(input, 2, 7, 1) == 1;
        }

        /// <summary>
        /// Non-media layout: byte 7 supplies the low part and bits 5-7 of byte 5 the high part,
        /// with the same 2047 rule as the media version.
        /// </summary>
        private static void DecodeBuyBoxPriceNonMedia(int lowestNewPrice, byte[] input, out int buyBoxPrice)
        {
            byte priceRemainderlow = GetValuefromBits(input, 7, 0, 8);
            int priceRemainderHigh = GetValuefromBits(input, 5, 5, 3);

            int priceRemainder = ((priceRemainderHigh << 8) + (priceRemainderlow));

            if (priceRemainder == 2047)
            {
                buyBoxPrice = 0;
            }
            else
                buyBoxPrice = lowestNewPrice + priceRemainder;
        }


        /// <summary>
        /// The media layout keeps this fee in byte 5 alone, so it caps at 255.
        /// </summary>
        private static void Decode12MonthsStorageMedia(byte[] input, out int twelveMonthsStorageFee)
        {
            twelveMonthsStorageFee = GetValuefromBits(input, 5, 0, 8);
        }


        /// <summary>
        /// The non-media layout widens the fee to 11 bits using bits 2-4 of byte 5, so it reaches
        /// 2047.
        /// </summary>
        private static void Decode12MonthsStorageNonMedia(byte[] input, out int twelveMonthsStorageFee)
        {
            int twelveMonthsStorageFeeLow = GetValuefromBits(input, 6, 0, 8);
            int twelveMonthsStorageFeeHigh = GetValuefromBits(input, 5, 2, 3);

            twelveMonthsStorageFee = (twelveMonthsStorageFeeHigh << 8) + twelveMonthsStorageFeeLow;
        }

        /// <summary>
        /// Reads 2-bit conditions: the first from the top of byte 13, the next four from byte 14,
        /// low bits first. It is driven by usedOffer, the offer count, rather than the bucket count
        /// used for prices. Entries past the count keep their old values. Unlike GetCondition, it
        /// stores the raw values without inverting them.
        /// </summary>
        private static void DecodeUsedCondition(byte[] input, int usedOffer, ref byte[] usedCondition)
        {
            if (usedOffer > 0)
            {
                usedCondition[0] = (byte)(input[13] >> 6);
                if (usedOffer > 1)
                {
                    usedCondition[1] = (byte)(input[14] & 3);
                    if (usedOffer > 2)
                    {
                        usedCondition[2] = (byte)((input[14] >> 2) & 3);
                        if (usedOffer > 3)
                        {
                            usedCondition[3] = (byte)((input[14] >> 4) & 3);
                            if (usedOffer > 4)
                            {
                                usedCondition[4] = (byte)(input[14] >> 6);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each count is 9 bits split over three places. Example: input[0]=0x65 gives used low 5
        /// and new low 3; input[1]&amp;3=1 adds 8 to new; input[15]=0x21 adds 32 to used and 64 to
        /// new, for used 37 and new 75.
        /// </summary>
        private static void DecodeOffer(byte[] input, out int usedOffer, out int newOffer)
        {
            usedOffer = input[0] & 31;
            usedOffer = ((input[15] & 0b00001111) << 5) + usedOffer;

            newOffer = input[0] >> 5;
            int low = input[1] & 3;
            newOffer = (low << 3) + newOffer;
            newOffer = (((input[15] >> 4) & 0b00001111) << 5) + newOffer;
        }

        /// <summary>
        /// rankBit is bits 2-3 of byte 1. The 10-bit mantissa is the top nibble of byte 1 plus the
        /// low six bits of byte 2. rankBit 2 multiplies by 10000, 1 by 1000, and anything else (0
        /// or 3) by 10. Example: mantissa 250 with rankBit 1 gives 250000.
        /// </summary>
        private static void DecodeRank(byte[] input, out ulong salesRank, out int rankBit)
        {
            rankBit = (byte)((input[1] >> 2) & 3);
            salesRank = (ulong)(input[1] >> 4);
            salesRank = (ulong)(((input[2] & 0b111111) << 4) + (int)(salesRank));

            if (2 == rankBit)
            {
                salesRank = salesRank * 10000;
            }

            else if (1 == rankBit)
            {
                salesRank = salesRank * 1000;
            }

            else
            {
                salesRank = salesRank * 10;
            }

        }

        /// <summary>
        /// Top two bits of byte 2. Bit 0 multiplies the steps to used prices 1 and 2 by ten; bit 1
        /// does the same for prices 3 and 4.
        /// </summary>
        private static void DecodeUsedPricingScale(byte[] output, out int pricingScale)
        {
            pricingScale = (output[2] >> 6);
        }

        /// <summary>
        /// Bits 4-5 of byte 8, applied to new prices in the same way.
        /// </summary>
        private static void DecodeNewPricingScale(byte[] output, out int pricingScale)
        {
            pricingScale = ((output[8] >> 4) & 3);
        }

        /// <summary>
        /// Prices are cumulative. A 12-bit base comes from bytes 3-4, then each 8-bit step is split
        /// across the high nibble of one byte and the low nibble of the next. Each entry adds to
        /// the one before, so the filled entries never decrease. Example: base 1200 and raw step 15
        /// with scale bit 0 set give 1200+150 = 1350.
        /// </summary>
        private static void DecodeUsedPrice(byte[] input, int pricingScale,int usedOffer, ref int[] usedPrice)
        {
            if (usedOffer > 0)
            {
                usedPrice[0] = ((input[4] & 0b00001111) << 8) + (input[3]);
                if (usedOffer > 1)

                {
                    int usedPriceDifference = ((input[5] & 0b00001111) << 4) + (input[4] >> 4);
                    if (1 == (pricingScale & 1))
                    {
                        usedPriceDifference *= 10;
                    }
                    usedPrice[1] = usedPrice[0] + usedPriceDifference;

                    if (usedOffer > 2)

                    {
                        usedPriceDifference = ((input[6] & 0b00001111) << 4) + (input[5] >> 4);
                        if (1 == (pricingScale & 1))
                        {
                            usedPriceDifference *= 10;
                        }
                        usedPrice[2] = usedPrice[1] + usedPriceDifference;

                        if (usedOffer > 3)
                        {
                            usedPriceDifference = ((input[7] & 0b00001111) << 4) + (input[6] >> 4);
                            if (1 == (pricingScale >> 1))
                            {
                                usedPriceDifference *= 10;
                            }
                            usedPrice[3] = usedPrice[2] + usedPriceDifference;

                            if (usedOffer > 4)
                            {
                                usedPriceDifference = ((input[8] & 0b00001111) << 4) + (input[7] >> 4);
                                if (1 == (pricingScale >> 1))
                                {
                                    usedPriceDifference *= 10;
                                }
                                usedPrice[4] = usedPrice[3] + usedPriceDifference;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// New prices use a 12-bit base built from bits 6-7 of byte 8, byte 9 and bits 0-1 of byte
        /// 10. The 7-bit steps that follow (up to 127 before scaling) are packed across bytes 10 to
        /// 13 and scaled by the same scale-bit rule as used prices.
        /// </summary>
        private static void DecodeNewPrice(byte[] input, int pricingScale, int newOffer, ref int[] newPrice)

        {
            if (newOffer > 0)
            {
                newPrice[0] = ((input[10] & 0b00000011) << 10) + (input[9] << 2) + (input[8] >> 6);
                if (newOffer > 1)
                {
                    int newPriceDifference; 
                    newPriceDifference = (((input[11] & 1) << 6) + (input[10] >> 2));
                    if (1 == (pricingScale & 1))
                    {
                        newPriceDifference *= 10;
                    }
                    newPrice[1] = newPrice[0] + newPriceDifference;

                    if (newOffer > 2)
                    {
                        // Top seven bits of byte 11; bit 0 of the same byte belongs to the
                        // previous step.
                        newPriceDifference = (input[11] >> 1);
                        if (1 == (pricingScale & 1))
                        {
                            newPriceDifference *= 10;
                        }
                        newPrice[2] = newPrice[1] + newPriceDifference;

                        if (newOffer > 3)
                        {
                            newPriceDifference = (byte)(input[12] & MaxNewDiff);
                            if (1 == (pricingScale >> 1))
                            {
                                newPriceDifference *= 10;
                            }
                            newPrice[3] = newPrice[2] + newPriceDifference;

                            if (newOffer > 4)
                            {
                                // Six bits of byte 13 form the high part and the top bit of byte
                                // 12 the low bit; the top two bits of byte 13 belong to the first
                                // used condition.
                                newPriceDifference = ((input[13] & 63) << 1) + (input[12] >> 7);
                                if (1 == (pricingScale >> 1))
                                {
                                    newPriceDifference *= 10;
                                }
                                newPrice[4] = newPrice[3] + newPriceDifference;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts leading positive prices and stops at the first zero or negative value, so any
        /// later entries are ignored. Example: [500, 650, 0, 700] gives 2.
        /// </summary>
        private static int GetNumberofValidPrices(IEnumerable<int> prices)
        {
            int refValNumber = 0;
            foreach (int priceVal in prices)
            {
                if (priceVal > 0)
                {
                    refValNumber++;
                }
                else
                {
                    break;
                }
            }
            return refValNumber;
        }

        /// <summary>
        /// The 10-bit mantissa is byte 4 plus bits 6-7 of byte 1, scaled by rankBit exactly as in
        /// DecodeRank.
        /// </summary>
        private static void DecodeAvgSalesRank(byte[] input, int rankBit, out ulong avgSalesRank)
        {
            byte avgSalesRankLow = GetValuefromBits(input, 4, 0, 8);
            int avgSalesRankHigh = GetValuefromBits(input, 1, 6, 2);

            avgSalesRank = (ulong)((avgSalesRankHigh << 8) + (avgSalesRankLow));

            if (2 == rankBit)
            {
                avgSalesRank = avgSalesRank * 10000;
            }

            else if (1 == rankBit)
            {
                avgSalesRank = avgSalesRank * 1000;
            }

            else
            {
                avgSalesRank = avgSalesRank * 10;
            }
            
        }

        /// <summary>
        /// 11 bits from byte 0 plus bits 0-2 of byte 1, so at most 2047.
        /// </summary>
        private static void DecodeFBAFeeMedia(byte[] input, out int fbaFee)
        {
            byte fbaFeeLow = GetValuefromBits(input, 0, 0, 8);
            int fbaFeeHigh = GetValuefromBits(input, 1, 0, 3);

                fbaFee = (fbaFeeHigh << 8) + fbaFeeLow;
        }

        /// <summary>
        /// Reads byte 1 bit 3.
        /// </summary>
        private static void DecodeIsAzPriceMedia(byte[] input, out bool isAzPrice)
        {
            isAzPrice = GetValuefromBits(input, 1, 3, 1) == 1;
        }

        /// <summary>
        /// 13 bits from byte 0 plus bits 0-4 of byte 1, so at most 8191.
        /// </summary>
        private static void DecodeFBAFeeNonMedia(byte[] input, out int fbaFee)
        {
            byte fbaFeeLow = GetValuefromBits(input, 0, 0, 8);
            int fbaFeeHigh = GetValuefromBits(input, 1, 0, 5);

                fbaFee = (fbaFeeHigh << 8) + fbaFeeLow;
        }

        /// <summary>
        /// Seven bits of byte 2; bit 7 holds a buy-box high bit in this layout.
        /// </summary>
        private static void DecodeOneMonthStorageFeeMedia(byte[] input, out int oneMonthStorageFee)
        {
            oneMonthStorageFee = GetValuefromBits(input, 2, 0, 7);
        }

        /// <summary>
        /// Nine bits: byte 2 plus bit 0 of byte 5.
        /// </summary>
        private static void DecodeOneMonthStorageFeeNonMedia(byte[] input, out int oneMonthStorageFee)
        {
            byte oneMonthStorageFeeLow = GetValuefromBits(input, 2, 0, 8);
            byte oneMonthStorageFeeHigh = GetValuefromBits(input, 5, 0, 1);

                oneMonthStorageFee = (oneMonthStorageFeeHigh << 8) + oneMonthStorageFeeLow;
        }

        /// <summary>
        /// Byte 1 bit 5, in the same place in both layouts.
        /// </summary>
        private static void DecodeConditionOverWrite(byte[] input, out bool overwrite)
        {
            overwrite = GetValuefromBits(input, 1, 5, 1) == 1;
        }

        /// <summary>
        /// Seven bits of byte 3; bit 7 is a buy-box high bit.
        /// </summary>
        private static void DecodeWeightMedia(byte[] input, out int weight)
        {
            weight = GetValuefromBits(input, 3, 0, 7);
        }

        /// <summary>
        /// Uses the whole of byte 3 in the non-media layout.
        /// </summary>
        private static void DecodeWeightNonMedia(byte[] input, out int weight)
        {
            byte weightLow = GetValuefromBits(input, 3, 0, 8);

                weight = weightLow;
        }

        /// <summary>
        /// Bit 1 of byte 5, which in this layout also holds the one-month fee, the twelve-month fee
        /// and the buy-box high bits.
        /// </summary>
        private static void DecodeIsAzPriceNonMedia(byte[] input, out bool isAzPrice)
        {
            isAzPrice = GetValuefromBits(input, 5, 1, 1) == 1;
        }

        /// <summary>
        /// The caller preallocates the arrays: at least five entries for usedPrice, newPrice and
        /// usedCondition, and ten for numberofOffersinSameBucket. isFBA and multipleOffersinBucket
        /// are filled to their own lengths. The bucket counts must be decoded before
        /// GetBucketsNumber reads them.
        /// </summary>
        internal static void Decode(byte[] input, ref int[] usedPrice, ref int[] newPrice, out int usedOffer, out int newOffer, ref byte[] usedCondition, out ulong salesRank, ref bool[] isFBA, ref byte[] numberofOffersinSameBucket, ref bool[] multipleOffersinBucket, out int rankBit)
        {

            DecodeOffer(input, out usedOffer, out newOffer);
            DecodeRank(input, out salesRank, out rankBit);
            DecodeNumberofOffersinSameBucket(input, ref numberofOffersinSameBucket);

            int usedOfferBucketsNumber;
            int newOffersBucketNumber;

            // The number of nonzero bucket counts, not usedOffer or newOffer, decides how many
            // prices are decoded.
            GetBucketsNumber(numberofOffersinSameBucket, out usedOfferBucketsNumber, out newOffersBucketNumber);

            int pricingScale;
            DecodeUsedPricingScale(input, out pricingScale);
            DecodeUsedPrice(input, pricingScale, usedOfferBucketsNumber, ref usedPrice);

            // pricingScale is overwritten here, so the used scale has to be applied before this
            // line.
            DecodeNewPricingScale(input, out pricingScale);
            DecodeNewPrice(input, pricingScale, newOffersBucketNumber, ref newPrice);


            DecodeUsedCondition(input, usedOffer, ref usedCondition);

            DecodeisFBA(input, ref isFBA);

            DecodeMultipleOffersinBucket(input, ref multipleOffersinBucket);
        }

        /// <summary>
        /// Reads a second layout chosen by isMedia. rankBit and lowestNewPrice come in as
        /// arguments: the buy-box price is an offset from lowestNewPrice, and avgSalesRank is
        /// scaled by the given rankBit. Both results therefore depend on the values the caller
        /// passes. The media layout reads bytes 0-6 and the non-media layout bytes 0-7.
        /// </summary>
        internal static void Decode2(bool isMedia, byte[] input, out int fbaFee, out int oneMonthStorageFee, out int weight, out bool conditionOverwrite, int rankBit, out ulong avgSalesRank, int lowestNewPrice, out int buyBoxPrice, out bool isAzPrice, out int twelveMonthsStorageFee)
        {
            if (isMedia)
            {
                DecodeFBAFeeMedia(input, out fbaFee);
                DecodeIsAzPriceMedia(input, out isAzPrice);
                DecodeOneMonthStorageFeeMedia(input, out oneMonthStorageFee);
                DecodeWeightMedia(input, out weight);
                DecodeBuyBoxPriceMedia(lowestNewPrice, input, out buyBoxPrice);
                Decode12MonthsStorageMedia(input, out twelveMonthsStorageFee);
            }
            else
            {
                DecodeFBAFeeNonMedia(input, out fbaFee);
                DecodeIsAzPriceNonMedia(input, out isAzPrice);
                DecodeOneMonthStorageFeeNonMedia(input, out oneMonthStorageFee);
                DecodeWeightNonMedia(input, out weight);
                DecodeBuyBoxPriceNonMedia(lowestNewPrice, input, out buyBoxPrice);
                Decode12MonthsStorageNonMedia(input, out twelveMonthsStorageFee);
            }

            // Condition overwrite and average rank sit at the same bits in both layouts.
            DecodeConditionOverWrite(input, out conditionOverwrite);

            DecodeAvgSalesRank(input, rankBit, out avgSalesRank);
        }

        /// <summary>
        /// Reads a third layout of at least four bytes. The two prices are offsets from the lowest
        /// and the fifth lowest used prices passed in.
        /// </summary>
        internal static void Decode3(byte[] input, out int soldHistoryRate, out int usedBuyBoxPrice, out int largestUsedPrice, int lowestusedPrice, int fifthLowestUsedPrice, out bool islastPriceFBA, out bool isSaleCountComplete)
        {
            DecodeSoldHistoryRate(input, out soldHistoryRate);
            DecodeUsedBuyBoxPrice(lowestusedPrice, input, out usedBuyBoxPrice);
            DecodeLargestUsedPrice(fifthLowestUsedPrice, input, out largestUsedPrice);
            DecodeLargestUsedPriceFulfillment(input, out islastPriceFBA);
            DecodeSaleCountComplete(input, out isSaleCountComplete);
        }

        /// <summary>
        /// Counts nonzero entries among indices 0-4 (used) and 5-9 (new). A zero between nonzero
        /// entries does not stop the count. Example: {2,1,0,3,0, 1,1,1,0,0} gives 3 used and 3 new.
        /// </summary>
        private static void GetBucketsNumber(byte[] numberofOffersinSameBucket, out int usedOfferBucketsNumber, out int newOffersBucketNumber)
        {
            usedOfferBucketsNumber = 0;
            newOffersBucketNumber = 0;
            for (int i = 0; i < 5; i++)
            {
                if (numberofOffersinSameBucket[i] > 0)
                {
                    usedOfferBucketsNumber = usedOfferBucketsNumber + 1;
                }
                if (numberofOffersinSameBucket[5 + i] > 0)
                {
                    newOffersBucketNumber = newOffersBucketNumber + 1;
                }
            }
        }
        /// <summary>
        /// One flag per bit of byte 21, starting at bit 0.
        /// </summary>
        private static void DecodeMultipleOffersinBucket(byte[] input, ref bool[] multipleOffersinBucket)
        {
            for (int i = 0; i < multipleOffersinBucket.Length; i++)
            {
                multipleOffersinBucket[i] = GetValuefromBits(input, 21, i, 1) == 1;
            }
        }

        /// <summary>
        /// Ten 3-bit counts, each up to 7, are packed into bytes 17-20. Entries 8 and 9 are split:
        /// two low bits sit at the top of bytes 18 and 19, and a third bit sits at bit 6 or 7 of
        /// byte 20. Bits 0-1 of byte 17 are left for DecodeisFBA.
        /// </summary>
        private static void DecodeNumberofOffersinSameBucket(byte[] input, ref byte[] numberofOffersinSameBucket)
        {
            numberofOffersinSameBucket[0] = GetValuefromBits(input, 17, 2, 3);
            numberofOffersinSameBucket[1] = GetValuefromBits(input, 17, 5, 3);
            numberofOffersinSameBucket[2] = GetValuefromBits(input, 18, 0, 3);
            numberofOffersinSameBucket[3] = GetValuefromBits(input, 18, 3, 3);
            numberofOffersinSameBucket[4] = GetValuefromBits(input, 19, 0, 3);
            numberofOffersinSameBucket[5] = GetValuefromBits(input, 19, 3, 3);
            numberofOffersinSameBucket[6] = GetValuefromBits(input, 20, 0, 3);
            numberofOffersinSameBucket[7] = GetValuefromBits(input, 20, 3, 3);
            numberofOffersinSameBucket[8] = GetValuefromBits(input, 18, 6, 2);
            numberofOffersinSameBucket[9] = GetValuefromBits(input, 19, 6, 2);
            numberofOffersinSameBucket[8] |= (byte)(GetValuefromBits(input, 20, 6, 1) << 2);
            numberofOffersinSameBucket[9] |= (byte)(GetValuefromBits(input, 20, 7, 1) << 2);
        }



        /// <summary>
        /// Flags 0-7 come from byte 16 one bit each; later flags come from byte 17, starting again
        /// at bit 0.
        /// </summary>
        private static void DecodeisFBA(byte[] input, ref bool[] isFBA)
        {
            for (int i = 0; i < isFBA.Length; i++)
            {
                if (i < 8)
                {
                    isFBA[i] = GetValuefromBits(input, StartingBytesOffsetForPAPI, i, 1) == 1;
                }
                else
                {
                    isFBA[i] = GetValuefromBits(input, 17, i - 8, 1) == 1;
                }
            }
        }

        /// <summary>
        /// Returns length bits starting at bit starter (0 is the least significant) of one byte.
        /// Example: byte 0xB4, starter 2 and length 3 give 0x2D &amp; 7 = 5.
        /// </summary>
        static private byte GetValuefromBits(byte[] input, int bytesIndex, int starter, int length)
        {
            var data = input[bytesIndex];
            var shifted = data >> starter;
            var mask = (1 << length) - 1;
            var bits = shifted & mask;
            return (byte)bits;
        }

        /// <summary>
        /// An instance method, unlike the decoders. It reads five 2-bit fields from the low ten
        /// bits of input and stores each as 3 minus the field, so raw 0 becomes 3 and raw 3 becomes
        /// 0.
        /// </summary>
        internal void GetCondition(short input, ref int[] condition)
        {
            condition[0] = 3 - (input & 3);
            condition[1] = 3 - ((input >> 2) & 3);
            condition[2] = 3 - ((input >> 4) & 3);
            condition[3] = 3 - ((input >> 6) & 3);
            condition[4] = 3 - ((input >> 8) & 3);
        }

    }
}
