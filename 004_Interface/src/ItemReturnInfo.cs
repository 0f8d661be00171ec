/*
 * Wraps one looked-up item's ItemResult record and presents its data as display and fee
 * properties, most of which read and write straight through to that record. Assigning ItemResult
 * rebuilds the Used, New and FBA offer lists from the record's parallel arrays and marks Amazon
 * and buy-box offers in them. GetOffer and GetProfitForFBAOffers then pick an offer by list type
 * and position. CalculateProfitForOffer turns a price into FBA and merchant-fulfilled profit text,
 * using referral, closing, storage and shipping costs together with settings from PreferenceClass
 * and FBAFee. Several values are cached on first read, so the order in which ItemResult is
 * assigned and properties are read affects what they return.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Interface.Models;
using static Interface.StaticHolder;
using static Interface.PreferenceClass;
using static Interface.FBAFee;

namespace Interface
    {
    public class ItemReturnInfo
    {
        private  string _amznMwsProductGroup;
        private  string _category;
        /// <summary>
        /// Backing record for most properties; replacing it through the ItemResult setter swaps
        /// title, rank, weight, prices and counts all at once.
        /// </summary>
        private ItemResult _itemResult;

        public  string             BuyBoxShippingCost
        {
            set { _buyBoxShippingCost = value;}
            get { return _buyBoxShippingCost; }
        }

        /// <summary>
        /// Kept as text and starts as "0" so it displays as zero until it is set.
        /// </summary>
        private string _buyBoxShippingCost = "0";

        public List<ItemHistoryType> HistoryList
        {
            get
            {
                // The list is loaded lazily from the record whenever the local copy is missing or
                // empty, so an empty list that was set here is replaced on the next read.
                if(_historyList == null || _historyList.Count==0)
                {
                    _historyList = _itemResult.HistoryList;
                        
                }
                return _historyList;
            }

            set
            {
                // The getter may have stored the record's own list object here, so clearing it
                // also empties the list the record holds; assigning the same list again skips the
                // clear.
                if(_historyList != null && !ReferenceEquals(_historyList, value)) _historyList.Clear();
                _historyList = value;
            }
        }

        public int SaleCount
        {
            get
            {
                return _itemResult.SaleCount;
            }
            set { _itemResult.SaleCount = value; }
        }

        public bool IsSalesCountCompleted
        {
            get
            {
                return _itemResult.SaleCountComplete;
            }
            set
            {
                _itemResult.SaleCountComplete = value;
            }
        }

        /// <summary>
        /// Null means no explicit closing fee was set, so VariableClosingFee computes one from
        /// media type and weight.
        /// </summary>
        private decimal? _variableClosingFee;
        public string ItemListPrice;

        public decimal LowestColFbaListPrice;

        public decimal LowestNewFbaListPrice;

        public decimal LowestRefFbaListPrice;

        public decimal LowestUsedFbaListPrice;
        public List<SalesRankHistoryType> MonthlySalesRankHistory;
        /// <summary>
        /// -1 means the FBA count is unknown; the TotalUsedFBA and TotalNewFBA getters may turn it
        /// into 0 by inference.
        /// </summary>
        private int _totalUsedFBA=-1;
        private int _totalNewFBA=-1;

        private decimal _buyBoxUsedPrice;
        private decimal _newBuyBoxPrice;
        /// <summary>
        /// ORed with the record's own flag in SaleCountComplete, so either source can mark the
        /// count as complete.
        /// </summary>
        private bool _saleCountComplete;

        /// <summary>
        /// Weight and price defaults are written into the fresh record; assigning ItemResult later
        /// replaces them with the new record's values.
        /// </summary>
        public ItemReturnInfo()
        {
            _itemResult = new ItemResult();
            AmazonPriceNumber = 0;
            ItemWeight = (decimal).5;
            ReferralFeePercentage = FBAFee.ReferalPercent ;
            OutBoundShippingWeight = 0;
            LiveOrLocalSearch= OperateModeType.Local;
        }

        public string TriggerMessage;
        private List<ItemHistoryType> _historyList;
        private decimal? _lowestOfferPrice;
        private List<VendorBuyBackType> _buyBackVendorList;
        public string AssignReturnInfoAndTimeStamp;

        /// <summary>
        /// Adds up the estimated sales for each day in a daily rank series, using up to two earlier
        /// days as context for each day. A null list throws and an empty list gives -1.
        /// </summary>
        private static int DailyRankList2SalesCount(List<ulong> dailyRankList)
        {
            var result = -1;
            if(dailyRankList == null)
            {
                throw new System.NullReferenceException("dailyRankList is null");
            }

            if(dailyRankList.Count == 0) return -1;

            if(dailyRankList.Count>=1)
            {
                // The first day has no history, so zeros are passed for both earlier ranks; this
                // replaces the initial -1.
                result = DailyRank2SalesCount(0, 0, dailyRankList[0]);
            }
            if(dailyRankList.Count >=2)
            {
                // The second day has only one earlier rank, and the missing day before it is
                // passed as 0.
                result += DailyRank2SalesCount(0, dailyRankList[0], dailyRankList[1]);
            }
            if(dailyRankList.Count<3) return result;
            // From the third day on, every day is judged against the two days before it.
            for (var index = 2; index < dailyRankList.Count; index++)
            {
                result += DailyRank2SalesCount(dailyRankList[index-2], dailyRankList[index-1], dailyRankList[index]);
            }
            return result;
        }

        /// <summary>
        /// Returns 1 when the ranks suggest a sale on the day of todaySaleRank, otherwise 0. A zero
        /// rank means no data, and a zero earlier rank ends the check with 0 before any ratio that
        /// would need it.
        /// </summary>
        private static int DailyRank2SalesCount(ulong twoDaysAgoSalesRank, ulong yesterdaySalesRank, ulong todaySaleRank)
        {
            if(todaySaleRank == 0) return 0;
            // Any rank from 1 to 150000 counts as a sale without looking at earlier days.
            if(todaySaleRank<=150000) return 1;
            if(yesterdaySalesRank ==0 ) return 0;
            // A rank at least 10% better than yesterday counts, e.g. yesterday 400000 and today
            // 350000 gives 350000 <= 360000, so 1.
            if (todaySaleRank <= 0.9*yesterdaySalesRank) return 1;
            if (twoDaysAgoSalesRank == 0) return 0;
            // Otherwise a sale is counted when yesterday improved on two days ago by between 5%
            // and 10% and was also at most 95% of today's rank.
            if(yesterdaySalesRank > 0.9*twoDaysAgoSalesRank
                && yesterdaySalesRank <= 0.95*twoDaysAgoSalesRank
                && yesterdaySalesRank <= 0.95*todaySaleRank ) return 1;
            return 0;
        }

        /// <summary>
        /// Estimates a sale count from a list of ranks: every rank at or below 200000 counts, and a
        /// higher rank counts only when it is more than 5% below the rank before it. Null or empty
        /// input gives -1.
        /// </summary>
        private static int Rank2SaleHistory(IList<ulong> salesRankList)
        {
            if(salesRankList == null || salesRankList.Count==0)
            {
                return -1;
            }

            // If no rank is above 200000, every entry counts and the list length is returned
            // directly.
            var containUpper200K = salesRankList.Any(c => c > 200000);
            if(containUpper200K == false)
            {
                return salesRankList.Count;
            }

            int count = 0;
            // The first rank has nothing before it, so it only counts when it is 200000 or better.
            if(salesRankList[0] <=200000)
            {
                count = 1;
            }
            var comparedSalesRank = salesRankList[0];
            // Example [250000, 230000, 240000]: 230000 is below 0.95 × 250000 = 237500 and counts;
            // 240000 is not below 0.95 × 230000 = 218500, so the result is 1.
            for (int i = 1; i < salesRankList.Count; ++i)
            {
                if (salesRankList[i] <= 200000)
                {
                    ++count;
                    comparedSalesRank = salesRankList[i];
                    continue;
                }

                // The compared rank moves forward on every entry, so each rank is judged only
                // against the one just before it.
                if(comparedSalesRank * 0.95 > salesRankList[i])
                {
                    ++count;
                }

                comparedSalesRank = salesRankList[i];
            }
            return count;
        }

        private string _inputBarcode;
        public string InputBarcode
        {
            get { return _inputBarcode; }
            set { _inputBarcode = value; }
        }

        public string Title
        {
            get { return _itemResult.Title; }
            set { _itemResult.Title = value; }
        }

        public string ASIN { get; set; }

        /// <summary>
        /// Reads an explicit category name if one was set; otherwise derives the name from the
        /// record's media type description.
        /// </summary>
        public string Category
        {
            get
            {
                if (String.IsNullOrEmpty(_category))
                    return StaticHolder.DescriptionAttr(_itemResult.Media2);

                return _category;
            }

            set
            {
                _category = value;
                // Tries enum values 0 to 69 and accepts a case-insensitive match on the full
                // description or on the description minus its final character. The first match
                // sets the record's media type and returns; if none matches, the media type ends
                // as Other.
                for (var i = 0; i < 70; ++i)
                {
                    var ty = (MediaType2)i;
                    var displayString = StaticHolder.DescriptionAttr(ty);
                    var displayStringWithoutLastCharacter = displayString.Substring(0, displayString.Length - 1);
                    if (String.Compare(value, displayString, StringComparison.OrdinalIgnoreCase) == 0 ||
                        String.Compare(value, displayStringWithoutLastCharacter, StringComparison.OrdinalIgnoreCase) ==
                        0)
                    {
                        _itemResult.Media2 = ty;
                        return;
                    }
                    _itemResult.Media2 = MediaType2.Other;
                }
            }
        }

    public decimal  AmazonPriceNumber
        {
            get { return _itemResult.AmazonPrice; }
            set { _itemResult.AmazonPrice = value; }
        }

        /// <summary>
        /// Returns an empty string for a zero price so that no price is shown, otherwise the price
        /// formatted in the current culture.
        /// </summary>
        public string AmazonPrice
        {
            get
            {
                return _itemResult.AmazonPrice == 0
                           ? string.Empty
                           : _itemResult.AmazonPrice.ToString(CultureInfo.CurrentCulture);
            }
        }

        public decimal ItemWeight
        {
            get { return _itemResult.Weight; }
            set { _itemResult.Weight = value; }
        }

        public decimal FBAFullFillFee
        {
            get { return _itemResult.FbaFulfillFee; }
            set { _itemResult.FbaFulfillFee = value; }
        }

        public decimal ReferralFeeAmount { get; private set; }
        /// <summary>
        /// Weight is rounded up to whole pounds before the media mail rate is looked up, e.g. 1.2
        /// lb is charged as 2.
        /// </summary>
        public decimal MediaMailShippingToCustomerCost
        {
            get
            {
                return MediaMailShippingToCustomer((int)Math.Ceiling(ItemWeight));
            }
        }
        public decimal CustomShippingCost
        {
            get
            {
                // Items under one pound are charged as one pound, e.g. 0.5 lb costs
                // MerchantFixedCost + MerchantCostPerLB × 1.
                var chargedWeight = ItemWeight >= (decimal)1.0 ? ItemWeight : 1;
                return MerchantFixedCost + MerchantCostPerLB * chargedWeight;
            }
        }

        public int ReferralFeePercentage { get; set; }

        public static int UKReferralFeePercentage(decimal totalPrice, MediaType mediaType)
        {
            return FBAFee.UkReferalPercentage(totalPrice, mediaType);
        }

        public decimal OneMonthStorage {
            get { return  _itemResult.FbaOneMonthStorage; }
            set { _itemResult.FbaOneMonthStorage = value; }
        }

        /// <summary>
        /// UK books always use the shared FBAFee.UKBookClosingFee, ahead of any value set on this
        /// item. Otherwise an explicit value wins, and failing that, media pays the flat closing
        /// fee while other goods pay a starting fee plus a per-pound fee on the weight rounded up
        /// (2.3 lb counts as 3).
        /// </summary>
        public decimal VariableClosingFee
        {
            get
            {
                if(PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedKingdom
                    &&this.MediaType == MediaType.Book)
                {
                    return FBAFee.UKBookClosingFee;
                }
                if(_variableClosingFee.HasValue) return _variableClosingFee.Value;

                return IsMedia(MediaType) ? FBAFee.ClosingFee : NonMediaClosingFeeStarting +
                                         NonMediaClosingFeePerPound *
                                         Math.Ceiling(Convert.ToDecimal(ItemWeight));
            }

            set
            {
                _variableClosingFee = value;
                if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedKingdom
                    && this.MediaType == MediaType.Book)
                {
                    // For UK books the value is written to the static FBAFee field, so it changes
                    // the closing fee for every other UK book item as well.
                    FBAFee.UKBookClosingFee = value;
                }
            }
        }

        public string ProductSizeTier { get; set; }

        public decimal OutBoundShippingWeight { get; set; }

        public string ItemSize { get; set; }

        public decimal CalculatedShipping { get; private set; }

        public ulong SalesRank
        {
            get { return _itemResult.Rank; }
            set { _itemResult.Rank = value; }
        }


        public ulong AvgSalesRank
        {
            get
            {
                return _itemResult.AvgRank;
            }
            set
            {
                _itemResult.AvgRank = value;
            }
        }

        public bool Found
        {
            get{return  _itemResult.Found;}
            set { _itemResult.Found = value; }
        }

        public int TotalNew
        {
            set { _itemResult.NewCount = value; }
            get { return _itemResult.NewCount; }
        }

        public string DisplaySalesRankInShort
        {
            get { return KiloFormat(_itemResult.Rank); }
        }

        public string DisplayAvgSalesRank
        {
            get { return KiloFormat(AvgSalesRank); }
        }

        /// <summary>
        /// Formats a rank compactly for display: 12,345,678 → "12M" (whole millions), 1,500,000 →
        /// "1.5M", 45,678 → "45K" (integer division drops the rest), 999 → "999", and 0 → "NR".
        /// </summary>
        public static string KiloFormat(ulong num)
        {
            if (num >= 10000000)
                return (num / 1000000).ToString("#,0M", CultureInfo.CurrentCulture);

            if (num >= 1000000)
                return ((float)num / 1000000).ToString("0.#", CultureInfo.CurrentCulture) + "M";

            if (num >= 1000)
                return (num / 1000).ToString("#,0K", CultureInfo.CurrentCulture);
            if (num == 0) return "NR";
            return num.ToString("#,##0", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Resolution order: explicit value, then Category with "CD" mapped to "Music", then the
        /// media type description.
        /// </summary>
        public string AmznMwsProductGroup
        {
            get
            {
                if (!string.IsNullOrEmpty(_amznMwsProductGroup)) return _amznMwsProductGroup;
                if (!string.IsNullOrEmpty(Category))
                {
                    if (Category.ToUpper() == "CD") return "Music";
                    return Category;
                }

                // Category already falls back to the same description, so this line is reached
                // only when that description is empty.
                return _itemResult != null ? StaticHolder.DescriptionAttr(_itemResult.Media2) : "NA";
            }

            set
            {
                _amznMwsProductGroup = value;
            }
        }

        public decimal SixMonthsStroage
        {
            get { return  _itemResult.FbaSixMonthsStorage; }
            set { _itemResult.FbaSixMonthsStorage = value; }
        }

        public decimal TwleveMonthsStroage
        {
            get { return _itemResult.FbaTwelveMonthsStorage; }
            set { _itemResult.FbaTwelveMonthsStorage = value; }
        }

        /// <summary>
        /// Numbers of four digits or more get group separators in the current culture, e.g. 1234 →
        /// "1,234"; smaller numbers print as they are.
        /// </summary>
        public static string WithThousandSeparator(ulong num)
        {
            return num > 999 ? String.Format("{0:0,0}", num) : num.ToString();
        }

        public string OutputText
        {
            get { return _itemResult.OutputText; }
            set { _itemResult.OutputText = value; }
        }

        public LookupReturnValue Result
        {
            get { return _itemResult.Result; }
            set { _itemResult.Result = value; }
        }

        /// <summary>
        /// Lowest price among the first Used, FBA and New offers and the nonzero buy-box prices;
        /// decimal.MaxValue marks that nothing was found and becomes 0.
        /// </summary>
        public decimal LowestOfferPrice
        {
            get
            {
                // Once computed, the result is kept and returned unchanged even if the offer lists
                // are replaced afterwards.
                if (_lowestOfferPrice != null) return _lowestOfferPrice.Value;
                 
                try
                {
                    decimal result = decimal.MaxValue;
                    if(UsedOffers != null && UsedOffers.Count != 0)
                    {
                        result = UsedOffers[0].LandedPrice;
                    }

                    if (FBAOffers!= null && FBAOffers.Count != 0)
                    {
                        var compared = FBAOffers[0].LandedPrice;
                        result = result <= compared ? result : compared;
                    }

                    if (NewOffers != null && NewOffers.Count!=0)
                    {
                        var compared = NewOffers[0].LandedPrice;
                        result = result <= compared ? result : compared;
                    }

                    if (UsedBuyBoxPrice != 0)
                    {
                        result = result <=  UsedBuyBoxPrice ? result : UsedBuyBoxPrice;
                    }

                    if (NewBuyBoxPrice != 0)
                    {
                        result = result <=  NewBuyBoxPrice ? result :  NewBuyBoxPrice;
                    }

                    _lowestOfferPrice = result == decimal.MaxValue ? 0 : result;
                    return _lowestOfferPrice.Value;
                }
                catch (Exception exc)
                {
                    // On an exception the error is reported and 0 is returned without caching, so
                    // the next read tries again.
                    ReportCrash("Lowest Offer Price", exc);
                }
                return 0;
            }
        }

        /// <summary>
        /// Adds the record's used and new offer counts; FBA counts are not added separately.
        /// </summary>
        public int TotalOffer
        {
            get { return TotalUsed + TotalNew; }
        }

        public decimal NewBuyBoxPrice
        {
            get
            {
                // Copies the record's buy-box price only while the local value is zero, so a
                // nonzero local value keeps priority even after a new record is assigned.
                if (_newBuyBoxPrice == 0 && _itemResult.NewBuyBoxPrice != 0)
                    _newBuyBoxPrice = _itemResult.NewBuyBoxPrice;
                return _newBuyBoxPrice;
            }

            set { _newBuyBoxPrice = value; }
        }

        public decimal UsedBuyBoxPrice
        {
            get
            {
                // Unlike NewBuyBoxPrice, the record's value is returned without being copied into
                // the local field.
                if (_buyBoxUsedPrice == 0 && _itemResult.UsedBuyBoxPrice != 0)
                    return _itemResult.UsedBuyBoxPrice;
                return _buyBoxUsedPrice;
            }
            set { _buyBoxUsedPrice = value; }
        }

        public bool SaleCountComplete
        {
            get
            {
                return _saleCountComplete || _itemResult.SaleCountComplete;
            }
            set
            {
                _saleCountComplete = value;
            }
        }

        /// <summary>
        /// Prefers the quantity the record supplies. Otherwise, while the count is still unknown
        /// (-1), it is inferred as 0 when every FBA offer is new and there are at most 15 used
        /// offers. All() is true for an empty FBA list.
        /// </summary>
        public int TotalUsedFBA
        {
            get {
                if (_itemResult?.UsedFbaQty != null) return _itemResult.UsedFbaQty.Value;
                if (_totalUsedFBA == -1 && _itemResult != null && FBAOffers != null)
                {
                    if(FBAOffers.All(c => c.Condition == "N") && _itemResult.UsedCount <= 15)
                    {
                        _totalUsedFBA = 0;
                    }
                }

                return _totalUsedFBA;
            }
            set { _totalUsedFBA = value; }
        }

        /// <summary>
        /// Same pattern as TotalUsedFBA: the record's quantity first, then a cached value.
        /// Otherwise it infers 0 when no FBA offer is new and there are at most 15 new offers; if
        /// not, it stays -1.
        /// </summary>
        public int TotalNewFBA
        {
            get
            {
                if (_itemResult?.NewFbaQty != null) return _itemResult.NewFbaQty.Value;
                if(_totalNewFBA != -1)return _totalNewFBA;
                if (FBAOffers != null)
                {
                    if (FBAOffers.All(c => c.Condition != "N") && TotalNew <= 15)
                    {
                        _totalNewFBA = 0;
                    }
                }
                return _totalNewFBA;
            }
            set { _totalNewFBA = value; }
        }

        public decimal FairValue
        {
            get { return _itemResult.FairValue; }
            set { _itemResult.FairValue = value; }
        }

        public List<VendorBuyBackType> BuyBackVendorList
        {
            get
            {
                // An assigned list takes priority over the database price.
                if (_buyBackVendorList != null) return _buyBackVendorList;
                // Without an assigned list, a one-entry list is built from the record's stored
                // buy-back price when the preference allows it. A new list is created on each
                // read, and the vendor id text must convert to an integer.
                if (ShowBuyBackInDB && _itemResult.BuyBackPrice != 0 && !string.IsNullOrEmpty(_itemResult.BuyBackVendorId))
                {
                    return new List<VendorBuyBackType>() {new VendorBuyBackType() {BuyBackPrice = _itemResult.BuyBackPrice, VendorId = Convert.ToInt32(_itemResult.BuyBackVendorId), BuyBackFromDatabase = true}};
                }

                return null;
            }
            set { _buyBackVendorList = value; }
        }
        public RestrictionType RestrictedItem
        {
            get { return restrictedItem; }
            set
            {
                restrictedItem = value;
                // Only the Restricted value is copied to the record; setting any other value
                // leaves the record's flag as it was.
                if (restrictedItem == RestrictionType.Restricted)
                {
                    this.ItemResult.RestrictedItem = true;
                }
            }
        }

        public List<OfferType> UsedOffers { get; set; }

        public List<OfferType> NewOffers { get; set; }

        public List<OfferType> FBAOffers { get; set; }

        public string ImageUrl { get; set; }
        private RestrictionType restrictedItem;
        public ProfitTrigger TriggerUsed;
        public bool AlreadyCheckedBuyback{get; set;}

        public decimal AmazonSoldPrice
        {
            get { return 0; }
            set { ItemResult.AmazonSoldPrice = value; }
        }

        /// <summary>
        /// Derived from the record's media type on every read; there is no setter, and Category
        /// changes it.
        /// </summary>
        public MediaType MediaType
        {
            get { return ConvertMediaType2ToMediaType(_itemResult.Media2);}
        }

        public OperateModeType LiveOrLocalSearch{ get; set; }

        /// <summary>
        /// Returns the offer at a zero-based position in the list chosen by offerType, or builds
        /// one-price offers for the buy-box and Amazon types. Caller line and member are captured
        /// only for diagnostic reports. Returns null when the position does not exist.
        /// </summary>
        public OfferType GetOffer(ItemOfferType offerType, int index,
                                  FBAItemOfferType fbaType,
                                  [CallerLineNumber] int lineNumber = 0,
                                  [CallerMemberName] string callerMemberName = "")
        {
            // A negative index is treated as the first position.
            if (index < 0) index = 0;
            if (offerType == ItemOfferType.UsedBB)
            {
                return new OfferType() {LandedPrice = UsedBuyBoxPrice};
            }

            if (offerType == ItemOfferType.NewBB)
            {
                decimal discount = 1;
                if (ItemResult.TriggerUsed is ProfitTrigger trigger)
                {
                    // The trigger discount is a percentage taken off the price, e.g. NewBBDiscount
                    // 10 gives 0.90, and a 20.00 buy box becomes 18.00.
                    discount = Math.Round((decimal)(100-trigger.NewBBDiscount)/(decimal)100,2);
                }
                return new OfferType() {LandedPrice = Math.Round(NewBuyBoxPrice*discount,2)};
            }

            if (offerType == ItemOfferType.Amazon)
            {
                decimal discount = 1;
                if (ItemResult.TriggerUsed is ProfitTrigger trigger)
                {
                    discount = Math.Round((decimal)(100-trigger.AmazonPriceDiscount)/(decimal)100,2);
                }
                return new OfferType() {LandedPrice = Math.Round(AmazonPriceNumber*discount,2)};
            }

            List<OfferType> offerList;
            switch (offerType)
            {
                case ItemOfferType.FBA:
                    offerList = FBAOffers;
                    break;
                case ItemOfferType.Used:
                    offerList = UsedOffers;
                    break;
                case ItemOfferType.New:
                    offerList = NewOffers;
                    break;                
                default:
                    throw new ArgumentOutOfRangeException("offerType");
            }

            // The range check here uses the unfiltered list; a second check follows after the FBA
            // condition filter.
            if(offerList == null || offerList.Count == 0
               || index >= offerList.Count)
            {
                // Diagnostics are reported only when a list exists and profit triggers are on; the
                // reporting is wrapped in its own try so that a failure while building the report
                // still ends in a null return.
                if (offerList != null && UseProfitTrigger)
                {
                    try
                    {
                        var builder = new StringBuilder();
                        foreach (var offer in offerList)
                        {
                            builder.Append($"{offer.LandedPrice} ");
                        }

                        if (ItemResult.TargetOffer != null)
                        {
                            ReportCrash($"offer={offerType}:fba={fbaType}:{index}:{offerList.Count}:{LastUpdateTime}:{builder}:{callerMemberName} {lineNumber}", new ArgumentOutOfRangeException());
                        }
                        else
                        {
                            ReportCrash($"Profit Trigger={UseProfitTrigger} offerType={offerType} fbaType={fbaType} index={index} offerList.Count={offerList.Count} {callerMemberName} {lineNumber}", new NullReferenceException("TargetOffer is null"));
                        }
                    }
                    catch (Exception e1)
                    {
                        ReportCrash("GetOffer: 1564",e1);
                    }
                }

                return null;
            }

            // Outside three-column mode, FBA offers are split by condition, with "N" meaning new,
            // so the index counts only within the chosen half.
            if(IsThreeColumn == false && offerType == ItemOfferType.FBA)
            {
                offerList = fbaType == FBAItemOfferType.New
                ? offerList.Where(c => c.Condition == "N").ToList()
                : offerList.Where(c => c.Condition != "N").ToList();
            }
            
            // Filtering can empty the list or shorten it below the index, and both cases give
            // null.
            if (offerList.Count == 0) return null;
            return index >=  offerList.Count ? null : offerList[index];
        }


        /// <summary>
        /// Picks an offer the same way GetOffer does and returns its profit, with an optional
        /// manual price that overrides the offer price when it is nonzero. When the position is
        /// missing, Value is empty, targetPrice is 0, and errorMsg names the position counting from
        /// 1.
        /// </summary>
        public ProfitType GetProfitForFBAOffers(ItemOfferType offerType, int index, FBAItemOfferType fbaItemType,
                                                out decimal targetPrice, out string	          errorMsg,
                                                bool shortDisplay, decimal? manualPrice = null)
        {
            var result = new ProfitType {Value = String.Empty};
            errorMsg = String.Empty;
            // A negative index is reported and then treated as 0 rather than failing.
            if(index < 0)
            {
                ReportCrash($"GetProfitForFBAOffers: index:{index} fba:{fbaItemType}", new ApplicationException("Index < 0"));
                index = 0;
            }
            List<OfferType> offerList = null;
            switch(offerType)
            {
                case ItemOfferType.FBA:
                    offerList = FBAOffers;
                    break;
                case ItemOfferType.Used:
                    offerList = UsedOffers;
                    break;
                case ItemOfferType.New:
                    offerList = NewOffers;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(offerType), offerType, null);
            }

            if (IsThreeColumn == false && offerType == ItemOfferType.FBA)
            {
                offerList = fbaItemType == FBAItemOfferType.New
                    ? offerList.Where(c => c.Condition == "N").ToList()
                    : offerList.Where(c => c.Condition != "N").ToList();
            }

            // Example: index 2 on a two-entry list produces "No Used Price at position 3".
            if (offerList.Count <= index)
            {
                switch(offerType)
                {
                    case ItemOfferType.FBA:
                        if(fbaItemType == FBAItemOfferType.Used)
                        {
                            errorMsg = String.Format("No Used FBA Price at position {0}", index + 1);
                        }else if(fbaItemType == FBAItemOfferType.New)
                        {
                            errorMsg = String.Format("No New FBA Price at position {0}", index + 1);
                        }
                        break;
                    case ItemOfferType.Used:
                        errorMsg = String.Format("No Used Price at position {0}", index + 1);
                        break;
                    case ItemOfferType.New:
                        errorMsg = String.Format("No New Price at position {0}", index + 1);
                        break;
                }
                targetPrice = 0;
                return result;
            }
            // A manual price of 0 counts as not given, so the offer's landed price is used
            // instead.
            targetPrice = manualPrice.HasValue && manualPrice.Value != 0 ? manualPrice.Value : offerList[index].LandedPrice;
            if(targetPrice == 0)
            {
                if(!manualPrice.HasValue)
                {
                    // -9.99 appears only in the report text, to show that no manual price was
                    // supplied.
                    manualPrice = (decimal)-9.99;
                }
                ReportCrash($"GetProfitForFBAOffers: {UpcInput} type={offerType} index={index} price={offerList[index].LandedPrice} manualPrice={manualPrice}",
                            new ArgumentException("targetPrice is 0"));
            }
            // Whether the headline value uses FBA or merchant profit comes from the
            // DisplayAmazonFulfilled setting, and errorMsg is reset by this call.
            return CalculateProfitForOffer(DisplayAmazonFulfilled, targetPrice, out errorMsg, shortDisplay);
        }

        /// <summary>
        /// Computes FBA and merchant-fulfilled profit for one sale price and returns both as
        /// display text, with Value set to the one useFbAtoCalculateProfit selects. It also updates
        /// ReferralFeeAmount and CalculatedShipping on this item. A zero price is reported and
        /// returns an empty Value.
        /// </summary>
        public ProfitType CalculateProfitForOffer(bool useFbAtoCalculateProfit,
                                                  decimal totalPrice,
                                                  out string errorMsg,
                                                  bool shortDisplay=false,
                                                  [CallerLineNumber] int lineNumber = 0,
                                                  [CallerMemberName] string callerMemberName = "")
        {
            ProfitType result = new ProfitType{Value = string.Empty, ProfitIsFromFBA = useFbAtoCalculateProfit};
            errorMsg = String.Empty;

            if(totalPrice == 0)
            {
                ReportCrash($"{LastUpdate} caller={callerMemberName} line={lineNumber}", new ArgumentException($"UPC: {UpcInput} totalPrice is 0"));
                result.Value = String.Empty;
                return result;
            }
            // The referral fee is rounded up to the next cent: 15% of 12.34 gives 185.1, which
            // rounds up to 186, so 1.86. The UK percentage depends on price and media type. Any
            // exception in the block is reported and the result comes back with whatever fields
            // were already set.
            try
            {
                // 1 Referral Fee
                ReferralFeeAmount = Math.Ceiling(
                                                 (decimal)(
                                                           CurrentCountry !=
                                                           StaticHolder.SupportedCountry.UnitedKingdom
                                                               ? ReferralFeePercentage
                                                               : UKReferralFeePercentage(totalPrice, MediaType)
                                                          ) * totalPrice) / 100;
                // Goods of type Other pay at least 1 in referral fee.
                if(MediaType == MediaType.Other && ReferralFeeAmount < 1)
                {
                    ReferralFeeAmount = 1;
                }

                // 2Storage Fee
                var storageCost = GetStorageCost(StorageOption, out int estimateMonths);
                // The storage estimate depends on SaleCount; the months it estimates are not used
                // here. A failure in computing shipping is reported and counted as zero shipping,
                // so the profit calculation still finishes.
                try
                {
                    CalculatedShipping = ShippingToAmazon * ItemWeight;
                }
                catch(Exception shippingEx)
                {
                    ReportCrash($"CalculateProfitForOffer {ShippingToAmazon} {ItemWeight}", shippingEx);
                    CalculatedShipping = 0;
                }
                // FBA profit subtracts fulfilment, storage, referral, closing, purchase cost and
                // inbound shipping from the sale price.
                var fbaProfit = totalPrice - FBAFullFillFee - storageCost -
                                ReferralFeeAmount - VariableClosingFee - PurchaseCost -
                                CalculatedShipping;

                string displayFbfaProfit;
                // Display precision falls as profit grows: under 10, including negatives, two
                // decimals; under 100, floored to one decimal (23.47 → "23.4"); otherwise
                // truncated to a whole number (123.9 → "123").
                if (fbaProfit < (decimal)10.0)
                    displayFbfaProfit = fbaProfit.ToString("F2");
                else if (fbaProfit < 100)
                {
                    var fbaDisplayProfit = Math.Floor(fbaProfit * 10) / 10;
                    displayFbfaProfit = (fbaDisplayProfit).ToString("F1");
                }
                else
                {
                    var displayProfitValue = (int)fbaProfit;
                    displayFbfaProfit = displayProfitValue.ToString(CultureInfo.CurrentCulture);
                }

                // Option 1 charges media mail by whole pounds; any other option uses the fixed
                // plus per-pound custom rate.
                decimal merchantShipping = (MerchantShippingOption == 1
                    ? MediaMailShippingToCustomerCost
                    : CustomShippingCost);
                // Merchant profit has no fulfilment, storage or inbound costs, only referral,
                // customer shipping, purchase cost and closing fee.
                decimal merchantFulfilledProfit = totalPrice - ReferralFeeAmount - merchantShipping
                                                          - PurchaseCost - VariableClosingFee;

                string displayMfProfit;
                if(merchantFulfilledProfit < (decimal)10.0)
                    displayMfProfit = merchantFulfilledProfit.ToString("F2");
                else if(merchantFulfilledProfit < 100)
                {
                    var fbaDisplayProfit = Math.Floor(merchantFulfilledProfit * 10) / 10;
                    displayMfProfit = fbaDisplayProfit.ToString("F1");
                }
                else
                {
                    var displayProfitValue = (int)merchantFulfilledProfit;
                    displayMfProfit = displayProfitValue.ToString(CultureInfo.CurrentCulture);
                }
                // Both texts are always filled in so the caller can show either one.
                result.Value = useFbAtoCalculateProfit ? displayFbfaProfit : displayMfProfit;
                result.FBAProfitDisplay = displayFbfaProfit;
                result.MFProfitDisplay = displayMfProfit;

            }catch(Exception e)
            {
                ReportCrash("CalculateProfitForOffer", e);
            }

            return result;
        }

        /// <summary>
        /// Estimates storage cost from how long the item is expected to sit, with the months
        /// inferred from SaleCount (more sales means fewer months). The estimated months are also
        /// returned.
        /// </summary>
        public decimal GetStorageCost(int storageOption, out int estimateMonths)
        {
            // A negative count such as -1 (unknown) is treated like a fast seller at 3 months; 0
            // to 2 sales gives the longest stay of 18 months.
            if(SaleCount <0 )
            {
                estimateMonths = 3;
            }
            else if(SaleCount < 3)
            {
                estimateMonths = 18;
            }
            else if(SaleCount < 5)
            {
                estimateMonths = 12;
            }
            else if(SaleCount < 8)
            {
                estimateMonths = 11;
            }
            else if(SaleCount < 10)
            {
                estimateMonths = 10;
            }
            else if(SaleCount < 13)
            {
                estimateMonths = 9;
            }
            else if(SaleCount < 17)
            {
                estimateMonths = 8;
            }
            else if(SaleCount < 20)
            {
                estimateMonths = 7;
            }
            else if(SaleCount < 25)
            {
                estimateMonths = 6;
            }
            else if(SaleCount < 30)
            {
                estimateMonths = 5;
            }
            else if(SaleCount < 35)
            {
                estimateMonths = 4;
            }
            else if(SaleCount < 50)
            {
                estimateMonths = 3;
            }
            else if(SaleCount < 80)
            {
                estimateMonths = 2;
            }else
            {
                estimateMonths = 1;
            }

            // Option 1 charges by tiers: months 1 to 6 at the monthly rate, months 7 to 12 add a
            // quarter of the six-month rate per month, and months over 12 add a quarter of the
            // twelve-month rate. Example: 18 months at 0.10, 0.40 and 0.80 gives 1.80 + 0.60 +
            // 1.20 = 3.60.
            if(storageOption == 1)
            {
                if(estimateMonths <= 6) return OneMonthStorage * estimateMonths;
                if(estimateMonths <=12 ) return OneMonthStorage * estimateMonths + SixMonthsStroage/4 * (estimateMonths - 6);
                return OneMonthStorage * estimateMonths + SixMonthsStroage/4*6  + TwleveMonthsStroage/4 * (estimateMonths - 12);
            }
            // For any parameter other than 1, the fixed plans are chosen by the
            // PreferenceClass.StorageOption setting, and unknown values fall back to one month.
            if(PreferenceClass.StorageOption == 2) return OneMonthStorage;
            if(PreferenceClass.StorageOption == 3) return OneMonthStorage * 3;
            if(PreferenceClass.StorageOption == 4) return OneMonthStorage * 6 + SixMonthsStroage/4;
            if(PreferenceClass.StorageOption == 5) return OneMonthStorage * 9 + SixMonthsStroage/4 *3;
            if(PreferenceClass.StorageOption == 6) return OneMonthStorage * 12 + SixMonthsStroage/4 *6;
            if(PreferenceClass.StorageOption == 7) return OneMonthStorage * 18 + SixMonthsStroage/4 *6 + TwleveMonthsStroage/4*6;
            return OneMonthStorage;
        }

        /// <summary>
        /// Exactly six media types count as media; they pay the flat closing fee.
        /// </summary>
        public static bool IsMedia(MediaType mediaType)
        {
            return mediaType == MediaType.Book ||
                   mediaType == MediaType.DVD ||
                   mediaType == MediaType.CD ||
                   mediaType == MediaType.Dvd2 ||
                   mediaType == MediaType.VideoGame ||
                   mediaType == MediaType.VHS;
        }

        /// <summary>
        /// Assigning a record rebuilds all offer lists from it. UsedOffers and NewOffers follow
        /// array order, while FBAOffers holds the FBA entries of both plus any created Amazon and
        /// used buy-box entries, and is always left sorted by landed price.
        /// </summary>
        public ItemResult ItemResult
        {
            get { return _itemResult; }
            set
            {
                _itemResult = value;
                var usedContributor = new List<OfferType>();
                var newContributor = new List<OfferType>();
                // The used arrays are read in parallel by index and must be at least as long as
                // UsedBucketSize; reading stops at the first price that is not positive.
                for (int index = 0; index < _itemResult.UsedBucketSize.Length; index++)
                {
                    // With the older database layout, an empty bucket also ends the list.
                    if (!PreferenceClass.NewDatabaseVersion && _itemResult.UsedBucketSize[index] <= 0) break;
                    if (_itemResult.UsedOfferPrices[index] <= 0) break;
                    var item = new OfferType
                               {
                                   Condition = _itemResult.UsedCondition[index],
                                   FBA = _itemResult.FBAIndicationForUsedOffers[index],
                                   NumberOfOffersConsidered = _itemResult.UsedBucketSize[index],
                                   LandedPrice = _itemResult.UsedOfferPrices[index],
                                   ShippingCost = _itemResult.UsedShipping[index]
                               };
                    usedContributor.Add(item);
                }
                // New offers are built the same way, with condition fixed to "N".
                for (int index = 0; index < _itemResult.NewBucketSize.Length; index++)
                {
                    if (!PreferenceClass.NewDatabaseVersion && _itemResult.NewBucketSize[index] <= 0) break;
                    if (_itemResult.NewOfferPrices[index] <= 0) break;
                    var item = new OfferType
                               {
                                   Condition = "N",
                                   FBA = _itemResult.FBAIndicationForNewOffers[index],
                                   NumberOfOffersConsidered = _itemResult.NewBucketSize[index],
                                   LandedPrice = _itemResult.NewOfferPrices[index],
                                   ShippingCost = _itemResult.NewShipping[index]
                               };
                    newContributor.Add(item);
                }
                // FBAOffers shares its offer objects with UsedOffers and NewOffers, so later flag
                // changes on a shared offer show in both lists.
                FBAOffers = usedContributor.Where(i=>i.FBA).ToList();
                UsedOffers = usedContributor;
                // When the record says the lowest used FBA price has no condition, the cheapest
                // used FBA entry is labelled "U".
                if (FBAOffers.Count > 0 && _itemResult.IsLowestUsedFbaPriceWithoutCondition)
                {
                    FBAOffers[0].Condition = "U";
                }
                FBAOffers.AddRange(newContributor.Where(i=>i.FBA).ToList());
                NewOffers = newContributor;

                // An Amazon price marks a matching new FBA offer as Amazon's; if none matches, a
                // created Amazon offer is added to FBAOffers only.
                if (AmazonPriceNumber != 0)
                {
                    var compared = newContributor.FirstOrDefault(c=> c.LandedPrice == AmazonPriceNumber && c.FBA);
                    if(compared != null)
                    {
                        compared.IsAmazonOffer = true;
                    }else
                    {
                        var newContribute = new OfferType
                                            {
                                                Condition = "N",
                                                FBA = true,
                                                IsBuyBox = false,
                                                IsAmazonOffer = true,
                                                MultipleOffersAtThisPrice = false,
                                                NumberOfOffersConsidered = 1,
                                                LandedPrice = AmazonPriceNumber,
                                                ShippingCost = 0
                                            };
                        FBAOffers.Add(newContribute);
                    }
                }
                // The new buy box is handled only when it differs from the Amazon price.
                // NewBuyBoxPrice may still hold a value from an earlier record, because its getter
                // only refreshes while the local field is zero.
                if (NewBuyBoxPrice != 0 && AmazonPriceNumber != NewBuyBoxPrice)
                {

                    var newBuyBoxOffer = newContributor.FirstOrDefault(c => c.LandedPrice == NewBuyBoxPrice);
                    if (newBuyBoxOffer != null)
                    {
                        newBuyBoxOffer.IsBuyBox = true;
                    }

                    else
                    {
                        // No new offer has the buy-box price, so a merchant-fulfilled one is
                        // created; NewOffers is the same list as newContributor, and re-sorting
                        // replaces it with a new ordered copy.
                        var newBuyBoxOfferCreated = new OfferType
                                                    {
                                                        Condition = "N",
                                                        FBA = false,
                                                        IsBuyBox = true,
                                                        IsAmazonOffer = false,
                                                        MultipleOffersAtThisPrice = false,
                                                        NumberOfOffersConsidered = 1,
                                                        LandedPrice = NewBuyBoxPrice,
                                                        ShippingCost = 0 
                                                    };
                        NewOffers.Add(newBuyBoxOfferCreated);
                        NewOffers = NewOffers.OrderBy(c => c.LandedPrice).ToList();
                    }
                }
                // The used buy box is matched to an FBA offer first and to any used offer second;
                // only when neither matches can an offer be created.
                if (UsedBuyBoxPrice != 0)
                {
                    var compared = usedContributor.FirstOrDefault(c=> c.LandedPrice == UsedBuyBoxPrice && c.FBA);
                    if(compared != null)
                    {
                        compared.IsBuyBox = true;
                    }else
                    {
                        compared = usedContributor.FirstOrDefault(c=> c.LandedPrice == UsedBuyBoxPrice);
                        if(compared != null)
                        {
                            compared.IsBuyBox = true;
                        }
                        else
                        {
                            // With no used offers at all and no non-new FBA entry, the state is
                            // reported and the setter returns early, after still sorting
                            // FBAOffers.
                            if(usedContributor.Count == 0)
                            {
                                if(FBAOffers.Count(c => c.Condition.ToUpper() != "N") == 0)
                                {
                                    ReportCrash($"Used BB: ${UsedBuyBoxPrice}; DB={StaticHolder.DatabaseTime}; Country={PreferenceClass.CurrentCountry}", new ApplicationException("No used offers, but has used bb"));
                                    FBAOffers = FBAOffers.OrderBy(i=>i.LandedPrice).ToList();
                                    return;
                                }
                            }
                            // A used FBA buy-box offer is created only when there is no
                            // merchant-fulfilled used offer or the buy box is above the highest
                            // one; its condition comes from UsedBuyBoxCondition.
                            if(usedContributor.Count(c => c.FBA == false) == 0
                               || UsedBuyBoxPrice > usedContributor.Where(c=> c.FBA == false).Max(c=>c.LandedPrice))
                            {
                                var createUsedBB = new OfferType
                                                   {
                                                       Condition = UsedBuyBoxCondition,
                                                       FBA = true,
                                                       IsBuyBox = true,
                                                       IsAmazonOffer = false,
                                                       MultipleOffersAtThisPrice = false,
                                                       NumberOfOffersConsidered = 1,
                                                       LandedPrice = UsedBuyBoxPrice,
                                                       ShippingCost = 0
                                                   };
                                FBAOffers.Add(createUsedBB);
                            }
                        }
                    }
                }
                
                FBAOffers = FBAOffers.OrderBy(i=>i.LandedPrice).ToList();
            }
        }

        /// <summary>
        /// Falls back to "U" when the record gives no used buy-box condition.
        /// </summary>
        public string UsedBuyBoxCondition
        {
            get
            {
                if (!string.IsNullOrEmpty(_itemResult.UsedBuyBoxCondition))
                {
                    return _itemResult.UsedBuyBoxCondition;
                }
                return "U";
            }
        }

        public int TotalUsed
        {
            set { _itemResult.UsedCount = value; }
            get { return _itemResult.UsedCount; }
        }
    }
}
