/*
 * A SkuLocationSave echoed back with its reason code and friendly and debug messages, marking one
 * entry that was not saved.
 */
namespace MFStorageTypes.Response
{
    public class SaveSkuLocationFailed : SkuLocationSave
    {
        public MFStorageFailedReasonEnum FailedErrorCode { get; set; }

        public string ErrorMsgFriendly { get; set; }

        public string ErrorMsg_InternalDebug { get; set; }
    }
}
