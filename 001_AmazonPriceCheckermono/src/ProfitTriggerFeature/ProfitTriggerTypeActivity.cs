/*
 * Shows the profit-trigger categories as a list and the saved trigger sets in a spinner, and lets
 * the user pick a set, open a category, or sync trigger sets with the server. Picking a spinner
 * entry stores that set as ProfitTriggerSetManager's SelectedSet, and tapping a category sets
 * TriggerManager.Current and the set's SelectedCategory before ProfitTriggerActivity2 starts.
 * Upload and download each ask for confirmation, then run through ProfitTriggerDownloader behind a
 * progress dialog, and a successful download rebuilds the spinner. The overlay view follows hidden
 * mode, read once at creation and then updated through a sync-manager event that is subscribed
 * only while the activity is resumed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using File = Java.IO.File;
using Android.Views;
using static Android.Print.PrintAttributes;
using static Android.Views.ViewGroup;
using LinearLayout = Android.Widget.LinearLayout;
using ListView = Android.Widget.ListView;
using System.Threading.Tasks;
using WebApiLib;

namespace AmazonPriceChecker_mono.ProfitTriggerFeature
{
 
    [Activity(Label = "Profit Trigger", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class ProfitTriggerTypeActivity : BaseListActivity
    {
        const string TriggerSetError = "Please select Trigger set";
        Spinner triggerSetSpinner;
        View overlayView;
        TextView btnDownload, btnUpload;
        Button btnCloudTrigger;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.RequestWindowFeature(WindowFeatures.NoTitle);
            this.SetContentView(Resource.Layout.ProfitTriggerType);

            var header = this.FindViewById<LinearLayout>(Resource.Id.header);
            var mainLayout = this.FindViewById<LinearLayout>(Resource.Id.main_layout);

            var headerText = (TextView)this.FindViewById(Resource.Id.MyCaption);

            btnDownload = (TextView)this.FindViewById(Resource.Id.btnDownload);
            btnUpload = (TextView)this.FindViewById(Resource.Id.btnUpload);
            btnCloudTrigger = (Button)this.FindViewById(Resource.Id.btnCloudTrigger);
            triggerSetSpinner = (Spinner)FindViewById(Resource.Id.spinnerTriggerSet);
            overlayView = FindViewById<View>(Resource.Id.viewOverlay);

            // The starting overlay state comes from the stored preference; later changes arrive
            // through Instance_HiddenModeUpdated.
            if (Interface.PreferenceClass.HiddenMode)
            {
                overlayView.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                overlayView.Visibility = Android.Views.ViewStates.Gone;
            }
            header.Visibility = Android.Views.ViewStates.Visible;
            mainLayout.Visibility = Android.Views.ViewStates.Visible;
            headerText.Text = "Profit Trigger";

            // Both transfer handlers are wired only when the download button exists in the
            // inflated layout; the cloud button is wired unconditionally.
            if (btnDownload != null)
            {
                btnDownload.Click += BtnDownload_Click;
                btnUpload.Click += BtnUpload_Click;
            }
            btnCloudTrigger.Click += BtnCloudTrigger_Click;
            // The category list goes into ListAdapter, and OnListItemClick later uses the clicked
            // position as an index into the same CategoryList.
            LoadCategories();
            LoadTriggerSet();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Applying colours on every start, not only in OnCreate, picks up a theme colour that
            // changed while the activity was stopped.
            SetThemeColor();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Removing before adding keeps at most one subscription on the singleton, however many
            // times the activity resumes.
            ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated -= Instance_HiddenModeUpdated;
            ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated += Instance_HiddenModeUpdated;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Unsubscribing on pause means the long-lived manager holds no handler for this
            // activity while it is not in the foreground.
            ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated -= Instance_HiddenModeUpdated;
        }

        void LoadCategories()
        {
            var categoryList = Interface.Models.TriggerManager.Instance.CategoryList;
            var adapter = new CategoryBinder(this, categoryList);
            this.ListAdapter = adapter;
        }

        private void SetThemeColor()
        {
            var themeColor = Utils.ThemeHelper.GetMainThemeColor();

            BackgroundHelper.SetBackground(btnCloudTrigger, Utils.ThemeHelper.CreateColoredRect(themeColor, 8));
            BackgroundHelper.SetBackground(btnDownload, Utils.ThemeHelper.CreateColoredRect(themeColor, 8));
            BackgroundHelper.SetBackground(btnUpload, Utils.ThemeHelper.CreateColoredRect(themeColor, 8));

            triggerSetSpinner.BackgroundTintList = Utils.ThemeHelper.CreateColoredSpinnerButton(themeColor);

        }

        private void Instance_HiddenModeUpdated(object sender, AccountDataUpdateEventArgs e)
        {
            // Views may only be changed on the UI thread, so the event's HiddenMode flag is
            // applied inside RunOnUiThread.
            this.RunOnUiThread(() =>
            {
                if (e.HiddenMode)
                {
                    overlayView.Visibility = Android.Views.ViewStates.Visible;
                    return;
                }
                overlayView.Visibility = Android.Views.ViewStates.Gone;
            });
        }

        void LoadTriggerSet()
        {
            // Rebuilds the spinner from the manager's current SetList; it runs at creation and
            // again after a successful download.
            this.RunOnUiThread(() =>
            {
                var triggerSets = Interface.Models.ProfitTriggerSetManager.Instance.SetList;
                // Null sets and sets without a name are skipped, so the spinner shows only named
                // entries.
                var setStrings = triggerSets.Where(s=>s != null && s.Name != null).Select(s => s.Name).ToList();

                var adapter = new ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, setStrings);
                adapter.SetDropDownViewResource(Resource.Layout.SpinnerDropDownItem);
                this.triggerSetSpinner.Adapter = adapter;

                // If a set is already selected, its name is looked up among the shown names; a
                // name that is not found falls back to the first entry. With no selected set,
                // SetSelection is not called.
                if (Interface.Models.ProfitTriggerSetManager.Instance != null && Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet != null)
                {
                    var selectedIndex = setStrings.IndexOf(Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet.Name);
                    if (selectedIndex > -1)
                        this.triggerSetSpinner.SetSelection(selectedIndex);
                    else
                        this.triggerSetSpinner.SetSelection(0);
                }
                // Removing the handler first prevents a double subscription when the list reloads
                // after a download.
                this.triggerSetSpinner.ItemSelected -= TriggerSetSpinner_ItemSelected;
                this.triggerSetSpinner.ItemSelected += TriggerSetSpinner_ItemSelected;
            });
        }


        private void TriggerSetSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var pos = e.Position;
            // A position past the end of SetList is reported and clamped to the last index. For
            // example, with Count 3 and position 5, the crash is reported and position 2 is used.
            // With an empty list, the method returns and SelectedSet is left as it was.
            if (pos >= Interface.Models.ProfitTriggerSetManager.Instance.SetList.Count)
            {
                Interface.StaticHolder.ReportCrash($"position={pos}:Count={Interface.Models.ProfitTriggerSetManager.Instance.SetList.Count}", new ArgumentOutOfRangeException("TriggerSetSpinner_ItemSelected:"), 189, nameof(TriggerSetSpinner_ItemSelected));
                if (Interface.Models.ProfitTriggerSetManager.Instance.SetList.Count > 0)
                {
                    pos = Interface.Models.ProfitTriggerSetManager.Instance.SetList.Count - 1;
                }
                else
                {
                    return;

                }
            }
            Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet = Interface.Models.ProfitTriggerSetManager.Instance.SetList[pos];
            // A set whose ShippingCostPerLb is exactly zero is given 0.14 the moment it becomes
            // selected, so the selected set never has a zero value here.
            if (Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet.ShippingCostPerLb == 0.0M)
            {
                Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet.ShippingCostPerLb = 0.14M;
            }
        }

        private void BtnCloudTrigger_Click(object sender, EventArgs e)
        {
            // Opens the web portal through the shared OpenUrl helper with a page title.
            this.OpenUrl("https://www.vendorhub.example/Portal", "Web Portal", null, true);
        }
  
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            // The clicked position indexes TriggerManager's CategoryList, the same list bound as
            // the adapter in LoadCategories.
            var category = Interface.Models.TriggerManager.Instance.CategoryList[position];
            Interface.Models.TriggerManager.Current = category;
            string message = string.Empty;
            if (Interface.Models.ProfitTriggerSetManager.Instance != null && Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet != null && Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet.CategoryList != null)
            {
                // The set's own category entry is matched by CategoryID against the clicked
                // category's MediaTypeId; when nothing matches, SelectedCategory becomes null.
                var subCategory = Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet.CategoryList.FirstOrDefault(s=>s.CategoryID == category.MediaTypeId);
                Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory = subCategory;
            }
            else
            {
                // Names the first missing link in the chain, checked in order: manager, then
                // selected set, then its CategoryList.
                if(Interface.Models.ProfitTriggerSetManager.Instance == null)
                {
                    message = "ProfitTriggerSetManager.Instance is null";
                }
                else if(Interface.Models.ProfitTriggerSetManager.Instance.SelectedSet == null)
                {
                    message = "SelectedSet is null";
                }
                else
                {
                    message = "CategoryList is null";
                }
            }

            // A missing piece is reported and shown as a toast, but the next activity still starts
            // afterwards.
            if (!string.IsNullOrEmpty(message))
            {
                Interface.StaticHolder.ReportCrash("OnListItemClick: ", new NullReferenceException(message), 250, nameof(OnListItemClick));
                Android.Widget.Toast.MakeText(this, $"OnListItemClick_Error: {message}.", ToastLength.Long)?.Show();

            }

            var intent = new Intent(this, typeof(ProfitTriggerActivity2));
            this.StartActivity(intent);
        }

        void BtnUpload_Click(object sender, EventArgs e)
        {
            // The callback given to ShowAlert starts the upload on the UI thread, since the
            // progress dialog it opens is a view operation.
            this.ShowAlert("Your local profit trigger list will be uploaded to server.", "Upload profit trigger list to server", () =>
            {
                this.RunOnUiThread(BeginPushProfitTriggerInfoToServerAsync);
            },true);
        }
        void BtnDownload_Click(object sender, EventArgs e)
        {
            // Same confirm-then-run flow as upload; the message warns that local triggers will be
            // replaced.
            this.ShowAlert("Your local profit triggers will be replaced from server.", "Download profit triggers", () =>
            {
                this.RunOnUiThread(BeginPullProfitTriggerInfoFromServerAsync);
            }, true);
        }


        async void BeginPullProfitTriggerInfoFromServerAsync()
        {
            // The dialog is indeterminate and stays up for the whole await, then is dismissed only
            // if it is still showing.
            var progDialog = ProgressDialog.Show(this, "Downloading...", "Downloading profit triggers from server.", true);

            await DownloadFromServer();
            if (progDialog != null && progDialog.IsShowing)
            {
                progDialog.Dismiss();
            }

        }

        async void BeginPushProfitTriggerInfoToServerAsync()
        {
            // Upload counterpart of the download flow, with the same dialog handling.
            var progDialog = ProgressDialog.Show(this, "Uploading...", "Uploading profit trigger list to server", true);

            await UploadToServer();
            if (progDialog != null && progDialog.IsShowing)
            {
                progDialog.Dismiss();
            }
        }

        async Task UploadToServer()
        {
            // A null or empty string from the downloader means success; any other text is shown to
            // the user as the error.
            var error = await ProfitTriggerDownloader.Instance.UploadToServer();
            if (string.IsNullOrEmpty(error))
            {
                this.ShowAlert("Finish uploading profit triggers");
            }
            else
            {
                this.ShowAlert(error);
            }
        }

        async Task DownloadFromServer()
        {            
            var error = await ProfitTriggerDownloader.Instance.DownloadFromServer();
            if (string.IsNullOrEmpty(error))
            {
                // The spinner is rebuilt only on success, so it lists the sets that were just
                // downloaded.
                LoadTriggerSet();
                this.ShowAlert("Finish downloading profit triggers");
            }
            else
            {
                this.ShowAlert(error);               
            }            
        }

        private void RunLoggingCode(List<Interface.Models.ProfitTriggerSetModel> setList)
        {
            // Logs only when SetList holds a null set or a set with a null name. Each entry
            // becomes an object with ID and Name, or null for a missing set, and the JSON is sent
            // with the UserID as a tracked event.
            if(setList.Contains(null) || setList.Any(s=>s.Name == null))
            {
                //Track this weird situation
                List<object> loggingObject = new List<object>();
                foreach(var s in setList)
                {
                    if(s != null)
                    {
                        loggingObject.Add(new
                        {
                            ID = s.ID,
                            Name = s.Name
                        }) ;
                    }
                    else
                    {
                        loggingObject.Add(null);
                    }
                }

                var loggingData = Newtonsoft.Json.JsonConvert.SerializeObject(loggingObject);

                var dict = new Dictionary<string, string>
                    {
                        { "UserID", Interface.PreferenceClass.UserID },
                        { "Client Trigger Set List", loggingData },
                    };

                Interface.AppLoger.TrackEvent($"{nameof(ProfitTriggerTypeActivity)}: Some TriggerSet or its name is null", dict);
            }
        }


    }

}
