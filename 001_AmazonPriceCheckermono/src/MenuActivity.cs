/*
 * Builds the app's main menu screen: a list whose row positions are cast straight to MenuType, so
 * the menu string array's order must match that enum's numbering. OnCreate and OnResume both bind
 * a MenuList adapter that, in hidden mode, greys out and disables all but a fixed set of rows.
 * Clicking a row opens another activity, shows a choice dialog or signals MainActivity. Many rows
 * first await a storage-permission check. OnActivityResult then decides whether the menu closes
 * and what result it hands back to its own caller.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using System;
using Android.Net;
using static Interface.PreferenceClass;
using Android;
using AmazonPriceChecker_mono.Activities;
using Interface;
using Android.Views.InputMethods;
using AmazonPriceChecker_mono.Adapters;
using System.Collections.Generic;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Locked to portrait; also registers itself as a global-layout listener so it can adjust a
    /// specific row once the list has first been laid out.
    /// </summary>
    [Activity(Exported = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MenuActivity : BaseActivity, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Request code for the feedback e-mail screen; an Ok result for it makes the engine send
        /// the manual e-mail.
        /// </summary>
        private const int RCInputEmail = 1;
        ListView list;
        TextView tvDone, tvVersion;
        /// <summary>
        /// Request code for the Turbolister screen; a Canceled result for it closes this menu too,
        /// while Ok leaves it open.
        /// </summary>
        public const int RequestTurbolisterCode = 300;

        protected override void OnCreate(Bundle bundle)
        {
            // Called before base.OnCreate and SetContentView because Android only accepts window
            // features before content is added.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(bundle);
            // Fills the shared PreferenceClass context only when empty; an already stored context
            // is kept.
            if(PreferenceClass.ApplicationContext == null)
            {
                PreferenceClass.ApplicationContext = this;
            }
            SetContentView(Resource.Layout.menu);

            // Defaults to false so that if reading HiddenMode throws, the crash is reported and
            // the menu still opens with every row enabled.
            bool hiddenMode = false;
            try
            {
                hiddenMode = HiddenMode;
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("MenuActivity OnCreate", ex, 72, nameof(OnCreate));
            }

            var adapter = new MenuList(this, Resources.GetTextArray(Resource.Array.menu), hiddenMode);
            list = FindViewById<ListView>(Resource.Id.list);
            list.Adapter = adapter;
            list.ItemClick += list_ItemClick;

            // Lets OnGlobalLayout run after the list's first layout, when its row views exist.
            list.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            tvVersion= FindViewById<TextView>(Resource.Id.tvVersion);
            // When no package info is found CurrentVersion returns an empty string, and the label
            // keeps its layout text.
            string version = CurrentVersion();
            if (!String.IsNullOrEmpty(version))
            {
                tvVersion.Text = $"Version: {version}";
            }

            // Sdk is the API level as a string, for example "21", parsed to a number for this
            // comparison.
            if (double.Parse(Android.OS.Build.VERSION.Sdk) < 14.0)
            {
                FindViewById<LinearLayout>(Resource.Id.mainlayout).SetBackgroundColor(Android.Graphics.Color.White);
            }


        }

        protected override void OnResume()
        {
            base.OnResume();


            // Rebuilt on every resume so hidden-mode changes made in other screens are reflected;
            // unlike OnCreate, this read is not wrapped in a try.
            var adapter = new MenuList(this, Resources.GetTextArray(Resource.Array.menu), PreferenceClass.HiddenMode);
            list = FindViewById<ListView>(Resource.Id.list);
            list.Adapter = adapter;
        }

        /// <summary>
        /// async void because it is an event handler; each case that awaits CheckStoragePermission
        /// returns early without opening anything when the check reports false.
        /// </summary>
        async void list_ItemClick(object senderAdapter, AdapterView.ItemClickEventArgs eArg)
        {
            int position = eArg.Position;
            long id = eArg.Id;
            AdapterView parent = eArg.Parent;
            View view = eArg.View;

            // Position 0 maps to the MenuType value 0, position 1 to 1, and so on, so reordering
            // the menu array without the enum misroutes clicks.
            MenuType index = (MenuType) position;

            switch (index)
            {
                case MenuType.LockScreen:
                    // Awaits the return to MainActivity before sending it the "lock" message.
                    await BackToMain();
                    MainActivity.Instance.OnMessageRecieved("lock");
                    break;

                case MenuType.Download:
                    var criteriaDownloadOK = await CheckStoragePermission();
                    if (!criteriaDownloadOK) return;
                    Intent downloadIntent = new Intent(this, typeof(DownloadActivity));
                    StartActivityForResult(downloadIntent, 8);
                    break;

                case MenuType.Turbolister:
                    StartActivityForResult(typeof(TurbolisterActivity), RequestTurbolisterCode);
                    break;

                case MenuType.SBYBBulkSettings:
                    // Above 100 the row routes to MainActivity's data test instead of the SBYB
                    // settings screen; the Instance null check guards the case where MainActivity
                    // is gone.
                    if (StaticHolder.TestCount > 100)
                    {
                        await BackToMain();
                        if (MainActivity.Instance != null)
                        {
                            MainActivity.Instance.OnMessageRecieved("DataTest");
                        }
                    }
                    else
                    {
                        Intent sbybBulkSettings = new Intent(ApplicationContext, typeof(SBYBSettingsActivity));
                        StartActivity(sbybBulkSettings);
                    }
                    break;

                case MenuType.Mode:
                    var alertMode = new Android.App.AlertDialog.Builder(this);
                    alertMode.SetTitle(Resource.String.select_mode);

                    List<string> items = new List<string>();
                    items.Add("DB (Database Only)");
                    items.Add("NF (Database + Live on Not Found)");
                    items.Add("MR  (Database + Live on Not Found or Buy)");
                    items.Add("LV  (Live Only)");

                    // The current mode's integer value preselects the matching entry, so these
                    // four labels must stay in OperationModeType's numeric order.
                    int currentPos = (int) OperationMode;
                    var adapter = new SingleChoiceAdapter(this, items, currentPos);
                    // Picking an entry stores the new mode, closes the dialog and finishes the
                    // menu with Ok plus a "modeChanged" extra so the caller can react.
                    alertMode.SetAdapter(adapter, (sender, args) => {
                        OperationMode = (OperationModeType) args.Which;
                        ((Android.App.AlertDialog)sender).Dismiss();

                        Intent modeChangedIntent = new Intent();
                        modeChangedIntent.PutExtra("modeChanged", true);

                        SetResult(Result.Ok, modeChangedIntent);
                        Finish();
                    });
                    alertMode.Show();
                    
                    break;

                case MenuType.Settings:
                    Intent settingsIntent = new Intent(ApplicationContext, typeof(SettingsActivity));
                    StartActivity(settingsIntent);
                    break;


                case MenuType.Account:
                     var criteriaAccountOK = await CheckStoragePermission();
                    if (!criteriaAccountOK) return;
                    Intent accountIntent = new Intent(this, typeof(AccountActivity));
                    // Passes the engine's last update value to AccountActivity under the
                    // StaticHolder.LastUpdate key; its Ok result is handled as request code 4.
                    accountIntent.PutExtra(StaticHolder.LastUpdate, StaticHolder.Engine.LastApplicationUpdate);
                    StartActivityForResult(accountIntent, 4);
                    break;

                case MenuType.ProfitTriggers:
                     var criteriaProfitTriggersOK = await CheckStoragePermission();
                    if (!criteriaProfitTriggersOK) return;
                    Intent profitTriggersIntent = new Intent(ApplicationContext, typeof(AmazonPriceChecker_mono.ProfitTriggerFeature.ProfitTriggerTypeActivity));
                    StartActivity(profitTriggersIntent);
                    break;

                case MenuType.PricingColumnOrder:
                    StartActivity(typeof(PricingColumnOrder));
                    break;
                
                case MenuType.History:
                    var criteriaHistoryOK = await CheckStoragePermission();
                    if (!criteriaHistoryOK) return;
                    Intent historyIntent = new Intent(ApplicationContext, typeof(HistoryAndFavorites));
                    // Forwards the splash-screen flag; the history screen's Ok result comes back
                    // as request code 16 and is relayed to this menu's caller.
                    historyIntent.PutExtra(FromSplashScreenKey, FromSplashScreen);
                    StartActivityForResult(historyIntent, 16);
                    break;

                case MenuType.SalesRankColor:
                    var criteriaSalesRankOK = await CheckStoragePermission();
                    if (!criteriaSalesRankOK) return;
                    Intent salesRankColorIntent = new Intent(ApplicationContext, typeof(SalesRankTypesList));
                    StartActivity(salesRankColorIntent);
                    break;

                case MenuType.Audio:
                    Intent audioConfig = new Intent(ApplicationContext, typeof(AudioConfigActivity));
                    StartActivity(audioConfig);
                    break;

                case MenuType.Purchase:
                    OpenUrl("https://www.vendor.example/pricing.html", "Purchase");
                    break;

                case MenuType.Manual:
                    var menus = new string[] { "Online Manual", Resources.GetString(Resource.String.feedback) , Resources.GetString(Resource.String.reset_tutorial), "What's new" };
                    var alert = new Android.App.AlertDialog.Builder(this);
                    alert.SetAdapter(new ArrayAdapter(this, Resource.Layout.menu_item, Resource.Id.title, menus),
                        (sender, e) =>
                        {
                            // Indexes follow the menus array above: manual page, feedback e-mail,
                            // tutorial reset, what's new.
                            switch (e.Which)
                            {
                                case 0:
                                    IntentResolveActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.vendor.example/manual/1/en/topic/fbascan-for-android")));
                                    break;

                                case 1:
                                    var inputEmailIntent = new Intent(this, typeof(InputEmailActivity));
                                    StartActivityForResult(inputEmailIntent, RCInputEmail);
                                    break;

                                case 2:
                                    // Clears queued intro screens and queues only Intro, then
                                    // starts it and closes the menu.
                                    IntroManager.RemoveAll();
                                    IntroManager.Add(typeof(Intro));
                                    IntroManager.Start(this);
                                    Finish();
                                    break;
                                  case 3:
                                    // Records the current version as seen before showing the list.
                                    PreferenceClass.WhatisNewVersion = CurrentVersion();
                                    var updatedFeatures = StaticHolder.WhatisNew();
                                    var sb = new System.Text.StringBuilder();
                                    // Numbers the features from 1; for ["A", "B"] the text is "
                                    // 1. A\n  2. B\n".
                                    for (int i = 0;  i < updatedFeatures.Length; i++)
                                    {
                                        sb.AppendFormat("  {0}. {1}\n", (i + 1), updatedFeatures[i]);
                                    }
                                    
                                    var whatsNewIntent = new Intent(this, typeof(WhatsNewActivity));
                                    whatsNewIntent.PutExtra("data", sb.ToString());
                                    StartActivity(whatsNewIntent);
                                    break;
                            }

                        });

                    alert.Show();
                    break;

                case MenuType.Listing:
                    Intent listingIntent = new Intent(this, typeof(ListingActivity));
                    StartActivity(listingIntent);
                    break;

                case MenuType.LogOut:
                    // Logout only runs after the user confirms. It awaits the engine call with the
                    // stored credentials.
                    this.ShowAlert("Please confirm that you want to log out?", "Confirm Action", async () =>
                    {
                        var (result, error) = await StaticHolder.Engine.UserLogout(UserID, Password);
                        if (result)
                        {
                            IsLogIn = false;
                            // On success the login state and MainActivity's static instance are
                            // cleared. The login screen is started with ClearTask | NewTask so
                            // earlier screens are removed from the task.
                            MainActivity.Instance = null;
                            var intent = new Intent(ApplicationContext, typeof(LoginActivity));
                            intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Toast.MakeText(this.ApplicationContext, "Logout_Error: " + error, ToastLength.Long).Show();

                        }
                    });


                    break;

                case MenuType.BuyItemsList:
                    // Both buy-list rows use request code 14, so their results are forwarded the
                    // same way in OnActivityResult.
                    var criteriaOK = await CheckStoragePermission();
                    if (!criteriaOK) return;
                    Intent buyIntent = new Intent(this, typeof(BuyItemsActivity));
                    buyIntent.PutExtra(FromSplashScreenKey, FromSplashScreen);
                    StartActivityForResult(buyIntent, 14);
                    break;

                case MenuType.ZiffitBuyBackCart:
                    Intent cartIntent = new Intent(this, typeof(BuybackCartActivity));
                    StartActivityForResult(cartIntent, 14);
                    break;

                case MenuType.RepeatScanning:
                    StartActivity(typeof(RepeatScanActionActivity));
                    break;
            }
        }

        /// <summary>
        /// Starts the intent only when some installed activity can handle it, otherwise shows a
        /// toast instead of letting StartActivity throw ActivityNotFoundException.
        /// </summary>
        public void IntentResolveActivity(Intent intent)
        {
            if (intent.ResolveActivity(PackageManager) != null)
            {
                StartActivity(intent);
            }
            else
            {
                Toast.MakeText(ApplicationContext, "Can not open an Internet browser. Please try later", ToastLength.Short).Show();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Checked before the Ok switch: cancelling Turbolister also closes the menu.
            if(resultCode == Result.Canceled && requestCode == RequestTurbolisterCode)
            {
                Finish();
                return;
            }

            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    // These codes finish with Ok but need no action, so the menu stays open.
                    case RequestTurbolisterCode:
                    case 3: //BulkSetting
                    case 11: //SBYBAccountActivity
                    case 12: //SBYBBulkSettingActivity
                    case 13: //Activateaccount
                    case 15: //GetTimerTask
                        break;

                    case RCInputEmail:
                        StaticHolder.Engine.EmailManual();
                        break;

                    case 2: //FirstTimeDialogActivity
                        // Marks the returned data and finishes the menu with Ok so the caller
                        // receives it.
                        data.PutExtra("criteria", true);
                        SetResult(Result.Ok, data);
                        Finish();
                        break;

                    case 4: //AccountActivity
                        data.PutExtra("config", true);
                        SetResult(Result.Ok, data);
                        Finish();
                        break;

                    // Relays the child's data to this menu's caller as Ok, or reports Canceled
                    // when no data came back, and closes the menu either way.
                    case 14:
                        if (data != null)
                        {
                            SetResult(Result.Ok, data);
                        }
                        else
                        {
                            SetResult(Result.Canceled);
                        }
                        Finish();
                        break;

                    case 16: //HistoryAndFavorites
                        if (data != null)
                        {
                            SetResult(Result.Ok, data);
                        }
                        else
                        {
                            this.SetResult(Result.Canceled);
                        }
                        Finish();
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the package's VersionName, or an empty string when no package info is returned.
        /// </summary>
        string CurrentVersion()
        {
            PackageInfo info = this.PackageManager.GetPackageInfo(this.PackageName, 0);
            if (info == null) return string.Empty;
            string version = info.VersionName;
            return version;
        }



        public void OnGlobalLayout()
        {
            // Removes itself first so this adjustment runs once per listener registration rather
            // than on every layout pass.
            list.ViewTreeObserver.RemoveGlobalOnLayoutListener(this);
            // GetChildAt counts row views currently attached to the list, so index 4 is the fifth
            // on-screen row. It is disabled only when MainActivity.DisableDataTest is set.
            var view = ((ViewGroup)list).GetChildAt(4);

            if(view != null  && MainActivity.DisableDataTest)
            {
                view.Enabled = false;
            }
        }

        /// <summary>
        /// Uses the in-app web activity when InternalBrowser is set, passing url, id and title as
        /// extras. Otherwise it opens an external viewer, building the address from the current
        /// country's site plus id when url is null.
        /// </summary>
        void OpenUrl(string url, string title, string id = null)
        {
            if (InternalBrowser)
            {
                var webIntent = new Intent(this, typeof(CamelWebViewActivity));
                if(url != null)
                    webIntent.PutExtra("url", url);

                if(id != null)
                    webIntent.PutExtra("id", id);
                webIntent.PutExtra("title", title);
                StartActivity(webIntent);
            }
            else
            {
                if( url == null)
                    url = StaticHolder.CamelSite((int)CurrentCountry) + id;
                var uri = Android.Net.Uri.Parse(url);
                var webIntent = new Intent(Intent.ActionView, uri);

                // On API levels below 14 the intent is tagged with this app's package name as the
                // browser application id.
                if ((int)Android.OS.Build.VERSION.SdkInt < 14)
                {
                    webIntent.PutExtra(Android.Provider.Browser.ExtraApplicationId, PackageName);
                }
                IntentResolveActivity(webIntent);
            }
        }
    }

    /// <summary>
    /// Menu adapter that inflates a fresh row per call and, only in hidden mode, both colours and
    /// enables rows by position.
    /// </summary>
    public class MenuList : ArrayAdapter<string>
    {
        string[] items;
        private Context context = null;
        bool _hiddenMode = false;

        public MenuList(Context context, string[] values, bool hiddenMode) : base(context, Resource.Layout.menu_item, values)
        {
            items = values;
            this.context = context;
            this._hiddenMode = hiddenMode;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

            View rowView = inflater.Inflate(Resource.Layout.menu_item, parent, false);

            var title = (TextView)rowView.FindViewById(Resource.Id.title);
            title.Text = items[position];
            // Outside hidden mode the row keeps the layout's default text colour.
            if (_hiddenMode)
            {
                if (IsPositionEnabled(position))
                {
                    title.SetTextColor(Android.Graphics.Color.ParseColor("#FF595959"));
                }
                else
                {
                    title.SetTextColor(Android.Graphics.Color.ParseColor("#FFCBCBCB"));
                }
            }

            return rowView;
        }

        /// <summary>
        /// Controls whether a row can be clicked; in hidden mode a disabled row raises no
        /// ItemClick, so its MenuType case never runs.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            if (_hiddenMode)
            {
                if (IsPositionEnabled(position))
                {
                    return true; ;
                }
                else
                {
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Fixed whitelist of positions 0, 2, 3, 4, 10, 11 and 20; any other position, including
        /// positions past the end of the menu, is disabled in hidden mode.
        /// </summary>
        bool IsPositionEnabled(int position)
        {
            switch (position)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                case 10:
                case 11:
                case 20:
                    return true;


                default:
                    return false;
            }

        }
    }

}
