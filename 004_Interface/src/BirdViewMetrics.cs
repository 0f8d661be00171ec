/*
 * Holds the rating and display text for six bird-view metrics. Each metric has a
 * BirdViewMetricsRating field, and every metric except total offers also has a string value. The
 * constructor starts every rating at Unknown and every stored string at empty, so none of them is
 * null before a caller fills them in. The total offers text is not stored but read from
 * OffersCount.
 */
namespace Interface
{
    /// <summary>
    /// Class to manage data for the BirdViewAdapter
    /// </summary>
    public class BirdViewMetrics
    {
        public BirdViewMetricsRating AvgSalesRank;
        public BirdViewMetricsRating SoldNumber;
        public BirdViewMetricsRating LowestOfferPrice;
        public BirdViewMetricsRating UsedBB;
        public BirdViewMetricsRating Amazon;
        public BirdViewMetricsRating TotalOffers;

        public string AvgSalesRankValue;
        public string SoldNumberValue;
        public string LowestOfferPriceValue;
        public string UsedBBValue;
        public string AmazonValue;
        public int OffersCount;

        /// <summary>
        /// Built from OffersCount on each read, so a count of 12 reads as "12". A new instance,
        /// whose count is 0, reads as "0".
        /// </summary>
        public string TotalOffersValue
        {
            get { return OffersCount.ToString(); }
        }

        /// <summary>
        /// BirdViewMetrics default constructor
        /// </summary>
        public BirdViewMetrics()
        {
            AvgSalesRank = BirdViewMetricsRating.Unknown;
            SoldNumber = BirdViewMetricsRating.Unknown;
            LowestOfferPrice = BirdViewMetricsRating.Unknown;
            UsedBB = BirdViewMetricsRating.Unknown;
            Amazon = BirdViewMetricsRating.Unknown;
            TotalOffers = BirdViewMetricsRating.Unknown;

            AvgSalesRankValue = string.Empty;
            SoldNumberValue = string.Empty;
            LowestOfferPriceValue = string.Empty;
            UsedBBValue = string.Empty;
            AmazonValue = string.Empty;
        }
    }
}
