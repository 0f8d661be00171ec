/*
 * Packs one item's offer counts, sales rank, prices, conditions and flags into fixed-size byte
 * arrays as bit fields, and unpacks them again. Offer data goes into an 18-byte layout (five used
 * and three new prices) or a 35-byte layout (twelve used and four new), chosen by the EncodeType
 * given to Encode12UsedAnd4NewOffers and checked against the buffer length. Item details go into a
 * separate, smaller buffer through EncodeItemInfo5Used3New or EncodeItemInfoFor12Used4New. Prices
 * are stored as a lowest price followed by differences, each taken against the reconstructed
 * previous price and carrying its own ×10 flag, and the decoders rebuild the same chain. Every
 * encoder except EncodeRank writes through AddBitsValueToOutput2, which refuses to write over set
 * bits, so buffers must start zeroed and each field is written once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace encoderLib
{
	/// <summary>
	/// Every member except GetCondition is static; the only state the methods write is _encodeType,
	/// which keeps its value after a call returns and is shared by every caller in the process.
	/// </summary>
	public class Encode12UsedAnd3NewOffersClass
	{
		/// <summary>
		/// bitMask[n] holds the n low bits set (2^n − 1), so value &amp; bitMask[n] keeps the low n
		/// bits of a field part; e.g. bitMask[3] is 7 and bitMask[8] is 255.
		/// </summary>
		private static readonly int[] bitMask = new int[] { 0, 1, 3, 7, 15, 31, 63, 127, 255 };
		public static int MaxUsedOfferNumber = 511;
		public static int MaxNewOfferNumber = 63;
		/// <summary>
		/// The buffer length doubles as the layout selector: 18 bytes is the five-used/three-new
		/// layout and 35 bytes the twelve-used/four-new layout. EncodeOffer, EncodeNewPrice and the
		/// decoders branch on the length against these two values.
		/// </summary>
		public static int Used5AndNew3OffersBytes = 18;
		public static int Used12AndNew4OffersBytes = 35;

		/// <summary>
		/// Sizes of the separate item-info buffers; each is one more than the highest byte index
		/// its writer touches, e.g. non-media 5/3 ends with twelve-month storage at byte 12 and
		/// media 12/4 ends at byte 7.
		/// </summary>
		public static int EncodeMediaItemInfo5Used3NewSize = 12;
		public static int EncodeNonMediaItemInfo5Used3NewSize = 13;
		public static int EncodeMediaItemInfo12Used4NewSize = 8;
		public static int EncodeNonMediaItemInfo12Used4NewSize = 9;
		/// <summary>
		/// The lowest new price field is 10 bits in the 18-byte layout (byte 11, byte 12 bit 7,
		/// byte 13 bit 7) and gains three bits in byte 31 in the 35-byte layout, reaching the same
		/// 8191 cap as the lowest used price. Any other length throws.
		/// </summary>
		public static int MaxLowestNewPrice(byte[] output) {
			if (output.Length == Used5AndNew3OffersBytes)
				return (1 << 10) - 1;// used for 5 used and 3 new
			else if (output.Length == Used12AndNew4OffersBytes)
				return MaxLowestUsedPrice;
			else
				throw new Exception("Invalid output length");
		}

		/// <summary>
		/// Caps a new-price difference before the +1 empty-offer marker is added, so the stored
		/// value still fits: 126 + 1 = 127 fills the 7-bit field of the short layout. The branch
		/// follows the static _encodeType rather than the buffer, so it answers for whatever type
		/// the last Encode12UsedAnd4NewOffers call set.
		/// </summary>
		public static int MaxNewDiff(int newOfferDiffIndex) {
			switch (_encodeType) {
				case EncodeType.Encode5UsedAnd3New:
					return (1 << 7) - 2; // used for 5 used and 3 new
				case EncodeType.Encode12UsedAnd4New:
					if (newOfferDiffIndex == 1)
						return FirstSecondMaxUsedDiff;
					else if (newOfferDiffIndex >= 2)
						return FollowingMaxUsedDiff;
					// In the 12/4 mode an index below 1 leaves the switch and reaches the throw.
					break;
			}
			throw new Exception("Invalid output length");
			
		}
		/// <summary>
		/// Each difference cap is the field maximum minus one, leaving room for the +1 that marks a
		/// present offer: 12-bit fields hold up to 4095 = 4094 + 1, 11-bit fields 2047 = 2046 + 1,
		/// and the final 10-bit additional used difference 1023 = 1022 + 1.
		/// </summary>
		public const int FirstSecondMaxUsedDiff = (1 << 12) - 2;
		public const int FollowingMaxUsedDiff = (1 << 11) - 2;
		public const int LastMaxUsedDiff = (1 << 10) - 2;
		/// <summary>
		/// The lowest used price is a 13-bit field, so 8191 is the largest value it stores without
		/// the divide-by-ten flag.
		/// </summary>
		public const int MaxLowestUsedPrice = (1 << 13) - 1;
		/// <summary>
		/// Set only by Encode12UsedAnd4NewOffers and read only by MaxNewDiff, so direct calls to
		/// EncodeNewPrice use whatever type was set last.
		/// </summary>
		private static EncodeType _encodeType;
		/// <summary>
		/// Scale factors for the four average-rank bands, each mapping its band onto 0..511 (9
		/// bits): 1000 × 0.511 = 511, 499000 × ratio500K ≈ 511, 500000 × 0.001022 = 511 and
		/// 29000000 × ratio30M ≈ 511.
		/// </summary>
		public const float ratio1K = 0.511f;
		public const float ratio500K = 0.0010240481f;
		public const float ratio1M = 0.001022f;
		public const float ratio30M = 1.762069e-05f;
		private const int StartingBytesOffsetForPAPI = 16;
		/// <summary>
		/// Approximate reciprocals of the ratios above, e.g. 1 / 0.511 ≈ 1.957; the decoders
		/// multiply the 9-bit code by these and add the band start.
		/// </summary>
		public const float reverseRatio1K = 1.9569472f;
		public const float reverseRatio500K = 976.51666f;
		public const float reverseRatio1M = 978.4736f;
		public const float reverseRatio30M = 56751.47f;

		/// <summary>
		/// Writes up to five 2-bit used-offer condition codes, each masked to 0..3, stopping at the
		/// array's end. The third code straddles a byte boundary, and DecodeUsedCondition reads the
		/// same positions back.
		/// </summary>
		public static void EncodeUsedCondition(byte[] usedCondition, ref byte[] output) {
			if (usedCondition.Length == 0)
				return;
			AddBitsValueToOutput2(output, 14, 3, 4, (byte)(usedCondition[0] & bitMask[2]));
			if (usedCondition.Length > 1) {
				AddBitsValueToOutput2(output, 14, 5, 6, (byte)(usedCondition[1] & bitMask[2]));
				if (usedCondition.Length > 2) {
					AddBitsValueToOutput2(output, 14, 7, 7, (byte)(usedCondition[2] & bitMask[1]));
					// High bit of the third condition: code 2 (binary 10) writes 0 at byte 14 bit
					// 7 and 1 here at byte 15 bit 0.
					AddBitsValueToOutput2(output, 15, 0, 0, (byte)(usedCondition[2] >> 1 & bitMask[1]));
					if (usedCondition.Length > 3) {
						AddBitsValueToOutput2(output, 15, 1, 2, (byte)(usedCondition[3] & bitMask[2]));
						if (usedCondition.Length > 4) {
							AddBitsValueToOutput2(output, 15, 3, 4, (byte)(usedCondition[4] & bitMask[2]));
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores FBA and non-FBA counts separately: used FBA in 5 bits (max 31), new FBA in 4 bits
		/// (max 15), used non-FBA in 8 bits (max 255), new non-FBA in 6 bits (max 63). The non-FBA
		/// count is the total minus the already capped FBA count, so the total survives when it
		/// fits: 40 used with 35 FBA stores 31 and 9, and DecodeOffer returns 31 + 9 = 40.
		/// </summary>
		public static void EncodeOffer(int usedOfferNumber, int newOfferNumber, int usedFBAOfferNumber, int newFBAOfferNumber, byte[] output) {
			int maxUsedFBA = (int)(Math.Pow(2, 5) - 1);
			int maxNewFBA = (int)(Math.Pow(2, 4) - 1);
			if (usedFBAOfferNumber > maxUsedFBA) {
				usedFBAOfferNumber = maxUsedFBA;
			}
			if (newFBAOfferNumber > maxNewFBA) {
				newFBAOfferNumber = maxNewFBA;
			}
			int maxUsed = (int)(Math.Pow(2, 8) - 1);
			int maxNew = (int)(Math.Pow(2, 6) - 1);
			int usedNonFBAOffers = usedOfferNumber - usedFBAOfferNumber;
			int newNonFBAOffers = newOfferNumber - newFBAOfferNumber;
			if (usedNonFBAOffers > maxUsed) {
				usedNonFBAOffers = maxUsed;
			}
			if (newNonFBAOffers > maxNew) {
				newNonFBAOffers = maxNew;
			}
			// The new FBA count is split across bytes: its low three bits fill byte 0 bits 5-7 and
			// its fourth bit goes to byte 1 bit 0.
			AddBitsValueToOutput2(output, 0, 0, 4, (usedFBAOfferNumber & bitMask[5]));
			AddBitsValueToOutput2(output, 0, 5, 7, (newFBAOfferNumber & bitMask[3]));
			AddBitsValueToOutput2(output, 1, 0, 0, newFBAOfferNumber >> 3 & bitMask[1]);

			// The used non-FBA count sits after the price data, at byte 17 in the short layout and
			// byte 30 in the long one; any other length throws before the new count is written.
			if (output.Length == Used5AndNew3OffersBytes)
				AddBitsValueToOutput2(output, 17, 0, 7, (usedNonFBAOffers & bitMask[8]));
			else if (output.Length == Used12AndNew4OffersBytes)
				AddBitsValueToOutput2(output, 30, 0, 7, (usedNonFBAOffers & bitMask[8]));
			else
				throw new ApplicationException(String.Format("Invalid output length: {0}. Should be either {1} or {2}", output.Length, Used5AndNew3OffersBytes, Used12AndNew4OffersBytes));

			AddBitsValueToOutput2(output, 1, 1, 6, (newNonFBAOffers & bitMask[6]));
		}

		/// <summary>
		/// Stores the ×10 flags of the four used-price differences in byte 3 bits 3-6; byte 3 bit 7
		/// holds the lowest used price's own flag, which EncodeUsedPrice writes before calling
		/// here.
		/// </summary>
		static void EncodeUsedPricingScaleFor5UsedOffers(int[] pricingScale, ref byte[] output) {
			AddBitsValueToOutput2(output, 3, 3, 3, (byte)pricingScale[0]);
			AddBitsValueToOutput2(output, 3, 4, 4, (byte)pricingScale[1]);
			AddBitsValueToOutput2(output, 3, 5, 5, (byte)pricingScale[2]);
			AddBitsValueToOutput2(output, 3, 6, 6, (byte)pricingScale[3]);
		}

		/// <summary>
		/// Byte 14 bits 0-1 take the flags of the first two new-price differences; only the 35-byte
		/// layout has a third difference, whose flag goes to byte 32 bit 7.
		/// </summary>
		static void EncodeNewPricingDiffScale(IReadOnlyList<int> pricingScale, ref byte[] output) {
			AddBitsValueToOutput2(output, 14, 0, 0, (byte)pricingScale[0]);
			AddBitsValueToOutput2(output, 14, 1, 1, (byte)pricingScale[1]);
			if (output.Length == Used5AndNew3OffersBytes)
				return;

			AddBitsValueToOutput2(output, 32, 7, 7, (byte)pricingScale[2]);
		}

		/// <summary>
		/// Encodes up to five used prices as a 13-bit lowest price plus four chained differences,
		/// stopping at the first missing or non-positive price. It returns the fifth reconstructed
		/// price, from which EncodeAdditionalUsedPrice continues, or 0 when fewer than five prices
		/// were encoded. decodedLowestUsedPrice receives the lowest price as the decoder will
		/// rebuild it, after any divide-by-ten rounding.
		/// </summary>
		public static int EncodeUsedPrice(int[] usedPrice, byte[] output, out int decodedLowestUsedPrice) {
			int[] reconstructedUsedPrice = new int[5];
			int[] pricingDiffScale = new int[4] { 0, 0, 0, 0 };
			decodedLowestUsedPrice = 0;
			bool isLowestUsedPriceLargerThanMaxLowestInitialPrice = false;
			if (usedPrice.Length > 0 && usedPrice[0] > 0) {//there is at least one price. use first price as the lowest used price
				reconstructedUsedPrice[0] = usedPrice[0];

				if (reconstructedUsedPrice[0] > MaxLowestUsedPrice) {//due to limited bits for lowest used price, if it is larger than max, we use a price diff scale with origional lowest used price divided by 10
					// Example: 12345 exceeds 8191, so 1234 is stored with the flag at byte 3 bit
					// 7, and decoding gives 12340.
					reconstructedUsedPrice[0] = reconstructedUsedPrice[0] / 10;
					isLowestUsedPriceLargerThanMaxLowestInitialPrice = true;

					if (reconstructedUsedPrice[0] > MaxLowestUsedPrice) { // if the destination number is still larger than the max lowest used price, we use the max
						reconstructedUsedPrice[0] = MaxLowestUsedPrice;
					}
					AddBitsValueToOutput2(output, 3, 7, 7, 1);
				}



				// The 13 bits are scattered: bits 0-7 in byte 4, bits 8-11 in byte 10 bits 4-7 and
				// bit 12 in byte 16 bit 5; DecodeUsedPrice joins them in the same order.
				AddBitsValueToOutput2(output, 4, 0, 7, (reconstructedUsedPrice[0] & bitMask[8]));
				AddBitsValueToOutput2(output, 10, 4, 7, (reconstructedUsedPrice[0] >> 8 & bitMask[4]));
				AddBitsValueToOutput2(output, 16, 5, 5, (reconstructedUsedPrice[0] >> 12 & bitMask[1]));


				// Multiplying back makes every later difference measured from the value the
				// decoder will rebuild, not from the raw input.
				if (isLowestUsedPriceLargerThanMaxLowestInitialPrice) {
					reconstructedUsedPrice[0] *= 10;
				}
				decodedLowestUsedPrice = reconstructedUsedPrice[0];
				if (usedPrice.Length > 1 && usedPrice[1] > 0) {
					// Differences are taken against the reconstructed previous price so ×10
					// rounding does not build up down the chain. Example: prices 1000, 1500, 9003
					// store 501 (500 + 1), then 7503 exceeds 4094, is scaled to 750 and stored as
					// 751; the third price rebuilds as 9000 and any following difference is
					// measured from 9000.
					int diff = usedPrice[1] - (reconstructedUsedPrice[0]);

					// A price below the reconstructed previous one is stored as a zero difference,
					// so the decoder returns the previous price for it.
					if (diff < 0) {
						diff = 0;
					}
					else if (diff > FirstSecondMaxUsedDiff) {
						pricingDiffScale[0] = 1;
						diff = diff / 10;
						if (diff > FirstSecondMaxUsedDiff) {
							diff = FirstSecondMaxUsedDiff;
						}
					}
					diff++; // reserve 0 for empty offer
					// 12-bit field: bits 0-7 in byte 5, bits 8-10 in byte 9 bits 0-2 and bit 11 in
					// byte 16 bit 7, so 4094 + 1 = 4095 is the most it holds.
					AddBitsValueToOutput2(output, 5, 0, 7, (diff & bitMask[8]));
					AddBitsValueToOutput2(output, 9, 0, 2, (diff >> 8 & bitMask[3]));
					AddBitsValueToOutput2(output, 16, 7, 7, (diff >> 11 & bitMask[1]));

					// Undoes the +1 and the scaling exactly as DecodeUsedPrice does, so the
					// reconstructed price matches the decoder's value.
					diff = diff - 1;
					if (1 == pricingDiffScale[0]) {
						diff = diff * 10;
					}

					reconstructedUsedPrice[1] = reconstructedUsedPrice[0] + diff;
					if (usedPrice.Length > 2 && usedPrice[2] > 0) {
						diff = usedPrice[2] - (reconstructedUsedPrice[1]);

						if (diff < 0) {
							diff = 0;
						}
						else if (diff > FirstSecondMaxUsedDiff) {
							pricingDiffScale[1] = 1;
							diff = diff / 10;
							if (diff > FirstSecondMaxUsedDiff) {
								diff = FirstSecondMaxUsedDiff;
							}
						}
						diff++;// reserve 0 for empty offer

						// The second difference uses byte 6, byte 9 bits 3-5 and byte 16 bit 6.
						AddBitsValueToOutput2(output, 6, 0, 7, (diff & bitMask[8]));
						AddBitsValueToOutput2(output, 9, 3, 5, (diff >> 8 & bitMask[3]));
						AddBitsValueToOutput2(output, 16, 6, 6, (diff >> 11 & bitMask[1]));

						diff = diff - 1;
						if (1 == pricingDiffScale[1]) {
							diff = diff * 10;
						}
						reconstructedUsedPrice[2] = reconstructedUsedPrice[1] + diff;
						if (usedPrice.Length > 3 && usedPrice[3] > 0) {

							// From the third difference on, the field is 11 bits, so the cap drops
							// to FollowingMaxUsedDiff (2046).
							diff = usedPrice[3] - (reconstructedUsedPrice[2]);

							if (diff < 0) {
								diff = 0;
							}
							else if (diff > FollowingMaxUsedDiff) {
								pricingDiffScale[2] = 1;
								diff = diff / 10;
								if (diff > FollowingMaxUsedDiff) {
									diff = FollowingMaxUsedDiff;
								}
							}
							diff++;// reserve 0 for empty offer
							// 11 bits: byte 7, byte 9 bits 6-7 and byte 10 bit 0.
							AddBitsValueToOutput2(output, 7, 0, 7, (diff & bitMask[8]));
							AddBitsValueToOutput2(output, 9, 6, 7, (diff >> 8 & bitMask[2]));
							AddBitsValueToOutput2(output, 10, 0, 0, (diff >> 10 & bitMask[1]));



							diff = diff - 1;
							if (1 == pricingDiffScale[2]) {
								diff = diff * 10;
							}
							reconstructedUsedPrice[3] = reconstructedUsedPrice[2] + diff;
							if (usedPrice.Length > 4 && usedPrice[4] > 0) {

								diff = usedPrice[4] - (reconstructedUsedPrice[3]);

								if (diff < 0) {
									diff = 0;
								}
								else if (diff > FollowingMaxUsedDiff) {
									pricingDiffScale[3] = 1;
									diff = diff / 10;
									if (diff > FollowingMaxUsedDiff) {
										diff = FollowingMaxUsedDiff;
									}
								}
								diff++;// reserve 0 for empty offer
								// The fourth difference takes byte 8 plus byte 10 bits 1-3, again
								// 11 bits.
								AddBitsValueToOutput2(output, 8, 0, 7, (diff & bitMask[8]));
								AddBitsValueToOutput2(output, 10, 1, 3, (diff >> 8 & bitMask[3]));

								diff = diff - 1;
								if (1 == pricingDiffScale[3]) {
									diff = diff * 10;
								}
								reconstructedUsedPrice[4] = reconstructedUsedPrice[3] + diff;
							}
						}
					}
				}
			}
			// Runs whether or not any price was encoded; flags of absent differences are written
			// as 0 and the bits stay clear.
			EncodeUsedPricingScaleFor5UsedOffers(pricingDiffScale, ref output);
			// Index 4 is still 0 unless all five prices were present, because the array starts
			// zeroed.
			return reconstructedUsedPrice[4];
		}

		/// <summary>
		/// Uses the same chained scheme as EncodeUsedPrice for up to three new prices in the short
		/// layout or four in the long one, but widths and caps depend on the layout:
		/// MaxLowestNewPrice reads the buffer length and MaxNewDiff reads _encodeType. In the short
		/// mode the caller has already divided the prices by ten. lowestNewPrice receives the
		/// reconstructed lowest price for later buy-box differences.
		/// </summary>
		public static void EncodeNewPrice(int[] newPrice, byte[] output, out int lowestNewPrice) {
			int[] reconstructedPrice = new int[4];
			int[] pricingDiffScale = new int[3] { 0, 0, 0 };
			bool isLowestNewPriceLargerThanMaxLowestInitialPrice = false;
			lowestNewPrice = 0;

			if (newPrice.Length > 0 && newPrice[0] > 0) {//there is at least one price
				reconstructedPrice[0] = newPrice[0];

				if (reconstructedPrice[0] > MaxLowestNewPrice(output)) {
					reconstructedPrice[0] = reconstructedPrice[0] / 10;
					isLowestNewPriceLargerThanMaxLowestInitialPrice = true;

					if (reconstructedPrice[0] > MaxLowestNewPrice(output)) { // if the destination number is still larger than the max, we use the max
						reconstructedPrice[0] = MaxLowestNewPrice(output);
					}
				}
				// The lowest new price's flag at byte 14 bit 2 is written unconditionally, as 0 or
				// 1.
				AddBitsValueToOutput2(output, 14, 2, 2, isLowestNewPriceLargerThanMaxLowestInitialPrice ? 1 : 0);
				// Lowest price bits 0-7 go in byte 11, bit 8 in byte 12 bit 7 and bit 9 in byte 13
				// bit 7; the long layout adds bits 10-12 in byte 31 bits 0-2.
				AddBitsValueToOutput2(output, 11, 0, 7, (reconstructedPrice[0] & bitMask[8]));
				AddBitsValueToOutput2(output, 12, 7, 7, (reconstructedPrice[0] >> 8 & bitMask[1]));
				AddBitsValueToOutput2(output, 13, 7, 7, (reconstructedPrice[0] >> 9 & bitMask[1]));

				if (output.Length == Used12AndNew4OffersBytes)
					AddBitsValueToOutput2(output, 31, 0, 2, (reconstructedPrice[0] >> 10 & bitMask[3]));

				if (isLowestNewPriceLargerThanMaxLowestInitialPrice) {
					reconstructedPrice[0] = reconstructedPrice[0] * 10;
				}
				lowestNewPrice = reconstructedPrice[0];
				if (newPrice.Length > 1 && newPrice[1] > 0) {
					int diff = newPrice[1] - (reconstructedPrice[0]);

					if (diff < 0) {
						diff = 0;
					}
					else if (diff > MaxNewDiff(1)) {
						pricingDiffScale[0] = 1;
						diff = diff / 10;
						if (diff > MaxNewDiff(1)) {
							diff = MaxNewDiff(1);
						}
					}
					diff++;// reserve 0 for empty offer
					// The first difference's low 7 bits share byte 12 with bit 8 of the lowest
					// price; the long layout adds 5 high bits in byte 31 bits 3-7, giving 12 bits
					// for a cap of 4094 + 1, while the short layout keeps only 7 bits and caps at
					// 126 + 1.
					AddBitsValueToOutput2(output, 12, 0, 6, (diff & bitMask[7]));
					if (output.Length == Used12AndNew4OffersBytes)
						AddBitsValueToOutput2(output, 31, 3, 7, (diff >> 7 & bitMask[5]));
					diff = diff - 1;
					if (1 == pricingDiffScale[0]) {
						diff = diff * 10;
					}
					reconstructedPrice[1] = reconstructedPrice[0] + diff;
					if (newPrice.Length > 2 && newPrice[2] > 0) {
						diff = newPrice[2] - reconstructedPrice[1];

						if (diff < 0) {
							diff = 0;
						}
						else if (diff > MaxNewDiff(2)) {
							pricingDiffScale[1] = 1;
							diff = diff / 10;
						}
						if (diff > MaxNewDiff(2)) {
							diff = MaxNewDiff(2);
						}
						diff++;// reserve 0 for empty offer
						// The second difference has 7 bits in byte 13 bits 0-6, plus 4 high bits
						// in byte 32 bits 0-3 in the long layout (11 bits, cap 2046 + 1).
						AddBitsValueToOutput2(output, 13, 0, 6, (diff & bitMask[7]));
						if (output.Length == Used12AndNew4OffersBytes)
							AddBitsValueToOutput2(output, 32, 0, 3, (diff >> 7 & bitMask[4]));

						diff = diff - 1;
						// In the short layout the third price is the last, so it is not rebuilt;
						// only the long layout reconstructs it and goes on to a fourth price.
						if (output.Length == Used12AndNew4OffersBytes) {

							if (1 == pricingDiffScale[1]) {
								diff = diff * 10;
							}
							reconstructedPrice[2] = reconstructedPrice[1] + diff;
							if (newPrice.Length > 3 && newPrice[3] > 0) {

								diff = newPrice[3] - (reconstructedPrice[2]);

								if (diff < 0) {
									diff = 0;
								}
								else if (diff > MaxNewDiff(3)) {
									pricingDiffScale[2] = 1;
									diff = diff / 10;
								}
								if (diff > MaxNewDiff(3)) {
									diff = MaxNewDiff(3);

								}
								diff++;// reserve 0 for empty offer
								// The fourth difference fills byte 33 with its low 8 bits and byte
								// 32 bits 4-6 with its high 3 bits.
								AddBitsValueToOutput2(output, 33, 0, 7, (diff & bitMask[8]));
								AddBitsValueToOutput2(output, 32, 4, 6, (diff >> 8 & bitMask[3]));

								diff = diff - 1;
								if (1 == pricingDiffScale[2]) {
									diff = diff * 10;
								}
								reconstructedPrice[3] = reconstructedPrice[2] + diff;
							}
						}
					}
				}
			}
			// Writes the flags whether or not prices were encoded; in the short layout the third
			// flag is not stored.
			EncodeNewPricingDiffScale(pricingDiffScale, ref output);
		}

		/// <summary>
		/// Stores the sales rank as a 10-bit value in one of three resolutions chosen by rankBit:
		/// units of 10 up to 10230, of 1000 up to 1023000, and of 10000 above that, capped at 1023.
		/// Example: 54321 falls in the middle band, stores 54, and DecodeRank returns 54000. A rank
		/// of 0 takes the coarse band and decodes as 0; ranks below 10 are raised to 10 and decode
		/// as 10.
		/// </summary>
		public static void EncodeRank(ulong salesRank, ref byte[] output, out int rankBit) {
			if (salesRank > 1023000 || salesRank == 0) {
				rankBit = 2;
				salesRank = salesRank / 10000;
				if (salesRank > 1023) {
					salesRank = 1023;
				}
			}
			else if (salesRank > 10230) {
				rankBit = 1;
				salesRank = salesRank / 1000;
				if (salesRank > 1023) {
					salesRank = 1023;
				}
			}
			else {
				rankBit = 0;
				if (salesRank < 10) {
					salesRank = 10;
				}
				salesRank = salesRank / 10;
			}


			// Writes through AddBitsValueToOutput, so these bits are not checked for earlier
			// contents. rankBit's two bits are byte 1 bit 7 and byte 2 bit 0; the value's low 7
			// bits fill byte 2 bits 1-7 and its top 3 bits byte 3 bits 0-2.
			AddBitsValueToOutput(output, 1, 7, 1, (byte)(rankBit & 1));
			AddBitsValueToOutput(output, 2, 0, 1, (byte)((rankBit >> 1) & 1));
			AddBitsValueToOutput(output, 2, 1, 7, (byte)(salesRank & 127));
			AddBitsValueToOutput(output, 3, 0, 3, (byte)((salesRank >> 7) & 7));
		}
		/// <summary>
		/// Entry point for encoding one item's offers into a zeroed 18- or 35-byte buffer.
		/// encodeType must match the buffer length, or an ArgumentException is thrown before
		/// anything is written. In the 12/4 mode the four nullable arguments are read with .Value,
		/// so passing null there throws InvalidOperationException. The out prices are the values
		/// the decoder will rebuild, for the matching item-info call.
		/// </summary>
		public static void Encode12UsedAnd4NewOffers(EncodeType encodeType, int[] usedPrice, int[] inputNewPrice, int usedOfferNumber, int newOfferNumber, int usedFBAOfferNumber, int newFBAOfferNumber, byte[] usedCondition, ulong salesRank, bool[] isFBA
			, int[] additionalUsedPrice, byte[] additionalUsedCondition, bool[] additionalIsFBA
			, byte[] output, out int rankBit, out int decodedLowestUsedPrice, out int decodedLowestNewPrice
			, int? usedBuyBoxIndex = null, int? newBuyBoxIndex = null, bool? isNewBuyBoxAmazon = null, bool? is4thNewOfferFBA = null) {
			// Must be set before EncodeNewPrice runs, because its MaxNewDiff calls read it.
			_encodeType = encodeType;
			var newPrice = inputNewPrice;

			if (_encodeType == EncodeType.Encode5UsedAnd3New && output.Length == Used5AndNew3OffersBytes) {
				// The short layout stores new prices in units of ten; a copy is divided so the
				// caller's array is left unchanged. Example: 1999 becomes 199 and decodes as 1990.
				newPrice = new int[inputNewPrice.Length];
				for (var i = 0; i < newPrice.Length; i++) {
					newPrice[i] = inputNewPrice[i] / 10;
				}
			}
			else if (_encodeType == EncodeType.Encode12UsedAnd4New && output.Length == Used12AndNew4OffersBytes) {
				//do nothing
			}
			else {
				// Any other pairing of type and length ends here, before any byte is written.
				throw new ArgumentException(String.Format("output length {0} is not {1} for 5 used + 4 new or {2} for 19 used + 4 new",
					output.Length, Encode12UsedAnd3NewOffersClass.Used5AndNew3OffersBytes, Encode12UsedAnd3NewOffersClass.Used12AndNew4OffersBytes));
			}
			EncodeOffer(usedOfferNumber, newOfferNumber, usedFBAOfferNumber, newFBAOfferNumber, output);
			EncodeRank(salesRank, ref output, out rankBit);
			// Used prices must be encoded before the additional used prices, which continue the
			// chain from the fifth reconstructed value.
			var the5thReconstructUsedPrice = EncodeUsedPrice(usedPrice, output, out decodedLowestUsedPrice);
			EncodeNewPrice(newPrice, output, out decodedLowestNewPrice);
			if (encodeType == EncodeType.Encode5UsedAnd3New) {
				// Undoes the divide-by-ten so the returned lowest new price is in the caller's
				// units.
				decodedLowestNewPrice = decodedLowestNewPrice * 10;
			}
			// Conditions and FBA flags for the first offers fill the rest of bytes 14-16, whose
			// other bits the price encoders above have already set.
			EncodeUsedCondition(usedCondition, ref output);
			EncodeIsFBA(isFBA, ref output);
			// The short layout ends here; the remaining fields exist only in the 35-byte buffer.
			if (EncodeType.Encode5UsedAnd3New == encodeType) {
				return;
			}
			EncodeAdditionalUsedPrice(additionalUsedPrice, the5thReconstructUsedPrice, output);
			EncodeAdditionalUsedCondition(additionalUsedCondition, output);
			EncodeAdditionalIsFBA(additionalIsFBA, is4thNewOfferFBA.Value, output);
			EncodeUsedBuyBoxIndexNewBuyBoxIndexIsNewBuyBoxAmazon(usedBuyBoxIndex.Value, newBuyBoxIndex.Value, isNewBuyBoxAmazon.Value, output);
		}


		/// <summary>
		/// Flags for the additional used offers go to byte 17 bits 0-6; entries beyond the array
		/// are skipped and entries past the seventh are ignored. The fourth new offer's flag goes
		/// to byte 34 bit 0.
		/// </summary>
		private static void EncodeAdditionalIsFBA(bool[] isFBAForAdditionalUsedOffers, bool isFBAfor4thNewOffer, byte[] output) {
			for (int i = 0; i < 7; i++) {
				if (i < isFBAForAdditionalUsedOffers.Length) {
					AddBitsValueToOutput2(output, 17, i, i, (byte)(isFBAForAdditionalUsedOffers[i] ? 1 : 0));
				}
			}
			AddBitsValueToOutput2(output, 34, 0, 0, (byte)(isFBAfor4thNewOffer ? 1 : 0));
		}

		/// <summary>
		/// Packs byte 34 bits 1-7: the used buy-box index in 4 bits, the new buy-box index in 2
		/// bits (0-3) and the new buy-box flag. Indexes too large for their field are capped by
		/// AddBitsValueToOutput, e.g. a new index of 5 is stored as 3, and a new index of -1 has no
		/// code and throws ArgumentOutOfRangeException.
		/// </summary>
		private static void EncodeUsedBuyBoxIndexNewBuyBoxIndexIsNewBuyBoxAmazon(int usedBuyBoxIndex, int newBuyBoxIndex, bool isNewBuyBoxIsAmazon, byte[] output) {
			if (usedBuyBoxIndex == -1) {
				usedBuyBoxIndex = (1 << 4) - 1;// we use 15 to represent there is no used buybox
			}
			if (newBuyBoxIndex == -1) {
				throw new ArgumentOutOfRangeException("newBuyBoxIndex");
			}
			AddBitsValueToOutput2(output, 34, 1, 4, (byte)usedBuyBoxIndex);
			AddBitsValueToOutput2(output, 34, 5, 6, (byte)newBuyBoxIndex);

			AddBitsValueToOutput2(output, 34, 7, 7, isNewBuyBoxIsAmazon ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// Conditions for the additional used offers, 2 bits each in bytes 28-29; the last code
		/// straddles byte 29 bit 7 and byte 27 bit 3. The codes written without a mask are capped
		/// at 3 by AddBitsValueToOutput rather than losing their high bits.
		/// </summary>
		private static void EncodeAdditionalUsedCondition(byte[] additionalUsedCondition, byte[] output) {
			if (additionalUsedCondition.Length == 0)
				return;
			AddBitsValueToOutput2(output, 28, 3, 4, additionalUsedCondition[0]);
			if (additionalUsedCondition.Length > 1) {
				AddBitsValueToOutput2(output, 28, 5, 6, additionalUsedCondition[1]);
				if (additionalUsedCondition.Length > 2) {
					AddBitsValueToOutput2(output, 28, 7, 7, additionalUsedCondition[2] & bitMask[1]);
					AddBitsValueToOutput2(output, 29, 0, 0, additionalUsedCondition[2] >> 1 & bitMask[1]);

					if (additionalUsedCondition.Length > 3) {
						AddBitsValueToOutput2(output, 29, 1, 2, (byte)(additionalUsedCondition[3]));
						if (additionalUsedCondition.Length > 4) {
							AddBitsValueToOutput2(output, 29, 3, 4, (byte)(additionalUsedCondition[4]));
							if (additionalUsedCondition.Length > 5) {
								AddBitsValueToOutput2(output, 29, 5, 6, (byte)(additionalUsedCondition[5]));
								if (additionalUsedCondition.Length > 6) {
									AddBitsValueToOutput2(output, 29, 7, 7, additionalUsedCondition[6] & bitMask[1]);
									AddBitsValueToOutput2(output, 27, 3, 3, additionalUsedCondition[6] >> 1 & bitMask[1]);
								}
							}
						}
					}

				}
			}
		}

		/// <summary>
		/// Continues the used-price chain for up to seven more prices, the first measured from the
		/// fifth reconstructed used price; if that is 0, the first additional price is stored as a
		/// difference from zero under the same 11-bit cap. Every field is 11 bits except the
		/// seventh, which is 10 bits and capped at LastMaxUsedDiff.
		/// </summary>
		private static void EncodeAdditionalUsedPrice(int[] additionalUsedPrice, int the5thReconstructUsedPrice, byte[] output) {
			int[] reconstructedUsedPrice = new int[7];
			int[] pricingDiffScale = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
			if (additionalUsedPrice.Length > 0 && additionalUsedPrice[0] > 0) {//there is at least one price. use first price as the lowest used price
				int diff = additionalUsedPrice[0] - (the5thReconstructUsedPrice);
				if (diff < 0) {
					diff = 0;
				}
				else if (diff > FollowingMaxUsedDiff) {
					pricingDiffScale[0] = 1;
					diff = diff / 10;
					if (diff > FollowingMaxUsedDiff) {
						diff = FollowingMaxUsedDiff;
					}
				}
				diff++;// reserve 0 for empty offer
				// The first additional difference uses byte 18, byte 17 bit 7 and byte 25 bits
				// 0-1.
				AddBitsValueToOutput2(output, 18, 0, 7, (diff & bitMask[8]));
				AddBitsValueToOutput2(output, 17, 7, 7, (diff >> 8 & bitMask[1]));
				AddBitsValueToOutput2(output, 25, 0, 1, (diff >> 9 & bitMask[2]));

				diff = diff - 1;
				if (1 == pricingDiffScale[0]) {
					diff = diff * 10;
				}

				reconstructedUsedPrice[0] = the5thReconstructUsedPrice + diff;
				if (additionalUsedPrice.Length > 1 && additionalUsedPrice[1] > 0) {
					diff = additionalUsedPrice[1] - (reconstructedUsedPrice[0]);

					if (diff < 0) {
						diff = 0;
					}
					else if (diff > FollowingMaxUsedDiff) {
						pricingDiffScale[1] = 1;
						diff = diff / 10;
						if (diff > FollowingMaxUsedDiff) {
							diff = FollowingMaxUsedDiff;
						}
					}
					diff++; // reserve 0 for empty offer
					// The second takes byte 19 plus byte 25 bits 2-4.
					AddBitsValueToOutput2(output, 19, 0, 7, (diff & bitMask[8]));
					AddBitsValueToOutput2(output, 25, 2, 4, (diff >> 8 & bitMask[3]));

					diff = diff - 1;
					if (1 == pricingDiffScale[1]) {
						diff = diff * 10;
					}
					reconstructedUsedPrice[1] = reconstructedUsedPrice[0] + diff;
					if (additionalUsedPrice.Length > 2 && additionalUsedPrice[2] > 0) {
						diff = additionalUsedPrice[2] - (reconstructedUsedPrice[1]);

						if (diff < 0) {
							diff = 0;
						}
						else if (diff > FollowingMaxUsedDiff) {
							pricingDiffScale[2] = 1;
							diff = diff / 10;
							if (diff > FollowingMaxUsedDiff) {
								diff = FollowingMaxUsedDiff;
							}
						}
						diff++;// reserve 0 for empty offer
						// The third takes byte 20 plus byte 25 bits 5-7.
						AddBitsValueToOutput2(output, 20, 0, 7, (diff & bitMask[8]));
						AddBitsValueToOutput2(output, 25, 5, 7, (diff >> 8 & bitMask[3]));

						diff = diff - 1;
						if (1 == pricingDiffScale[2]) {
							diff = diff * 10;
						}
						reconstructedUsedPrice[2] = reconstructedUsedPrice[1] + diff;
						if (additionalUsedPrice.Length > 3 && additionalUsedPrice[3] > 0) {

							diff = additionalUsedPrice[3] - (reconstructedUsedPrice[2]);

							if (diff < 0) {
								diff = 0;
							}
							else if (diff > FollowingMaxUsedDiff) {
								pricingDiffScale[3] = 1;
								diff = diff / 10;
								if (diff > FollowingMaxUsedDiff) {
									diff = FollowingMaxUsedDiff;
								}
							}
							diff++;// reserve 0 for empty offer
							// The fourth takes byte 21 plus byte 26 bits 0-2.
							AddBitsValueToOutput2(output, 21, 0, 7, (diff & bitMask[8]));
							AddBitsValueToOutput2(output, 26, 0, 2, (diff >> 8 & bitMask[3]));

							diff = diff - 1;
							// From here the previous price is rebuilt only when a following price
							// exists, since nothing else reads it.
							if (additionalUsedPrice.Length > 4 && additionalUsedPrice[4] > 0) {

								if (1 == pricingDiffScale[3]) {
									diff = diff * 10;
								}
								reconstructedUsedPrice[3] = reconstructedUsedPrice[2] + diff;

								diff = additionalUsedPrice[4] - (reconstructedUsedPrice[3]);

								if (diff < 0) {
									diff = 0;
								}
								else if (diff > FollowingMaxUsedDiff) {
									pricingDiffScale[4] = 1;
									diff = diff / 10;
									if (diff > FollowingMaxUsedDiff) {
										diff = FollowingMaxUsedDiff;
									}
								}
								diff++;// reserve 0 for empty offer
								// The fifth takes byte 22 plus byte 26 bits 3-5.
								AddBitsValueToOutput2(output, 22, 0, 7, (diff & bitMask[8]));
								AddBitsValueToOutput2(output, 26, 3, 5, (diff >> 8 & bitMask[3]));

								diff = diff - 1;
								if (additionalUsedPrice.Length > 5 && additionalUsedPrice[5] > 0) {

									if (1 == pricingDiffScale[4]) {
										diff = diff * 10;
									}
									reconstructedUsedPrice[4] = reconstructedUsedPrice[3] + diff;


									diff = additionalUsedPrice[5] - (reconstructedUsedPrice[4]);

									if (diff < 0) {
										diff = 0;
									}
									else if (diff > FollowingMaxUsedDiff) {
										pricingDiffScale[5] = 1;
										diff = diff / 10;
										if (diff > FollowingMaxUsedDiff) {
											diff = FollowingMaxUsedDiff;
										}
									}
									diff++;// reserve 0 for empty offer
									// The sixth takes byte 23, byte 26 bits 6-7 and byte 27 bit 0.
									AddBitsValueToOutput2(output, 23, 0, 7, (diff & bitMask[8]));
									AddBitsValueToOutput2(output, 26, 6, 7, (diff >> 8 & bitMask[2]));
									AddBitsValueToOutput2(output, 27, 0, 0, (diff >> 10 & bitMask[1]));

									diff = diff - 1;
								}
								if (additionalUsedPrice.Length > 6 && additionalUsedPrice[6] > 0) {
									if (1 == pricingDiffScale[5]) {
										diff = diff * 10;
									}
									reconstructedUsedPrice[5] = reconstructedUsedPrice[4] + diff;


									diff = additionalUsedPrice[6] - (reconstructedUsedPrice[5]);

									if (diff < 0) {
										diff = 0;
									}
									else if (diff > LastMaxUsedDiff) {
										pricingDiffScale[6] = 1;
										diff = diff / 10;
										if (diff > LastMaxUsedDiff) {
											diff = LastMaxUsedDiff;
										}
									}
									diff++;// reserve 0 for empty offer
									// The seventh takes byte 24 plus byte 27 bits 1-2, only 10
									// bits, hence the 1022 cap.
									AddBitsValueToOutput2(output, 24, 0, 7, (diff & bitMask[8]));
									AddBitsValueToOutput2(output, 27, 1, 2, (diff >> 8 & bitMask[2]));
								}
							}
						}
					}
				}
			}
			// Flags are written even when no additional price was encoded, leaving all seven as 0.
			EncodeAdditionalUsedPricingScale(pricingDiffScale, ref output);
		}

		/// <summary>
		/// One ×10 flag per additional used difference, byte 27 bits 4-7 then byte 28 bits 0-2,
		/// read back by DecodeAdditionalUsedPricingScale in the same order.
		/// </summary>
		private static void EncodeAdditionalUsedPricingScale(IReadOnlyList<int> pricingScale, ref byte[] output) {
			AddBitsValueToOutput2(output, 27, 4, 4, (byte)pricingScale[0]);
			AddBitsValueToOutput2(output, 27, 5, 5, (byte)pricingScale[1]);
			AddBitsValueToOutput2(output, 27, 6, 6, (byte)pricingScale[2]);
			AddBitsValueToOutput2(output, 27, 7, 7, (byte)pricingScale[3]);
			AddBitsValueToOutput2(output, 28, 0, 0, (byte)pricingScale[4]);
			AddBitsValueToOutput2(output, 28, 1, 1, (byte)pricingScale[5]);
			AddBitsValueToOutput2(output, 28, 2, 2, (byte)pricingScale[6]);
		}

		/// <summary>
		/// Writes item details for the 35-byte offer layout into a separate 8-byte (media) or
		/// 9-byte (non-media) buffer. isMedia picks narrower fee, weight and storage fields, and
		/// the same flag must be given to DecodeItemInfoFor12Used4New, because the two layouts use
		/// bytes 4-8 differently.
		/// </summary>
		public static void EncodeItemInfoFor12Used4New(
          bool isMedia, int fbaFee, int oneMonthStorageFee, int weight, bool usedBuyBoxConditionOverwrite, bool firstFBAOfferConditionOverwrite
 , ulong avgSalesRank, int twelveMonthsStorage, int salesScore, int AmazonSoldPrice
 , bool hasNewBuyBox
 , byte[] output) {
			EncodeSalesScore12Used4New(salesScore, output);
			EncodeAmazonSoldPrice12Used4New(AmazonSoldPrice, output);
			EncodeHasNewBuyBox12Used4New(hasNewBuyBox, output);
			EncodeConditionOverwrite12Used4New(usedBuyBoxConditionOverwrite, firstFBAOfferConditionOverwrite, output);
			EncodeAvgSalesRank12Used4New(avgSalesRank, output);
			if (isMedia) {
				EncodeFBAFeeMedia12Used4New(fbaFee, output);
				EncodeOneMonthStorageFeeMedia12Used4New(oneMonthStorageFee, output);
				EncodeWeightMedia12Used4New(weight, output);
				Encode12MonthsStorageMedia12Used4New(twelveMonthsStorage, output);
			}
			else {
				EncodeFBAFeeNonMedia12Used4New(fbaFee, output);
				EncodeOneMonthStorageFeeNonMedia12Used4New(oneMonthStorageFee, output);
				EncodeWeightNonMedia12Used4New(weight, output);
				Encode12MonthsStorageNonMedia12Used4New(twelveMonthsStorage, output);
			}
		}

		private static void EncodeHasNewBuyBox12Used4New(bool hasNewBuyBox, byte[] output) {
			AddBitsValueToOutput2(output, 2, 2, 2, (byte)(hasNewBuyBox ? 1 : 0));
		}

		/// <summary>
		/// Nine bits capped at 511: the low 8 in byte 8 and bit 8 in byte 4 bit 7; after capping,
		/// the shifted part is only 0 or 1.
		/// </summary>
		public static void Encode12MonthsStorageNonMedia12Used4New(int twelveMonthsStorage, byte[] output) {
			int maxNumber = (int)(Math.Pow(2, 9) - 1);
			if (twelveMonthsStorage > maxNumber) {
				twelveMonthsStorage = maxNumber;
			}
			AddBitsValueToOutput2(output, 8, 0, 7, (byte)(twelveMonthsStorage & bitMask[8]));
			AddBitsValueToOutput2(output, 4, 7, 7, (byte)(twelveMonthsStorage >> 8 & bitMask[3]));
		}
		/// <summary>
		/// Weight is capped at 511, with its low 8 bits in byte 7 and bit 8 in byte 4 bit 6.
		/// </summary>
		public static void EncodeWeightNonMedia12Used4New(int weight, byte[] output) {
			//max = 2^9-1
			int maxWeight = (int)Math.Pow(2, 9) - 1;
			if (weight > maxWeight) {
				weight = maxWeight;
			}
			AddBitsValueToOutput2(output, 7, 0, 7, (byte)(weight & bitMask[8]));
			AddBitsValueToOutput2(output, 4, 6, 6, (byte)(weight >> 8 & bitMask[1]));
		}
		/// <summary>
		/// Capped at 511 and stored in byte 6 plus byte 4 bit 5.
		/// </summary>
		public static void EncodeOneMonthStorageFeeNonMedia12Used4New(int oneMonthStorageFee, byte[] output) {
			//max = 2^9 - 1
			int maxFee = (int)(Math.Pow(2, 9) - 1);
			if (oneMonthStorageFee > maxFee) {
				oneMonthStorageFee = maxFee;
			}
			AddBitsValueToOutput2(output, 6, 0, 7, (byte)(oneMonthStorageFee & bitMask[8]));
			AddBitsValueToOutput2(output, 4, 5, 5, (byte)(oneMonthStorageFee >> 8 & bitMask[1]));
		}
		/// <summary>
		/// Capped at 4095 over 12 bits (byte 5 plus byte 4 bits 1-4); returns the capped fee, which
		/// is what the decoder will read.
		/// </summary>
		public static int EncodeFBAFeeNonMedia12Used4New(int fbaFee, byte[] output) {
			//max = 2^12 - 1
			int maxFee = (int)(Math.Pow(2, 12) - 1);
			if (fbaFee > maxFee) {
				fbaFee = maxFee;
			}
			AddBitsValueToOutput2(output, 5, 0, 7, (byte)(fbaFee & bitMask[8]));
			AddBitsValueToOutput2(output, 4, 1, 4, (byte)(fbaFee >> 8 & bitMask[4]));
			return fbaFee;
		}
		/// <summary>
		/// Media twelve-month storage: 7 bits in byte 7 bits 0-6, cap 127.
		/// </summary>
		public static void Encode12MonthsStorageMedia12Used4New(int twelveMonthsStorage, byte[] output) {
			//max = 2^7 - 1
			int maxNumber = (int)(Math.Pow(2, 7) - 1);
			if (twelveMonthsStorage > maxNumber) {
				twelveMonthsStorage = maxNumber;
			}
			AddBitsValueToOutput2(output, 7, 0, 6, (byte)twelveMonthsStorage & bitMask[7]);
		}
		/// <summary>
		/// Media weight takes all of byte 6, cap 255.
		/// </summary>
		public static void EncodeWeightMedia12Used4New(int weight, byte[] output) {
			//max = 2^8 - 1
			if (weight > Math.Pow(2, 8) - 1) {
				weight = (int)(Math.Pow(2, 8) - 1);
			}
			AddBitsValueToOutput2(output, 6, 0, 7, (byte)weight & bitMask[8]);
		}
		/// <summary>
		/// Six bits with cap 63: the low 5 in byte 4 bits 3-7 and the high bit in byte 7 bit 7,
		/// beside the 7-bit twelve-month field.
		/// </summary>
		public static void EncodeOneMonthStorageFeeMedia12Used4New(int oneMonthStorageFee, byte[] output) {
			//max = 2^6-1
			if (oneMonthStorageFee > Math.Pow(2, 6) - 1) {
				oneMonthStorageFee = (byte)(Math.Pow(2, 6) - 1);
			}
			AddBitsValueToOutput2(output, 4, 3, 7, oneMonthStorageFee & bitMask[5]);
			AddBitsValueToOutput2(output, 7, 7, 7, (byte)(oneMonthStorageFee >> 5) & bitMask[1]);
		}

		/// <summary>
		/// Ten bits with cap 1023: byte 5 plus byte 4 bits 1-2.
		/// </summary>
		public static void EncodeFBAFeeMedia12Used4New(int fbaFee, byte[] output) {
			//max = 2^10-1
			if (fbaFee > Math.Pow(2, 10) - 1) {
				fbaFee = (int)(Math.Pow(2, 10) - 1);
			}
			AddBitsValueToOutput2(output, 5, 0, 7, (byte)(fbaFee & bitMask[8]));
			AddBitsValueToOutput2(output, 4, 1, 2, (byte)(fbaFee >> 8 & bitMask[2]));
		}

		/// <summary>
		/// Maps the average rank onto 9 bits inside one of four bands chosen by rankFlag (up to
		/// 1000, up to 500000, up to 1000000, above), truncating toward zero. Example: 250000 is
		/// band 1, (250000 − 1000) × 0.0010240481 ≈ 254.99 → 254, and decoding gives 254 ×
		/// 976.51666 + 1000 ≈ 249035. Ranks beyond 30000000 reach the 511 cap.
		/// </summary>
		public static void EncodeAvgSalesRank12Used4New(ulong avgSalesRank, byte[] output) {
			int encodeRank;
			int rankFlag;

			if (avgSalesRank <= 1000) {
				encodeRank = (int)((float)avgSalesRank * ratio1K);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 0;
			}
			else if (avgSalesRank <= 500000) {
				encodeRank = (int)((float)(avgSalesRank - 1000) * ratio500K);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 1;
			}
			else if (avgSalesRank <= 1000000) {
				encodeRank = (int)(((float)avgSalesRank - 500000) * ratio1M);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 2;
			}
			else {
				encodeRank = (int)(((float)avgSalesRank - 1000000) * ratio30M);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 3;
			}

			// Code bits 0-7 go in byte 3, bit 8 in byte 4 bit 0, and the band in byte 2 bits 6-7.
			AddBitsValueToOutput2(output, 3, 0, 7, (byte)(encodeRank & 0xff));
			AddBitsValueToOutput2(output, 4, 0, 0, (byte)(encodeRank >> 8));
			AddBitsValueToOutput2(output, 2, 6, 7, (byte)(rankFlag & 0x3));
		}

		public static void EncodeConditionOverwrite12Used4New(bool usedBuyBoxConditionOverwrite, bool firstFBAOfferConditionOverwrite, byte[] output) {
			AddBitsValueToOutput2(output, 2, 4, 4, (byte)(usedBuyBoxConditionOverwrite ? 1 : 0));
			AddBitsValueToOutput2(output, 2, 5, 5, (byte)(firstFBAOfferConditionOverwrite ? 1 : 0));
		}

		/// <summary>
		/// Ten-bit price with a ×10 flag: above 1023 it is divided by ten (4567 → 456, decoded as
		/// 4560) and capped at 1023. The flag is byte 2 bit 3, and the bits go to byte 1 and byte 2
		/// bits 0-1.
		/// </summary>
		public static void EncodeAmazonSoldPrice12Used4New(int AmazonSoldPrice, byte[] output) {
			int flag = 0;
			int maxPrice = (int)(Math.Pow(2, 10) - 1);
			if (AmazonSoldPrice > maxPrice) {
				flag = 1;
				AmazonSoldPrice = AmazonSoldPrice / 10;
				if (AmazonSoldPrice > maxPrice) {
					AmazonSoldPrice = maxPrice;
				}
			}
			AddBitsValueToOutput2(output, 2, 3, 3, (byte)flag);
			AddBitsValueToOutput2(output, 1, 0, 7, (byte)(AmazonSoldPrice & bitMask[8]));
			AddBitsValueToOutput2(output, 2, 0, 1, (byte)(AmazonSoldPrice >> 8 & bitMask[2]));
		}

		/// <summary>
		/// Fills byte 0; values above 254 are capped and negative values become 255, which
		/// DecodeSalesScore12Used4New turns back into -1.
		/// </summary>
		public static void EncodeSalesScore12Used4New(int salesScore, byte[] output) {
			//max = 2^8 - 2, because 255 represent the target asin has no score
			if (salesScore > Math.Pow(2, 8) - 2) {
				salesScore = (int)(Math.Pow(2, 8) - 2);
			}
			if (salesScore < 0)
				salesScore = 255;
			AddBitsValueToOutput2(output, 0, 0, 7, (byte)salesScore);
		}
		/// <summary>
		/// Writes item details for the 18-byte offer layout into a separate 12-byte (media) or
		/// 13-byte (non-media) buffer. decodedLowestUsedPrice and decodedLowestNewPrice must be the
		/// reconstructed values from Encode12UsedAnd4NewOffers, because both buy-box prices are
		/// stored as differences from them and the decoder knows only those values; a buy-box price
		/// below them throws ArgumentException.
		/// </summary>
		public static void EncodeItemInfo5Used3New(
			bool isMedia, int decodedLowestUsedPrice, int decodedLowestNewPrice, int fbaFee
			, int oneMonthStorageFee, int weight, bool conditionOverwrite, ulong avgSalesRank, int newBuyBoxPrice
			, int twelveMonthsStorage, bool isAzPrice, int salesScore, int usedBuyBoxPrice
			, int usedBuyBoxCondition, int AmazonSoldPrice
			, byte[] output) {
			EncodeSaleScore(salesScore, output);
			EncodeUsedBuyBoxPrice(usedBuyBoxPrice, decodedLowestUsedPrice, output);

			EncodeUsedBuyBoxCondition(usedBuyBoxCondition, output);

			EncodeAmazonSoldPrice(AmazonSoldPrice, output);

			EncodeConditionOverwrite(conditionOverwrite, output);
			EncodeAvgSalesRank(avgSalesRank, output);
			EncodeNewBuyBoxPrice(newBuyBoxPrice, decodedLowestNewPrice, output);
			EncodeIsNewBBAlsoAzPrice(isAzPrice, output);
			if (isMedia) {
				EncodeFBAFeeMedia(fbaFee, output);
				EncodeOneMonthStorageFeeMedia(oneMonthStorageFee, output);
				EncodeWeightMedia(weight, output);
				Encode12MonthsStorageMedia(twelveMonthsStorage, output);
			}
			else {
				EncodeFBAFeeNonMedia(fbaFee, output);
				EncodeOneMonthStorageFeeNonMedia(oneMonthStorageFee, output);
				EncodeWeightNonMedia(weight, output);
				Encode12MonthsStorageNonMedia(twelveMonthsStorage, output);
			}
		}

		/// <summary>
		/// Eleven-bit price (cap 2047) with a ×10 flag at byte 2 bit 7: 5000 stores 500 and decodes
		/// as 5000. The bits go to byte 3 and byte 4 bits 0-2.
		/// </summary>
		private static void EncodeAmazonSoldPrice(int amazonSoldPrice, byte[] output) {
			int flag = 0;
			int maxPrice = (int)(Math.Pow(2, 11) - 1);
			if (amazonSoldPrice > maxPrice) {
				flag = 1;
				amazonSoldPrice = amazonSoldPrice / 10;
				if (amazonSoldPrice > maxPrice) {
					amazonSoldPrice = maxPrice;
				}
			}
			AddBitsValueToOutput2(output, 2, 7, 7, (byte)flag);
			AddBitsValueToOutput2(output, 3, 0, 7, (byte)(amazonSoldPrice & bitMask[8]));
			AddBitsValueToOutput2(output, 4, 0, 2, (byte)(amazonSoldPrice >> 8 & bitMask[3]));
		}

		/// <summary>
		/// Three-bit code accepting 0-4: its low two bits go in byte 2 bits 5-6 and bit 2 in byte 9
		/// bit 7; 5 and above throw.
		/// </summary>
		private static void EncodeUsedBuyBoxCondition(int usedBuyBoxCondition, byte[] output) {
			if (usedBuyBoxCondition >= 5) {
				throw new Exception(String.Format("usedBuyBoxCondition should be less than 4. The input is {0}", usedBuyBoxCondition));
			}
			AddBitsValueToOutput2(output, 2, 5, 6, (byte)usedBuyBoxCondition & bitMask[2]);
			AddBitsValueToOutput2(output, 9, 7, 7, (byte)((usedBuyBoxCondition >> 2) & bitMask[1]));
		}

		/// <summary>
		/// Media FBA fee, 11 bits capped at 2047: byte 8 plus byte 7 bits 5-7.
		/// </summary>
		public static void EncodeFBAFeeMedia(int fbaFee, byte[] output) {
			//max = 2^11 - 1
			if (fbaFee > Math.Pow(2, 11) - 1) {
				fbaFee = (int)(Math.Pow(2, 11) - 1);
			}
			AddBitsValueToOutput2(output, 8, 0, 7, (byte)(fbaFee & bitMask[8]));
			AddBitsValueToOutput2(output, 7, 5, 7, (byte)(fbaFee >> 8 & bitMask[3]));
		}
		public static void EncodeIsNewBBAlsoAzPrice(bool isAzPrice, byte[] output) {
			AddBitsValueToOutput2(output, 7, 4, 4, (byte)(isAzPrice ? 1 : 0));
		}
		/// <summary>
		/// Non-media uses the same 11 bits as the media fee plus 2 more in byte 10 bits 0-1, for a
		/// 13-bit cap of 8191.
		/// </summary>
		public static void EncodeFBAFeeNonMedia(int fbaFee, byte[] output) {
			//max = 2^13 - 1
			int maxFee = (int)(Math.Pow(2, 13) - 1);
			if (fbaFee > maxFee) {
				fbaFee = maxFee;
			}
			AddBitsValueToOutput2(output, 8, 0, 7, (byte)(fbaFee & bitMask[8]));
			AddBitsValueToOutput2(output, 7, 5, 7, (byte)(fbaFee >> 8 & bitMask[3]));
			AddBitsValueToOutput2(output, 10, 0, 1, (byte)(fbaFee >> 11 & bitMask[2]));
		}

		/// <summary>
		/// Same banded 9-bit mapping as EncodeAvgSalesRank12Used4New, placed at byte 5, byte 4 bit
		/// 4 and byte 4 bits 5-6.
		/// </summary>
		public static void EncodeAvgSalesRank(ulong avgSalesRank, byte[] output) {
			int encodeRank;
			int rankFlag;

			if (avgSalesRank <= 1000) {
				encodeRank = (int)((float)avgSalesRank * ratio1K);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 0;
			}
			else if (avgSalesRank <= 500000) {
				encodeRank = (int)((float)(avgSalesRank - 1000) * ratio500K);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 1;
			}
			else if (avgSalesRank <= 1000000) {
				encodeRank = (int)(((float)avgSalesRank - 500000) * ratio1M);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 2;
			}
			else {
				encodeRank = (int)(((float)avgSalesRank - 1000000) * ratio30M);
				if (encodeRank > 511) {
					encodeRank = 511;
				}
				rankFlag = 3;
			}

			AddBitsValueToOutput2(output, 5, 0, 7, (byte)(encodeRank & 0xff));
			AddBitsValueToOutput2(output, 4, 4, 4, (byte)(encodeRank >> 8));
			AddBitsValueToOutput2(output, 4, 5, 6, (byte)(rankFlag & 0x3));
		}
		/// <summary>
		/// Seven bits in byte 9 bits 0-6, cap 127.
		/// </summary>
		public static void EncodeOneMonthStorageFeeMedia(int oneMonthStorageFee, byte[] output) {
			//max = 2^7-1
			if (oneMonthStorageFee > Math.Pow(2, 7) - 1) {
				oneMonthStorageFee = (byte)(Math.Pow(2, 7) - 1);
			}
			AddBitsValueToOutput2(output, 9, 0, 6, oneMonthStorageFee);
		}
		/// <summary>
		/// Nine bits spread over three bytes: the low 7 in byte 9, bit 7 in byte 10 bit 2 and bit 8
		/// in byte 11 bit 7.
		/// </summary>
		public static void EncodeOneMonthStorageFeeNonMedia(int oneMonthStorageFee, byte[] output) {
			//max = 2^9-1
			int maxFee = (int)(Math.Pow(2, 9) - 1);
			if (oneMonthStorageFee > maxFee) {
				oneMonthStorageFee = maxFee;
			}
			AddBitsValueToOutput2(output, 9, 0, 6, (byte)(oneMonthStorageFee & bitMask[7]));
			AddBitsValueToOutput2(output, 10, 2, 2, (byte)(oneMonthStorageFee >> 7 & bitMask[1]));
			AddBitsValueToOutput2(output, 11, 7, 7, (byte)(oneMonthStorageFee >> 8 & bitMask[1]));
		}

		public static void EncodeConditionOverwrite(bool overwrite, byte[] output) {
			AddBitsValueToOutput2(output, 4, 3, 3, (byte)(overwrite ? 1 : 0));
		}



		/// <summary>
		/// Flags for the first eight used offers, byte 15 bits 5-7 then byte 16 bits 0-4, stopping
		/// at the array's end; entries past the eighth are ignored.
		/// </summary>
		public static void EncodeIsFBA(bool[] isFBA, ref byte[] output) {
			if (isFBA.Length == 0)
				return;

			AddBitsValueToOutput2(output, 15, 5, 5, (byte)(isFBA[0] ? 1 : 0));
			if (isFBA.Length <= 1)
				return;
			AddBitsValueToOutput2(output, 15, 6, 6, (byte)(isFBA[1] ? 1 : 0));
			if (isFBA.Length <= 2)
				return;
			AddBitsValueToOutput2(output, 15, 7, 7, (byte)(isFBA[2] ? 1 : 0));
			if (isFBA.Length <= 3)
				return;
			AddBitsValueToOutput2(output, 16, 0, 0, (byte)(isFBA[3] ? 1 : 0));
			if (isFBA.Length <= 4)
				return;
			AddBitsValueToOutput2(output, 16, 1, 1, (byte)(isFBA[4] ? 1 : 0));
			if (isFBA.Length <= 5)
				return;
			AddBitsValueToOutput2(output, 16, 2, 2, (byte)(isFBA[5] ? 1 : 0));
			if (isFBA.Length <= 6)
				return;
			AddBitsValueToOutput2(output, 16, 3, 3, (byte)(isFBA[6] ? 1 : 0));
			if (isFBA.Length <= 7)
				return;
			AddBitsValueToOutput2(output, 16, 4, 4, (byte)(isFBA[7] ? 1 : 0));
		}
		/// <summary>
		/// Checked writer: end must be 0-7 and not below start, and every target bit must still be
		/// 0, or it throws. That check lets each field be written only once, requires a zeroed
		/// buffer, and makes two encoders writing overlapping bits fail at once.
		/// </summary>
		private static void AddBitsValueToOutput2(byte[] output, int index, int startPosition, int endPosition, int value) {



			if ((endPosition < startPosition) || (endPosition > 7)) {
				throw new Exception(String.Format("Wrong position: startPosition:${0}; endPosition:{1}", startPosition, endPosition));
			}

			// Example: writing bits 3-4 of a byte that already holds 0x08 throws, because bit 3 is
			// set.
			if (!AreBitsZero(output[index], startPosition, endPosition)) {
				throw new Exception(String.Format("Bits are not empty: startPosition:${0}; endPosition:{1}", startPosition, endPosition));
			}


			AddBitsValueToOutput(output, index, startPosition, endPosition - startPosition + 1, value);
		}

		/// <summary>
		/// Builds a mask with bits start through end set, e.g. 3..4 gives 0x18, and tests the byte
		/// against it.
		/// </summary>
		static bool AreBitsZero(byte value, int start, int end) {
			// Validate the inputs
			if (start < 0 || start > 7 || end < 0 || end > 7 || start > end) {
				throw new ArgumentOutOfRangeException("Start and end indices must be between 0 and 7 (inclusive) and start should be less than or equal to end.");
			}

			// Create a mask that has bits set from start to end
			byte mask = 0;
			for (int i = start; i <= end; i++) {
				mask |= (byte)(1 << i);
			}

			// Apply the mask to the value and check if the resulting bits are all 0
			return (value & mask) == 0;
		}
		/// <summary>
		/// ORs value into output[index] at startPosition after capping it at the field's maximum of
		/// 2^length − 1, so an oversized value becomes all ones rather than losing its high bits;
		/// e.g. 5 in a 2-bit field is stored as 3. The target bits are not cleared first.
		/// </summary>
		private static void AddBitsValueToOutput(byte[] output, int index, int startPosition, int length, int value) {
			int tempMaxValue;
			// Without this branch (byte)(1 << 8) would be 0, every value would pass the cap test
			// and become (byte)(0 − 1) = 255.
			if (length == 8) {
				tempMaxValue = 256;//special length 8 case to preven value = 256, (1<<8)
			}
			else {
				tempMaxValue = (byte)(1 << (length));
			}
			if (value >= tempMaxValue) {
				value = (byte)(tempMaxValue - 1);
			}
			output[index] |= (byte)((value) << startPosition);
		}

		/// <summary>
		/// Media weight, 7 bits in byte 10 bits 0-6, cap 127.
		/// </summary>
		public static void EncodeWeightMedia(int weight, byte[] output) {
			//max = 2^7-1
			if (weight > Math.Pow(2, 7) - 1) {
				weight = (int)(Math.Pow(2, 7) - 1);
			}
			AddBitsValueToOutput2(output, 10, 0, 6, (byte)weight);

		}
		/// <summary>
		/// Nine bits: the low 5 in byte 10 bits 3-7 and the high 4 in byte 11 bits 0-3, leaving
		/// byte 10 bits 0-2 for the non-media fee and storage-fee bits.
		/// </summary>
		public static void EncodeWeightNonMedia(int weight, byte[] output) {
			//max = 2^9-1
			int maxWeight = (int)Math.Pow(2, 9) - 1;
			if (weight > maxWeight) {
				weight = maxWeight;
			}
			AddBitsValueToOutput2(output, 10, 3, 7, (byte)(weight & bitMask[5]));
			AddBitsValueToOutput2(output, 11, 0, 3, (byte)(weight >> 5));
		}

		/// <summary>
		/// Media twelve-month storage takes all of byte 11, cap 255.
		/// </summary>
		public static void Encode12MonthsStorageMedia(int twelveMonthsStorage, byte[] output) {
			//max = 2^8-1
			int maxNumber = (int)(Math.Pow(2, 8) - 1);
			if (twelveMonthsStorage > maxNumber) {
				twelveMonthsStorage = maxNumber;
			}
			AddBitsValueToOutput2(output, 11, 0, 7, (byte)twelveMonthsStorage);
		}

		/// <summary>
		/// Stores the new buy-box price as a 12-bit difference from the reconstructed lowest new
		/// price, in byte 6 and byte 7 bits 0-3, with a ×10 flag at byte 4 bit 7. There is no +1
		/// here; instead 0xFFF marks a missing buy box, and the 4094 cap keeps real differences
		/// from reaching it. Example: lowest 12340 and buy box 12500 store 160.
		/// </summary>
		public static void EncodeNewBuyBoxPrice(int newBuyBoxPrice, int decodedLowestNewPrice, byte[] output) {
			if (newBuyBoxPrice == 0) {
				//encode with 12 bit 0xfff, that means there is not buy box
				AddBitsValueToOutput2(output, 6, 0, 7, 0xff);
				AddBitsValueToOutput2(output, 7, 0, 3, bitMask[4]);
			}
			else {
				int diff = newBuyBoxPrice - decodedLowestNewPrice;
				if (diff < 0) {//in this size, b may > a, e.g. b = 11 and a = 10. The different scale may cause b < a
					throw new ArgumentException(String.Format("newBuyBoxPrice {0} is less than decoded lowest New Price {1}.", newBuyBoxPrice, decodedLowestNewPrice));
				}
				int maxDiff = Encode12UsedAnd3NewOffersClass.FirstSecondMaxUsedDiff;
				int diffScale = 0;
				// Example: a difference of 6000 exceeds 4094, so 600 is stored with the flag set
				// and decodes as 6000.
				if (diff > maxDiff) {
					diffScale = 1;
					diff = diff / 10;
					if (diff > maxDiff) {
						diff = maxDiff;
					}
				}
				AddBitsValueToOutput2(output, 6, 0, 7, (byte)(diff & 0xff));
				AddBitsValueToOutput2(output, 7, 0, 3, (byte)(diff >> 8 & bitMask[4]));
				AddBitsValueToOutput2(output, 4, 7, 7, (byte)diffScale);
			}
		}

		/// <summary>
		/// Same sales-score rule as the long layout: capped at 254, with negative values stored as
		/// 255.
		/// </summary>
		public static void EncodeSaleScore(int rate, byte[] output) {
			//max = 2^8 - 2, because 255 represent the target asin has no score
			if (rate > Math.Pow(2, 8) - 2) {
				rate = (int)(Math.Pow(2, 8) - 2);
			}
			if (rate < 0)
				rate = 255;
			AddBitsValueToOutput2(output, 0, 0, 7, (byte)rate);
		}
		/// <summary>
		/// Used buy-box version of EncodeNewBuyBoxPrice: a 12-bit difference from the reconstructed
		/// lowest used price in byte 1 and byte 2 bits 0-3, a ×10 flag at byte 2 bit 4, and 0xFFF
		/// for no buy box.
		/// </summary>
		public static void EncodeUsedBuyBoxPrice(int usedBuyBoxPrice, int decodedLowestUsedPrice, byte[] output) {
			if (usedBuyBoxPrice == 0) {
				//encode with 12 bit 0xfff, that means there is not buy box
				AddBitsValueToOutput2(output, 1, 0, 7, bitMask[8]);
				AddBitsValueToOutput2(output, 2, 0, 3, bitMask[4]);
			}
			else {
				int diff = usedBuyBoxPrice - decodedLowestUsedPrice;
				if (diff < 0) {//in this size, b may > a, e.g. b = 11 and a = 10. The different scale may cause b < a
					throw new ArgumentException(String.Format("newBuyBoxPrice {0} is less than decoded lowest New Price {1}.", usedBuyBoxPrice, decodedLowestUsedPrice));
				}
				int diffScale = 0;
				int maxDiff = (int)(Math.Pow(2, 12) - 2);
				if (diff > maxDiff) {
					diffScale = 1;
					diff = diff / 10;
					if (diff > maxDiff) {
						diff = maxDiff;
					}
				}
				AddBitsValueToOutput2(output, 1, 0, 7, (byte)(diff & 0xff));
				AddBitsValueToOutput2(output, 2, 0, 3, (byte)(diff >> 8));
				AddBitsValueToOutput2(output, 2, 4, 4, (byte)diffScale);
			}
		}

		/// <summary>
		/// Eleven bits with cap 2047: the low 8 in byte 12, the only field that needs the
		/// thirteenth byte, and the high 3 in byte 11 bits 4-6.
		/// </summary>
		public static void Encode12MonthsStorageNonMedia(int twelveMonthsStorage, byte[] output) {
			//max = 2^11-1
			int maxNumber = (int)(Math.Pow(2, 11) - 1);
			if (twelveMonthsStorage > maxNumber) {
				twelveMonthsStorage = maxNumber;
			}
			AddBitsValueToOutput2(output, 12, 0, 7, (byte)(twelveMonthsStorage & 0xff));
			AddBitsValueToOutput2(output, 11, 4, 6, (byte)(twelveMonthsStorage >> 8 & bitMask[3]));
		}

		/// <summary>
		/// Reverses EncodeNewBuyBoxPrice: a raw 0xFFF yields 0; otherwise the difference is scaled
		/// by ten if flagged and added to lowestNewPrice, which must be the same reconstructed
		/// value the encoder used.
		/// </summary>
		public static void DecodeNewBuyBoxPrice(int lowestNewPrice, byte[] input, out int newBuyBoxPrice) {
			int diffScale = GetValuefromBits2(input, 4, 7, 7);
			byte b8_11 = GetValuefromBits2(input, 6, 0, 7);
			byte b12_15 = GetValuefromBits2(input, 7, 0, 3);
			int newBuyBoxDiff = (b12_15 << 8) + b8_11;
			// 0xFFF is 4095, one above the largest difference the encoder stores.
			if (newBuyBoxDiff == 0x0FFF) {
				newBuyBoxPrice = 0;
			}
			else {
				if (diffScale == 1) {
					newBuyBoxDiff *= 10;
				}
				newBuyBoxPrice = lowestNewPrice + newBuyBoxDiff;
			}
		}
		/// <summary>
		/// Same as DecodeNewBuyBoxPrice, for the used buy-box fields in bytes 1-2 and the flag at
		/// byte 2 bit 4.
		/// </summary>
		public static void DecodeUsedBuyBoxPrice(int lowestUsedPrice, byte[] input, out int UsedBuyBoxPrice) {
			int diffScale = GetValuefromBits2(input, 2, 4, 4);
			byte b8_11 = GetValuefromBits2(input, 1, 0, 7);
			byte b12_15 = GetValuefromBits2(input, 2, 0, 3);
			int newUsedBuyBoxDiff = (b12_15 << 8) + b8_11;
			if (newUsedBuyBoxDiff == 0x0FFF) {
				UsedBuyBoxPrice = 0;
			}
			else {
				if (diffScale == 1) {
					newUsedBuyBoxDiff *= 10;
				}
				UsedBuyBoxPrice = lowestUsedPrice + newUsedBuyBoxDiff;
			}
		}
		//returns salesScore=-1 means there is no score

		public static void DecodeSalesScore(byte[] input, out int salesScore) {
			salesScore = GetValuefromBits2(input, 0, 0, 7);
			if (salesScore == 255) {
				salesScore = -1;
			}
		}
		public static void Decode12MonthsStorageMedia(byte[] input, out int twelveMonthsStorageFee) {
			twelveMonthsStorageFee = GetValuefromBits2(input, 11, 0, 7);
		}
		/// <summary>
		/// Eleven bits: byte 12 as bits 0-7 and byte 11 bits 4-6 as bits 8-10.
		/// </summary>
		public static void Decode12MonthsStorageNonMedia(byte[] input, out int twelveMonthsStorageFee) {
			int b8_15 = GetValuefromBits2(input, 12, 0, 7);
			int b16_22 = GetValuefromBits2(input, 11, 4, 6);
			twelveMonthsStorageFee = (b16_22 << 8) + b8_15;
		}

		/// <summary>
		/// Reads five 2-bit codes back; usedCondition needs at least five entries and is filled
		/// unconditionally, so absent offers read as 0.
		/// </summary>
		public static void DecodeUsedCondition(byte[] input, byte[] usedCondition) {
			usedCondition[0] = GetValuefromBits2(input, 14, 3, 4);
			usedCondition[1] = GetValuefromBits2(input, 14, 5, 6);
			usedCondition[2] = GetValuefromBits2(input, 14, 7, 7);
			byte b33 = GetValuefromBits2(input, 15, 0, 0);
			usedCondition[2] = (byte)(usedCondition[2] + (b33 << 1));
			usedCondition[3] = GetValuefromBits2(input, 15, 1, 2);
			usedCondition[4] = GetValuefromBits2(input, 15, 3, 4);
		}

		/// <summary>
		/// Rebuilds the totals by adding the FBA counts back to the stored non-FBA counts; the
		/// buffer length picks byte 17 or byte 30 for the used count, as in EncodeOffer.
		/// </summary>
		public static void DecodeOffer(byte[] input, out int usedOffer, out int newOffer, out int usedFBAOffer, out int newFBAOffer) {
			usedFBAOffer = GetValuefromBits2(input, 0, 0, 4);
			newFBAOffer = GetValuefromBits2(input, 0, 5, 7);//1st 3 bits of 2nd byte
			newFBAOffer = newFBAOffer + (GetValuefromBits2(input, 1, 0, 0) << 3);//the lowest bit of 3rd byte
			if (input.Length == Used5AndNew3OffersBytes)
				usedOffer = GetValuefromBits2(input, 17, 0, 7) + usedFBAOffer;
			else if (input.Length == Used12AndNew4OffersBytes)
				usedOffer = GetValuefromBits2(input, 30, 0, 7) + usedFBAOffer;
			else
				throw new ApplicationException(String.Format("Invalid output length: {0}. Should be either {1} or {2}", input.Length, Used5AndNew3OffersBytes, Used12AndNew4OffersBytes));
				
			// The new non-FBA count lives in byte 1 bits 1-6.
			newOffer = GetValuefromBits2(input, 1, 1, 6) + newFBAOffer;//6bits * in 3rd bytes
		}

		/// <summary>
		/// Rebuilds the 10-bit rank value and multiplies it by 10, 1000 or 10000 according to the
		/// two-bit rankBit read from byte 1 bit 7 and byte 2 bit 0.
		/// </summary>
		public static void DecodeRank(byte[] input, out ulong salesRank, out int rankBit) {
			rankBit = GetValuefromBits(input, 1, 7, 1);
			byte b8 = GetValuefromBits(input, 2, 0, 1);
			rankBit = (rankBit + (b8 << 1));
			salesRank = GetValuefromBits(input, 2, 1, 7);
			UInt64 tmp = GetValuefromBits(input, 3, 0, 3);
			salesRank = salesRank + (tmp << 7);

			// Multiplying restores only the band's resolution: stored 54 with rankBit 1 gives
			// 54000.
			if (2 == rankBit) {
				salesRank = (salesRank * 10000);
			}
			else if (1 == rankBit) {
				salesRank = salesRank * 1000;
			}
			else {
				salesRank = salesRank * 10;
			}
		}

		/// <summary>
		/// Reads the four ×10 flags from byte 3 bits 3-6 into a new array.
		/// </summary>
		private static void DecodeUsedPricingScale(byte[] output, out int[] pricingScale) {
			pricingScale = new int[4];
			pricingScale[0] = GetValuefromBits2(output, 3, 3, 3);
			pricingScale[1] = GetValuefromBits2(output, 3, 4, 4);
			pricingScale[2] = GetValuefromBits2(output, 3, 5, 5);
			pricingScale[3] = GetValuefromBits2(output, 3, 6, 6);
			return;
		}

		static void DecodeNewPricingDiffScale(byte[] input, out int[] pricingScale) {
			pricingScale = new int[3];
			pricingScale[0] = GetValuefromBits2(input, 14, 0, 0);
			pricingScale[1] = GetValuefromBits2(input, 14, 1, 1);
			if (input.Length == Used5AndNew3OffersBytes)
				return;

			pricingScale[2] = GetValuefromBits2(input, 32, 7, 7);
			return;
		}

		/// <summary>
		/// Rebuilds up to usedOfferNumber prices, at most five, from the lowest price and the
		/// chained differences. For each difference 1 is subtracted, the value is scaled by ten
		/// when its flag is set, and the result is added to the previous price. Entries that are
		/// not reached keep whatever the caller's array held.
		/// </summary>
		public static void DecodeUsedPrice(byte[] input, int[] pricingScale, int usedOfferNumber, ref int[] usedPrice) {

			if (usedOfferNumber > 0) {
				// The lowest price comes from byte 4, byte 10 bits 4-7 and byte 16 bit 5; its own
				// flag is byte 3 bit 7, separate from pricingScale.
				usedPrice[0] = GetValuefromBits2(input, 4, 0, 7);
				byte b12 = GetValuefromBits2(input, 10, 4, 7);
				usedPrice[0] = usedPrice[0] + (b12 << 8);
				b12 = GetValuefromBits2(input, 16, 5, 5);
				usedPrice[0] = usedPrice[0] + (b12 << 12);
				byte scale = GetValuefromBits2(input, 3, 7, 7);
				if (scale == 1) {
					usedPrice[0] = usedPrice[0] * 10;
				}
				if (usedOfferNumber > 1) {
					int diff = GetValuefromBits2(input, 5, 0, 7);
					b12 = GetValuefromBits2(input, 9, 0, 2);
					diff = diff + (b12 << 8);
					b12 = GetValuefromBits2(input, 16, 7, 7);
					diff = diff + (b12 << 11);
					// Zero is the empty-offer code the encoder reserves, so a zero field ends the
					// chain even when usedOfferNumber is larger.
					if (diff != 0) {
						diff = diff - 1;
						if (1 == pricingScale[0]) {
							diff = diff * 10;
						}
						usedPrice[1] = usedPrice[0] + diff;
						if (usedOfferNumber > 2) {
							// input[6] is the whole byte, the same as reading bits 0-7.
							diff = input[6];
							b12 = GetValuefromBits2(input, 9, 3, 5);
							diff = diff + (b12 << 8);
							b12 = GetValuefromBits2(input, 16, 6, 6);
							diff = diff + (b12 << 11);
							if (diff != 0) {
								diff = diff - 1;
								if (1 == pricingScale[1]) {
									diff = diff * 10;
								}
								usedPrice[2] = usedPrice[1] + diff;
								if (usedOfferNumber > 3) {
									diff = input[7];
									b12 = GetValuefromBits2(input, 9, 6, 7);
									diff = diff + (b12 << 8);
									b12 = GetValuefromBits2(input, 10, 0, 0);
									diff = diff + (b12 << 10);
									if (diff != 0) {
										diff = diff - 1;
										if (1 == pricingScale[2]) {
											diff = diff * 10;
										}
										usedPrice[3] = usedPrice[2] + diff;
										if (usedOfferNumber > 4) {
											diff = input[8];
											b12 = GetValuefromBits2(input, 10, 1, 3);
											diff = diff + (b12 << 8);
											if (diff != 0) {
												diff = diff - 1;
												if (1 == pricingScale[3]) {
													diff = diff * 10;
												}
												usedPrice[4] = usedPrice[3] + diff;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return;
		}

		/// <summary>
		/// Mirrors DecodeUsedPrice for new prices, adding the long layout's extra high bits and
		/// fourth price only when the buffer is 35 bytes. In the short layout the results are still
		/// in tens; Decode12UsedAnd4NewOffers multiplies them by ten.
		/// </summary>
		public static void DecodeNewPrice(byte[] input, int[] pricingScale, int newOfferNumber, ref int[] newPrice) {
			if (newOfferNumber > 0) {
				newPrice[0] = input[11];
				byte b14 = GetValuefromBits2(input, 12, 7, 7);
				newPrice[0] = newPrice[0] + (b14 << 8);
				b14 = GetValuefromBits2(input, 13, 7, 7);
				newPrice[0] = newPrice[0] + (b14 << 9);
				if (input.Length == Used12AndNew4OffersBytes) {
					b14 = GetValuefromBits2(input, 31, 0, 2);
					newPrice[0] = newPrice[0] + (b14 << 10);

				}
				// The flag at byte 14 bit 2 scales only the lowest price.
				byte scale = GetValuefromBits2(input, 14, 2, 2);
				if (scale == 1) {
					newPrice[0] = newPrice[0] * 10;
				}
				if (newOfferNumber > 1) {
					int diff = GetValuefromBits2(input, 12, 0, 6);
					if (input.Length == Used12AndNew4OffersBytes)
						diff += GetValuefromBits2(input, 31, 3, 7) << 7;
					
					// A zero field is the reserved empty-offer code and ends the chain.
					if (diff != 0) {
						diff = diff - 1;
						if (1 == pricingScale[0]) {
							diff = diff * 10;
						}
						newPrice[1] = newPrice[0] + diff;
						if (newOfferNumber > 2) {
							diff = GetValuefromBits2(input, 13, 0, 6);
							if (input.Length == Used12AndNew4OffersBytes)
								diff += GetValuefromBits2(input, 32, 0, 3) << 7;
							if (diff != 0) {
								diff = diff - 1;
								if (1 == pricingScale[1]) {
									diff = diff * 10;
								}
								newPrice[2] = newPrice[1] + diff;
								// The fourth difference exists only in the 35-byte layout; the
								// length test keeps the short layout from reading bytes 32-33,
								// which it does not have.
								if (newOfferNumber > 3 && input.Length != Used5AndNew3OffersBytes) {
									diff = input[33];
									b14 = GetValuefromBits2(input, 32, 4, 6);
									diff = diff + (b14 << 8);
									if (diff != 0) {
										diff = diff - 1;
										if (1 == pricingScale[2]) {
											diff = diff * 10;
										}
										newPrice[3] = newPrice[2] + diff;

									}
								}
							}
						}
					}
				}
			}
			return;
		}


		/// <summary>
		/// Counts leading positive prices and stops at the first zero or negative one; e.g. {500,
		/// 700, 0, 900} gives 2.
		/// </summary>
		static int GetNumberofValidPrices(IEnumerable<int> prices) {
			int counter = 0;
			foreach (int price in prices) {
				if (price > 0) {
					counter++;
				}
				else {
					break;
				}
			}
			return counter;
		}

		/// <summary>
		/// Inverse of EncodeAvgSalesRank: the 9-bit code comes from byte 5 and byte 4 bit 4 and the
		/// band from byte 4 bits 5-6, then code × reverse ratio + band start is truncated to an
		/// integer. The result is approximate: band 1 with code 254 gives 248035 + 1000 = 249035.
		/// </summary>
		public static void DecodeAvgSalesRank(byte[] input, out UInt64 avgSalesRank) {
			int b4_11 = GetValuefromBits2(input, 5, 0, 7);
			int b12_15 = GetValuefromBits2(input, 4, 4, 4);
			int rank = b4_11 + (b12_15 << 8);

			int flag = GetValuefromBits2(input, 4, 5, 6);
			switch (flag) {
				case 0:
					avgSalesRank = (UInt64)(rank * reverseRatio1K);
					break;
				case 1:
					avgSalesRank = (UInt64)(rank * reverseRatio500K) + 1000;
					break;
				case 2:
					avgSalesRank = (UInt64)(rank * reverseRatio1M + 500000);
					break;
				default:
					avgSalesRank = (UInt64)(rank * reverseRatio30M + 1000000);
					break;
			}
		}

		/// <summary>
		/// Media fee: byte 8 plus byte 7 bits 5-7 as bits 8-10.
		/// </summary>
		public static void DecodeFBAFeeMedia(byte[] input, out int fbaFee) {
			int b8_15 = GetValuefromBits2(input, 8, 0, 7);
			int b16_18 = GetValuefromBits2(input, 7, 5, 7);
			fbaFee = (b16_18 << 8) + b8_15;
		}

		public static void DecodeIsNewBBAlsoAzPrice(byte[] input, out bool isAzPrice) {
			isAzPrice = (GetValuefromBits2(input, 7, 4, 4) == 1);
		}
		/// <summary>
		/// Adds byte 10 bits 0-1 as bits 11-12 on top of the media fee layout.
		/// </summary>
		public static void DecodeFBAFeeNonMedia(byte[] input, out int fbaFee) {
			byte b8_15 = GetValuefromBits2(input, 8, 0, 7);
			byte b16_18 = GetValuefromBits2(input, 7, 5, 7);
			byte b19 = GetValuefromBits2(input, 10, 0, 1);
			fbaFee = (b19 << 11) + (b16_18 << 8) + b8_15;
		}
		public static void DecodeOneMonthStorageFeeMedia(byte[] input, out int oneMonthStorageFee) {
			oneMonthStorageFee = GetValuefromBits2(input, 9, 0, 6);
		}
		/// <summary>
		/// Joins the 9-bit fee from byte 9 bits 0-6, byte 10 bit 2 and byte 11 bit 7.
		/// </summary>
		public static void DecodeOneMonthStorageFeeNonMedia(byte[] input, out int oneMonthStorageFee) {
			byte b8_14 = GetValuefromBits2(input, 9, 0, 6);
			byte b15 = GetValuefromBits2(input, 10, 2, 2);
			byte b16 = GetValuefromBits2(input, 11, 7, 7);
			oneMonthStorageFee = (b16 << 8) + (b15 << 7) + b8_14;
		}


		public static void DecodeConditionOverWrite(byte[] input, out bool overwrite) {
			overwrite = (GetValuefromBits2(input, 4, 3, 3) == 1);
		}

		public static void DecodeWeightMedia(byte[] input, out int weight) {
			weight = GetValuefromBits2(input, 10, 0, 6);
		}
		/// <summary>
		/// Byte 10 bits 3-7 give the low five bits and byte 11 bits 0-3 the rest.
		/// </summary>
		public static void DecodeWeightNonMedia(byte[] input, out int weight) {
			byte b8_12 = GetValuefromBits2(input, 10, 3, 7);
			byte b13_15 = GetValuefromBits2(input, 11, 0, 3);
			weight = (b13_15 << 5) + b8_12;
		}

		/// <summary>
		/// Entry point for decoding an 18- or 35-byte buffer made by Encode12UsedAnd4NewOffers with
		/// the same encodeType, reading fields in the order they were written. The arrays are
		/// filled in place and must be large enough: in the long mode usedCondition needs 12
		/// entries and isFBA 15, which are written unconditionally, and usedPrice 12 when the chain
		/// runs its full length.
		/// </summary>
		public static void Decode12UsedAnd4NewOffers(EncodeType encodeType, byte[] input, int[] usedPrice, int[] newPrice, out int usedOfferNumber, out int newOfferNumber, out int usedFBAOfferNumber, out int newFBAOfferNumber, byte[] usedCondition, out UInt64 salesRank, bool[] isFBA
			, out int usedBuyBoxIndex, out int newBuyBoxIndex, out bool isNewBuyBoxAmazonPrice, out bool is4thNewOfferFBA
			, out int rankBit) {

			DecodeOffer(input, out usedOfferNumber, out newOfferNumber, out usedFBAOfferNumber, out newFBAOfferNumber);
			DecodeRank(input, out salesRank, out rankBit);
			int[] pricingscale;
			// The one local array first receives the used flags and is then replaced by the new
			// flags; the used ones are consumed before that happens.
			DecodeUsedPricingScale(input, out pricingscale);
			DecodeUsedPrice(input, pricingscale, usedOfferNumber, ref usedPrice);
			DecodeNewPricingDiffScale(input, out pricingscale);
			DecodeNewPrice(input, pricingscale, newOfferNumber, ref newPrice);
			DecodeUsedCondition(input, usedCondition);
			DecodeisFBA(input, ref isFBA);
			if (encodeType == EncodeType.Encode5UsedAnd3New) {
				// Every element is multiplied, including slots DecodeNewPrice did not fill, so the
				// earlier contents of those slots are scaled too.
				for (var i = 0; i < newPrice.Length; i++) {
					newPrice[i] *= 10;
				}
				// The short layout has no buy-box indexes or fourth new offer, so fixed defaults
				// are returned.
				is4thNewOfferFBA = false;
				usedBuyBoxIndex = 0;
				newBuyBoxIndex = 0;
				isNewBuyBoxAmazonPrice = false;
			}
			else {
				int[] decodedAdditionalUsedPricingScale;
				DecodeAdditionalUsedPricingScale(input, out decodedAdditionalUsedPricingScale);
				// Continues from usedPrice[4], so it relies on DecodeUsedPrice having filled the
				// first five entries; it ignores usedOfferNumber and stops only at a zero
				// difference field.
				DecodeAdditionalUsedPrice(input, decodedAdditionalUsedPricingScale, usedPrice);
				DecodeAdditionalUsedCondition(input, ref usedCondition);
				DecodeAdditionalIsFBA(input, ref isFBA, out is4thNewOfferFBA);
				DecodeUsedBuyBoxIndexNewBuyBoxIndexIsNewBuyBoxAmazon(input, out usedBuyBoxIndex, out newBuyBoxIndex, out isNewBuyBoxAmazonPrice);
			}
		}

		/// <summary>
		/// Writes isFBA indexes 8 to 14 from byte 17 bits 0-6, whatever the offer count.
		/// </summary>
		private static void DecodeAdditionalIsFBA(byte[] input, ref bool[] isFBA, out bool is4thNewOfferFBA) {
			for (int i = 0; i < 7; i++) {
				isFBA[i + 8] = (GetValuefromBits2(input, 17, i, i) == 1);
			}
			is4thNewOfferFBA = (GetValuefromBits2(input, 34, 0, 0) == 1);
		}

		/// <summary>
		/// Inverse of the buy-box packing in byte 34 bits 1-7: a 4-bit used index, a 2-bit new
		/// index and a single flag.
		/// </summary>
		private static void DecodeUsedBuyBoxIndexNewBuyBoxIndexIsNewBuyBoxAmazon(byte[] input, out int usedBuyBoxIndex, out int newBuyBoxIndex, out bool isNewBuyBoxAmazon) {
			usedBuyBoxIndex = GetValuefromBits2(input, 34, 1, 4);
			if (usedBuyBoxIndex == 15) {// we use 15 to precent -1 index, which means there is no used buy box. if no used buy box, we return -1
				usedBuyBoxIndex = -1;
			}
			newBuyBoxIndex = GetValuefromBits2(input, 34, 5, 6);
			isNewBuyBoxAmazon = (GetValuefromBits2(input, 34, 7, 7) == 1);
		}

		/// <summary>
		/// Writes usedCondition indexes 5 to 11; the last code's high bit comes from byte 27 bit 3.
		/// </summary>
		private static void DecodeAdditionalUsedCondition(byte[] input, ref byte[] usedCondition) {
			usedCondition[5] = GetValuefromBits2(input, 28, 3, 4);
			usedCondition[6] = GetValuefromBits2(input, 28, 5, 6);
			usedCondition[7] = GetValuefromBits2(input, 28, 7, 7);
			int b40 = GetValuefromBits2(input, 29, 0, 0);
			usedCondition[7] = (byte)(usedCondition[7] + (b40 << 1));
			usedCondition[8] = GetValuefromBits2(input, 29, 1, 2);
			usedCondition[9] = GetValuefromBits2(input, 29, 3, 4);
			usedCondition[10] = GetValuefromBits2(input, 29, 5, 6);
			usedCondition[11] = GetValuefromBits2(input, 29, 7, 7);
			b40 = GetValuefromBits2(input, 27, 3, 3);
			usedCondition[11] = (byte)(usedCondition[11] + (b40 << 1));
		}

		private static void DecodeAdditionalUsedPricingScale(byte[] input, out int[] pricingScale) {
			pricingScale = new int[7];
			pricingScale[0] = GetValuefromBits2(input, 27, 4, 4);
			pricingScale[1] = GetValuefromBits2(input, 27, 5, 5);
			pricingScale[2] = GetValuefromBits2(input, 27, 6, 6);
			pricingScale[3] = GetValuefromBits2(input, 27, 7, 7);
			pricingScale[4] = GetValuefromBits2(input, 28, 0, 0);
			pricingScale[5] = GetValuefromBits2(input, 28, 1, 1);
			pricingScale[6] = GetValuefromBits2(input, 28, 2, 2);
		}


		/// <summary>
		/// Rebuilds used prices at indexes 5-11 from usedPrice[4] and returns at the first zero
		/// difference field. Each step undoes the encoder's +1 and applies its own flag from
		/// pricingScaleArray. Example: with usedPrice[4] = 2000, a stored 301 with flag 0 gives
		/// usedPrice[5] = 2300.
		/// </summary>
		private static void DecodeAdditionalUsedPrice(byte[] input, int[] pricingScaleArray, int[] usedPrice) {
			int diff = input[18];
			byte b12 = GetValuefromBits2(input, 17, 7, 7);
			diff = diff + (b12 << 8);
			b12 = GetValuefromBits2(input, 25, 0, 1);
			diff = diff + (b12 << 9);
			if (diff == 0) {
				return;
			}
			diff = diff - 1;
			if (1 == pricingScaleArray[0]) {
				diff = diff * 10;
			}

			usedPrice[5] = usedPrice[4] + diff;
			diff = input[19];
			b12 = GetValuefromBits2(input, 25, 2, 4);
			diff = diff + (b12 << 8);
			if (diff == 0) {
				return;
			}
			diff = diff - 1;
			if (1 == pricingScaleArray[1]) {
				diff = diff * 10;
			}
			usedPrice[6] = usedPrice[5] + diff;
			diff = input[20];
			b12 = GetValuefromBits2(input, 25, 5, 7);
			diff = diff + (b12 << 8);
			if (diff == 0) {
				return;
			}
			diff = diff - 1;
			if (1 == pricingScaleArray[2]) {
				diff = diff * 10;
			}
			usedPrice[7] = usedPrice[6] + diff;
			diff = input[21];
			b12 = GetValuefromBits2(input, 26, 0, 2);
			diff = diff + (b12 << 8);
			if (diff == 0) {
				return;
			}
			diff = diff - 1;
			if (1 == pricingScaleArray[3]) {
				diff = diff * 10;
			}
			usedPrice[8] = usedPrice[7] + diff;

			diff = input[22];
			b12 = GetValuefromBits2(input, 26, 3, 5);
			diff = diff + (b12 << 8);
			if (diff == 0) {
				return;
			}
			diff = diff - 1;
			if (1 == pricingScaleArray[4]) {
				diff = diff * 10;
			}
			usedPrice[9] = usedPrice[8] + diff;

			diff = input[23];
			b12 = GetValuefromBits2(input, 26, 6, 7);
			int b24 = GetValuefromBits2(input, 27, 0, 0);
			// The sixth difference comes from three places: byte 23, byte 26 bits 6-7 as bits 8-9,
			// and byte 27 bit 0 as bit 10.
			diff = diff + (b12 << 8) + (b24 << 10);
			if (diff == 0) {
				return;
			}
			diff = diff - 1;
			if (1 == pricingScaleArray[5]) {
				diff = diff * 10;
			}
			usedPrice[10] = usedPrice[9] + diff;

			diff = input[24];
			b12 = GetValuefromBits2(input, 27, 1, 2);
			diff = diff + (b12 << 8);
			if (diff == 0) {
				return;
			}
			diff = diff - 1;
			if (1 == pricingScaleArray[6]) {
				diff = diff * 10;
			}
			usedPrice[11] = usedPrice[10] + diff;
		}

		/// <summary>
		/// Inverse of EncodeItemInfoFor12Used4New; isMedia must match the value used when encoding,
		/// because bytes 4-8 are read differently.
		/// </summary>
		public static void DecodeItemInfoFor12Used4New(
			bool isMedia, byte[] input, out int fbaFee, out int oneMonthStorageFee, out int weight, out bool conditionOverwriteForUsedBuyBox, out bool conditionOverwriteForFirstFBAOffer, out ulong avgSalesRank, out int twelveMonthsStorageFee, out int salesScore, out int AmazonSoldPrice, out bool hasNewBuyBox) {
			DecodeSalesScore12Used4New(input, out salesScore);
			DecodeAmazonSoldPrice12Used4New(input, out AmazonSoldPrice);
			DecodeHasNewBuyBox12Used4New(input, out hasNewBuyBox);
			DecodeConditionOverWrite12Used4New(input, out conditionOverwriteForUsedBuyBox, out conditionOverwriteForFirstFBAOffer);
			DecodeAvgSalesRank12Used4New(input, out avgSalesRank);
			if (isMedia) {
				DecodeFBAFeeMedia12Used4New(input, out fbaFee);
				DecodeOneMonthStorageFeeMedia12Used4New(input, out oneMonthStorageFee);
				DecodeWeightMedia12Used4New(input, out weight);
				Decode12MonthsStorageMedia12Used4New(input, out twelveMonthsStorageFee);
			}
			else {
				DecodeFBAFeeNonMedia12Used4New(input, out fbaFee);
				DecodeOneMonthStorageFeeNonMedia12Used4New(input, out oneMonthStorageFee);
				DecodeWeightNonMedia12Used4New(input, out weight);
				Decode12MonthsStorageNonMedia12Used4New(input, out twelveMonthsStorageFee);
			}
		}

		private static void DecodeHasNewBuyBox12Used4New(byte[] input, out bool hasNewBuyBox) {
			byte b34 = GetValuefromBits2(input, 2, 2, 2);
			hasNewBuyBox = b34 == 1;
		}

		public static void Decode12MonthsStorageNonMedia12Used4New(byte[] input, out int twelveMonthsStorageFee) {
			int b8_14 = GetValuefromBits2(input, 8, 0, 7);
			// Byte 4 bit 7 supplies bit 8 of the nine-bit value.
			int b15_16 = GetValuefromBits2(input, 4, 7, 7);
			twelveMonthsStorageFee = b8_14 + (b15_16 << 8);
		}
		public static void DecodeWeightNonMedia12Used4New(byte[] input, out int weight) {
			byte b7_13 = GetValuefromBits2(input, 7, 0, 7);
			byte b14 = GetValuefromBits2(input, 4, 6, 6);
			weight = b7_13 + (b14 << 8);
		}
		public static void DecodeOneMonthStorageFeeNonMedia12Used4New(byte[] input, out int oneMonthStorageFee) {
			byte b8_14 = GetValuefromBits2(input, 6, 0, 7);
			byte b15 = GetValuefromBits2(input, 4, 5, 5);
			oneMonthStorageFee = b8_14 + (b15 << 8);
		}
		public static void DecodeFBAFeeNonMedia12Used4New(byte[] input, out int fbaFee) {
			byte b8_15 = GetValuefromBits2(input, 5, 0, 7);
			byte b16_19 = GetValuefromBits2(input, 4, 1, 4);
			fbaFee = b8_15 + (b16_19 << 8);
		}
		public static void Decode12MonthsStorageMedia12Used4New(byte[] input, out int twelveMonthsStorageFee) {
			twelveMonthsStorageFee = GetValuefromBits2(input, 7, 0, 6);
		}
		public static void DecodeWeightMedia12Used4New(byte[] input, out int weight) {
			weight = GetValuefromBits2(input, 6, 0, 7);
		}
		public static void DecodeOneMonthStorageFeeMedia12Used4New(byte[] input, out int oneMonthStorageFee) {
			// The low five bits come from byte 4 bits 3-7 and the sixth bit from byte 7 bit 7.
			oneMonthStorageFee = GetValuefromBits2(input, 4, 3, 7);
			oneMonthStorageFee = oneMonthStorageFee + (GetValuefromBits2(input, 7, 7, 7) << 5);
		}

		public static void DecodeFBAFeeMedia12Used4New(byte[] input, out int fbaFee) {
			int b8_15 = GetValuefromBits2(input, 5, 0, 7);
			int b16_17 = GetValuefromBits2(input, 4, 1, 2);
			fbaFee = (b16_17 << 8) + b8_15;
		}

		/// <summary>
		/// Same band decoding as DecodeAvgSalesRank, reading the code from byte 3 and byte 4 bit 0
		/// and the band from byte 2 bits 6-7.
		/// </summary>
		public static void DecodeAvgSalesRank12Used4New(byte[] input, out ulong avgSalesRank) {
			int b8_15 = GetValuefromBits2(input, 3, 0, 7);
			int b16 = GetValuefromBits2(input, 4, 0, 0);
			int rank = b8_15 + (b16 << 8);

			int flag = GetValuefromBits2(input, 2, 6, 7);
			switch (flag) {
				case 0:
					avgSalesRank = (UInt64)(rank * reverseRatio1K);
					break;
				case 1:
					avgSalesRank = (UInt64)(rank * reverseRatio500K) + 1000;
					break;
				case 2:
					avgSalesRank = (UInt64)(rank * reverseRatio1M + 500000);
					break;
				default:
					avgSalesRank = (UInt64)(rank * reverseRatio30M + 1000000);
					break;
			}
		}

		public static void DecodeConditionOverWrite12Used4New(byte[] input, out bool conditionOverwriteForUsedBuyBox, out bool conditionOverwriteForFirstFBAOffer) {
			conditionOverwriteForUsedBuyBox = (GetValuefromBits2(input, 2, 4, 4) == 1);
			conditionOverwriteForFirstFBAOffer = (GetValuefromBits2(input, 2, 5, 5) == 1);
		}

		/// <summary>
		/// A set flag at byte 2 bit 3 means the stored 10-bit value was divided by ten, so it is
		/// multiplied back; the last digit is lost, e.g. 4567 decodes as 4560.
		/// </summary>
		public static void DecodeAmazonSoldPrice12Used4New(byte[] input, out int AmazonSoldPrice) {
			bool flag = (GetValuefromBits2(input, 2, 3, 3) == 1);
			int b8_15 = GetValuefromBits2(input, 1, 0, 7);
			int b16_17 = GetValuefromBits2(input, 2, 0, 1);
			AmazonSoldPrice = b8_15 + (b16_17 << 8);
			if (flag) {
				AmazonSoldPrice *= 10;
			}
		}
		//returns salesScore=-1 means there is no score
		public static int DecodeSalesScore12Used4New(byte[] input, out int salesScore) {
			salesScore = GetValuefromBits2(input, 0, 0, 7);
			if (salesScore == 255) {
				salesScore = -1;
			}
			return salesScore;
		}

		/// <summary>
		/// Inverse of EncodeItemInfo5Used3New. lowestUsedPrice and lowestNewPrice must be the
		/// decoded lowest prices from the offer buffer, because both buy-box prices are rebuilt as
		/// differences from them, and isMedia selects the same field layout that was used when
		/// encoding.
		/// </summary>
		public static void DecodeItemInfo5Used3New(
			bool isMedia, byte[] input, int lowestUsedPrice, int lowestNewPrice, out int fbaFee, out int oneMonthStorageFee, out int weight, out bool conditionOverwrite,
			out ulong avgSalesRank,
			out int newBuyBoxPrice, out bool isNewBuyBoxAzPrice, out int twelveMonthsStorageFee,
			out int soldHistoryRate, out int usedBuyBoxPrice, out int usedBuyBoxCondition, out int AmazonSoldPrice) {
			DecodeSalesScore(input, out soldHistoryRate);
			DecodeUsedBuyBoxPrice(lowestUsedPrice, input, out usedBuyBoxPrice);
			DecodeUsedBuyBoxCondition(input, out usedBuyBoxCondition);
			DecodeAmazonSoldPrice(input, out AmazonSoldPrice);
			DecodeIsNewBBAlsoAzPrice(input, out isNewBuyBoxAzPrice);
			DecodeNewBuyBoxPrice(lowestNewPrice, input, out newBuyBoxPrice);
			DecodeConditionOverWrite(input, out conditionOverwrite);
			DecodeAvgSalesRank(input, out avgSalesRank);
			if (isMedia) {
				DecodeFBAFeeMedia(input, out fbaFee);
				DecodeOneMonthStorageFeeMedia(input, out oneMonthStorageFee);
				DecodeWeightMedia(input, out weight);
				Decode12MonthsStorageMedia(input, out twelveMonthsStorageFee);
			}
			else {
				DecodeFBAFeeNonMedia(input, out fbaFee);
				DecodeOneMonthStorageFeeNonMedia(input, out oneMonthStorageFee);
				DecodeWeightNonMedia(input, out weight);
				Decode12MonthsStorageNonMedia(input, out twelveMonthsStorageFee);
			}
		}

		/// <summary>
		/// The 11-bit value comes from byte 3 and byte 4 bits 0-2 and is multiplied by ten when
		/// byte 2 bit 7 is set.
		/// </summary>
		private static void DecodeAmazonSoldPrice(byte[] input, out int amazonSoldPrice) {
			bool flag = (GetValuefromBits2(input, 2, 7, 7) == 1);
			int b8_15 = GetValuefromBits2(input, 3, 0, 7);
			int b16_18 = GetValuefromBits2(input, 4, 0, 2);
			amazonSoldPrice = b8_15 + (b16_18 << 8);
			if (flag) {
				amazonSoldPrice *= 10;
			}
		}

		/// <summary>
		/// Joins byte 2 bits 5-6 as the low two bits with byte 9 bit 7 as bit 2, giving 0-7.
		/// </summary>
		private static void DecodeUsedBuyBoxCondition(byte[] input, out int usedBuyBoxCondition) {
			byte b34_35 = GetValuefromBits2(input, 2, 5, 6);
			byte b36 = GetValuefromBits2(input, 9, 7, 7);
			usedBuyBoxCondition = b34_35 + (b36 << 2);
		}

		/// <summary>
		/// Counts how many of the first five entries and how many of entries five to nine are
		/// non-zero; the array needs at least ten entries.
		/// </summary>
		private static void GetBucketsNumber(byte[] numberofOffersinSameBucket, out int usedOfferBucketsNumber, out int newOffersBucketNumber) {
			usedOfferBucketsNumber = 0;
			newOffersBucketNumber = 0;
			for (int i = 0; i < 5; i++) {
				if (numberofOffersinSameBucket[i] > 0)
					usedOfferBucketsNumber++;
				if (numberofOffersinSameBucket[i + 5] > 0)
					newOffersBucketNumber++;
			}
		}


		/// <summary>
		/// Reads bit i of byte 21 into entry i; GetValuefromBits shifts a single byte, so entries
		/// from index 8 on read false.
		/// </summary>
		public static void DecodeMultipleOffersinBucket(byte[] input, bool[] multipleOffersinBucket) {
			for (int i = 0; i < multipleOffersinBucket.Length; i++) {
				multipleOffersinBucket[i] = (GetValuefromBits(input, 21, i, 1) == 1);
			}
			return;
		}

		/// <summary>
		/// Reads 3-bit counts from bytes 17-20; entries 8 and 9 are built from two bits in byte 18
		/// or 19 bits 6-7 plus a third bit from byte 20 bit 6 or 7.
		/// </summary>
		public static void DecodeNumberofOffersinSameBucket(byte[] input, byte[] numberofOffersinSameBucket) {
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
			numberofOffersinSameBucket[8] = (byte)(numberofOffersinSameBucket[8] | (GetValuefromBits(input, 20, 6, 1) << 2));
			numberofOffersinSameBucket[9] = (byte)(numberofOffersinSameBucket[9] | (GetValuefromBits(input, 20, 7, 1) << 2));
		}

		/// <summary>
		/// Reads back the eight flags written by EncodeIsFBA; isFBA needs at least eight entries.
		/// </summary>
		public static void DecodeisFBA(byte[] input, ref bool[] isFBA) {
			isFBA[0] = (GetValuefromBits2(input, 15, 5, 5) == 1);
			isFBA[1] = (GetValuefromBits2(input, 15, 6, 6) == 1);
			isFBA[2] = (GetValuefromBits2(input, 15, 7, 7) == 1);
			isFBA[3] = (GetValuefromBits2(input, 16, 0, 0) == 1);
			isFBA[4] = (GetValuefromBits2(input, 16, 1, 1) == 1);
			isFBA[5] = (GetValuefromBits2(input, 16, 2, 2) == 1);
			isFBA[6] = (GetValuefromBits2(input, 16, 3, 3) == 1);
			isFBA[7] = (GetValuefromBits2(input, 16, 4, 4) == 1);
		}


		/// <summary>
		/// Converts an inclusive start..end range into a length for GetValuefromBits; only an end
		/// above 7 is rejected.
		/// </summary>
		static byte GetValuefromBits2(byte[] input, int bytesIndex, int startPosition, int endPosition) {
			if (endPosition > 7) {
				throw new Exception(String.Format("endPosition: {0} > 7", endPosition));
			}
			return GetValuefromBits(input, bytesIndex, startPosition, endPosition - startPosition + 1);
		}

		/// <summary>
		/// Shifts the byte right by starter and masks length bits: byte 0xB4 with starter 2 and
		/// length 3 gives (180 &gt;&gt; 2) &amp; 7 = 45 &amp; 7 = 5.
		/// </summary>
		static byte GetValuefromBits(byte[] input, int bytesIndex, int starter, int length) {
			byte value = input[bytesIndex];
			byte value2 = (byte)(value >> starter);
			byte mask = (byte)((1 << length) - 1);
			return (byte)(value2 & mask);
		}

		

		/// <summary>
		/// Splits the low ten bits of input into five 2-bit fields and stores 3 minus each, so a
		/// stored 0 reads as 3. Example: input 6 (binary 0110) gives 3 − 2 = 1, 3 − 1 = 2, then 3,
		/// 3, 3. Unlike the rest of the class this is an instance method.
		/// </summary>
		internal void GetCondition(short input, int[] condition) {
			condition[0] = 3 - (input & 0x3);
			condition[1] = 3 - (input >> 2 & 0x3);
			condition[2] = 3 - (input >> 4 & 0x3);
			condition[3] = 3 - (input >> 6 & 0x3);
			condition[4] = 3 - (input >> 8 & 0x3);
			return;
		}
	}
}
