using Interface;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    /// <summary>
    /// Adds a scanned item, and an accepted one as a buy, to the trip and running totals.
    /// </summary>
    public class SummaryHelper
    {
        /// <summary>
        /// Only the basic triggers' accept (Buy), NotLoaded and a profit trigger's accept count as
        /// accepted.
        /// </summary>
        public static void Calculate(ItemReturnInfo returnInfo)
        {
            PreferenceClass.TripItems += 1;
            PreferenceClass.TotalItems += 1;
            if (returnInfo.Result == LookupReturnValue.Buy ||
                returnInfo.Result == LookupReturnValue.NotLoaded ||
                returnInfo.Result == LookupReturnValue.AcceptLookupResult)
            {
                lock (PreferenceClass.AcceptBarcodesInThisTrip)
                {
                    PreferenceClass.AcceptBarcodesInThisTrip.Add(returnInfo.InputBarcode);
                    // Caps the trip list by dropping the oldest entry once it reaches 200, so it
                    // holds at most 199 barcodes.
                    if (PreferenceClass.AcceptBarcodesInThisTrip.Count >= 200)
                    {
                        PreferenceClass.AcceptBarcodesInThisTrip.RemoveAt(0);
                    }
                }

                PreferenceClass.TripBuy += 1;
                PreferenceClass.TotalBuy += 1;
                if (PreferenceClass.UseProfitTrigger && returnInfo.ItemResult.TargetOffer?.Profit != null)
                {
                    // Profit is stored as text; a value that does not parse is skipped and the buy
                    // counts still go up.
                    if (decimal.TryParse(returnInfo.ItemResult.TargetOffer.Profit.Value, out decimal profit))
                    {
                        PreferenceClass.TripProfit += profit;
                        PreferenceClass.TotalProfit += profit;
                    }
                }
            }
        }
    }
}
