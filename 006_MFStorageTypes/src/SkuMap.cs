/*
 * Links an MfTicketNumber to a MerchantSku, carrying SkuPrefix and SkuPostFix strings alongside
 * them.
 */
namespace MFStorageTypes
{
    public class SkuMap
    {
        public string MfTicketNumber { get; set; }

        public string MerchantSku { get; set; }

        public string SkuPrefix { get; set; }

        public string SkuPostFix { get; set; }
    }
}
