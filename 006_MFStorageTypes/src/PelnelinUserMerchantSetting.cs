/*
 * Merchant, marketplace and user identifiers plus a key, attached to each request through
 * RequestBase.UserSetting.
 */
namespace MFStorageTypes
{
    public class PelnelinUserMerchantSetting
    {
        public string AuthenKey { get; set; }

        public string UserID { get; set; }

        public string MerchantId { get; set; }

        public string MarketplaceId { get; set; }
    }
}
