/*
 * Keeps the local selected trigger set and the hidden-mode preference in step with the server for
 * the signed-in account. HandleAccountType makes a parent account visible at once or asks the
 * server for a child's status, then resubscribes to portal messages, each of which clears hidden
 * mode or starts a status check. CheckServerStatus sends the selected set's trigger versions and
 * applies the answer: hidden mode and account details, a new default set fetched through
 * ProfitTriggerDownloader, or single trigger replacements. State is shared through singletons:
 * ProfitTriggerSetManager, PreferenceClass and MessagingService.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Interface;
using Interface.Models;
using WebApiLib.Requests;
using WebApiLib.Response;
using WebApiLib.SignalR;
using WebApiLib.SignalRClient;

namespace WebApiLib
{
	public class ProfitTriggerSyncManager
	{
		private ProfitTriggerWebService _profitWebService;
		private HubClient _messagingClient;

		private static ProfitTriggerSyncManager _instance;
		public event EventHandler<AccountDataUpdateEventArgs> RemoteUserMemberUpdated;
		public event EventHandler<DefaultTriggerChangeDetails> RemoteDefaultTriggerSetUpdated;

		public static ProfitTriggerSyncManager Instance =>
			_instance ?? (_instance = new ProfitTriggerSyncManager());

		public ProfitTriggerWebService ProfitTriggerWebService
		{
			get
			{
				// The cached service is rebuilt whenever its UserID or Password differs from
				// preferences, so a credential change takes effect on the next access.
				if (_profitWebService == null
				    || _profitWebService.UserID != Interface.PreferenceClass.UserID
				    || _profitWebService.Password != Interface.PreferenceClass.Password)
				{
					_profitWebService = new ProfitTriggerWebService(Interface.PreferenceClass.UserID, Interface.PreferenceClass.Password);
				}
				return _profitWebService;
			}
		}

		public async Task HandleAccountType(UserIdentityResult userIdentity)
		{
			switch (userIdentity.AccountType)
			{
				case UserIdentity.ParentUser:
					Interface.PreferenceClass.HiddenMode = false;
					RemoteUserMemberUpdated?.Invoke(this,
						new AccountDataUpdateEventArgs
						{
							HiddenMode = false
						});
					break;
				case UserIdentity.ChildUser:
					// CheckServerStatus is async void, so it is not awaited: subscription goes
					// ahead while the check runs, and its exceptions never reach this method.
					CheckServerStatus();
					break;
			}
			await SubscribeToListenServerMessages(userIdentity);
		}

		private async Task SubscribeToListenServerMessages(UserIdentityResult accountDetailsResult)
		{
			// Detaching before Dispose and Init keeps repeated calls from attaching the handler
			// twice.
			MessagingService.Instance.OnNewPortalMessage -= Instance_OnNewPortalMessage;
			MessagingService.Instance.Dispose();
			await MessagingService.Instance.Init(Interface.PreferenceClass.UserID);
			MessagingService.Instance.OnNewPortalMessage += Instance_OnNewPortalMessage;
		}

		private void Instance_OnNewPortalMessage(object sender, PortalMessageDetails e)
		{
			var messageDetails = e;
			// A child message only starts a status check. Any other message clears hidden mode and
			// notifies listeners, and also checks status if triggers changed.
			if (messageDetails.IsChild)
			{
				CheckServerStatus();
				return;
			}
			Interface.PreferenceClass.HiddenMode = false;
			RemoteUserMemberUpdated?.Invoke(this,
				new AccountDataUpdateEventArgs
				{
					HiddenMode = false
				});

			if (messageDetails.IsTriggerChange)
			{
				CheckServerStatus();
			}
		}

		private async void CheckServerStatus()
		{
			// Does nothing when no sets are loaded or none is selected.
			if (ProfitTriggerSetManager.Instance.SetList != null && ProfitTriggerSetManager.Instance.SetList.Count > 0)
			{
				var currentSet = ProfitTriggerSetManager.Instance.SelectedSet;
				if (currentSet == null)
					return;
				// The server compares the selected set ID and each trigger's RecordVersion and
				// TriggerIndex, per category, against its own copy.
				var request = new DeviceTriggerStatusRequest
				{
					CurrentUserName = ProfitTriggerWebService.UserID,
					MobileDefaultTriggerSetID = currentSet.ID,
					TriggerVersionList = currentSet.CategoryList.Select(s => new TriggerVersion
					{
						CategoryID = s.CategoryID,
						Versions = s.ProfitTriggerList.Select(t => new TriggerVersionItem
						{
							RecordVersion = t.RecordVersion,
							TriggerIndex = t.TriggerIndex
						}).ToList()
					}).ToList()
				};
				var response = await ProfitTriggerWebService.CheckProfitTriggerStatus(request);
				if (response.Success)
				{
					Console.WriteLine($"Time={DateTime.Now} hidden={response.IsHidden} DefaultTriggerChange={response.IsDefaultTriggerChange} thisTriggerModify={response.IsTriggersChange}");
					// Hidden mode is only honoured for child accounts; a parent answer is forced
					// to visible.
					if (!response.isChildAccount)
                    {
                        response.IsHidden = false;
                    }
					// Kept, as for a parent account, so a screen that starts after this answer shows it too.
					Interface.PreferenceClass.HiddenMode = response.IsHidden;
					RemoteUserMemberUpdated?.Invoke(this,
						new AccountDataUpdateEventArgs
						{
							IsChildAccount = response.isChildAccount,
							HiddenMode = response.IsHidden,
							CountryId = response.CountryID,
							Cogs = response.TriggerCogs,
							InboundShipping = response.TriggerShippingCost,
						});
					// A default-set change takes precedence; single trigger updates are applied
					// only when the default set is unchanged.
					if (response.IsDefaultTriggerChange)
					{
						await UpdateTriggers(response.NewTriggerSetID);
					}
					else if (response.IsTriggersChange)
					{
						foreach (var updatedItem in response.UpdatedTriggers)
						{
							// If the selected set has no category with this MediaID, the triggers
							// still get their colors but nothing is stored, and Save still runs.
							var updatedCategoryIndex = ProfitTriggerSetManager.Instance.SelectedSet.CategoryList
								.FirstOrDefault(s => s.CategoryID == updatedItem.MediaID);
							foreach (var trigger in updatedItem.ProfitTriggerList)
							{
								var colorName = trigger.ColorName;
								var con = Interface.Models.Data.Colors.FirstOrDefault(s => s.Key == colorName);
								var triggerColor = con.Value;
								trigger.Color = triggerColor;
								if(updatedCategoryIndex != null)
									updatedCategoryIndex.ProfitTriggerList[trigger.TriggerIndex] = trigger;
							}
						}

						ProfitTriggerSetManager.Instance.Save();
					}
				}
				else
				{
					// Only a wrong user ID or password raises an alert; other failures pass
					// silently.
					if (response.ErrorMessage.Contains("Incorrect user ID")
					    || response.ErrorMessage.ToLower().Contains("password is incorrect"))
					{
						MessageCenter.SendAlert("Incorrect user ID or password");
					}
				}
			}
		}

		/// <summary>
		/// The portal's new default set is selected once downloaded. The event carries the selected set's
		/// costs after the download, and it fires whatever text the download returns.
		/// </summary>
		private async Task UpdateTriggers(int newTriggerSetId)
		{
			await ProfitTriggerDownloader.Instance.DownloadFromServer();
			// After a failed download this searches the previous local list. When no set has the
			// new ID, the method returns without raising the event.
			ProfitTriggerSetManager.Instance.SelectedSet = ProfitTriggerSetManager.Instance.SetList.FirstOrDefault(s => s.ID == newTriggerSetId);
			if (ProfitTriggerSetManager.Instance.SelectedSet == null)
				return;
			RemoteDefaultTriggerSetUpdated?.Invoke(this,
				new DefaultTriggerChangeDetails
				{
					Cogs = ProfitTriggerSetManager.Instance.SelectedSet.PurchaseCost,
					InboundShipping = ProfitTriggerSetManager.Instance.SelectedSet.ShippingCostPerLb,
				});
		}
	}
}
