namespace MFStorageTypes
{
    /// <summary>
    /// Where an ordered merchant SKU is picked from, with the SKU's prefix and suffix.
    /// </summary>
    public class SkuLocationOrder
    {
        public string MerchantSku { get; set; }

        public string Zone { get; set; }

        public string Aisle { get; set; }

        public string Bay { get; set; }

        public string Shelf { get; set; }

        public string SkuPrefix { get; set; }

        public string SkuSuffix { get; set; }
    }
}
