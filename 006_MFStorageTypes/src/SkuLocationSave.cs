namespace MFStorageTypes
{
    /// <summary>
    /// One shelf location of an MF ticket and the quantity kept there, as sent to be saved.
    /// </summary>
    public class SkuLocationSave
    {
        public string MfTicketNumber { get; set; }

        public string Zone { get; set; }

        public string Aisle { get; set; }

        public string Bay { get; set; }

        public string Shelf { get; set; }

        public int Qty { get; set; }
    }
}
