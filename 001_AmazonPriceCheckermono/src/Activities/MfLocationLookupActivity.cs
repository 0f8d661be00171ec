/*
 * Looks up where a scanned ticket is stored and lets the user clear a location that was found.
 * OnCreate builds the storage API client from the saved preferences. Once the outlets are bound,
 * the ticket field is set up for scanner input and an empty table is created. Pressing Enter runs
 * a search off the UI thread, and its results replace LastFoundItems and the table. Removing a row
 * asks the server to take all quantity off that location, and the row leaves the list only if the
 * server succeeds. After each call the ticket field is refocused and selected, so the next scan
 * overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AmazonPriceChecker_mono.Activities;
using AmazonPriceChecker_mono.DataGrid.MfLocation;
using AmazonPriceChecker_mono.Utils;
using MFStorageRestServiceClient;
using MFStorageTypes;
using MFStorageTypes.Response;
using MFStorageWebApiInterfaces;
using MFStorageWebApiProxy;
using Plugin.CurrentActivity;

namespace AmazonPriceChecker_mono.Activities
{
    [Android.App.Activity]
    public class MfLocationLookupActivity : BaseActivity
    {
        [Outlet]
        public EditText txtTicket { get; set; }
        /// <summary>
        /// Rows from the most recent search. Each search replaces this list, and a successful
        /// removal deletes one row from it before the table is redrawn.
        /// </summary>
        private List<MfLocationReviewItem> LastFoundItems { get; set; } = new();

        private MfLocationTableController tableController;
        private MfStorageManageClient ApiClient;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_mf_location_lookup);

            var userId = Interface.PreferenceClass.UserID;
            var apikey = Interface.PreferenceClass.Password;
            // The proxy and the client get the same user id, the saved password as the key, an
            // empty third argument and the marketplace id. These are read once here, so a change
            // to the preferences takes effect only when the activity is created again.
            IMFStorageManage proxy = new MFStorageRestCaller(Interface.PreferenceClass.UserID, Interface.PreferenceClass.Password, string.Empty, Interface.PreferenceClass.MarketPlaceID);
            ApiClient = new MfStorageManageClient(proxy, userId,
                apikey, string.Empty, Interface.PreferenceClass.MarketPlaceID);
        }

        /// <summary>
        /// tableController is assigned only in LoadTable, so both searches and removals depend on
        /// this call having run.
        /// </summary>
        protected override void OnOutletLocated()
        {
            SetupTicketBarcodeField();
            LoadTable();
        }

        private void SetupTicketBarcodeField()
        {
            // With InputTypes.Null the field opens no soft keyboard, so text arrives from a
            // scanner that acts as a key source, and the Enter key triggers the search.
            txtTicket.InputType = InputTypes.Null;
            var keyListener = new KeyListener();
            keyListener.EnterKey += (s, e) =>
            {
                if (txtTicket.Text != null)
                {
                    if (txtTicket.Text.Length > 0)
                    {
                        // Selecting the text before searching means the next scan replaces the
                        // ticket instead of being appended to it.
                        txtTicket.SelectAll();
                        ShowSpecificTicket(txtTicket.Text);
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

        /// <summary>
        /// This is async void, so nothing awaits it. The lookup runs on a thread-pool thread while
        /// the progress dialog covers the screen, and the code after the await updates the views.
        /// </summary>
        private async void ShowSpecificTicket(string enteredTicket)
        {
            var dialog = ProgressDialog.Show(this, "Searching SKU...", "");
            var response = await Task.Run(() =>
            {
                return ApiClient.GetSkuLocations(enteredTicket);
            });
            dialog.Dismiss();
            if (response.IsSuccessful)
            {
                // A partial result still fills the table. The failed tickets are listed in a
                // dialog, and the rows that did come back replace LastFoundItems.
                if (!response.IsAllItemsProcessed)
                {
                    ShowError(response);
                }
                // Maps each server record to a table row. The row's Quantity is the record's
                // InStockQuantity.
                LastFoundItems = response.SkuStockList.Select(s => new MfLocationReviewItem()
                {
                    Aisle = s.Aisle,
                    Bay = s.Bay,
                    MfTicket = s.MfTicketNumber,
                    Quantity = s.InStockQuantity,
                    Shelf = s.Shelf,
                    Zone = s.Zone
                }).ToList();

                tableController.UpdateList(LastFoundItems);
            }
            else if (string.IsNullOrEmpty(response.ErrorMsgFriendly))
            {
                // When the server gives no friendly message, a generic one is shown instead.
                this.ShowAlert("Failed to get data", "Error", FocusTicketField);
            }
            else
            {
                this.ShowAlert(response.ErrorMsgFriendly, "Error", FocusTicketField);

            }
            // This runs right away, and the alert's callback runs it again, so focus comes back
            // both now and after the alert closes.
            FocusTicketField();
        }

        private void FocusTicketField()
        {
            // Wrapped in RunOnUiThread because it changes the view. SelectAll lets the next scan
            // overwrite the old ticket.
            RunOnUiThread(() =>
            {
                txtTicket.RequestFocus();
                txtTicket.SelectAll();
            });
        }

        private void ShowError(GetSkuLocationsResponse response)
        {
            // Inflates the failure layout, then adds one row per failed item into its scrolling
            // container. The layout is shown as the alert's custom view.
            var views = LayoutInflater.Inflate(Resource.Layout.list_sku_location_save_failed, null);
            var layoutScrolled = views.FindViewById<LinearLayout>(Resource.Id.layoutScrolled);

            foreach (var failedItem in response.FailedItems)
            {
                var cellView = LayoutInflater.Inflate(Resource.Layout.list_mycost_price_failedtoupdate_items, null);
                var lblTicket = cellView.FindViewById<TextView>(Resource.Id.lblItemId);
                var lblReason = cellView.FindViewById<TextView>(Resource.Id.lblItemReason);
                lblTicket.Text = failedItem.MfTicketNumber;
                // The error code and the friendly message appear on two lines.
                lblReason.Text = $"{failedItem.FailedErrorCode}" + "\n" + $"{failedItem.ErrorMsgFriendly}";
                layoutScrolled.AddView(cellView);
            }
            this.ShowAlert(string.Empty, "Error", () => FocusTicketField(), false,
                      null, null, customView: views);
        }
        private void LoadTable()
        {
            // The table starts empty. Rows appear only after a search.
            tableController = new MfLocationTableController(this, new List<MfLocationReviewItem>());
            tableController.Init(false, true, false, -1, "", "", "", false);
            tableController.ItemRemoved += async (s, item) =>
            {
                var dialog = ProgressDialog.Show(this, "Removing SKU...", "");
                var response = await Task.Run(() =>
                {
                    // Sends the row's full quantity and location, so the server clears that ticket
                    // from that spot entirely.
                    return ApiClient.RemoveAllQtyFromSkuLocation(new SkuLocationSave()
                    {
                        Aisle = item.Aisle,
                        Zone = item.Zone,
                        Bay = item.Bay,
                        MfTicketNumber = item.MfTicket,
                        Qty = item.Quantity,
                        Shelf = item.Shelf
                    });
                });
                dialog.Dismiss();
                if (response.IsSuccessful)
                {
                    LastFoundItems.Remove(item);
                    tableController.UpdateList(LastFoundItems);
                }
                else
                {
                    this.ShowAlert(response.ErrorMsgFriendly, "Error", () => FocusTicketField());
                }
                FocusTicketField();
            };
        }
    }
}
