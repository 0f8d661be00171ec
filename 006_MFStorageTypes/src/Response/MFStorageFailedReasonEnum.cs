/*
 * Per-item failure codes: 1000 is a system error the client may retry, while 1011 to 1017 cover
 * mapping conflicts, lookups not found, stock shortfalls and missing locations.
 */
namespace MFStorageTypes.Response
{
    public enum MFStorageFailedReasonEnum
    {
        SystemError_ClientCanRetry = 1000,
        MfTicketNumberAlreadyMappedToAnotherMerchantSku = 1011,
        MerchantSkuAlreadyMappedToAnotherMfTicketNumber = 1012,
        MfTicketNumberNotFound = 1013,
        MerchantSkuNotFound = 1014,
        InsufficientQtyToFulfillWholeOrder = 1015,
        NoStockToFulfillOrder = 1016,
        NoLocationForThisTicket = 1017,
    }
}
