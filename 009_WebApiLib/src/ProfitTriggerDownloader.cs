/*
 * Moves profit trigger sets between the local ProfitTriggerSetManager and the server. Each
 * direction first checks that every set has at least 7 categories and every category exactly 20
 * triggers. A failed check is reported through StaticHolder.ReportCrash and returned as a message
 * naming the offending sets, and nothing is sent or stored. Upload turns each trigger's color into
 * a name from Data.Colors before sending. Download turns names back into colors, sorts the data,
 * then replaces and saves the local list.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Interface;
using Interface.Models;
using WebApiLib.Requests;

namespace WebApiLib
{
	public class ProfitTriggerDownloader
	{
		static ProfitTriggerDownloader instance;
		public static ProfitTriggerDownloader Instance
		{
			get
			{
				if (instance == null)
					instance = new ProfitTriggerDownloader();
				return instance;
			}
		}

		public async Task<string> UploadToServer()
		{
			// The category check runs first, so trigger counts are only examined once every set
			// has at least 7 categories. For example, a set with 6 categories yields "Upload
			// Profit trigger set fail. Set=… Category Count=6 ".
			if (ProfitTriggerSetManager.Instance.SetList.Any(c => c.CategoryList.Count < 7))
			{
				var sb = new StringBuilder();
				foreach (var s in ProfitTriggerSetManager.Instance.SetList.Where(c => c.CategoryList.Count < 7).Select(c => new { c.Name, c.ID, Count = c.CategoryList.Count }))
				{
					sb.Append($"Set={s.Name} Set ID={s.ID} Category Count={s.Count} ");
				}
				StaticHolder.ReportCrash($"{sb}", new ArgumentException("UploadToServer"));
				return $"Upload Profit trigger set fail. {sb}";
			}
			else if (ProfitTriggerSetManager.Instance.SetList.Any(c => c.CategoryList.Any(cc => cc.ProfitTriggerList.Count != 20)))
			{
				var sb = new StringBuilder();
				foreach (var s in ProfitTriggerSetManager.Instance.SetList)
				{
					foreach (var cat in s.CategoryList)
					{
						if (cat.ProfitTriggerList.Count != 20)
						{
							sb.Append($"{s.Name} {cat.CategoryID} Triggers={cat.ProfitTriggerList.Count} ");
						}
					}
				}
				StaticHolder.ReportCrash($"{sb}", new ArgumentException("UploadToServer"));
				return $"Upload Profit trigger set fail. {sb}";
			}
			else
			{
				var ws = new ProfitTriggerWebService(Interface.PreferenceClass.UserID, Interface.PreferenceClass.Password);
				var dto = new ListRequest<TriggerSetRequest>();
				// The local CategoryID is sent as MediaID.
				dto.List = ProfitTriggerSetManager.Instance.SetList.Select(s => new TriggerSetRequest
				{
					CategoryList = s.CategoryList.Select(c => new ProfitTriggerRequest
					{
						MediaID = c.CategoryID,
						ProfitTriggerList = c.ProfitTriggerList
					}).ToList(),
					IsDefault = s.IsDefault,
					ProfitTriggerSetID = s.ID
				}).ToList();

				var allTriggers = dto.List
					.SelectMany(s => s.CategoryList)
					.SelectMany(s => s.ProfitTriggerList)
					.ToList();

				allTriggers.ForEach(trigger =>
				{
					// When no color matches, FirstOrDefault yields the default entry, so ColorName
					// gets that entry's default Key instead of throwing.
					var triggerColor = Interface.Models.Data.Colors.FirstOrDefault(s => Data.IsColorEqual(s.Value, trigger.Color));
					trigger.ColorName = triggerColor.Key;
				});

				var data = await ws.SaveData(dto);
				return data.ErrorMessage;
			}
		}

		public async Task<string> DownloadFromServer()
		{
			var ws = new ProfitTriggerWebService(Interface.PreferenceClass.UserID, Interface.PreferenceClass.Password);
			var data = await ws.DownloadProfitTriggers();
			if (data.Success)
			{
				var remoteSets = data.ListResult;
				// The category check runs before any conversion, so a rejected download leaves
				// local data untouched.
				if (remoteSets.Any(c => c.CategoryList.Count < 7))
				{
					var sb = new StringBuilder();
					foreach (var s in remoteSets.Where(c => c.CategoryList.Count < 7).Select(c => new { c.Name, c.ProfitTriggerSetID, Count = c.CategoryList.Count }))
					{
						sb.Append($"Set={s.Name} Set ID={s.ProfitTriggerSetID} Category Count={s.Count} ");
					}
					StaticHolder.ReportCrash($"{sb}", new ArgumentException("DownloadFromServer"));
					return $"Download Profit trigger set fail. {sb}";
				}
				else
				{
					// MediaID maps back to CategoryID, categories are sorted by ID and triggers by
					// TriggerIndex. The sync manager's ProfitTriggerList[TriggerIndex] write
					// depends on this ordering.
					var sets = remoteSets.Select(s => new ProfitTriggerSetModel
					{
						ID = s.ProfitTriggerSetID,
						IsDefault = s.IsDefault,
						Name = s.Name,
						PurchaseCost = s.PurchaseCost,
						ShippingCostPerLb = s.ShippingCostPerLb,
						CategoryList = s.CategoryList
							.Select(c => new ProfitTriggerCategory
							{
								CategoryID = c.MediaID,
								ProfitTriggerList = c.ProfitTriggerList.OrderBy(c1 => c1.TriggerIndex).ToList()
							}).OrderBy(c => c.CategoryID).ToList()
					}).ToList();

					var allTriggers = sets
						.SelectMany(s => s.CategoryList)
						.SelectMany(s => s.ProfitTriggerList)
						.ToList();

					allTriggers.ForEach(trigger =>
					{
						var colorName = trigger.ColorName;
						// An unknown color name leaves the trigger with the default Value.
						var triggerColor = Interface.Models.Data.Colors.FirstOrDefault(s => s.Key == colorName);
						trigger.Color = triggerColor.Value;
					});

					#region Validation

					// The trigger counts are checked after conversion but before the local list is
					// replaced, so a failing download leaves the stored sets unchanged.
					if (sets.Any(c => c.CategoryList.Any(cc => cc.ProfitTriggerList.Count != 20)))
					{
						var sb = new StringBuilder();
						foreach (var s in sets)
						{
							foreach (var cat in s.CategoryList)
							{
								if (cat.ProfitTriggerList.Count != 20)
								{
									sb.Append($"{s.Name} {cat.CategoryID} Triggers={cat.ProfitTriggerList.Count} ");
								}
							}
						}
						StaticHolder.ReportCrash($"{sb}", new ArgumentException("DownloadFromServer"));
						return $"Download Profit trigger set fail. {sb}";
					}
					else
					{
						// The list is replaced and saved before SelectedSet is read. The selected
						// set's purchase cost and shipping per pound are then copied into
						// preferences.
						ProfitTriggerSetManager.Instance.SetList = sets;
						ProfitTriggerSetManager.Instance.Save();
						string Error = string.Empty;
						if (ProfitTriggerSetManager.Instance != null)
						{
							if (ProfitTriggerSetManager.Instance.SelectedSet != null)
							{
								PreferenceClass.PurchaseCost = ProfitTriggerSetManager.Instance.SelectedSet.PurchaseCost;
								PreferenceClass.ShippingToAmazon = ProfitTriggerSetManager.Instance.SelectedSet.ShippingCostPerLb;
							}
							else
							{
								Error = "ProfitTriggerSetManager.Instance.SelectedSet is null";
							}
						}
						else
						{
							Error = "ProfitTriggerSetManager.Instance is null";
						}

						// A missing selected set only shows a toast, and the method still returns
						// an empty string, the same as a clean download.
						if (!string.IsNullOrEmpty(Error))
						{
							Toast.MakeText(Application.Context, "DownloadFromServer: " + Error, ToastLength.Long)?.Show();
						}
						return string.Empty;
					}
					#endregion Validation
				}
			}
			else
			{
				// A server failure returns its ErrorMessage without touching local data.
				return data.ErrorMessage;
			}
		}
	}
}
