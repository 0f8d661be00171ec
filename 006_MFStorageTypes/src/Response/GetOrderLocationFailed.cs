/*
 * An AmazonOrder echoed back with a reason code and two messages, marking one line that was not
 * located.
 */
namespace MFStorageTypes.Response
{
    public class GetOrderLocationFailed : AmazonOrder
    {
        public MFStorageFailedReasonEnum FailedErrorCode { get; set; }

        public string ErrorMsgFriendly { get; set; }

        public string ErrorMsg_InternalDebug { get; set; }
    }
}
