/*
 * Review and upload screen for pending ticket-to-location records held by MFLocationDataManager.
 * The pending list and the deleted list are read through the singleton on every access, so edits
 * here change the shared lists, and each change is followed by a save. Removing a row moves it to
 * the deleted list, and the restore button moves the newest deleted entry back. Enter in the
 * ticket field filters the table to that ticket. Submit uploads all pending rows and keeps only
 * the rows whose tickets failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AmazonPriceChecker_mono.DataGrid.MfLocation;
using MFStorageRestServiceClient;
using MFStorageTypes;
using MFStorageTypes.Response;
using MFStorageWebApiInterfaces;
using MFStorageWebApiProxy;
using Plugin.CurrentActivity;

namespace AmazonPriceChecker_mono.Activities
{
    [Activity]
    public class MfLocationReviewActivity : BaseActivity
    {
        [Outlet]
        public EditText txtTicket { get; set; }
        [Outlet]
        public TextView tvTicketDeleted { get; set; }
        [Outlet]
        public TextView tvZoneDeleted { get; set; }
        [Outlet]
        public TextView tvAisleDeleted { get; set; }
        [Outlet]
        public TextView tvBayDeleted { get; set; }
        [Outlet]
        public TextView tvShelfDeleted { get; set; }
        [Outlet]
        public ImageView btnRestore { get; set; }
        [Outlet]
        public Button btnReviewDeleted { get; set; }
        [Outlet]
        public Button btnSubmit { get; set; }
        [Outlet]
        public ImageView imgClear { get; set; }

        /// <summary>
        /// These are expression-bodied, so each access reads the singleton's current list rather
        /// than a reference captured when the activity was created.
        /// </summary>
        private List<MfLocationReviewItem> LocationList => MFLocationDataManager.Instance.LocationList;
        private List<MfLocationReviewItem> DeletedMfLocationList => MFLocationDataManager.Instance.DeletedLocationList;

        private MfLocationTableController tableController;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_mf_location_review);
        }

        protected override void OnOutletLocated()
        {
            SetupTicketBarcodeField();
            LoadTable();
            // Fills the last-deleted panel from the saved deleted list before any removal happens
            // on this screen.
            ShowLastDeleted();
            btnRestore.Click += (s, e) =>
            {
                // Restore works like a stack. Only the most recently deleted item comes back, and
                // it is appended to the end of the pending list.
                if (DeletedMfLocationList.Count > 0)
                {
                    var lastRemoved = DeletedMfLocationList.Last();
                    LocationList.Add(lastRemoved);
                    DeletedMfLocationList.Remove(lastRemoved);
                    // Both lists are saved after every move, so the pending and deleted lists stay
                    // consistent across restarts.
                    MFLocationDataManager.Instance.SaveLocationList();
                    MFLocationDataManager.Instance.SaveDeletedLocationList();
                    ShowLastDeleted();
                    tableController.UpdateList(LocationList);
                }
            };

            // Clearing the search hides the clear button and shows the full pending list again,
            // undoing the ticket filter.
            imgClear.Click += (s, e) =>
            {
                imgClear.Visibility = ViewStates.Gone;
                txtTicket.Text = string.Empty;
                tableController.UpdateList(LocationList);
                txtTicket.RequestFocus();
            };
            btnSubmit.Click += (s, e) =>
            {
                Submit();
            };
            btnReviewDeleted.Click += (s, e) =>
            {
                // The deleted-items screen is opened here. OnResume redraws from the shared lists
                // when the user returns.
                StartActivity(typeof(MfLocationDelletedActivity));
            };
        }

        /// <summary>
        /// Redraws the table and the last-deleted panel from the data manager each time the screen
        /// comes back to the front, so any changes made meanwhile show up.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            tableController.UpdateList(LocationList);
            ShowLastDeleted();
        }

        private void LoadTable()
        {
            tableController = new MfLocationTableController(this, LocationList);
            tableController.ItemRemoved += (s, item) =>
            {
                // The table removes the row from the list it shows, which after a ticket search is
                // a filtered copy. This handler removes it from the pending list too, records it
                // as deleted and saves both lists so that the removal survives a restart.
                LocationList.Remove(item);
                DeletedMfLocationList.Add(item);
                ShowLastDeleted();
                MFLocationDataManager.Instance.SaveLocationList();
                MFLocationDataManager.Instance.SaveDeletedLocationList();
            };
            tableController.Init(true, true, false, -1, "", "", "", true);
        }

        public async void Submit()
        {
            var dialog = ProgressDialog.Show(this, "Submitting data...", "");
            // Every pending row is sent with Qty 1, whatever else the row holds, and its ticket,
            // zone, aisle, bay and shelf are copied across.
            var convertedList = LocationList.Select(s => new SkuLocationSave()
            {
                MfTicketNumber = s.MfTicket,
                Aisle = s.Aisle,
                Bay = s.Bay,
                Shelf = s.Shelf,
                Zone = s.Zone,
                Qty = 1

            }).ToList();

            var userId = Interface.PreferenceClass.UserID;
            var apikey = Interface.PreferenceClass.Password;
            var sasToken = string.Empty;
            // A new client is built on every submit from the current preferences. Changed
            // credentials therefore apply without reopening the screen.
            IMFStorageManage proxy =
                    new MFStorageRestCaller(userId, apikey, sasToken, Interface.PreferenceClass.MarketPlaceID);
            var ApiClient = new MfStorageManageClient(proxy, userId,
                apikey, string.Empty, Interface.PreferenceClass.MarketPlaceID);
            var response = await Task.Run(() =>
            {
                return ApiClient.SaveSkuLocation(convertedList);
            });

            dialog.Dismiss();

            if (response.IsSuccessful)
            {
                // A partial success shows the per-item failure dialog. A full success shows a
                // summary that counts every row as successful, so for example 5 pending rows give
                // Processed 5, Successful 5, Failed 0.
                if (!response.IsAllItemsProcessed)
                {
                    ShowError(response);
                }
                else
                {
                    int processed = LocationList.Count();
                    int successful = processed;
                    int failed = 0;
                    var sb = new StringBuilder();
                    sb.AppendLine($"Processed: {processed}.");
                    sb.AppendLine($"Successful: {successful}.");
                    sb.AppendLine($"Failed: {failed}");
                    this.ShowAlert(sb.ToString(), "Upload location result");

                }
                // If FailedItems is null or empty, the pending list is cleared. Otherwise only
                // rows whose ticket appears among the failures are kept for resubmitting. For
                // example, with pending tickets A, B and C where B failed, only B remains. All
                // rows that share a failed ticket stay.
                if (response.FailedItems == null || (response.FailedItems != null && response.FailedItems.Count == 0))
                {
                    LocationList.Clear();
                }
                else
                {
                    LocationList.RemoveAll(s => !response.FailedItems.Any(f => f.MfTicketNumber == s.MfTicket));
                }
                // The deleted list is not changed by a submit, so only the pending list is saved.
                MFLocationDataManager.Instance.SaveLocationList();
                tableController.UpdateList(LocationList);
            }
            else
            {
                // When the call fails, no row is removed, and the summary counts every pending row
                // as failed, with any friendly message above the counts.
                var sb = new StringBuilder();
                if (!string.IsNullOrEmpty(response.ErrorMsgFriendly))
                {
                    sb.AppendLine(response.ErrorMsgFriendly);

                }
                int processed = LocationList.Count();
                int failed = processed;
                sb.AppendLine($"Processed: {processed}.");
                sb.AppendLine($"Successful: 0.");
                sb.AppendLine($"Failed: {failed}.");
                this.ShowAlert(sb.ToString(), "Upload location result");
            }
        }

        private void ShowError(SaveSkuLocationResponse response)
        {
            View views = LayoutInflater.Inflate(Resource.Layout.list_sku_location_save_failed, null);
            LinearLayout layoutScrolled = views.FindViewById<LinearLayout>(Resource.Id.layoutScrolled);

            var lblTitle = views.FindViewById<TextView>(Resource.Id.lblPricefailed);
            foreach (var failedItem in response.FailedItems)
            {
                View cellView = LayoutInflater.Inflate(Resource.Layout.list_mycost_price_failedtoupdate_items, null);
                TextView lblTicket = cellView.FindViewById<TextView>(Resource.Id.lblItemId);
                TextView lblReason = cellView.FindViewById<TextView>(Resource.Id.lblItemReason);
                lblTicket.Text = failedItem.MfTicketNumber;
                lblReason.Text = $"{failedItem.FailedErrorCode}" + "\n" + $"{failedItem.ErrorMsgFriendly}";
                layoutScrolled.AddView(cellView);
            }
            // These counts are taken before Submit prunes the list. Success counts rows whose
            // ticket did not fail, and Failed counts failure entries. For example, 4 rows with 1
            // failed ticket give Processed 4, Successful 3, Failed 1. If tickets repeat, the
            // counts need not add up.
            var failedList = response.FailedItems.Select(s => s.MfTicketNumber).ToList();
            var successCount = LocationList.Where(s => !failedList.Contains(s.MfTicket)).Count();
            var failedCount = response.FailedItems.Count();
            var processedCount = LocationList.Count;

            var sb = new StringBuilder();
            sb.AppendLine($"Processed: {processedCount}.");
            sb.AppendLine($"Successful: {successCount}.");
            sb.AppendLine($"Failed: {failedCount}.");
            // The summary goes into the layout's title label, which is why the alert's own message
            // is empty.
            lblTitle.Text = sb.ToString();
            this.ShowAlert(string.Empty, "Upload location result", customView:views);
        }

        void SetupTicketBarcodeField()
        {
            txtTicket.InputType = InputTypes.Null;
            var keyListener = new KeyListener();
            // Filtering runs on every Enter. The clear button appears only when there is text, and
            // that button is what brings back the full list.
            keyListener.EnterKey += (s, e) =>
            {
                ShowSpecificTicket();
                if (txtTicket.Text != null)
                {
                    if (txtTicket.Text.Length > 0)
                    {
                        imgClear.Visibility = ViewStates.Visible;
                    }
                }
            };
            txtTicket.SetOnKeyListener(keyListener);

            txtTicket.Touch += (s, e) =>
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    txtTicket.RequestFocus();
                    HideKeyBoard(txtTicket, true);
                }
            };
            txtTicket.RequestFocus();
            HideKeyBoard(txtTicket, true);
        }

        private void ShowSpecificTicket()
        {
            // Keeps rows whose ticket equals the field text exactly, using a case-sensitive
            // comparison. The table then shows this new filtered list, while the pending list
            // itself stays unchanged.
            var foundList = LocationList.Where(s => s.MfTicket == txtTicket.Text).ToList();
            tableController.UpdateList(foundList);
            txtTicket.RequestFocus();
        }

        private void ShowLastDeleted()
        {
            // The panel shows the newest deleted entry, which is the one restore would bring back.
            // It is blank when nothing has been deleted.
            if (DeletedMfLocationList.Count > 0)
            {
                var deletedView = DeletedMfLocationList.Last();
                tvTicketDeleted.Text = deletedView.MfTicket;
                tvZoneDeleted.Text = deletedView.Zone;
                tvAisleDeleted.Text = deletedView.Aisle;
                tvBayDeleted.Text = deletedView.Bay;
                tvShelfDeleted.Text = deletedView.Shelf;
            }
            else
            {
                tvTicketDeleted.Text = string.Empty;
                tvZoneDeleted.Text = string.Empty;
                tvAisleDeleted.Text = string.Empty;
                tvBayDeleted.Text = string.Empty;
                tvShelfDeleted.Text = string.Empty;
            }
        }
    }
}
