/*
 * Keeps a SignalR connection to a messaging hub, forwards server-pushed messages to OnNewMessage,
 * and sends or queues outgoing ones. Initialize starts the connection and subscribes to
 * connectivity changes. If the device was offline then, the first connectivity change that finds
 * it online starts the connection instead. The Reconnecting, Reconnected and Closed handlers share
 * signalRFailedToReconnect: a close after a reconnect attempt, or a failed start, begins a manual
 * loop that calls Start every two seconds. Messages sent while not connected wait in
 * notSentMessages and are flushed after a successful start or reconnect.
 */
using Interface;
using Microsoft.AspNet.SignalR.Client;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace WebApiLib.SignalR
{
    public class HubClient
    {
        #region private properties

        /// <summary>
        /// Passed through PreferenceClass.WithServerUrl before the connection is built.
        /// </summary>
        private static string MESSAGING_SERVER_URL = "https://messaging.example/";

        HubConnection connection;
        IHubProxy serverHub;

        string _clientName;

        /// <summary>
        /// Set when Start throws or SignalR begins reconnecting. Cleared on reconnect or manual
        /// success. It decides whether OnConnectionClosed starts the retry loop.
        /// </summary>
        bool signalRFailedToReconnect;
        /// <summary>
        /// Holds strings as object. They are turned back into strings with ToString when flushed.
        /// </summary>
        private Queue<object> notSentMessages = new Queue<object>();

        #endregion

        #region public properties

        public Action<string> OnNewMessage { get; set; }
        /// <summary>
        /// Set true only after a Start that CloseConnection did not interrupt. Set false when the
        /// manual retry loop begins.
        /// </summary>
        public bool IsConnected { get; set; }
        public bool IsDisposed { get; set; }

        #endregion

        #region Constructor

        public HubClient()
        {

        }

        #endregion

        #region public methods

        /// <summary>
        /// The connectivity subscription follows the first start, so it is made only when
        /// StartConnection returns without throwing.
        /// </summary>
        public async Task Initialize(string clientName)
        {
            try
            {
                _clientName = clientName;
                await StartConnection();
                CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            }
            catch (Exception)
            {
                AppLoger.TrackEvent("HubClient: Unexpected error occured while initialize");
            }
        }

        public void CloseConnection()
        {
            // IsDisposed is set whenever a connection exists, so OnConnectionClosed does not
            // reconnect a client that was closed.
            if (connection != null)
            {
                AppLoger.TrackEvent("HubClient: User forced to dispose connection");
                IsDisposed = true;
                try
                {
                    connection?.Dispose();
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("CloseConnection", ex);
                }
            }

            // Unsubscribes in every case, even when no connection was ever created.
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
        }

        /// <summary>
        /// async void: callers cannot await or observe the send. An Invoke failure is only logged,
        /// and that message is not queued again.
        /// </summary>
        public async void SendMessage(string message)
        {
            try
            {
                // Only the Connected state sends. Connecting, Reconnecting and Disconnected all
                // queue the message.
                if (connection.State == ConnectionState.Connected)
                {
                    AppLoger.TrackEvent("HubClient: Sending message", new Dictionary<string, string>() { { "Message", message } });
                    await serverHub.Invoke("SM_PostNewMessage", message);
                }
                else
                {
                    AppLoger.TrackEvent("HubClient: Message enqueued because no active connection", new Dictionary<string, string>() { { "Message", message } });
                    notSentMessages.Enqueue(message);
                }
            }
            catch (Exception)
            {
                AppLoger.TrackEvent("HubClient: Failed to send message", new Dictionary<string, string>() { { "Message", message } });
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// When the device is offline this only logs. connection then stays null, which is what
        /// lets Current_ConnectivityChanged start it later.
        /// </summary>
        private async Task StartConnection()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                AppLoger.TrackEvent("HubClient: Start connection");

                // Sent as query parameters so the hub sees the device type and the name given to
                // Initialize.
                var queryString = new Dictionary<string, string>
                {
                    { "device", "phone" },
                    { "name", _clientName ?? "" }
                };

                // Handlers are attached before Start so that a drop during or right after starting
                // is handled.
                connection = new HubConnection(PreferenceClass.WithServerUrl(MESSAGING_SERVER_URL), queryString);
                connection.Reconnecting += Connection_Reconnecting;
                connection.Reconnected += Connection_Reconnected;
                connection.Closed += OnConnectionClosed;

                // The proxy and its CM_OnNewMessage handler are set up before Start, since this
                // SignalR client only subscribes to hub proxies created before the connection
                // starts.
                serverHub = connection.CreateHubProxy("HubServer");
                serverHub.On<string>("CM_OnNewMessage", (message) =>
                {
                    OnNewMessage?.Invoke(message);
                });

                try
                {
                    await connection.Start();

                    // If CloseConnection ran while Start was pending, the client stays unconnected
                    // and queued messages stay queued.
                    if (!IsDisposed)
                    {
                        IsConnected = true;
                        SendScheduledMessages();
                    }

                    AppLoger.TrackEvent("HubClient: CONNECTED!");
                }
                catch (HttpRequestException)
                {
                    // Setting the flag first makes OnConnectionClosed enter the retry loop instead
                    // of returning.
                    signalRFailedToReconnect = true;
                    OnConnectionClosed();
                }
                catch (TimeoutException)
                {
                    signalRFailedToReconnect = true;
                    OnConnectionClosed();
                }
                catch (Exception ex)
                {
                    // Any other start failure takes the same retry path and is also reported as a
                    // crash.
                    AppLoger.TrackEvent("HubClient: Failed to connect");

                    signalRFailedToReconnect = true;
                    OnConnectionClosed();
                    StaticHolder.ReportCrash("StartConnection", ex);
                }
            }
            else
            {
                AppLoger.TrackEvent("HubClient: Initial connect is canceled due to CrossConnectivity.Current.IsConnected returned false(no internet)");
            }
        }

        /// <summary>
        /// SignalR is trying its own reconnect. If that gives up and Closed fires, the flag set
        /// here makes OnConnectionClosed start the manual loop.
        /// </summary>
        private void Connection_Reconnecting()
        {
            AppLoger.TrackEvent("HubClient: Lost connection, trying to reconnect");

            signalRFailedToReconnect = true;
        }

        /// <summary>
        /// Clearing the flag means a later close with no reconnect attempt is only logged. Queued
        /// messages go out now.
        /// </summary>
        private void Connection_Reconnected()
        {
            AppLoger.TrackEvent("HubClient: Connection successfully restored(reconnected)");

            signalRFailedToReconnect = false;

            SendScheduledMessages();
        }

        /// <summary>
        /// Hands each queued message to SendMessage. Because that method is async void, the loop
        /// does not wait for any Invoke to finish.
        /// </summary>
        private void SendScheduledMessages()
        {
            while (notSentMessages.Any())
            {
                var message = notSentMessages.Dequeue().ToString();
                AppLoger.TrackEvent("HubClient: Sending enqueued message", new Dictionary<string, string>() { { "Message", message } });
                SendMessage(message);
            }
        }

        /// <summary>
        /// Handles Closed events and failed starts. When the flag is false, the close is logged and
        /// nothing else happens.
        /// </summary>
        private async void OnConnectionClosed()
        {
            if (IsDisposed)
            {
                return;
            }

            AppLoger.TrackEvent("HubClient: Lost connection");

            if (signalRFailedToReconnect)
            {
                AppLoger.TrackEvent("HubClient: SignalR failed to reconnect");
                AppLoger.TrackEvent("HubClient: Start manually to reconnect(the infinite loop)");

                IsConnected = false;
                var index = 1;
                // Retries every 2 seconds with no attempt limit, ending when Start succeeds or
                // CloseConnection marks the client disposed.
                while (!IsConnected && !IsDisposed)
                {
                    try
                    {
                        // While offline no Start is tried, and the loop just waits two seconds
                        // before checking again.
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            AppLoger.TrackEvent("HubClient: Start " + index + " attepmt to connect");
                            await connection.Start();
                            AppLoger.TrackEvent("HubClient: " + index + " attepmt SUCCESSFULLY CONNECTED!");

                            IsConnected = true;
                            signalRFailedToReconnect = false;

                            SendScheduledMessages();
                        }

                        // Also runs after a success; the loop condition then sees IsConnected and
                        // exits.
                        await Task.Delay(2000);
                        index++;
                    }
                    catch (Exception ex)
                    {
                        AppLoger.TrackEvent("HubClient: " + index + " attepmt failed to connect");
                        Console.WriteLine("Error: " + ex);

                        await Task.Delay(2000);
                        index++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Acts only when no HubConnection exists yet, meaning the initial start was skipped
        /// offline. Drops of an existing connection are left to the Closed handler and its retry
        /// loop.
        /// </summary>
        private async void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            if (CrossConnectivity.Current.IsConnected && connection == null)
            {
                AppLoger.TrackEvent("HubClient: Internet connection restored, start SignalR connection");
                await StartConnection();
            }
        }

        #endregion
    }
}
