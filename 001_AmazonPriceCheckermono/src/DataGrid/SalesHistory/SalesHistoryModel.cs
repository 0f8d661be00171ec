/*
 * Holds one dated sales-history entry as a Java.Lang.Object: lowest used price, used buy box price
 * and sales rank. It exposes a text form of each for the table rows, while the raw properties
 * serve the column sorts.
 */
using System;
using Interface;
using Java.Lang;
using Java.Text;
using Java.Util;

namespace AmazonPriceChecker_mono.DataGrid.SalesHistory
{
    public class SalesHistoryModel : Java.Lang.Object
    {
        static readonly NumberFormat PRICE_FORMATTER = NumberFormat.GetNumberInstance(Locale.English);

        public SalesHistoryModel()
        {

        }

        public SalesHistoryModel(DateTime date, decimal lowestUsed, decimal usedBuyBox, ulong salesRank)
        {
            Date = date;
            LowestUsed = lowestUsed;
            UsedBuyBox = usedBuyBox;
            SalesRank = salesRank;
        }



        public DateTime Date { get; set; }
        public decimal LowestUsed { get; set; }
        public decimal UsedBuyBox { get; set; }
        public ulong SalesRank { get; set; }


        public string DateFormatted
        {
            get
            {
                // hh is the 12-hour hour, so 14:05:09 is written as 02:05:09.
                return Date.ToString("yyyy-MM-dd hh:mm:ss");
            }
        }

        public string LowestUsedFormatted
        {
            get
            {
                // "C" formats with the current culture's currency symbol and digit grouping.
                string val = LowestUsed.ToString("C");
                return val;
            }
        }

        public string UsedBBFormatted
        {
            get
            {
                string val = UsedBuyBox.ToString("C");
                return val;
            }
        }

        public string SalesRankFormatted
        {
            get
            {
                string val = ItemReturnInfo.KiloFormat(SalesRank);
                return val;
            }
        }
    }
}
