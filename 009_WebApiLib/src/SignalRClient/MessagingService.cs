/*
 * Holds one shared hub connection and routes its JSON messages to events. Init builds a new
 * HubClient and sets a handler that turns each incoming string into MessagingDetails. Turbolister
 * pings update IsTurbolisterRun and raise the run or close event. Portal sync messages go out
 * through OnNewPortalMessage. SendMessageBarcode uses the same client, so it needs Init to have
 * run and Dispose not to have run since.
 */
using System;
using System.Threading.Tasks;
using Interface;
using Newtonsoft.Json;
using WebApiLib.SignalR;

namespace WebApiLib.SignalRClient
{
    public class MessagingService
    {
        private HubClient _messagingClient;
        private static MessagingService _instance;

        public event EventHandler<EventArgs> TurbolisterRun;
        public event EventHandler<EventArgs> TurbolisterClose;
        public event EventHandler<PortalMessageDetails> OnNewPortalMessage;

        public bool IsTurbolisterRun { get; set; }

        public static MessagingService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MessagingService();
                }

                return _instance;
            }
        }

        public async Task Init(string groupName)
        {
            // Subscribers get a close event at the start of each Init. IsTurbolisterRun keeps its
            // old value until the next ping arrives.
            TurbolisterClose?.Invoke(this, EventArgs.Empty);

            _messagingClient = new HubClient();

            if (_messagingClient != null)
            {
                // The handler is set before Initialize, so messages received after connecting are
                // routed.
                _messagingClient.OnNewMessage = (string msg) =>
                {
                    Console.WriteLine("new message: " + msg);

                    MessagingDetails messageDetails = JsonConvert.DeserializeObject<MessagingDetails>(msg);

                    switch (messageDetails.MessageType)
                    {
                        case MessageType.TurbolisterMessaging:
                            var turbolisterDetails = messageDetails.TurbolisterMobileMessages;

                            // Only Pinging is handled here. Other turbolister message types are
                            // ignored.
                            switch (turbolisterDetails.MsgType)
                            {
                                case TurbolisterMessagingType.Pinging:
                                    // Any ping value other than TurbolisterRun is treated as
                                    // closed.
                                    if (turbolisterDetails.PingMessage == PingMessage.TurbolisterRun)
                                    {
                                        IsTurbolisterRun = true;
                                        TurbolisterRun?.Invoke(this, EventArgs.Empty);
                                    }
                                    else
                                    {
                                        IsTurbolisterRun = false;
                                        TurbolisterClose?.Invoke(this, EventArgs.Empty);
                                    }
                                    break;
                            }
                            break;
                        // Message types other than these two cases are ignored.
                        case MessageType.PortalSync:
                            var portalMessageDetails = messageDetails.PortalMessaging;

                            OnNewPortalMessage?.Invoke(this, portalMessageDetails);

                            break;
                    }
                };

                await _messagingClient.Initialize(groupName);
            }
        }

        public void SendMessageBarcode(string barcode)
        {
            string msg = JsonConvert.SerializeObject(new MessagingDetails()
            {
                MessageType = MessageType.TurbolisterMessaging,
                TurbolisterMobileMessages = new TurbolisterMessagingDetails()
                {
                    Barcode = barcode,
                    MsgType = TurbolisterMessagingType.Barcode
                }
            });

            // If Init never ran or Dispose cleared the client, nothing is sent. A crash report
            // that includes the barcode is filed instead.
            if (_messagingClient != null)
                _messagingClient.SendMessage(msg);
            else
                StaticHolder.ReportCrash("SendMessageBarcode " + barcode, new NullReferenceException("_messagingClient is null"), 89, "SendMessageBarcode");
        }

        public void Dispose()
        {
            if (_messagingClient == null)
                return;

            try
            {
                // Exceptions here are swallowed. If CloseConnection throws, the handler and the
                // client reference stay set.
                _messagingClient.CloseConnection();
                _messagingClient.OnNewMessage = null;
                _messagingClient = null;
            }
            catch (Exception)
            {

            }
        }
    }
}
