/*
 * Defines integer codes for message categories, run-state pings and messaging subtypes; in each
 * enum, zero marks an unknown value.
 */
namespace WebApiLib.SignalRClient
{
    public enum MessageType
    {
        Unkown = 0,
        TurbolisterMessaging = 1,
        PortalSync = 2
    }

    public enum PingMessage
    {
        Unknown = 0,
        TurbolisterRun = 1,
        TurbolisterNotRun = 2,
    }

    public enum TurbolisterMessagingType
    {
        Unkown = 0,
        Pinging = 1,
        Barcode = 2,
    }
}
