/*
 * A message payload: a MessageType plus two optional detail objects, one with portal child and
 * trigger-change flags, one with barcode, ping or typed mobile messages.
 */
namespace WebApiLib.SignalRClient
{
    public class MessagingDetails
    {
        public MessageType MessageType { get; set; }

        public TurbolisterMessagingDetails TurbolisterMobileMessages { get; set; }

        public PortalMessageDetails PortalMessaging { get; set; }
    }

    public class PortalMessageDetails
    {
        public bool IsChild { get; set; }
        public bool IsTriggerChange { get; set; }
    }

    public class TurbolisterMessagingDetails
    {
        public string Barcode { get; set; } = null;
        /// <summary>
        /// Nullable value, so null means no ping content.
        /// </summary>
        public PingMessage? PingMessage { get; set; } = null;
        public TurbolisterMessagingType MsgType { get; set; }
    }
}
