namespace MFStorageTypes.Response.Order
{
    /// <summary>
    /// One unshipped order line as the service returns it.
    /// </summary>
    public class OrderRow
    {
        public string OrderId { get; set; }

        public string OrderItemId { get; set; }

        public string SKU { get; set; }

        public string AmznAsin { get; set; }

        public string ProductName { get; set; }

        public int QtyPurchased { get; set; }

        public string ShipServiceLevel { get; set; }

        public string ShipCity { get; set; }

        public string ShipState { get; set; }

        public string ShipPostalCode { get; set; }

        public string ShipCountry { get; set; }
    }
}
