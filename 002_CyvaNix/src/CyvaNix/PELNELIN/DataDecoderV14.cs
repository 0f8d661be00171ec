/*
 * Builds an ItemResult for one item by reading fixed-size records at offset keyPos times the
 * record size from several data files under ConfigManager.DataPath. The value file supplies offer
 * prices, counts, conditions, rank and FBA flags. Its decoded locals (raw prices, lowestPricePos,
 * lowestPriceFbaPos, LowestPriceUsedCondition) then feed the FBA step, so that step must come
 * after it. Market, media-type, restricted-list, title and bw files follow. Some later steps
 * overwrite earlier results: the d_types lookup replaces Media2, and the bw file replaces Rank.
 * Shipping credits are filled in last.
 */
using System;
using System.IO;
using Interface;

namespace CyvaNix.PELNELIN
{	
	public class DataDecoderV14
	{
		internal ItemResult DecodeItem(string isbnOrUPC, DataFile dataFile, BarcodeTypeEnum barcodeType, int keyPos)
		{
			// Prices are stored as integers in hundredths and weight in tenths, so a raw 1299
			// becomes 12.99 and a weight of 37 becomes 3.7.
			const decimal ten = 10;
			const decimal bonusDivide = 100;
			ItemResult info = new ItemResult {Found = true};
            // The arrays are sized for the larger premium layout (12 used, 4 new) whichever
            // encoding is decoded.
            info.NewOfferPrices = new decimal[4];
            info.UsedOfferPrices = new decimal[12];
            info.FBAIndicationForUsedOffers = new bool[12];
            info.FBAIndicationForNewOffers = new bool[4];
            info.UsedBucketSize = new int[12];
            info.NewBucketSize = new int[4];
            info.UsedIsMultipleAtLowest = new bool[5];
            info.NewIsMultipleAtLowest = new bool[5];
            var usedOfferPrices = new int[12];
            var newOfferPrices = new int[4];
            var usedConditions = new byte[12];
            const int indMaxSize = 15;
            // The 15 flags map as follows: 0-4 to used slots 0-4, 5-7 to new slots 0-2, and 8-14
            // to used slots 5-11 (for example, flag 8 goes to used slot 5).
            var IndicationUsd = new bool[indMaxSize];
            // -1 means no position. These stay -1 when there is no value file, which skips the
            // premium buy-box assignments below.
            int lowestPriceFbaPos = -1;
            int lowestPricePos = -1;
            bool lowestPriceFbaConditionU = false;
            bool lowestNewFbaEnabled = false;
            int LowestPriceUsedCondition = 0;

            // This is the default media type, and it is replaced if d_types.txt has an entry for
            // this barcode.
            info.Media2 = (MediaType2)dataFile.CategoryID;

			bool IsMediaWeight = dataFile.IsMediaWeight;
			// With an empty value file name, Found stays true unless dataFile.Reject is set, and
			// the prices stay zero.
			if (!dataFile.ValFileName.Equals(String.Empty))
			{
                int usedItemCount = 0;
                int newItemCount = 0;
                int usedFbaQty = 0;
                int newFbaQty = 0;
                ulong rank = 0;
				string val= Path.Combine(ConfigManager.DataPath, dataFile.ValFileName);
				FileStream fs= File.OpenRead(val);
				BinaryReader br= new BinaryReader(fs);
				// The record offset is keyPos times ValSize; for example, keyPos 3 with ValSize 20
				// starts at byte 60.
				br.BaseStream.Position=keyPos*dataFile.ValSize;
				byte[] valData=br.ReadBytes(dataFile.ValSize);
                // Premium files use the 12-used/4-new encoding and all others the 5-used/3-new
                // encoding.
                encoderLib.EncodeType encodeType = encoderLib.EncodeType.Encode5UsedAnd3New;
                if (dataFile.IsPremium)
                    encodeType = encoderLib.EncodeType.Encode12UsedAnd4New;
                encoderLib.Encode12UsedAnd3NewOffersClass.Decode12UsedAnd4NewOffers(encodeType, valData, usedOfferPrices, newOfferPrices,
                    out usedItemCount, out newItemCount, out usedFbaQty, out newFbaQty, usedConditions, out rank, IndicationUsd, out lowestPricePos, out lowestPriceFbaPos,
                    out lowestPriceFbaConditionU, out lowestNewFbaEnabled, out LowestPriceUsedCondition);
				info.Found=true;
                
				for (int i=0;i<usedOfferPrices.Length ;i++)
				{
					// Non-positive raw prices become 0, and positive ones are divided by 100.
					if (usedOfferPrices[i] > 0)
						info.UsedOfferPrices[i] = usedOfferPrices[i] / bonusDivide;
					else info.UsedOfferPrices[i] = 0;
				}
                for (int i = 0; i < newOfferPrices.Length; i++)
                {
                    if (newOfferPrices[i] > 0)
                        info.NewOfferPrices[i] = newOfferPrices[i] / bonusDivide;
                    else info.NewOfferPrices[i] = 0;
                }

				// Casting to byte keeps only the low 8 bits, so a count of 300 would become 44.
				info.UsedCount=(byte)usedItemCount;
                info.NewCount=(byte)newItemCount;				
				info.UsedFbaQty=(byte)usedFbaQty;
                info.NewFbaQty=(byte)newFbaQty;

                info.UsedCondition = new string[usedConditions.Length];
                for (int i = 0;i < usedConditions.Length;i++)
                    info.UsedCondition[i] = GetConditionText(usedConditions[i]);

                info.Rank = rank;

                for (int i = 0; i < 5; i++)
                    info.FBAIndicationForUsedOffers[i] = IndicationUsd[i];
                for (int i = 5; i < 8; i++)
                    info.FBAIndicationForNewOffers[i - 5] = IndicationUsd[i];
                for (int i = 8; i < IndicationUsd.Length; i++)
                    info.FBAIndicationForUsedOffers[i - 3] = IndicationUsd[i];
                // New slot 3 comes from lowestNewFbaEnabled rather than from the indication flags.
                // The length check always passes because the array has 4 slots.
                if(info.FBAIndicationForNewOffers.Length >= 4) info.FBAIndicationForNewOffers[3] = lowestNewFbaEnabled;
                br.Close();fs.Close();
            }
            else
            {
                //No val file means that the item is not in DB yet
                if (dataFile.Reject)
                {
                    info.Found = false;
                    info.Result = LookupReturnValue.NotFound;
                }
            }
            
			if (!dataFile.FbaFileName.Equals(string.Empty))
			{
				string fba_fileName= Path.Combine(ConfigManager.DataPath, dataFile.FbaFileName);
				string fba_val= fba_fileName;
				try
				{
					FileStream fs= File.OpenRead(fba_val);
					BinaryReader br= new BinaryReader(fs);
					br.BaseStream.Position=keyPos*dataFile.FbaSize;
					byte[] fbaData=br.ReadBytes(dataFile.FbaSize);
                    // These are raw integer prices of slot 0 clamped to 0, and they are used only
                    // by the non-premium decode.
                    int LowestPriceUsed = (usedOfferPrices.Length == 0 || usedOfferPrices[0] <= 0) ? 0 : usedOfferPrices[0];
                    int LowestPriceNew = (newOfferPrices.Length == 0 || newOfferPrices[0] <= 0) ? 0 : newOfferPrices[0];

					int LowPrice_FBA_UsedFee;
					int LowPrice_FBA_UsedStorageOneMonth;
					int LowPrice_FBA_UsedStorageTwelveMonths;
					bool FBA_UsedEnabled;
					bool FBA_UsedConditionIsWorst;
					int FBA_Weight;
					ulong FBA_AvgRank;
					int SaleCount;
					int AmazonSoldPrice;
                    bool FBA_NewEnabled;

                    if (dataFile.IsPremium)
                    {
                        bool FBA_NewUsEnabled;

                        encoderLib.Encode12UsedAnd3NewOffersClass.DecodeItemInfoFor12Used4New(IsMediaWeight, fbaData,
                        out LowPrice_FBA_UsedFee, out LowPrice_FBA_UsedStorageOneMonth, out LowPrice_FBA_UsedStorageTwelveMonths,
                        out FBA_UsedEnabled, out FBA_UsedConditionIsWorst, out FBA_AvgRank, out FBA_Weight,
                        out SaleCount, out AmazonSoldPrice, out FBA_NewUsEnabled);

                        // The premium used buy box is the used offer at lowestPriceFbaPos. The
                        // bounds checks skip positions beyond the arrays.
                        if (lowestPriceFbaPos > -1)
                        {
                            if (!(info.UsedOfferPrices.Length < lowestPriceFbaPos + 1))
                            {
                                info.UsedBuyBoxPrice = info.UsedOfferPrices[lowestPriceFbaPos];
                                if (!(info.UsedCondition.Length < lowestPriceFbaPos + 1))
                                {
                                    // When the decoder reports the condition as worst, "U"
                                    // overwrites that slot's condition text as well as the buy-box
                                    // condition.
                                    if (FBA_UsedConditionIsWorst)
                                        info.UsedCondition[lowestPriceFbaPos] = "U";
                                    info.UsedBuyBoxCondition = info.UsedCondition[lowestPriceFbaPos];
                                }
                            }
                        }

                        // The new buy box is set only when the decoder enables it, and AmazonPrice
                        // copies it only if lowestNewFbaEnabled came from the value file.
                        if (FBA_NewUsEnabled)
                        {
                            if (lowestPricePos > -1)
                            {
                                if (!(info.NewOfferPrices.Length < lowestPricePos + 1))
                                {
                                    info.NewBuyBoxPrice = info.NewOfferPrices[lowestPricePos];
                                    if (lowestNewFbaEnabled)
                                        info.AmazonPrice = info.NewBuyBoxPrice;
                                }
                            }
                        }                       
                    }
                    else
                    {
                        int LowPrice_Used;
                        int LowPrice_New;
                        bool FBA_NewBucketEnabled;
                        encoderLib.Encode12UsedAnd3NewOffersClass.DecodeItemInfo5Used3New(IsMediaWeight, fbaData,
                        lowestNewPrice: LowestPriceNew, lowestUsedPrice: LowestPriceUsed,
                        fbaFee: out LowPrice_FBA_UsedFee, oneMonthStorageFee: out LowPrice_FBA_UsedStorageOneMonth, twelveMonthsStorageFee: out LowPrice_FBA_UsedStorageTwelveMonths,
                        conditionOverwrite: out FBA_UsedConditionIsWorst, avgSalesRank: out FBA_AvgRank, weight: out FBA_Weight, usedBuyBoxCondition: out _,
                        soldHistoryRate: out SaleCount, AmazonSoldPrice: out AmazonSoldPrice, usedBuyBoxPrice: out LowPrice_Used, newBuyBoxPrice: out LowPrice_New, isNewBuyBoxAzPrice: out FBA_NewEnabled);

                        // In the non-premium layout the decoder returns the buy-box prices
                        // directly in hundredths. The used condition comes from the value-file
                        // decode.
                        info.UsedBuyBoxPrice = LowPrice_Used / bonusDivide;
                        info.UsedBuyBoxCondition = GetConditionText((byte)LowestPriceUsedCondition);
                        info.NewBuyBoxPrice = LowPrice_New / bonusDivide;
                        info.AmazonPrice = FBA_NewEnabled ? LowPrice_New / bonusDivide : 0.0m;
                    }

                    info.SaleCount = SaleCount;
                    // A sale count of -1 or less marks the count as incomplete.
                    info.SaleCountComplete = SaleCount > -1;
                    info.AmazonSoldPrice = AmazonSoldPrice / bonusDivide;

					info.FbaFulfillFee = LowPrice_FBA_UsedFee /bonusDivide;
					info.FbaOneMonthStorage = LowPrice_FBA_UsedStorageOneMonth /bonusDivide;
					info.FbaTwelveMonthsStorage = LowPrice_FBA_UsedStorageTwelveMonths /bonusDivide;
					// Six-month storage is taken as half the twelve-month figure; for example,
					// 4.80 becomes 2.40.
					info.FbaSixMonthsStorage = info.FbaTwelveMonthsStorage /2;
					info.Weight = (decimal) FBA_Weight/ten;
					info.IsLowestUsedFbaPriceWithoutCondition = FBA_UsedConditionIsWorst;
					info.AvgRank = FBA_AvgRank;
					br.Close();fs.Close();
				}
				catch
				{
					// If reading or decoding the FBA record throws, Title is blanked and every
					// field not yet assigned keeps its value.
					info.Title = "";
				}
			}

			if (!dataFile.MarketFileName.Equals(string.Empty))
			{
				string market_fileName= Path.Combine(ConfigManager.DataPath, dataFile.MarketFileName);
				string market_val=market_fileName;
				try
				{
					FileStream fs= File.OpenRead(market_val);
					BinaryReader br= new BinaryReader(fs);
					// The record offset uses dataFile.Marketize as the record size.
					br.BaseStream.Position=keyPos*dataFile.Marketize;
					byte[] marketData=br.ReadBytes(dataFile.Marketize);
					
					//fairvalue and BuyBack and eBay sold
					decimal FairValue;
					int BuyBackVendorId;
					decimal BuyBackPrice;
					decimal EbaySoldPrice;
					Encode_Decode_FairValue_BuyBack_eBaySold.Encode_Decode_FairValue_BuyBack_eBaySold_Class.Decode_FairValue_BuyBack_eBaySold(
						marketData, out FairValue, out BuyBackVendorId, out BuyBackPrice, out EbaySoldPrice);
					info.FairValue=FairValue;
					info.BuyBackVendorId=BuyBackVendorId.ToString();
					info.BuyBackPrice=BuyBackPrice;
					info.EbaySoldPrice=EbaySoldPrice;

					br.Close();fs.Close();
				}
				catch
				{
					//  Average Top 30 Lowest MF Price  &  number of 'Lowest MF Price' higher than 30
					info.AvgTop30_LowestMFPrice=0;
					info.NumberOfLowestMFPriceHigherThan30=0;
				}
			}

			string d_types = Path.Combine(ConfigManager.DataPath, "d_types.txt");
			if(File.Exists(d_types))
			{
				using(FileStream fs=File.OpenRead(d_types))
				{
					using(BinaryReader br=new BinaryReader(fs))
					{
						int index = 0;
						// On a hit, the byte read at the reader's position after the search, minus
						// one, becomes the media type; for example, a stored 3 gives MediaType2
						// value 2.
						bool ret = SearchModule.BinarySearchValidType(isbnOrUPC, 5, br, out index);
						if (ret)
						{
							byte type = (byte) (br.ReadByte() - 1);
							info.Media2 = (MediaType2) type;
						}
					}
				}
			}

			// Only found UPC items are checked against d_list.txt and found ISBN-10 items against
			// d_listib.txt, and any other barcode type leaves RestrictedItem untouched.
			if(barcodeType==BarcodeTypeEnum.UPC && info.Found)
			{
				string f_list = Path.Combine(ConfigManager.DataPath, "d_list.txt");
				if(File.Exists(f_list))
				{
					using(FileStream fs=File.OpenRead(f_list))
					{
						using(BinaryReader br=new BinaryReader(fs))
						{
							int index = 0;
							info.RestrictedItem = SearchModule.BinarySearchRestricted(barcodeType, isbnOrUPC, 8, br, out index);
						}
					}
				}
			}

			if(barcodeType==BarcodeTypeEnum.ISBN10 && info.Found)
			{
				string f_list = Path.Combine(ConfigManager.DataPath, "d_listib.txt");
				if(File.Exists(f_list))
				{
					using(FileStream fs=File.OpenRead(f_list))
					{
						using(BinaryReader br=new BinaryReader(fs))
						{
							int index = 0;
							info.RestrictedItem = SearchModule.BinarySearchRestricted(barcodeType, isbnOrUPC, 8, br, out index);
						}
					}
				}
			}
			
			if (!dataFile.TitleFileName.Equals(string.Empty))
			{
				string Title_fileName = Path.Combine(ConfigManager.DataPath, dataFile.TitleFileName);
				string Title_val = Title_fileName;
				try
				{
					FileStream fs= File.OpenRead(Title_val);
					BinaryReader br= new BinaryReader(fs);
					br.BaseStream.Position=keyPos*dataFile.TitleSize;
					// Only 6 bytes are read whatever TitleSize is, and they are decoded by
					// text_compress. A non-empty result goes through Util.ToUpperFirstLetter.
					byte[] titleData=br.ReadBytes(6);
					text_compress tx = new text_compress();
					info.Title=tx.decode(titleData);
					if( !string.IsNullOrEmpty(info.Title) )
					{
						info.Title = Util.ToUpperFirstLetter(info.Title);
					}								
					br.Close();fs.Close();
				}
				catch
				{
					info.Title="";
				}
			}

			// Rank should be obtained from newly created d_bw data file, not from the FBA data
			string bw_val= Path.Combine(ConfigManager.DataPath, dataFile.BWFileName);
			if(!dataFile.BWFileName.Equals(string.Empty))
			{
				try
				{
					FileStream fs= File.OpenRead(bw_val);
					BinaryReader br= new BinaryReader(fs);
					// The offset uses ValSize, not a separate bw record size. The first byte is
					// skipped, and the second is expanded by UnLogRank and replaces the value-file
					// rank; any failure keeps the earlier rank.
					br.BaseStream.Position=keyPos*dataFile.ValSize;
					byte b=br.ReadByte(); // with the position we read Dummy data
					b=br.ReadByte();  // and now the rank
					info.Rank = SearchModule.UnLogRank(b);
					br.Close();fs.Close();
				}
				catch
				{
				}
			}

			// The loop is bounded by UsedShipping, so NewShipping must be at least as long. Every
			// slot gets the same AmznShipCredit.
			for (int i = 0; i < info.UsedShipping.Length; i++)
			{
				info.UsedShipping[i] = dataFile.AmznShipCredit;
				info.NewShipping[i] = dataFile.AmznShipCredit;
			}
			return info;
		}

		private string GetConditionText(byte c)
		{
			// Returns the configured text for code c, or an empty string when c is past the end;
			// for example, with 5 texts a code of 5 yields "".
			if (ConfigManager.ConditionTexts.Length >= c + 1) return ConfigManager.ConditionTexts[c];
			else return "";
		}
	}
}
