/*
 * Activity showing two lists backed by the shared history manager: scan history and watched
 * favorites. A radio button decides which list's layout is visible. Clicking an item in either
 * list stores its barcode and ID in static fields, returns to the main screen, and then hands the
 * barcode to the main activity as a message. When the starting intent asks for it, OnStart scrolls
 * to the item whose ID was last clicked, once per activity instance. Other buttons toggle
 * watch-list edit mode, clear history after a confirmation, and write the history to a text file
 * that is sent by email.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono.Adapters;
using AndroidX.Core.Content;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class HistoryAndFavorites : BaseActivity
    {
        /// <summary>
        /// These are static so the last clicked item outlives this activity instance; OnStart reads
        /// LastClickedID to find where to scroll, then resets it to Guid.Empty.
        /// </summary>
        public static string LastClickedBarcode = string.Empty;
        public static Guid LastClickedID = Guid.Empty;
        
        private RadioButton rbHistory;
        private ListView lvWatch, lvHistory;

        /// <summary>
        /// Set once the scroll in OnStart has run, so later restarts of the same instance do not
        /// jump the list again.
        /// </summary>
        private bool isSetSelection = false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.FragmentHistories);
            var layoutHistory = FindViewById<LinearLayout>(Resource.Id.layoutHistory);
            lvHistory = FindViewById<ListView>(Resource.Id.lvHistory);
            var layoutWatch = FindViewById<LinearLayout>(Resource.Id.layoutWatch);
            lvWatch = FindViewById<ListView>(Resource.Id.lvWatch);

            var watchAdapter = new HistoryAndWatchAdapter(this, true);
            lvWatch.Adapter = watchAdapter;

            var historyAdapter = new HistoryAndWatchAdapter(this, false);
            lvHistory.Adapter = historyAdapter;

            // The static fields are set before BackToMain so they are already in place if this
            // screen is reopened, and the message goes to the main activity only after navigation
            // completes. Exceptions are reported here rather than rethrown, because an exception
            // escaping an async void handler would end the process.
            historyAdapter.ItemClicked += async (s, item)=>
            {
                try
                {
                    LastClickedBarcode = item.ItemNumber;
                    LastClickedID = item.ID;

                    await BackToMain();

                    MainActivity.Instance.OnMessageRecieved("history_watch_item_barcode", item.ItemNumber);
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("historyAdapter.ItemClicked", ex);
                }

            };

			watchAdapter.ItemClicked += async (s, item)=>
            {
                LastClickedBarcode = item.ItemNumber;
                LastClickedID = item.ID;

                await BackToMain();

                MainActivity.Instance.OnMessageRecieved("history_watch_item_barcode", item.ItemNumber);
            };

			rbHistory = FindViewById<RadioButton>(Resource.Id.rbHistory);
            // Only one of the two layouts is visible at a time; the adapter of the list being
            // shown is notified so it redraws with current data.
            rbHistory.CheckedChange += (s, e) => 
            {
                if (e.IsChecked)
                {
                    layoutHistory.Visibility = Android.Views.ViewStates.Visible;
					layoutWatch.Visibility = Android.Views.ViewStates.Gone;

										
					historyAdapter.NotifyDataSetChanged();
				}
                else
                {
					layoutWatch.Visibility = Android.Views.ViewStates.Visible;
					layoutHistory.Visibility = Android.Views.ViewStates.Gone;
					
					watchAdapter.NotifyDataSetChanged();
					
				}
            };

            btnEditWatch = FindViewById<Button>(Resource.Id.btnEdit);
            btnEditWatch.Click += (s, e) =>
            {
	            // The button text doubles as the mode state, so "Edit" means edit mode is off.
	            // IsEditWatch is static on the adapter class, so every adapter instance sees the
	            // same flag.
	            if (btnEditWatch.Text == "Edit")
	            {
		            btnEditWatch.Text = "Done";
		            HistoryAndWatchAdapter.IsEditWatch = true;
		            watchAdapter.NotifyDataSetChanged();
	            }
	            else
	            {
		            btnEditWatch.Text = "Edit";
		            HistoryAndWatchAdapter.IsEditWatch = false;
		            watchAdapter.NotifyDataSetChanged();
	            }
            };

            btnClear = FindViewById<Button>(Resource.Id.btnClearHistory);
            btnClear.Click += ( s, e ) =>
            {
				// With an empty history no prompt is shown. After the user confirms, both the
				// adapter and the count label are refreshed.
				if (StaticHolder.HistoryManager.HistoryItems.Count > 0)
					this.ShowAlert("Do you want to clear History List?", "Clear List?", () => {
						StaticHolder.HistoryManager.ClearHistory();
						historyAdapter.NotifyDataSetChanged();

						DisplayTotalRow();
					});
            };

            btnEmail = FindViewById<Button>(Resource.Id.btnEmail);
            btnEmail.Click += async (s, e) =>
            {
                try
                {
                    // Nothing is sent when no application path is set or when the history text is
                    // null.
                    if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
	                    return; 
	                    
                    var historyTxt = StaticHolder.HistoryManager.CreateHistoryList();
                    if (historyTxt == null)
                        return;

                    var filePath = Path.Combine(StaticHolder.ApplicationPath, "history.txt");
                    // Any earlier export is deleted and the file is rewritten, so the attachment
                    // holds only the current list.
                    if (File.Exists(filePath))
                        File.Delete(filePath);

                    using (StreamWriter sw = new StreamWriter(filePath, false))
                    {
                        sw.Write(historyTxt);
                        sw.Flush();
                    }


                    // The file is exposed through a FileProvider whose authority is the package
                    // name plus ".fileprovider", so the mail app receives a content URI instead of
                    // a raw path.
                    var apkURI = FileProvider.GetUriForFile(ApplicationContext, PackageName + ".fileprovider", new Java.IO.File(filePath));

                    // mails
                    this.SendEmail(PreferenceClass.UserEmail, " ", "History list", apkURI);
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("btnEmail.Click: ", ex);
                }
            };

            DisplayTotalRow();
		    SetThemeColor();
        }

        protected override void OnStart()
		{
			base.OnStart();
			try
			{
				// Scrolling happens only when the intent carries shouldScrollToItem as true and it
				// has not already been done for this instance.
				var shouldScroll = Intent.GetBooleanExtra("shouldScrollToItem", false);
				if (shouldScroll && isSetSelection == false)
				{
					var item = HistoryManager.Instance.HistoryItems.FirstOrDefault(i => i.ID == LastClickedID);
					if (item != null)
					{
						// A favorite appears in the watch list, so that tab is checked and the
						// position is looked up in FavoriteItems; other items are looked up in
						// HistoryItems. FindIndex returns -1 when the ID is absent, and then no
						// selection is made.
						if (item.IsFavorite)
						{
							var rbWatch = FindViewById<RadioButton>(Resource.Id.rbWatch);
							rbWatch.Checked = true;

							var position = HistoryManager.Instance.FavoriteItems.FindIndex(i => i.ID == LastClickedID);
                            Task.Delay(100);
							if (position != -1)
							{
								lvWatch.SetSelection(position);
							}
						}
						else
						{
							var position = HistoryManager.Instance.HistoryItems.FindIndex(i => i.ID == LastClickedID);
							if (position != -1)
							{
								lvHistory.SetSelection(position);
							}
						}
						// Clearing the ID after use means a later start without a fresh click
						// finds no match and leaves the lists where they are.
						isSetSelection = true;
						LastClickedID = Guid.Empty;
					}
				}
			}
			catch (Exception ex)
			{
				StaticHolder.ReportCrash("History and Favorite OnStart:", ex);
			}
		}
		private void DisplayTotalRow()
        {
			var total = FindViewById<TextView>(Resource.Id.tvHistoryCount);
			// The count shown is the number of history items, not favorites.
			total.Text = StaticHolder.HistoryManager.HistoryItems.Count.ToString();
        }

		Button btnEditWatch, btnClear, btnEmail;
		private void SetThemeColor()
		{
			// All three buttons get the same rounded rectangle in the theme's main color.
			var color = AmazonPriceChecker_mono.Utils.ThemeHelper.GetMainThemeColor();

			btnEditWatch.SetBackground(AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRect(color, 8));
			btnClear.SetBackground(AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRect(color, 8));
			btnEmail.SetBackground(AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRect(color, 8));
		}
	}
}
