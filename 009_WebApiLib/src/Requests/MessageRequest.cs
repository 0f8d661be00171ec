/*
 * Request body pairing a sender name with a message payload string.
 */
namespace WebApiLib.Requests
{
    public class MessageRequest
    {
        public string SenderName { get; set; }
        public string Data { get; set; }
    }
}
