/*
 * A SkuMap echoed back with its reason code and friendly and debug messages, marking one rejected
 * mapping.
 */
namespace MFStorageTypes.Response
{
    public class SkuMapFailed : SkuMap
    {
        public MFStorageFailedReasonEnum FailedErrorCode { get; set; }

        public string ErrorMsgFriendly { get; set; }

        public string ErrorMsg_InternalDebug { get; set; }
    }
}
