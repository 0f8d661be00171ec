/*
 * Describes the offer a profit trigger picked: its kind, its position, its price and profit, and
 * whether it failed the minimum-price test.
 */
namespace Interface
{
    public class ProfitTriggerTargetOffer
    {
        public ProfitTriggerTargetOfferType OfferType;
        /// <summary>
        /// Stays -1 until an offer position is assigned.
        /// </summary>
        public int OfferIndex = -1;
        public decimal Price;
        public ProfitType Profit;
        public bool isUsedFBA;

        /// <summary>
        /// Returns false for the Amazon, new buy-box and used buy-box offer kinds, and true for
        /// every other kind.
        /// </summary>
        public bool CanHighlightTablePrice
        {
            get
            {
                return OfferType != ProfitTriggerTargetOfferType.IsAmazon
                    && OfferType != ProfitTriggerTargetOfferType.IsNewBb
                    && OfferType != ProfitTriggerTargetOfferType.IsUsedBb;
            }
        }

        public bool FailedMinPriceTest = false;
    }
}
