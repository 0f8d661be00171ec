/*
 * Builds the product summary sent from the phone to a paired watch and hands it to WearManager on
 * the "/Phone_Data" path. SendDataToWatch condenses an ItemReturnInfo into a ProductData of
 * preformatted strings and hex colors, while SendMultipleResult and SendTitleResult wrap any
 * object. All three go through SendInternal, which stamps an ID and remembers the message. The
 * shared Instance keeps that last message so ResendLastData can send it again, or can announce
 * that the phone app is running when nothing has been sent yet.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Interface;
using WearHelperLib;
using AmazonPriceChecker_mono.Activities;
using static WearHelperLib.Extensions;
using Java.Lang;

namespace AmazonPriceChecker_mono.Utils
{
    public class WearSendDataHelper
    {
        public static WearSendDataHelper Instance { get; } = new WearSendDataHelper();

        private WearIncomingMessage _lastData = null;
        public void SendDataToWatch(string title, string decisionText, Color decisionColor, ItemReturnInfo returnInfo)
        {
            // When the item was not found, the lookup's OutputText is shown as the title instead.
            var newTitle = returnInfo.Found ? title : returnInfo.OutputText;
            // AvgSalesRank prefers the average rank. If that is 0 it falls back to the short
            // current rank, or to empty when that is 0 too. SalesScore is empty unless SaleCount
            // is positive.
            var productData = new ProductData()
            {
                ID = DateTime.Now.Ticks.ToString(),
                NotFound = !returnInfo.Found,
                Decision = decisionText,
                DecisionColor = ToHex(decisionColor),

                AvgSalesRank = returnInfo.AvgSalesRank != 0 ? returnInfo.DisplayAvgSalesRank : returnInfo.SalesRank == 0 ? "" : returnInfo.DisplaySalesRankInShort,
                SalesScore = returnInfo.SaleCount > 0 ? returnInfo.SaleCount.ToString() : string.Empty,
                Title = newTitle,
                IsBuyItem = returnInfo.ItemResult.Result == LookupReturnValue.Buy,
            };

            // Profit is filled in only when a target offer with profit data exists.
            if (returnInfo.ItemResult.TargetOffer != null
                && returnInfo.ItemResult.TargetOffer.Profit != null)
            {
                productData.ProfitPrice = HandleProfitValue(returnInfo.ItemResult.TargetOffer.Profit.FBAProfitDisplay);
            }

            // decimal.TryParse uses the current culture and fails on an empty or non-numeric
            // value, which gets the neutral color. Example: "12.50 " parses to 12.50, gets the
            // accept color and has the currency symbol prepended, while "0" or a negative value
            // gets the reject color.
            if (decimal.TryParse(productData.ProfitPrice, out var num))
            {
                productData.ProfitColor = num > 0 ? ToAcceptHex() : ToRejectHex();
                productData.ProfitPrice = StaticHolder.CurrencySymbol + productData.ProfitPrice;
            }
            else
            {
                productData.ProfitColor = ToNoContentHex();
            }
            //Buyback
            if (returnInfo.BuyBackVendorList != null
                && returnInfo.BuyBackVendorList.Count > 0)
            {
                // Only the first vendor in the list is used.
                productData.BuybackPrice = returnInfo.BuyBackVendorList[0].BuyBackPrice.ToString(CultureInfo.CurrentCulture);
                productData.BuybackColor = ToAcceptHex();
                productData.BuybackPrice = StaticHolder.CurrencySymbol + productData.BuybackPrice;
            }
            else
            {
                productData.BuybackColor = ToNoContentHex();
            }

            //Lowest Offer
            decimal lowestUsed = -1;
            // -1 means there is no offer of that kind. Each list contributes only its first
            // entry's LandedPrice.
            decimal lowestNew = -1;
            decimal lowestFBA = -1;

            if (returnInfo.UsedOffers != null && returnInfo.UsedOffers.Count > 0)
            {
                lowestUsed = returnInfo.UsedOffers[0].LandedPrice;
            }
            if (returnInfo.NewOffers != null && returnInfo.NewOffers.Count > 0)
            {
                lowestNew = returnInfo.NewOffers[0].LandedPrice;
            }
            if (returnInfo.FBAOffers != null && returnInfo.FBAOffers.Count > 0)
            {
                lowestFBA = returnInfo.FBAOffers[0].LandedPrice;
            }

            // Picks the smallest price that is present. Example: used 10, new missing and FBA 8
            // give minUsedOrNew 10 and minAll 8. If all three lists are empty, minAll stays -1 and
            // LowestOffer is empty.
            var minUsedOrNew = lowestUsed != -1 && (lowestNew == -1 || lowestUsed < lowestNew) ? lowestUsed : lowestNew;
            var minAll = minUsedOrNew != -1 && (lowestFBA == -1 || minUsedOrNew < lowestFBA) ? minUsedOrNew : lowestFBA;

            productData.LowestOffer = minAll != -1 ? StaticHolder.CurrencySymbol + minAll.ToString(CultureInfo.CurrentCulture) : string.Empty;

            //Buybox			
            decimal minBuyBox = -1;
            // Only positive prices count, and the smallest of used buybox, new buybox and Amazon
            // price wins. Example: used 15, new 0 and Amazon 12 give 12.
            if (returnInfo.UsedBuyBoxPrice > 0)
                minBuyBox = returnInfo.UsedBuyBoxPrice;
            if (returnInfo.NewBuyBoxPrice > 0 && (minBuyBox == -1 || returnInfo.NewBuyBoxPrice < minBuyBox))
                minBuyBox = returnInfo.NewBuyBoxPrice;
            if (returnInfo.AmazonPriceNumber > 0 && (minBuyBox == -1 || returnInfo.AmazonPriceNumber < minBuyBox))
                minBuyBox = returnInfo.AmazonPriceNumber;

            productData.BuyboxOffer = minBuyBox != -1 ? StaticHolder.CurrencySymbol + minBuyBox.ToString(CultureInfo.CurrentCulture) : string.Empty;

            productData.BBNew = StaticHolder.FormatPriceValue(returnInfo.NewBuyBoxPrice);
            productData.BBUsed = StaticHolder.FormatPriceValue(returnInfo.UsedBuyBoxPrice);
            productData.AmazonPrice = StaticHolder.FormatPriceValue(returnInfo.AmazonPriceNumber);

            // other offers
            productData.TotalFba = GetTabeleHeaderTextFor(returnInfo, ColumnType.FBA);
            productData.TotalNew = GetTabeleHeaderTextFor(returnInfo, ColumnType.New);
            productData.TotalUsed = GetTabeleHeaderTextFor(returnInfo, ColumnType.Used);

            // price data
            SetPriceData(returnInfo, productData);

            // ProductData is passed through Serialize into the message's Data, and SendInternal
            // passes the whole message through Serialize again.
            var watchMessage = new WearIncomingMessage()
            {
                Data = Serialize(productData),
                Code = (int)IncomingMessageType.ProductData
            };

            SendInternal(watchMessage);
        }

        public async Task ResendLastData()
        {
            //this happens when watch connects to phone
            if (_lastData != null)
            {
                // A fresh ID is stamped before each resend, as SendInternal does for a first send.
                _lastData.ID = DateTime.Now.Ticks.ToString();
                var data = Serialize(_lastData);
                await WearManager.Instance?.SendDataAsync("/Phone_Data", data);
            }
            else if (WearManager.Instance != null)
            {
                await WearManager.Instance.SendDataAsync("Phone_Running", DateTime.Now.Ticks.ToString());
            }
        }

        public void SendMultipleResult(object data)
        {
            var watchMessage = new WearIncomingMessage()
            {
                Data = Serialize(data),
                Code = (int)IncomingMessageType.MultipleResult
            };

            SendInternal(watchMessage);
        }

        public void SendTitleResult(object data)
        {
            var watchMessage = new WearIncomingMessage()
            {
                Data = Serialize(data),
                Code = (int)IncomingMessageType.TitleResult
            };

            SendInternal(watchMessage);
        }

        /// <summary>
        /// This is async void, so the caller returns before the send completes. _lastData is
        /// replaced before the send is awaited.
        /// </summary>
        private async void SendInternal(WearIncomingMessage watchMessage)
        {
            watchMessage.ID = DateTime.Now.Ticks.ToString();
            _lastData = watchMessage;

            var data = Serialize(watchMessage);
            await WearManager.Instance.SendDataAsync("/Phone_Data", data);
        }

        private static void SetPriceData(ItemReturnInfo returnInfo, ProductData productData)
        {
            // The new and used lists drop FBA offers, while the FBA list is taken whole.
            var fba = returnInfo.FBAOffers != null ? returnInfo.FBAOffers.ToArray() : new OfferType[] { };
            var nnew = returnInfo.NewOffers != null ? returnInfo.NewOffers.Where(c => !c.FBA).ToArray() : new OfferType[] { };
            var used = returnInfo.UsedOffers != null ? returnInfo.UsedOffers.Where(c => !c.FBA).ToArray() : new OfferType[] { };

            var set = new System.Collections.Generic.List<PriceItem>();

            // Always produces exactly five rows, and a column that runs out first is filled with
            // empty strings. Prices use the "C" format of the current culture rather than
            // StaticHolder.CurrencySymbol.
            for (var i = 0; i < 5; i++)
            {
                var item = new PriceItem();
                if (fba.Length > i)
                {
                    item.FbaPrice = fba[i].LandedPrice.ToString("C");
                }
                else
                {
                    item.FbaPrice = string.Empty;
                }

                if (nnew.Length > i)
                {
                    item.NewPrice = nnew[i].LandedPrice.ToString("C");
                }
                else
                {
                    item.NewPrice = string.Empty;
                }

                if (used.Length > i)
                {
                    item.UsedPrice = used[i].LandedPrice.ToString("C");
                }
                else
                {
                    item.UsedPrice = string.Empty;
                }

                set.Add(item);
            }

            productData.PriceList = set;
        }

        private string ToRejectHex()
        {
            return "#FFC02941";
        }

        private string ToAcceptHex()
        {
            return "#39B64B";
        }
        private string ToNoContentHex()
        {
            return "#FF555555";
        }
        private string ToHex(Color color)
        {
            // The Color converts to its packed ARGB int, and Integer.ToHexString prints that
            // unsigned in lowercase with no leading zeros, so opaque red gives "#ffff0000".
            var column = (int)color;
            var hexColor = "#" + Integer.ToHexString(column);
            return hexColor;
        }

        /// <summary>
        /// Strips '$' and '%' and keeps the text before any '('. Example: "$12.50 (25%)" becomes
        /// "12.50 ", whose trailing space decimal.TryParse accepts. Null gives empty, and any
        /// exception is reported and also gives empty.
        /// </summary>
        private string HandleProfitValue(string rawProfit)
        {
            try
            {
                if (rawProfit != null)
                {
                    rawProfit = rawProfit.Replace("$", string.Empty).Replace("%", string.Empty);
                    if (rawProfit.Contains("("))
                    {
                        var indexof = rawProfit.IndexOf('(');
                        var value = rawProfit.Substring(0, indexof);
                        return value;
                    }
                    else
                    {
                        return rawProfit;
                    }
                }
                return string.Empty;
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("HandleProfitValue:", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns empty for items that were not found. FBA shows the used plus new FBA count, or
        /// just "F" when that sum is 0. New and Used show their totals even when 0, for example "0
        /// N". Any column type other than FBA and New is treated as Used.
        /// </summary>
        public static string GetTabeleHeaderTextFor(ItemReturnInfo returnInfo, Activities.ColumnType columnType)
        {
            if (returnInfo.Found)
            {
                if (columnType == Activities.ColumnType.FBA)
                {
                    if (returnInfo.TotalUsedFBA + returnInfo.TotalNewFBA != 0)
                        return (returnInfo.TotalUsedFBA + returnInfo.TotalNewFBA).ToString(CultureInfo.CurrentCulture) + " F";
                    else
                        return "F";
                }
                else if (columnType == Activities.ColumnType.New)
                {
                    return returnInfo.TotalNew.ToString(CultureInfo.CurrentCulture) + " N";
                }
                else
                {
                    return returnInfo.TotalUsed.ToString(CultureInfo.CurrentCulture) + " U";
                }
            }
            return string.Empty;
        }
    }
}
