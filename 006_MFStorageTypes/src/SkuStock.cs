namespace MFStorageTypes
{
    /// <summary>
    /// The quantity of an MF ticket in stock at one shelf location.
    /// </summary>
    public class SkuStock
    {
        public string MfTicketNumber { get; set; }

        public string Zone { get; set; }

        public string Aisle { get; set; }

        public string Bay { get; set; }

        public string Shelf { get; set; }

        public int InStockQuantity { get; set; }
    }
}
