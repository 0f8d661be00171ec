/*
 * Holds one offer's price and flags; DisplayPrice formats LandedPrice in the current culture with
 * two decimals right after a live search and one decimal otherwise.
 */
namespace Interface {
    using System.Globalization;

    public class OfferType {
        public string Condition;
        public bool FBA;
        public bool IsAmazonOffer;
        public bool IsBuyBox;
        public bool isCol;
        public bool isRef;

        public decimal LandedPrice;
        public bool MultipleOffersAtThisPrice;
        public int NumberOfOffersConsidered;
        public decimal ShippingCost;

        public string DisplayPrice {
            get {
                // For example, 12.346 shows as 12.35 after a live search and as 12.3 otherwise, in
                // a culture that uses a dot.
                if (StaticHolder.JustDidLiveSearch) {
                    return LandedPrice.ToString("F2", CultureInfo.CurrentCulture);
                }

                return LandedPrice.ToString("F1", CultureInfo.CurrentCulture);
            }
        }
    }
}
