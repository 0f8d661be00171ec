/*
 * Links an app with a paired device through the Google Play services Wearable Data, Message and
 * Node APIs. The constructor builds a GoogleApiClient whose connect callback registers this object
 * as the data and message listener; Start connects, and Stop unregisters and disconnects.
 * SendDataAsync wraps a key and text in a Msg, stores it as a data item under CountPath and also
 * sends it as a message to each nearby node. Incoming data items and messages are turned back into
 * Msg objects and raised through MessageReceived, except watch crash reports, which go to
 * StaticHolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Common;
using Android.Gms.Common.Apis;

using Android.Gms.Wearable;
using Android.OS;
using Android.Util;
using Interface;

namespace WearHelperLib
{

	public class WearManager : Java.Lang.Object, IDataApiDataListener, IMessageApiMessageListener, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
	{
		public const string Phone_Data = "/Phone_Data";
		public const string Any_Update = "/Any_Update";
		public const string Phone_State = "/Phone_State";
		public const string StartWatchAppMsg = "/StartWatchAppMsg";
		public const string Phone_Running = "Phone_Running";
		public const string Phone_Closed = "Phone_Closed";

		public const string MULTIPLE_RESULT = "Multple_Result";
		public const string MULTIPLE_TITLE_RESULT = "Multple_Title_Result";
		public const string SELECTED_RESULT = "selected_result";
		public const string SELECTED_TITLE_RESULT = "selected_title_result";
		const string CountKey = "Data.Keys";
		/// <summary>
		/// Data item path for every outgoing Msg; ProcessReceivingData handles only items whose
		/// path matches this exactly.
		/// </summary>
		public const string CountPath = "/DataMessagePath";
		/// <summary>
		/// Key of the byte array inside the data map, and also the message path passed to
		/// MessageApi.SendMessageAsync.
		/// </summary>
		const string MSG_KEY = "MsgKey";
		public const string WatchAppCrash = "/WatchAppCrash";



		private readonly Activity act;
		Action<ProductData> UpdateUI = null;

		public event EventHandler<Msg> MessageReceived;
		public event EventHandler<EventArgs> Connected;

		private readonly bool isWatch;
		Handler handler;

		private readonly GoogleApiClient mGoogleApiClient;
		/// <summary>
		/// Nearby nodes, filled on the first send and then reused; the Id check in
		/// GetConnectedNodesAsync keeps one entry per node Id.
		/// </summary>
		private readonly HashSet<INode> _nodes = new HashSet<INode>();
		string Tag = "GarvolorPhone";

		public WearManager(Activity act, bool isWatch = false)
		{
			this.act = act;
			this.isWatch = isWatch;
			handler = new Handler();

			mGoogleApiClient = new GoogleApiClient.Builder(act)
				.AddApi(WearableClass.API)
				.AddConnectionCallbacks(onConnected: async (Bundle bundle) => {

					// Registration waits until the client reports a connection; Stop and the
					// suspend callback remove these same two listeners.
					await WearableClass.DataApi.AddListenerAsync(mGoogleApiClient, this);
					await WearableClass.MessageApi.AddListenerAsync(mGoogleApiClient, this);

					// Only the watch side raises Connected from this callback.
					if (isWatch)
						Connected?.Invoke(this, EventArgs.Empty);

				}, onConnectionSuspended: (int cause) => {
					WearableClass.DataApi.RemoveListenerAsync(mGoogleApiClient, this);
					WearableClass.MessageApi.RemoveListenerAsync(mGoogleApiClient, this);

				})
				.AddOnConnectionFailedListener(onConnectionFailed: (ConnectionResult result) => {
				})
				.Build();
		}

		public static WearManager Instance { get; set; }

		/// <summary>
		/// Set to true right after Connect is called, before the connection completes, so a second
		/// Start does nothing.
		/// </summary>
		bool IsConnected { get; set; }
		public void Start()
		{
			Console.WriteLine("WearManager Start ");
			Console.WriteLine("mGoogleApiClient Connect ");


			if (!IsConnected)
			{
				mGoogleApiClient.Connect();
				IsConnected = true;
			}
		}

		public async void Stop()
		{
			Console.WriteLine("WearManager Stop ");


			// Disconnects only when the client reports a connection and Start has run, so calling
			// Stop twice or before Start does nothing.
			if (mGoogleApiClient != null && mGoogleApiClient.IsConnected && IsConnected)
			{
				Console.WriteLine("mGoogleApiClient Disconnect ");
				await WearableClass.DataApi.RemoveListenerAsync(mGoogleApiClient, this);
				await WearableClass.MessageApi.RemoveListenerAsync(mGoogleApiClient, this);
				mGoogleApiClient.Disconnect();
				IsConnected = false;
			}
		}

		/// <summary>
		/// Delivers the same Msg twice: as a data item, read on the other side in OnDataChanged,
		/// and as a message to each node, read in OnMessageReceived. The key travels only inside
		/// the serialized Msg, since the message path is always MSG_KEY.
		/// </summary>
		public async Task SendDataAsync(string key, string message)
		{

			var msg = new Msg { Key = key, Message = message };

			var msgXml = msg.Serialize();
			// UTF-8 encoding keeps non-ASCII characters, such as an accented title, intact.
			// The receiving side decodes with UTF-8 as well.
			var bytes = System.Text.Encoding.UTF8.GetBytes(msgXml);

			var mapRequest = PutDataMapRequest.Create(CountPath);
			mapRequest.DataMap.PutByteArray(MSG_KEY, bytes);
			var dataRequest = mapRequest.AsPutDataRequest();
			var x = await WearableClass.DataApi.PutDataItemAsync(mGoogleApiClient, dataRequest);

			await SendMessageAsync(key, msgXml);
		}

		public void OnDataChanged(DataEventBuffer dataEvents)
		{
			LOGD(Tag, "OnDataChanged: " + dataEvents);

			// Only the first changed item on CountPath is handled, because the loop returns as
			// soon as ProcessReceivingData reports a match.
			if (dataEvents.Status.IsSuccess)
			{
				foreach (var ev in dataEvents)
				{
					if (ev.Type == DataEvent.TypeChanged)
					{
						var item = ev.DataItem;

						if (ProcessReceivingData(item))
							return;
					}
				}
			}
		}

		/// <summary>
		/// Here the phone receives the messages from the watch.
		/// </summary>
		/// <param name="messageEvent"></param>
		public void OnMessageReceived(IMessageEvent messageEvent)
		{
			LOGD(Tag, "OnMessageReceived() A message from the watch was received: " + messageEvent.RequestId + " " + messageEvent.Path);
			AppLoger.TrackEvent2("OnMessageReceived() A message from the watch was received: " + messageEvent.RequestId + " Key:" + messageEvent.Path);
			
			var bytes = messageEvent.GetData();

			// Empty payloads are ignored; a payload that fails to deserialize is passed to
			// StaticHolder.ReportCrash together with its raw text and is not rethrown.
			if (bytes != null && bytes.Length > 0)
			{
				var s = System.Text.Encoding.UTF8.GetString(bytes);
				try
				{
					var newMsg = s.Deserialize<Msg>();
					// Raised on the UI thread, so handlers may touch views; ProcessReceivingData
					// raises the same event without this hop.
					act.RunOnUiThread(() => {
						Console.WriteLine("Phone receive Any_Update message from the Watch. " + newMsg.Message);

						MessageReceived?.Invoke(this, newMsg);
					});
				}
				catch (Exception ex)
				{
					StaticHolder.ReportCrash("OnMessageReceived: " + s, ex);
				}
			}
		}


		/// <summary>
		/// Returns the cached set once it holds any node; otherwise it queries connected nodes,
		/// keeps those marked nearby and adds each whose Id is not yet present. Example: two nearby
		/// nodes and one remote node give a set of two, reused on every later send.
		/// </summary>
		private async Task<ICollection<INode>> GetConnectedNodesAsync()
		{
			if (_nodes.Count > 0)
			{
				return _nodes;
			}

			var nodes = await WearableClass.NodeApi.GetConnectedNodesAsync(mGoogleApiClient);
			var nearbyNodes = nodes.Nodes.Where(c => c.IsNearby);

			foreach (var node in nearbyNodes)
			{
				if (_nodes.All(c => c.Id != node.Id))
				{
					_nodes.Add(node);
				}

				Console.WriteLine("GetConnectedNodesAsync: node = " + node.DisplayName + " " + node.Id);
			}

			return _nodes;
		}

		/// <summary>
		/// Nodes are sent to one after another, each awaited before the next; with no nearby nodes
		/// nothing is sent.
		/// </summary>
		private async Task SendMessageAsync(string key, string message = "")
		{
			Console.WriteLine("WearManager SendMessageAsync key=" + key + " msg=" + message);

			var nodes = await this.GetConnectedNodesAsync();

			foreach (var node in nodes)
			{
				Console.WriteLine("SendMessageInternal: key=" + key + " msg=" + message);
				await SendMessageInternal(node, key, message);
			}
		}

		private async Task SendMessageInternal(INode node, string key, string message)
		{
			var bytes = System.Text.Encoding.UTF8.GetBytes(message);
			var sendMsgResult = await WearableClass.MessageApi.SendMessageAsync(mGoogleApiClient, node.Id, MSG_KEY, bytes);

			// A failed send is only logged, and the caller receives no error.
			if (!sendMsgResult.Status.IsSuccess)
			{
				Console.WriteLine("Failed to send message with status code: " + sendMsgResult.Status.StatusCode);
			}
			else
				Console.WriteLine("Finish WearableClass.MessageApi.SendMessageAsync key=" + key + " msg=" + message + " node=" + node.DisplayName + " " + node.Id);
		}

		/// <summary>
		/// Returns true for any item on CountPath, even one with an empty payload, which ends the
		/// loop in OnDataChanged. A Msg keyed WatchAppCrash is reported as a crash on the phone
		/// side and dropped on the watch side; any other Msg goes to MessageReceived.
		/// </summary>
		private bool ProcessReceivingData(IDataItem item)
		{
			if (item.Uri.Path == CountPath)
			{
				var dataMapItem = DataMapItem.FromDataItem(item);
				DataMap map = dataMapItem.DataMap;
				var bytes = map.GetByteArray(MSG_KEY);

				if (bytes != null && bytes.Length > 0)
				{
					var s = System.Text.Encoding.UTF8.GetString(bytes);
					var newMsg = s.Deserialize<Msg>();
					if (newMsg.Key == WatchAppCrash)
					{
						if (!isWatch)
							StaticHolder.ReportCrash(newMsg.Message ?? "", new ApplicationException(WatchAppCrash));
					}
					else
					{
						MessageReceived?.Invoke(this, newMsg);
					}
				}
				return true;
			}

			return false;
		}

		public void OnConnected(Bundle connectionHint)
		{
			Console.WriteLine(string.Format("OnConnected: {0}", connectionHint));
			Connected?.Invoke(this, EventArgs.Empty);
		}

		public void OnConnectionFailed(ConnectionResult result)
		{
			// When a resolution exists it just calls Connect again; otherwise it only logs.
			if (result.HasResolution)
			{
				mGoogleApiClient.Connect();
			}
			else
			{
				Console.WriteLine("Connection to Google API client has failed");
			}
		}

		public void OnConnectionSuspended(int cause)
		{
			Console.WriteLine("Connection to Google API client was suspended");
		}

		public void OnPeerConnected(INode peer)
		{
			LOGD(Tag, "OnPeerConencted: " + peer);
		}

		void LOGD(string tag, string message)
		{
			Log.Debug(tag, message);
		}

		public void OnPeerDisconnected(INode peer)
		{
			LOGD(Tag, "OnPeerDisconnected: " + peer);
		}
	}
}
