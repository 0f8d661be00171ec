/*
 * Sets up the main scanning screen when the activity is created, then handles the callbacks that
 * screen receives. Creation wires crash reporting and the process-wide exception hooks, engine,
 * watch and sync events, audio and screen snapshots, the view tree, both pagers and the price-tap
 * handlers. The remaining methods react to Bluetooth scanner events, scanned barcodes, remote
 * account and trigger changes, watch messages and taps on price fields. All of them share state
 * through StaticHolder (ReturnInfos indexed by SelectedWhichResultToDisplay, UpcInput, Engine) and
 * PreferenceClass, and several fields are read here that FindViews must fill first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Diagnostics;
using Interface;
using Android.Content;
using Android.Media;
using Android.Hardware;
using Android.Provider;
using Android.Graphics;
using AndroidX.AppCompat.App;
using Interface.Models;
using Xamarin.Essentials;
using FFImageLoading.Views;
using Firebase;
using HtmlAgilityPack;
using WearHelperLib;
using Plugin.CurrentActivity;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Application = Android.App.Application;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using WebApiLib;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AppCompatActivity, Android.Hardware.ISensorEventListener, ISpeechListenerHandler
    {
        /// <summary>
        /// Creation runs in two try blocks. If the first (layout and core views) fails, the error
        /// is shown and reported, and the second block (helpers, pagers, handlers) still runs
        /// against whatever views were found.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // The "Begin ..." entries written to the performance tag mark each stage, so the time
            // between stages can be read from the log.
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Begin OnCreate");
            // Recorded before any handler or helper below is created.
            Instance = this;

            // set crash reporter key
            AppCenter.Start("APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));
            // AlwaysSend makes the crash SDK upload reports without asking the user first.
            Crashes.NotifyUserConfirmation(UserConfirmation.AlwaysSend);

            // These handlers are attached to a shared engine each time the activity is created;
            // OnDestroy takes them off again, with the other static handlers attached below.
            StaticHolder.Engine.EvtPerformLive += RespondToLive;
            StaticHolder.Engine.EvtFinishLookUp += FinishLookup;
            StaticHolder.Engine.EvtCheckVersion += HandleEvtCheckVersion;
            StaticHolder.Engine.EvtReportStatus += _engine_EvtReportStatus;

            // We need the below line to avoid Exception when activating hs (Interface.PreferenceClass.HideSplitterOnCompare) mode (google it for explanation)
            Android.OS.StrictMode.VmPolicy.Builder builder = new Android.OS.StrictMode.VmPolicy.Builder();
            // A builder with nothing set builds a VM policy with no detections and no penalties,
            // and that policy replaces the one in force.
            StrictMode.SetVmPolicy(builder.Build());
            // Set before base.OnCreate and before any preference is read below
            // (DoesPreferenceExists, OperationMode, HiddenMode).
            PreferenceClass.ApplicationContext = this;
            base.OnCreate(bundle);

            // All three hooks hand the failure to StaticHolder.ReportCrash, each under its own tag
            // and code.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledException;

            // Left false when the launching intent carries no such extra.
            FromSplashScreen = Intent.GetBooleanExtra(FromSplashScreenKey, false);
            // Each creation builds a new WearManager and replaces the static instance, so the
            // message handler is attached to the new object.
            WearHelperLib.WearManager.Instance = new WearHelperLib.WearManager(this);
            WearHelperLib.WearManager.Instance.MessageReceived += Instance_MessageReceived;

            // The send is not awaited, so creation carries on while it runs. The payload is the
            // current tick count.
            WearHelperLib.WearManager.Instance.SendDataAsync("Phone_Running", DateTime.Now.Ticks.ToString()).DoNotAwaitAndHandleError();

            StaticHolder.SoundEngine = new SoundEngine(this);

            Xamarin.Essentials.Platform.Init(this, bundle);

            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Begin GetSystemService");
            // Ringer mode and music-stream volume as they stand when the screen is created, kept
            // in fields for code outside this method.
            var aud = (AudioManager)GetSystemService(Context.AudioService);
            _previousRingerMode = aud.RingerMode;
            _previousMediaVolumn = aud.GetStreamVolume(Android.Media.Stream.Music);

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);

            // Full display size in pixels from the default display, stored for layout code
            // elsewhere in the class.
            var displayInfo = new Android.Util.DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(displayInfo);
            screenHeight = displayInfo.HeightPixels;
            screenWidth = displayInfo.WidthPixels;

            // The flag is a local captured by the lambda. While one alert is showing, any further
            // AlertAppear events are dropped rather than queued. The lambda is also kept in
            // alertAppearHandler, so the same delegate instance stays reachable.
            bool invalidUserAlertDisplayed = false;
            MessageCenter.AlertAppear += alertAppearHandler = (object s, MessageAppearEventArgs args) =>
            {
                if (!invalidUserAlertDisplayed)
                {
                    invalidUserAlertDisplayed = true;
                    RunOnUiThread(() => {
                        // If the close callback runs after OK, okClicked stops the login page from
                        // opening a second time. Closing without OK still opens it. Both paths
                        // clear the flag, so the next alert can appear.
                        bool okClicked = false;
                        this.ShowAlert(args.Message, "", () =>
                        {
                            okClicked = true;
                            OpenLoginPage(args);
                            invalidUserAlertDisplayed = false;
                        },
                        closeMethod: () =>
                        {
                            if (!okClicked)
                            {
                                OpenLoginPage(args);
                            }
                            invalidUserAlertDisplayed = false;
                        });
                    });
                }
            };

            // The link callback picks the id that replaces "[ASIN]" in the chosen link's URL
            // template. It uses the selected result's ASIN when there is one. For links containing
            // "keepa" it uses the scanned input only if DoVerifyIsbn accepts it. Otherwise it uses
            // the raw input.
            customLink = new AmazonPriceChecker_mono.Utils.CustomLinksHelper(
            this,
            onSelectedLinkUrl: (url, title) =>
            {
                try
                {
                    string id = string.Empty;
                    // A copy is taken because DoVerifyIsbn takes it by ref, and
                    // StaticHolder.UpcInput must keep the raw scan.
                    string tempUPC = StaticHolder.UpcInput;
                    if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 0 && !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN))
                    {
                        id = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN;
                    }
                    else if (url.ToLower().Contains("keepa"))
                    {
                        if (Util.DoVerifyIsbn(ref tempUPC)) id = tempUPC;

                    }
                    else
                    {
                        id = tempUPC;
                    }

                    if (!string.IsNullOrEmpty(id))
                    {
                        if (!string.IsNullOrEmpty(url))
                        {
                            // A template "x/dp/[ASIN]" with id "B01" becomes "x/dp/B01" before it
                            // is opened.
                            string getUrl = url.Replace("[ASIN]", id);
                            this.OpenUrl(getUrl, title);
                        }
                        else
                        {
                            Toast.MakeText(this, "URL is empty.", ToastLength.Short).Show();
                        }
                    }
                    else if (!string.IsNullOrEmpty(StaticHolder.UpcInput) && StaticHolder.ReturnInfos == null)
                    {
                        Toast.MakeText(this, "Not Found: " + StaticHolder.UpcInput + ". Please try it again", ToastLength.Short).Show();
                    }
                }
                catch (Exception e)
                {
                    StaticHolder.ReportCrash("CustomLinksHelper: 723", e, 997);
                }
            }, OnSelectedLinkIndex
            );

            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Begin Expect100Continue");
            // this solves the timeout issue of upload and download
            // This will never cause any problem becauase POST is the only http method that has expectation mechanism
            System.Net.ServicePointManager.Expect100Continue = false;

            try
            {
                StaticHolder.MainUI = this;

                base.Title = "SCOUTLY";
                // Window features must be requested before SetContentView adds content, so this
                // order matters.
                RequestWindowFeature(WindowFeatures.NoTitle);
                base.SetContentView(Resource.Layout.activity_main);

                // get and create our UI components
                FindViews();

                SetupParentPager();

                // Set all default settings when first open app.
                if (!PreferenceClass.DoesPreferenceExists()) StaticHolder.Engine.GetDefaultPreference();

                // change main UI for hidden mode
                ChangeMainUIForHidden();

                SetListeners();
                SetFonts();

                //返回操作模式，并显示在txtOperationMode
                string Mode_MainPrevious = StaticHolder.Engine.GetOperationModeName(PreferenceClass.OperationMode).ToUpper().Trim();

                _btnOperationMode.Text = _btnOperationModeBottom.Text = Mode_MainPrevious;

                // Show operation count in the counter textview
                _txtCounter.Text = StaticHolder.CheckCount.ToString(CultureInfo.CurrentCulture);

                InitTTS();

                Intent LaunchIntent = Intent;

                if (LaunchIntent != null)
                {
                    // A launch with the PRODUCT action pre-fills the barcode box with the intent's
                    // "ProductId" extra. No search is started here.
                    var action = LaunchIntent.Action;

                    if (action != null && action.Equals("android.intent.action.PRODUCT"))
                    {
                        var bundle1 = LaunchIntent.Extras;
                        _txtBarCode.Text = (bundle1.GetString("ProductId"));
                    }
                }

                _scrollViewTableRow = (LinearLayout)FindViewById(Resource.Id.scrollViewTableRow);
                _scrollViewTableRow.Clickable = true;
                // The row container is made clickable so the shared touch listener receives its
                // taps.
                _scrollViewTableRow.SetOnTouchListener(_onClickTouchListener);

                priceScrollView = FindViewById<ScrollView>(Resource.Id.priceScrollView);

                mSensorManager = (SensorManager)GetSystemService(SensorService);

                // Receives the SoundEngine built earlier, so that object must exist before this
                // call.
                StaticHolder.Engine.Init(StaticHolder.SoundEngine);

                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Begin InitTablePrice");
                InitTablePrice();
            }
            catch (Exception err)
            {
                // Shrinks the title to 11sp and replaces it with the exception text, so a layout
                // failure shows up on screen.
                if (_txtTitle != null)
                {
                    _txtTitle.SetTextSize(Android.Util.ComplexUnitType.Sp, 11);
                    _txtTitle.Text = err.Message;
                }
                StaticHolder.ReportCrash("OnCreate", err, 1101);
            }

            try
            {
                // cached page view
                if (viewChachedPage != null)
                {
                    CachedPageView = new AmazonPriceChecker_mono.Utils.CachedPageWebView(viewChachedPage, this);
                    CachedPageView.OnClose += (s, e) =>
                    {
                        FocusBarcodeEntry();
                    };
                }

                // prevent timeout while this class is running
                PowerManager pm = (PowerManager)GetSystemService(PowerService);
                // The partial wake lock is only created here; nothing in this method acquires it.
                wakeLock = pm.NewWakeLock(WakeLockFlags.Partial, "MainWakelockTag");

                // Voice recognition is built with the culture StaticHolder reports at creation
                // time.
                googleVoiceFeature = new Utils.GoogleVoiceRecognition(this, StaticHolder.CurrentCultureInfo(), this._speechListener);

                InitCategoryForVoice();

                if (_voiceInstantSearch != null)
                {
                    _voiceInstantSearch.CheckedChange += (s, e) =>
                    {
                        // The switch state is stored as it is: checked means instant search is on.
                        PreferenceClass.VoiceInstantSearch = e.IsChecked;
                    };
                }

                if (cogsVoice != null)
                {
                    cogsVoice.CheckedChange += (sender, e) =>
                    {
                        // The value is stored inverted: checking this switch turns
                        // PlayCogsChangeVoice off.
                        PreferenceClass.PlayCogsChangeVoice = !e.IsChecked;
                    };
                }

                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Begin BirdHelper");
                // The helper's layout is added at full size to relative1, which becomes the second
                // page of the flip view.
                BarFeatureHelper = new Utils.BirdHelper(this, true);
                var birdView = BarFeatureHelper.BirdLayout;
                RelativeLayout.LayoutParams birdParaLayer1 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                var layout1 = FindViewById<RelativeLayout>(Resource.Id.relative1);

                if (layout1 != null)
                    layout1.AddView(birdView, birdParaLayer1);
                
                // The page order is fixed: index 0 is mainLayout, index 1 is the layout holding
                // the bird view.
                List<View> viewsParentPager = new List<View>();
                viewsParentPager.Add(FindViewById(Resource.Id.mainLayout));
                viewsParentPager.Add(layout1);

                if (_flipView != null)
                {
                    _flipView.Adapter = new AmazonPriceChecker_mono.Adapters.FlipPagerAdapter(viewsParentPager);
                    _flipView.SetCurrentItem(0, false);
                }

                // Page 1 shows the bird summary header and page 0 hides it. The modulo keeps the
                // indicator index within the page count, so with two pages SelectIndicator only
                // ever receives 0 or 1 from here.
                _flipView.PageSelected += (object sender, AndroidX.ViewPager.Widget.ViewPager.PageSelectedEventArgs e) =>
                {
                    if (e.Position == 1)
                    {
                        ShowBirdTopInfoLayout();
                    }
                    else
                    {
                        HideBirdTopInfoLayout();
                    }

                    SelectIndicator(e.Position % viewsParentPager.Count);

                };

                birdView.Visibility = ViewStates.Visible;
                _tableLayout.Visibility = ViewStates.Visible;

                // All six price views share one handler, which uses the sender to tell which price
                // was tapped.
                _tvAmazonPrice.Click += TapOnUsedBBNewBBAmazonPrice;
                _tvNewBuyBox.Click += TapOnUsedBBNewBBAmazonPrice;
                _tvUsedBuyBox.Click += TapOnUsedBBNewBBAmazonPrice;
                _bottomAmazonPrice.Click += TapOnUsedBBNewBBAmazonPrice;
                _bottomNewBuyBox.Click += TapOnUsedBBNewBBAmazonPrice;
                _bottomUsedBuyBox.Click += TapOnUsedBBNewBBAmazonPrice;

                // The back button reopens the list the user came from, with request code 9 and
                // flags asking it to scroll to the item. With GoBackActivityType.Unknown the tap
                // does nothing.
                imgGoBack.Click += (s, e) =>
                {
                    if (this.GoBackActivityType == GoBackActivityType.HistoryList)
                    {
                        Intent intent = new Intent(this.ApplicationContext, typeof(HistoryAndFavorites));
                        intent.PutExtra("simpleBackButton", true);
                        intent.PutExtra("shouldScrollToItem", true);
                        StartActivityForResult(intent, 9);
                    }
                    else if (this.GoBackActivityType == GoBackActivityType.BuyList)
                    {
                        Intent intent = new Intent(this.ApplicationContext, typeof(BuyItemsActivity));
                        intent.PutExtra("simpleBackButton", true);
                        intent.PutExtra("shouldScrollToItem", true);
                        StartActivityForResult(intent, 9);
                    }
                };

                imgGoBack.LongClick += (s, e) =>
                {
                    // A long press hides the back button and clears the target, so later taps open
                    // nothing.
                    goBackLayout.Visibility = ViewStates.Gone;
                    this.GoBackActivityType = GoBackActivityType.Unknown;
                };

                if (_ivMulti != null)
                    _ivMulti.Visibility = ViewStates.Gone;

                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Begin SetFFImageLoadingConfiguration");
                SetFFImageLoadingConfiguration();

                // The icon is drawn for the current static link; -1 is passed when the current
                // link is not a static one.
                if (customLink.IsCurrentIndexStatic)
                {
                    SetSelectedLinkIcon(customLink.CurrentStaticLinkIndex, false);
                }
                else
                {
                    SetSelectedLinkIcon(-1, false);
                }

                //Get Firebase
                FirebaseApp.InitializeApp(this);

                // Both scrapers are created after the layout is set, since the buy-back scraper
                // gets its container view here.
                buyBackScraper = new Utils.BuyBackScrapper(this, FindViewById<LinearLayout>(Resource.Id.layoutBuyBack));

                bookScouterWebParser = new Utils.WebPageParser.BookScouterParser(this);

                // The restricted-item pages (Settings and the sign-in check use it) open in this screen's web view.
                restrictedItemHelper = new Utils.RestrictedItemHelper(FindViewById<RelativeLayout>(Resource.Id.restrictedItemLayout), this);

                // Both handlers post their work to the UI thread, since the sync manager may raise
                // these events elsewhere.
                ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated += Instance_RemoteUserMemberUpdated;
                ProfitTriggerSyncManager.Instance.RemoteDefaultTriggerSetUpdated += Instance_RemoteDefaultTriggerSetUpdated;

                // The start-up screens: the intro, then the popups (What's New, the update check).
                DisplayIntro();
            }
            catch (Exception er)
            {
                StaticHolder.ReportCrash("OnCreate2", er, 1231);
            }
        }

        /// <summary>
        /// A null IsConnected means no attempt was made because permission is still missing. This
        /// is distinct from false, which means an attempt failed.
        /// </summary>
        public async Task<(bool? IsConnected, string Message, List<string> PossibleBLEName)> HandleBtnBLEClickAsync()
        {
            bool blPermission = CheckBluetoothPermissions();
            if (blPermission)
            {
                return await ConnectToBLEScanner();
            }
            return (null, "Waiting for the Bluetooth permission", null);
        }

        private async Task<(bool? IsConnected, string Message, List<string> PossibleBLEName)> ConnectToBLEScanner()
        {
            // The dialog cannot be cancelled, so the user cannot interact with the screen until
            // the scan attempt returns and the dialog is dismissed.
            AlertDialog progressDialog = new AlertDialog.Builder(this)
                                            .SetView(Resource.Layout.PrgLayout)
                                            .SetCancelable(false)
                                            .Create();
            progressDialog.Show();
            (bool? IsConnected, string Message, List<string> PossibleBLEName) result = (null, null, null);

            result = await _bluetoothService.ConnectToBLEScanner();

            progressDialog?.Dismiss();

            // Only a true result changes state. False or null leaves BlEScannerIsConnected as it
            // was, and the result is returned either way.
            if (result.IsConnected.HasValue && result.IsConnected.Value)
            {
                BlEScannerIsConnected = true;
                // The link icon is redrawn with the current static index after the connection flag
                // changes; non-static links are left alone.
                if (customLink.IsCurrentIndexStatic)
                {
                    SetSelectedLinkIcon(customLink.CurrentStaticLinkIndex, false);
                }
            }

            return result;
        }

        private void HandleBLEConnection(string BLEName)
        {
            // The flag, the icon and the toast all change inside one UI-thread post, so the views
            // and the flag are updated together.
            RunOnUiThread(() =>
            {
                BlEScannerIsConnected = true;
                if (customLink.IsCurrentIndexStatic)
                {
                    SetSelectedLinkIcon(customLink.CurrentStaticLinkIndex, false);
                }
                Toast.MakeText(this, $"BLE Scanner {BLEName} is connected", ToastLength.Short).Show();
            });
        }

        private void HandleBLEConnectionLost(string BLEName)
        {
            // Mirrors HandleBLEConnection with the flag cleared. The icon is redrawn only for a
            // static current link.
            RunOnUiThread(() =>
            {
                BlEScannerIsConnected = false;
                if (customLink.IsCurrentIndexStatic)
                {
                    SetSelectedLinkIcon(customLink.CurrentStaticLinkIndex, false);
                }
                Toast.MakeText(this, $"BLE Scanner {BLEName} is disconnected", ToastLength.Short).Show();
            });
        }

        private void ReceiveBarcodeCallback(string barcode)
        {
            // A scanner barcode replaces the box text, clears earlier title-search results and
            // hides the multi-result icon. It then runs CheckPrice in the current operation mode,
            // so each scan starts a lookup on its own.
            RunOnUiThread(() =>
            {
                _txtBarCode.Text = barcode;
                if (LastTitleSearchResult != null)
                {
                    LastTitleSearchResult.Clear();
                }
                if (_ivMulti != null)
                {
                    _ivMulti.Visibility = ViewStates.Gone;
                }
                CheckPrice(PreferenceClass.OperationMode);
            });
        }

        private void AndroidEnvironmentOnUnhandledException(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            // Wrapping the Java-side throwable in an ApplicationException tags the report with the
            // raiser's name while keeping the original as InnerException.
            var ae = new ApplicationException($"{nameof(Android.Runtime.AndroidEnvironment)}_UnhandledExceptionRaiser", e.Exception);
            StaticHolder.ReportCrash($"{nameof(AndroidEnvironmentOnUnhandledException)}: {sender}", ae, 1330);
        }

        private void Instance_RemoteDefaultTriggerSetUpdated(object sender, DefaultTriggerChangeDetails e)
        {
            // Stores the remote COGS and inbound shipping, then shows the cost with two decimals;
            // for example 3.5 is shown as "3.50".
            RunOnUiThread(() =>
             {
                 PreferenceClass.PurchaseCost = e.Cogs;
                 PreferenceClass.ShippingToAmazon = e.InboundShipping;
                 _txtPurchase.Text = PreferenceClass.PurchaseCost.ToString("F2");
             });
        }

        private void Instance_RemoteUserMemberUpdated(object sender, AccountDataUpdateEventArgs e)
        {
            RunOnUiThread(() =>
            {
                // A hidden-mode change sends both pagers back to page 0 and resets the indicator.
                // Entering hidden mode locks both pagers. Leaving it unlocks only the flip view;
                // mainPager is unlocked again when SelectIndicator(1) runs.
                if (PreferenceClass.HiddenMode != e.HiddenMode)
                {
                    _flipView.SetCurrentItem(0, false);
                    mainPager.SetCurrentItem(0, false);
                    SelectIndicator(0);

                    if (e.HiddenMode)
                    {
                        _flipView.SetSwipeable(false);
                        mainPager.SetSwipeable(false);
                    }
                    else
                    {
                        _flipView.SetSwipeable(true);
                    }
                }

                // Stored after the comparison above, which needs the old value.
                PreferenceClass.HiddenMode = e.HiddenMode;

                CheckHiddenMode();

                // Only child accounts take cost, shipping and country from the remote account.
                if (e.IsChildAccount)
                {
                    PreferenceClass.PurchaseCost = e.Cogs;
                    PreferenceClass.ShippingToAmazon = e.InboundShipping;
                    _txtPurchase.Text = PreferenceClass.PurchaseCost.ToString("F2");
                    // CountryId is one-based: 0 or less leaves the country unchanged, and
                    // CountryId 3 selects enum value 2.
                    if (e.CountryId > 0)
                        PreferenceClass.CurrentCountry = (StaticHolder.SupportedCountry)(e.CountryId - 1);
                }
            });
        }

        private void OnSelectedLinkIndex(int index, bool donotupdateicon)
        {
            try
            {
                SetSelectedLinkIcon(index, donotupdateicon);
            }
            catch (Exception er)
            {
                StaticHolder.ReportCrash("SetLinkIcon: 738", er, 1391);
            }
        }

        private async void Instance_MessageReceived(object sender, Msg msg)
        {
            // Once the watch has been told the phone went to the background, any message other
            // than "Phone_Closed" is answered with "Phone_Closed", and the other keys are not
            // handled.
            if (StaticHolder.IsWatchNotifiedAboutBackground && msg.Key != "Phone_Closed")
            {
                AppLoger.TrackEvent2("Send WearManager.Phone_Closed");
                await WearManager.Instance.SendDataAsync("Phone_Closed", System.DateTime.Now.Ticks.ToString());
            }
            else if (msg.Key == "/Any_Update")
            {
                await (Utils.WearSendDataHelper.Instance?.ResendLastData());
            }
            else if (msg.Key == "/Phone_State")
            {
                await (WearManager.Instance?.SendDataAsync("Phone_Running", System.DateTime.Now.Ticks.ToString()));
            }
            else if (msg.Key == "selected_result")
            {
                // Only the text before the first ':' is the index; for example "2:Some title"
                // selects result 2.
                string resultIndexString = msg.Message.Split(':')[0];
                int resultIndex = int.Parse(resultIndexString);
                StaticHolder.SelectedWhichResultToDisplay = resultIndex;

                multiItemHelper?.HideMultipleView();

                DoDisplayResult(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay]);
            }
            else if (msg.Key == "selected_title_result")
            {
                string resultIndexString = msg.Message.Split(':')[0];
                int resultIndex = int.Parse(resultIndexString);

                multiItemHelper?.HideMultipleView();

                // The title index is range-checked against the last title search. The chosen ASIN
                // starts a new search and is also placed in the barcode box.
                if (LastTitleSearchResult != null && resultIndex >= 0 && resultIndex < LastTitleSearchResult.Count)
                {
                    var asin = LastTitleSearchResult[resultIndex].ASIN;
                    StartSearch(asin);
                    _txtBarCode.Text = asin;
                }
            }
        }

        // uncaught exceptions in a started async Task
        private async void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Each inner exception is reported twice: first with the task and full stack trace,
            // then with only the last file and line found in its trace.
            int i = 0;

            var task = (System.Threading.Tasks.Task)sender;
            foreach (var e1 in task.Exception.InnerExceptions)
            {
                StaticHolder.ReportCrash($"UnobservedTaskException={i++}:Task={task}:trace={e1.StackTrace}", e1, 1453);
            }

            if (e.Exception.InnerExceptions != null)
            {
                i = 0;
                foreach (var e4 in e.Exception.InnerExceptions)
                {
                    var (FileName, LineNumber) = GetLastFileNameAndLineNumber(e4.StackTrace);
                    StaticHolder.ReportCrash($"UnobservedTaskException={i++};trace={FileName}:{LineNumber}", e4, 1466);
                }
            }
            else
            {
                StaticHolder.ReportCrash("TaskScheduler: ", e.Exception, 1473);
            }

            // The exception is marked observed only after this five-second wait.
            await Task.Delay(5000);

            e.SetObserved();
        }
        private static (string FileName, int LineNumber) GetLastFileNameAndLineNumber(string stackTrace)
        {
            var pattern = @"in\s+(.+?):(\d+)";

            var matches = System.Text.RegularExpressions.Regex.Matches(stackTrace, pattern);

            if (matches.Count > 0)
            {
                var lastMatch = matches[matches.Count - 1];
                string fileName = lastMatch.Groups[1].Value.Trim();
                int lineNumber = int.Parse(lastMatch.Groups[2].Value);

                return (fileName, lineNumber);
            }

            return ("", 0);
        }

        private async void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is cast to Exception and reported under this handler's name, then
            // the handler waits five seconds.
            System.Exception ex = (System.Exception)e.ExceptionObject;

            StaticHolder.ReportCrash(nameof(CurrentDomainOnUnhandledException), ex, 1507);

            await Task.Delay(5000);
        }

        /// <summary>
        /// Copies the current COGS, profit, target price and profit label from the main views into
        /// the bird page header. It must run after those views are updated, as
        /// TapOnUsedBBNewBBAmazonPrice does.
        /// </summary>
        private void UpdateBirdTopInfo()
        {
            tvBirdCogs.Text = _txtPurchase.Text;
            tvBirdProfit.Text = tvProfit.Text;
            tvBirdTargetPrice.Text = _tvHighlightPrice.Text;
            tvBirdProfitLabel.Text = tvProfitLabel.Text;
        }

        private void ShowBirdTopInfoLayout()
        {
            birdTopInfoDisplayed = true;

            UpdateBirdTopInfo();

            _profitRankLayout.Visibility = ViewStates.Gone;
            // COGS becomes Invisible rather than Gone, so it keeps its space, while the
            // profit/rank row is removed from the layout.
            _viewCogs.Visibility = ViewStates.Invisible;
        }

        private void HideBirdTopInfoLayout()
        {
            birdTopInfoDisplayed = false;

            _profitRankLayout.Visibility = ViewStates.Visible;
            _viewCogs.Visibility = ViewStates.Visible;
        }

        private void OpenLoginPage(MessageAppearEventArgs args)
        {
            // Only the LaunchLogin action opens the account screen, with the errorLogin flag set;
            // any other action does nothing.
            if (args.EndAction == PredefinedAction.LaunchLogin)
            {
                RunOnUiThread(() =>
                {
                    Intent intent = new Intent(this.ApplicationContext, typeof(AccountActivity));
                    intent.PutExtra("errorLogin", true);
                    StartActivity(intent);
                });
            }
        }

        /// <summary>
        /// All three indicators are reset and mainPager is locked first. Index 0 restores the chart
        /// and buy-back panel. Index 1 hides them and unlocks mainPager unless hidden mode is on.
        /// Any other index leaves every indicator unselected and mainPager locked.
        /// </summary>
        private void SelectIndicator(int index)
        {
            var indicator1 = FindViewById<TextView>(Resource.Id.indicator1);
            var indicator2 = FindViewById<TextView>(Resource.Id.indicator2);
            var indicator3 = FindViewById<TextView>(Resource.Id.indicator3);

            mainPager.SetSwipeable(false);
            indicator1.SetBackgroundResource(Resource.Drawable.indicator_unselected);
            indicator2.SetBackgroundResource(Resource.Drawable.indicator_unselected);
            indicator3.SetBackgroundResource(Resource.Drawable.indicator_unselected);

            if (index == 0)
            {
                indicator1.SetBackgroundResource(Resource.Drawable.indicator_selected);
                RestoreChartAndBuyback();
            }
            else if (index == 1)
            {
                indicator2.SetBackgroundResource(Resource.Drawable.indicator_selected);
                if (!PreferenceClass.HiddenMode)
                    mainPager.SetSwipeable(true);
                HideChartAndBuyback();
            }
        }

        private void HideChartAndBuyback()
        {
            // hide buyback scraper temporarily
            // ensure we don't check the chart is displayed twice before hiding it, otherwise the chart visibility would be messed
            buyBackScraper.HideTemporarily();
            // The flag ensures the saved visibility is the state before hiding. A second call
            // would otherwise save the closed chart's visibility, and a restore would keep it
            // hidden.
            if (!chartForcedToHide)
            {
                chartForcedToHide = true;
                chartVisibilityState = layoutSalesRankChart.Visibility;
                CloseChart();
            }
        }

        public void RestoreChartAndBuyback()
        {
            // Does nothing unless the chart was hidden by HideChartAndBuyback. The chart and its
            // close button both get the saved visibility back.
            if (chartForcedToHide)
            {
                chartForcedToHide = false;

                // restore buyback scraper
                buyBackScraper.RestoreSate(); // we don't have to visit Buyback portal

                // restore chart visibility
                layoutSalesRankChart.Visibility = closeSalesChart.Visibility = chartVisibilityState;
            }
        }

        private void TapOnUsedBBNewBBAmazonPrice(object sender, EventArgs e)
        {
            try
            {
                var topPrice = sender as TextView;
                // Empty prices and the NA placeholder are ignored.
                if (!String.IsNullOrEmpty(topPrice.Text) && topPrice.Text != NA)
                {
                    decimal targetBuyPrice;
                    // The helper highlights the tapped offer, returns the profit as text and sets
                    // targetBuyPrice. An empty string means there is nothing to recompute.
                    string price = HighlightOfferAndUpdateProfit(sender, out targetBuyPrice, PreferenceClass.DisplayAmazonFulfilled, true);
                    if (String.IsNullOrEmpty(price))
                    {
                        return;
                    }

                    decimal profit = decimal.Parse(price);

                    // Result and OutputText are saved because the trigger check below overwrites
                    // them on the selected result.
                    var temp1 = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result;
                    var temp2 = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].OutputText;

                    // set back the profit triggers
                    RootTriggerModel trigger = null;
                    // The profit triggers are re-run with the tapped price's buy price and profit,
                    // so the decision shown reflects that offer.
                    StaticHolder.Engine.CheckProfitTriggerWithTargetProfit(
                        StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].MediaType,
                        StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay],
                        targetBuyPrice,
                        profit,
                        out trigger,
                        PreferenceClass.DisplayAmazonFulfilled);

                    if (PreferenceClass.ShowIndication)
                    {
                        SetDecisionTextAndBackground(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay]);
                    }

                    //restore values
                    UpdateBirdTopInfo();
                    // The saved values are written back after the decision view and bird header
                    // are refreshed. The stored result keeps its original outcome while the screen
                    // shows the tapped offer's decision.
                    StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result = temp1;
                    StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].OutputText = temp2;
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("MainActivity topPrice_Click method", ex, 1666);
            }
        }

        public bool CanTapBuyHeader { get; set; }
    }
}
