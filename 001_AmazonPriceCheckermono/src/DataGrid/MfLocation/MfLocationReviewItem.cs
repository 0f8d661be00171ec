/*
 * Plain data for one row of the MF location table: ticket, zone, aisle, bay and shelf as text,
 * plus a quantity.
 */
namespace AmazonPriceChecker_mono.DataGrid.MfLocation
{
    public class MfLocationReviewItem
    {

        public string MfTicket { get; set; }

        public string Zone { get; set; }

        public string Aisle { get; set; }

        public string Bay { get; set; }

        public string Shelf { get; set; }

        public int Quantity { get; set; }

        public MfLocationReviewItem()
        {
        }
    }
}
