/*
 * Holds the data gathered for one catalog item lookup, namely prices, counts, fee estimates,
 * per-offer details and history, plus a lighter struct for title search rows. The constructor
 * allocates every per-offer array with DisplayNumber slots, so callers can write by offer index
 * without checks. Two values are derived when read: FBACount falls back to zero when no offer flag
 * is set, and HistoryList is built once, on first access, from three parallel history arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interface.Models;

namespace Interface
{
    public struct TitleSearchType
    {
        public string FullTitle;

        public int SalesCount { get; set; }

        public string SalesRank;

        public string Category;

        public string Weight { get; set; }

        public string LowPrice { get; set; }

        public string ASIN;

        public string ImageUrl;

        public ItemReturnInfo ItemInfo { get; set; }
    }

    public class ItemResult
    {
        /// <summary>
        /// This sets the size of every per-offer array allocated in the constructor, so valid offer
        /// indexes run from 0 to 24.
        /// </summary>
        public const int DisplayNumber = 25;

        public decimal FbaFulfillFee { get; set; }

        public decimal FbaOneMonthStorage { get; set; }

        public decimal FbaSixMonthsStorage { get; set; }

        public decimal FbaTwelveMonthsStorage { get; set; }

        public decimal Weight { get; set; }

        public bool IsLowestUsedFbaPriceWithoutCondition { get; set; }

        public decimal NewBuyBoxPrice { get; set; }

        public decimal AmazonPrice { get; set; }

        public int SaleCount { get; set; }

        public decimal UsedBuyBoxPrice { get; set; }

        public decimal LastVisibleUsedPrice { get; set; }

        public bool isLastVisibleUsedFBA { get; set; }

        public ulong[] AvgRankHistoriesDesc { get; set; }

        public decimal[] UsedBBHistoriesDesc { get; set; }

        public decimal[] LowestUsedHistoriesDesc { get; set; }

        public RootTriggerModel TriggerUsed { get; set; }

        public byte? UsedFbaQty;

        public byte? NewFbaQty;

        /// <summary>
        /// The readonly arrays cannot be replaced after construction, but their elements can still
        /// be set.
        /// </summary>
        public readonly decimal[] NewShipping;

        public readonly decimal[] UsedShipping;

        public bool[] FBAIndicationForNewOffers;

        public bool[] FBAIndicationForUsedOffers;

        public bool Found;

        public MediaType2 Media2;

        public int[] NewBucketSize;

        public int NewCount;

        public bool[] NewIsMultipleAtLowest;

        public decimal[] NewOfferPrices;

        public string OutputText;

        public ulong Rank;

        public ulong AvgRank;

        public bool RestrictedItem;

        public LookupReturnValue Result;

        public string Title;

        public int[] UsedBucketSize;

        public string[] UsedCondition;

        public int UsedCount;

        public bool[] UsedIsMultipleAtLowest;

        public decimal[] UsedOfferPrices;

        /// <summary>
        /// Minus one marks a count that has not been set; the getter may still report it as zero.
        /// </summary>
        private int _fbaCount = -1;

        public int FBACount
        {
            get
            {
                // When no count has been set and each kind has at most 15 offers, the count is
                // inferred as zero if neither flag array holds a true entry. Otherwise the stored
                // value is returned, which can still be -1. For example, UsedCount 20 with nothing
                // set gives -1, while UsedCount 3, NewCount 0 and no flags gives 0.
                if (_fbaCount == -1 && UsedCount <= 15 && NewCount <= 15)
                {
                    if (!FBAIndicationForUsedOffers.Where(c => c).Any() && !FBAIndicationForNewOffers.Where(c => c).Any())
                    {
                        return 0;
                    }
                }
                return _fbaCount;
            }
            set
            {
                _fbaCount = value;
            }
        }

        public bool SaleCountComplete;

        public ProfitTriggerTargetOffer TargetOffer { get; set; }

        public int AvgTop30_LowestMFPrice;

        public int NumberOfLowestMFPriceHigherThan30;

        public string UsedBuyBoxCondition;

        public decimal FairValue;

        public string BuyBackVendorId;

        public decimal BuyBackPrice;

        public decimal EbaySoldPrice;

        public decimal AmazonSoldPrice;

        private List<ItemHistoryType> _historyList;

        public List<ItemHistoryType> HistoryList
        {
            get
            {
                // The list is built only once, so history arrays assigned after the first read are
                // not reflected in it.
                if (_historyList == null)
                {
                    _historyList = new List<ItemHistoryType>();
                    ConstructHistory();
                }
                return _historyList;
            }
        }

        public ItemResult()
        {
            Found = false;
            Media2 = MediaType2.Books;
            Title = string.Empty;
            UsedOfferPrices = new decimal[DisplayNumber];
            UsedCondition = new string[DisplayNumber];
            UsedIsMultipleAtLowest = new bool[DisplayNumber];
            UsedBucketSize = new int[DisplayNumber];
            NewOfferPrices = new decimal[DisplayNumber];
            NewIsMultipleAtLowest = new bool[DisplayNumber];
            NewBucketSize = new int[DisplayNumber];
            FBAIndicationForUsedOffers = new bool[DisplayNumber];
            FBAIndicationForNewOffers = new bool[DisplayNumber];
            NewShipping = new decimal[DisplayNumber];
            UsedShipping = new decimal[DisplayNumber];
            OutputText = string.Empty;
            Result = LookupReturnValue.Unknown;
            SaleCount = -1;
        }

        private void ConstructHistory()
        {
            // With no rank history the list stays empty. Otherwise the two price arrays must be at
            // least as long as the rank array, because all three are read at the same position.
            if (AvgRankHistoriesDesc != null)
            {
                for (int i = 0; i < AvgRankHistoriesDesc.Length; i++)
                {
                    // Entry i is dated i weeks before the moment the list is built, so index 0 is
                    // dated now and index 2 is dated fourteen days earlier.
                    ItemHistoryType itemHistoryType = new ItemHistoryType
                    {
                        Date = DateTime.Now.AddDays((double)(-i * 7)),
                        Rank = AvgRankHistoriesDesc[i],
                        LowestPrice = LowestUsedHistoriesDesc[i],
                        UsedBB = UsedBBHistoriesDesc[i]
                    };
                    _historyList.Add(itemHistoryType);
                }
            }
        }
    }
}
