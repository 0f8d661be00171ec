/*
 * Failure entry for one looked-up SKU, repeating MfTicketNumber and MerchantSku since
 * GetSkuLocationsRequest accepts both lists, with a reason code and friendly and debug messages.
 */
namespace MFStorageTypes.Response
{
    public class GetSkuAllStockFailed
    {
        public string MfTicketNumber { get; set; }

        public string MerchantSku { get; set; }

        public MFStorageFailedReasonEnum FailedErrorCode { get; set; }

        public string ErrorMsgFriendly { get; set; }

        public string ErrorMsg_InternalDebug { get; set; }
    }
}
