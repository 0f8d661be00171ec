/*
 * Abstract base for every response: success flag, integer ErrorCode kept apart from per-item
 * MFStorageFailedReasonEnum codes, and friendly and debug messages.
 */
namespace MFStorageTypes.Response
{
    public abstract class ResponseBase
    {
        public bool IsSuccessful { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMsgFriendly { get; set; }

        public string ErrorMsgInternal_DebugOnly { get; set; }
    }
}
