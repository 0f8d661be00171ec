/*
 * Shows the saved buy list, lets the user toggle edit mode or clear the list, and sends the buy
 * file to the stored email addresses. Items are loaded from BuyItemManager when the activity is
 * created and saved back when it is cleared and when it is destroyed. Tapping an item records its
 * ID and barcode in static fields, returns to MainActivity and hands it the barcode. A later start
 * with shouldScrollToItem scrolls once to the recorded ID. Save validates each comma-separated
 * address, regenerates the buy text file, opens an email chooser with it attached, then closes the
 * screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono.Models;
using Interface;
using Interface.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "@string/buy_activity_title", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class BuyItemsActivity : BaseActivity
    {
        Android.Widget.Button btnSave;
        Android.Widget.Button btnEdit;
        Android.Widget.Button btnClear;
        Android.Widget.ListView list;
        List<Item> items;
        BuyItemAdapter adapter;
        /// <summary>
        /// These are static, so they outlive this activity instance: they are set on item click,
        /// and the ID is reset to 0 once the list has scrolled to it.
        /// </summary>
        public static int LastClickedItemID = 0;
        public static string LastClickedBarcode = string.Empty;
        /// <summary>
        /// OnStart runs on every return to the screen; this flag keeps the scroll to a single time
        /// per instance.
        /// </summary>
        bool isSetSelection;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.BuyItems);
            btnSave = FindViewById<Android.Widget.Button>(Resource.Id.btnSave);
            btnEdit = FindViewById<Android.Widget.Button>(Resource.Id.btnEdit);
            btnClear = FindViewById<Android.Widget.Button>(Resource.Id.btnClear);
            list = FindViewById<Android.Widget.ListView>(Resource.Id.buyItemsList);

            LoadListView();
            SetFonts();

            btnSave.Click += SaveChanges;
            btnEdit.Click += Edit;
            btnClear.Click += Clear;

            // LoadListView has already run and may have enabled Edit and Clear; this block runs
            // after it, so hidden mode overrides that with disabled, dimmed buttons and a hidden
            // list.
            if (PreferenceClass.HiddenMode)
            {
                btnEdit.Enabled = false;
                btnClear.Enabled = false;
                btnEdit.Alpha = 0.5f;
                btnClear.Alpha = 0.5f;
                list.Visibility = Android.Views.ViewStates.Invisible;
            }

            SetThemeColor();
        }

        private void SetThemeColor()
        {
            var themeColor = Utils.ThemeHelper.GetMainThemeColor();
            btnSave.SetBackground(Utils.ThemeHelper.CreateColoredRect(themeColor, 8));
            btnEdit.SetBackground(Utils.ThemeHelper.CreateColoredRect(themeColor, 8));
            btnClear.SetBackground(Utils.ThemeHelper.CreateColoredRect(themeColor, 8));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Writes back the in-memory list, so changes made through the adapter persist when the
            // screen closes.
            BuyItemManager.Instance.SaveItems(items);
        }
        protected override void OnStart()
        {
            base.OnStart();
            bool shouldScroll = Intent.GetBooleanExtra("shouldScrollToItem", false);

            // Scroll to the selected item
            if (shouldScroll && !isSetSelection)
            {
                // FindIndex gives -1 when the recorded ID is no longer in the list. The selection
                // is then skipped, but the flag and ID are still reset.
                int position = items.FindIndex(i => i.ID == LastClickedItemID);

                if (position != -1)
                {
                    list.SetSelection(position);
                }
                isSetSelection = true;
                LastClickedItemID = 0;
            }
        }
        void SetFonts()
        {
            Helper.SetCustomFont(FindViewById<Android.Widget.TextView>(Resource.Id.tvAmazonPC), "fonts/Roboto-Regular.ttf", false);
            Helper.SetCustomFont(FindViewById<Android.Widget.TextView>(Resource.Id.tvBack), "fonts/Roboto-Medium.ttf", false);
            Helper.SetCustomFont(btnClear, "fonts/Roboto-Light.ttf", false);
            Helper.SetCustomFont(btnEdit, "fonts/Roboto-Light.ttf", false);
            Helper.SetCustomFont(btnSave, "fonts/Roboto-Light.ttf", false);
        }

        /// <summary>
        /// Asks for confirmation first. Only on acceptance is the list emptied, the empty list
        /// saved, the list view removed and both buttons disabled.
        /// </summary>
        void Clear(object sender, EventArgs e)
        {
            this.ShowAlert(this.Resources.GetString(Resource.String.clear_buy_list), this.Resources.GetString(Resource.String.clear_buy_list_msg), () => {
                RunOnUiThread(() =>
                {
                    items.Clear();
                    BuyItemManager.Instance.SaveItems(items);
                    adapter.NotifyDataSetChanged();
                    adapter.ClearHolders();
                    list.Visibility = Android.Views.ViewStates.Gone;
                    btnClear.Enabled = false;
                    btnEdit.Enabled = false;
                });
            });
        }
        async void LoadListView()
        {
            items = BuyItemManager.Instance.LoadItems().ToList();
            // With no saved items, no adapter or item click handler is attached, and Edit and
            // Clear stay disabled.
            if (items != null && items.Count > 0)
            {
                adapter = new BuyItemAdapter(items);
                adapter.OnListCountChanged += HandleOnListCountChanged;
                list.Adapter = adapter;
                list.ItemClick += list_ItemClick;
                btnClear.Enabled = true;
                btnEdit.Enabled = true;
            }
            else
            {
                btnClear.Enabled = false;
                btnEdit.Enabled = false;
            }
        }
        /// <summary>
        /// The ID and barcode are stored before navigating so that they survive the switch. After
        /// BackToMain, MainActivity.Instance may still be null on the ClearTop path, in which case
        /// the barcode is not delivered.
        /// </summary>
        async void list_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var barcode = items[e.Position].Barcode;
                LastClickedItemID = items[e.Position].ID;
                LastClickedBarcode = barcode;

                await BackToMain();
                if (MainActivity.Instance == null) return;
                MainActivity.Instance.OnMessageRecieved(MainActivity.Buy_Item_Barcode, barcode);
            }

            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                StaticHolder.ReportCrash("list_ItemClick:", ex, 164);
            }
        }
        /// <summary>
        /// Raised by the adapter when its item count changes. When the count reaches zero, the Edit
        /// label goes back to its default and both buttons are disabled.
        /// </summary>
        void HandleOnListCountChanged(object sender, Item item)
        {
            RunOnUiThread(() =>
            {
                var adapter = sender as BuyItemAdapter;
                adapter.NotifyDataSetChanged();
                if (adapter.Count == 0)
                {
                    btnEdit.Text = this.Resources.GetString(Resource.String.edit);
                    btnClear.Enabled = false;
                    btnEdit.Enabled = false;
                }
            });
        }
        bool _inEditMode = false;
        /// <summary>
        /// Each press flips the edit flag, passes it to the adapter and sets the button text to
        /// match, so a second press cancels the edit.
        /// </summary>
        void Edit(object sender, EventArgs e)
        {
            _inEditMode = !_inEditMode;
            adapter.SetVisibility(_inEditMode);
            btnEdit.Text = this.Resources.GetString(_inEditMode ? Resource.String.cancel_edit : Resource.String.edit);
        }
        /// <summary>
        /// The activity finishes after the send attempt whatever its outcome, including when
        /// validation stops it.
        /// </summary>
        async void SaveChanges(object sender, EventArgs e)
        {
            await ValidateAndSendEmail(PreferenceClass.UserEmail);
            Finish();
        }
        bool ValidateEmail(string email)
        {
            Regex emailRegex = new Regex("^[_A-Za-z0-9-]+(\\.[_A-Za-z0-9-]+)*@[A-Za-z0-9]+(\\.[A-Za-z0-9]+)*(\\.[A-Za-z]{2,})$");
            MatchCollection emailMatches = emailRegex.Matches(email);
            return emailMatches.Count > 0;
        }

        /// <summary>
        /// Fills an HTML template eight items per page: page is an item offset. With 19 items, the
        /// offsets 0, 8 and 16 give pages of 8, 8 and 3 rows; offset 24 returns nothing and ends
        /// the loop. sno keeps counting across pages, so the rows are numbered 1 to 19.
        /// </summary>
        async Task GeneratePdfFile()
        {
            var assetManager = this.Assets;
            string readContents = string.Empty;
            using (StreamReader sr = new StreamReader(assetManager.Open("buyItemsReport.html")))
            {
                readContents = sr.ReadToEnd();
            }


            var pageHeight = 8;
            var page = 0;


            var allBuyItems = BuyItemManager.Instance.LoadItems();
            List<string> pdFSrtings = new List<string>();
            var productList = new List<Item>();
            try
            {

                int sno = 1;
                do
                {
                    productList = allBuyItems.Skip(page).Take(pageHeight).ToList();
                    if (productList.Count > 0)
                    {
                        StringBuilder strbldrTableContent = new StringBuilder();
                        string updatedcontents1 = readContents;
                        foreach (var item in productList)
                        {
                            string tblRow = $@"<tr>
                                            <td style='vertical-align: middle;'>{sno}</td>
                                            <td style='vertical-align: middle;'><img src='{item.ImageUrl}' style='width: 60px;'/></td>
                                              <td style='max-width:400px; vertical-align: middle;'>{item.Title}</td>
                                            <td style='vertical-align: middle;'> {item.Category} </td>   
                                            <td style='vertical-align: middle;'> {item.Barcode} </td>   
                                            <td style='vertical-align: middle;'> {item.SalesRank} </td>   
                                         </tr>";
                            strbldrTableContent.Append(tblRow);
                            sno++;
                        }
                        updatedcontents1 = updatedcontents1.Replace("{Table Content}", strbldrTableContent.ToString());

                        // Only the first page keeps the list heading.
                        if (page > 0)
                        {
                            updatedcontents1 = updatedcontents1.Replace("<center><h3>Buy Item List</h3></center>", string.Empty);
                        }
                        pdFSrtings.Add(updatedcontents1);
                        page = page + pageHeight;
                    }
                } while (productList.Count > 0);
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("GeneratePDFBuyFile", ex, 259);
            }
        }
        async Task ValidateAndSendEmail(string address)
        {
            // An address that is empty or only whitespace sends the user to AccountActivity to
            // enter one, along with the engine's last update value.
            if (address.Trim().Replace(@"\r|\n", "").Equals(""))
            {
                Toast.MakeText(this.ApplicationContext, "Email address is empty!.", ToastLength.Short).Show();
                var iProfile = new Android.Content.Intent(this.ApplicationContext, typeof(AccountActivity));
                iProfile.PutExtra(StaticHolder.LastUpdate, StaticHolder.Engine.LastApplicationUpdate);
                StartActivity(iProfile);
                return;
            }
            if (address.Length > 0)
            {
                var status = Android.App.ProgressDialog.Show(this, "", "Sending buy file", true);
                string[] emails = Regex.Split(address, ",").Select(s => s.Trim()).ToArray();
                foreach (var email in emails)
                {
                    status.SetTitle("Sending buy file to " + email);
                    if (!ValidateEmail(email))
                    {
                        Toast.MakeText(this.ApplicationContext, "ERROR: email address is not of correct format", ToastLength.Short).Show();
                        return;
                    }
                    if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
                    {
                        return;
                    }
                    // The buy file is regenerated for each address, and each address gets its own
                    // chooser.
                    BuyItemManager.Instance.GenerateBuyTxtFile();
                    string subject = "Buy File: " + DateTime.Now.ToShortDateString();
                    if (!System.IO.File.Exists(StaticHolder.BuyFile))
                    {
                        Toast.MakeText(this.ApplicationContext, "Buy file does not exist or its contents are empty!", ToastLength.Short).Show();
                        status.Dismiss();
                        return;
                    }
                    SendEmail(email, "buy file is attached in this email.", subject);
                }
                status.Dismiss();
            }
        }
        /// <summary>
        /// Stops early with an alert when application storage is unavailable, and silently when the
        /// buy file is missing. A failure to build or launch the intent shows the same toast from
        /// either catch.
        /// </summary>
        void SendEmail(string address, string body, string subject)
        {
            try
            {
                if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
                {
                    this.ShowAlert("Disconnect phone from computer or turn off USB mass storage and restart app", "Built-in Storage is not available");
                    return;
                }

                string file = StaticHolder.BuyFile;
                if (!System.IO.File.Exists(file))
                    return;
                // The Attachment is built over the buy file and disposed when this block ends.
                using (Attachment data = new Attachment(file))
                {
                    try
                    {
                        IList<Android.OS.IParcelable> uris = new List<Android.OS.IParcelable>();
                        // Before Android 7 the file path is shared straight away; later versions
                        // need a content URI, so the file is first copied into app storage and
                        // exposed through the package's FileProvider.
                        if (Build.VERSION.SdkInt < BuildVersionCodes.N)
                        {
                            var url = Android.Net.Uri.FromFile(new Java.IO.File(file));
                            uris.Add(url);
                        }
                        else
                        {
                            // Copies the file as buy.txt into the app's private files directory.
                            // The old copy is deleted first because File.Copy without overwrite
                            // throws if the target exists.
                            var localFile = this.GetFileStreamPath("buy.txt");
                            if (System.IO.File.Exists(localFile.Path))
                                System.IO.File.Delete(localFile.Path);
                            System.IO.File.Copy(StaticHolder.BuyFile, localFile.Path);
                            // The authority must match a FileProvider declared for this package
                            // under the name package + ".fileprovider", or GetUriForFile throws.
                            var url = AndroidX.Core.Content.FileProvider.GetUriForFile(this, this.PackageName + ".fileprovider", localFile);
                            uris.Add(url);
                        }
                        // ActionSendMultiple with the URI list in ExtraStream attaches the file.
                        // The chooser is started with request code 4.
                        Intent emailIntent = new Intent(Android.Content.Intent.ActionSendMultiple);
                        emailIntent.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { address });
                        emailIntent.PutExtra(Android.Content.Intent.ExtraSubject, subject);
                        emailIntent.PutExtra(Android.Content.Intent.ExtraText, body);
                        emailIntent.PutParcelableArrayListExtra(Android.Content.Intent.ExtraStream, uris);
                        emailIntent.SetType("plain/text");
                        StartActivityForResult(Android.Content.Intent.CreateChooser(emailIntent, "Please choose Client.."), 4);

                    }
                    catch (Exception exc)
                    {
                        Toast.MakeText(this.ApplicationContext, "Failed to open email client. Please make sure you have an email client app on you device and send a test email from that email app.", ToastLength.Short).Show();
                        Console.WriteLine("111111" + exc.Message);
                    }
                }
            }
            catch (Exception exc)
            {
                Toast.MakeText(this.ApplicationContext, "Failed to open email client. Please make sure you have an email client app on you device and send a test email from that email app.", ToastLength.Short).Show();

                Console.WriteLine("222222" + exc.Message);
            }
        }
    }
}
