/*
 * Decides whether a looked-up item should go on the buy list and, if it qualifies, builds an Item
 * from the lookup result and passes it to the shared BuyItemManager on a background task.
 * CheckBuyItem filters by restriction, result and the auto-add preference before it calls BuyItem.
 * BuyItem skips the add when the barcode matches the most recently added item. The engine given to
 * the constructor supplies the minimum price, and Dispose clears it.
 */
using AmazonPriceChecker_mono.Models;
using Interface;
using System;
using System.Threading.Tasks;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    public class BuyHelper
    {

        [Weak]
        private IEngine engine;

        public BuyHelper(IEngine engine)
        {
            this.engine = engine;
        }
        public void CheckBuyItem(ItemReturnInfo returnInfo)
        {
            try
            {
                // A restricted item goes on only when ShowIndication is on; an unrestricted item
                // always goes on to the result check.
                if (!returnInfo.ItemResult.RestrictedItem || PreferenceClass.ShowIndication)
                {
                    // Only the three accepting results below can trigger an add; every other
                    // result falls through and nothing is added.
                    switch (returnInfo.Result)
                    {
                        case LookupReturnValue.AcceptLookupResult:
                        case LookupReturnValue.QualifyWithBadFee:
                        case LookupReturnValue.QualifiedByAmazonTriggerZero:
                            if (PreferenceClass.AutoAddToBuyList)
                            {
                                BuyItem(returnInfo);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are reported, not rethrown, so one bad lookup result does not
                // break the caller.
                StaticHolder.ReportCrash("CheckBuyItem", ex, logMod: "CheckBuyItem");
            }
        }


        private void BuyItem(ItemReturnInfo itemReturnInfo)
        {
            // The add runs on a thread-pool task, so CheckBuyItem returns before the item is
            // stored.
            Task.Run(() =>
            {
                try
                {
                    if (itemReturnInfo != null)
                    {
                        Item lastAddedItem = BuyItemManager.Instance.GetLastAddedItem();
                        // Scanning barcodes "123", "123" adds the item once, but "123", "456",
                        // "123" adds three items, because only the last added item is compared.
                        if (lastAddedItem != null &&
                            itemReturnInfo.InputBarcode != null &&
                            itemReturnInfo.InputBarcode.Equals(lastAddedItem.Barcode))
                        {
                            return;
                        }

                        // A missing image URL falls back to a fixed placeholder image, and a
                        // negative SaleCount is stored as "--".
                        var item = new Item
                        {
                            Barcode = itemReturnInfo.InputBarcode,
                            ImageUrl = string.IsNullOrEmpty(itemReturnInfo.ImageUrl) ? "http://g-ecx.images-amazon.com/images/G/01/x-site/icons/no-img-sm._V192198896_.gif" : itemReturnInfo.ImageUrl,
                            MinimumPrice = engine.GetLowestPrice(itemReturnInfo),
                            SalesRank = itemReturnInfo.DisplaySalesRankInShort,
                            Title = itemReturnInfo.Title,
                            Category = itemReturnInfo.AmznMwsProductGroup,
                            SalesCount = itemReturnInfo.SaleCount >= 0 ? itemReturnInfo.SaleCount.ToString() : "--"
                        };

                        BuyItemManager.Instance.AddItem(item);
                    }
                }
                catch (Exception)
                {

                }
            });
        }


        public void Dispose()
        {
            this.engine = null;
        }
    }
}
