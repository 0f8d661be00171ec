/*
 * Order line pairing an order ID with a merchant SKU and an integer quantity.
 */
namespace MFStorageTypes
{
    public class AmazonOrder
    {
        public string OrderId { get; set; }

        public string MerchantSku { get; set; }

        public int Qty { get; set; }
    }
}
