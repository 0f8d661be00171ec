/*
 * Base for every request type here, holding the merchant setting each one inherits.
 */
namespace MFStorageTypes.Request
{
    public class RequestBase
    {
        public PelnelinUserMerchantSetting UserSetting { get; set; }
    }
}
