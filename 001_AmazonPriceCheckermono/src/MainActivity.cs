/*
 * Holds the main scan screen's view references, request codes and shared state, plus the code that
 * shows a timed warning alert, finishes a lookup and picks its audio cue, sets up text-to-speech,
 * and wraps the main UI in a two-page pager. Lookup results enter through FinishLookup, which
 * stores them in the static StaticHolder.ReturnInfos and hands off to FinishLookupUI on the UI
 * thread; DoAudioNotification later reads that same static array through
 * StaticHolder.SelectedWhichResultToDisplay. Status events go through _engine_EvtReportStatus to
 * ShowCountDownAlert, which locks the barcode field until its timer closes the alert. Several
 * views and tables are static, so every MainActivity instance shares them.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Interface;
using AmazonPriceChecker_mono.Adapters;
using AmazonPriceChecker_mono.Utils;
using AmazonPriceChecker_mono.Utils.WebPageParser;
using Android.Hardware;
using CustomKeyboard;
using System.Collections;
using Android.Graphics.Drawables;
using System.Timers;
using Android.Media;
using OxyPlot.Xamarin.Android;
using AndroidX.ViewPager.Widget;
using static Interface.StaticHolder;
using Log = Android.Util.Log;
using Android.Speech.Tts;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AndroidX.AppCompat.App.AppCompatActivity, ISpeechListenerHandler, ISensorEventListener
    {
        private SensorManager mSensorManager;
        private CustomViewPager _flipView;
        private ImageView _btnCapture;
        private LinearLayout _btnCaptureTop;
        private LinearLayout _btnCaptureBottom;
        private View _captureGap;
        private ImageView _btnLiveSearch;
        private ImageButton _btnGo;
        private TextView _ivMenu;
        /// <summary>
        /// Static, so one barcode view is shared by every instance; Barcode reads its text and
        /// ShowCountDownAlert disables it while the alert is up.
        /// </summary>
        public static TextView _txtBarCode;
        private TextView focusHolder;
        public static TextView _txtPurchase;
        public static TextView _txtPurchaseCurrencySymbol;
        private ImageView _productImageView;
        private ImageView _bottomProductImageView;
        private TextView _tvTriggerResultLbl;
        private TextView _txtBuyTemp;
        private LinearLayout _viewTriggerLayout;
        private TextView _txtTitle;
        private TextView _txtBottomTitle;
        private TextView tvBottomWeight;
        private TextView tvTopWeight;
        private TextView _tvCategory;
        private TextView _tvBottomCategory;
        private TextView tvBirdTargetPrice;
        private TextView tvBirdCogs;
        private TextView tvBirdProfit;
        private TextView tvBirdProfitLabel;
        private TextView _tvAmazonPrice;
        private TextView _tvNewBuyBox;
        private TextView _bottomAmazonPrice;
        private TextView _bottomNewBuyBox;
        private TextView _bottomUsedBuyBox;
        private TextView _txtSalesRank;
        private TextView _txtSaleCount;
        private TextView tvHederSalesRank;
        private TextView tvHeaderSalesCount;
        private TextView tvFairValue;
        private TextView tvFairValueLabel;
        private TextView _tvUsedBuyBox;
        private TextView _salesRankLabel;
        private TextView _salesCountLabel;
        private TextView _fairValueLabel;
        private LinearLayout _viewCogs;
        private LinearLayout _viewMenuArea;
        private LinearLayout _salesLayout;
        private FrameLayout _frameMain;
        private TextView tvFBAProfit;
        private TextView tvFBAProfitLabel;
        private TextView tvProfit;
        private TextView tvProfitLabel;
        private TextView _tvHighlightPrice;
        private LinearLayout topMfProfitView;
        private LinearLayout topFbaProfitView;
        private TextView tvMfProfitLabel;
        private TextView tvMfProfit;
        private LinearLayout topProfitView;
        public static ImageView clearBarcode;
        private LinearLayout _llTitles;
        private ImageView btnCheckRestriction;
        Utils.NumpadKeyboardHelper customKeyboardHelper;
        private TextView _txtUsedFBAHeader;
        private TextView _txtNewFBAHeader;
        private TextView _txtUsedHeader;
        private TextView _txtNewHeader;
        private TextView _txtNewCount;
        private TextView _txtUsedCount;
        private TextView _txtNewFBACount;
        private TextView _txtUsedFBACount;
        private LinearLayout tvUsedLayout;
        private LinearLayout tvFbaNewLayout;
        private LinearLayout tvFbaUsedLayout;
        private LinearLayout tvNewLayout;
        private TextView _txtCounter;
        private TextView _txtBuy;
        private TextView _txtBuyInFastFBA;
        private View _decisionLayout;
        ImageView btnCollapse;
        private ImageView _ivSelectedLinkIcon;
        private ImageView _ivDashboard;
        private ImageView ivTopMultiple;
        private ImageView ivBottomMultiple;
        private ImageView _ivLink;
        private ImageView _ivUpdate;
        private ImageView _ivKeepa;
        private ImageView _ivBookScouter;
        private ImageView _ivRunOcr;
        private ImageView _ivEbay;
        private ImageView imgGoBack;
        private RelativeLayout goBackLayout;
        private TextView _btnOperationMode;
        private TextView _btnOperationModeBottom;
        private ImageView _ivLockIcon;
        private View locakOverlay;
        private View brightnessOverlay;
        private View _circle;
        private RelativeLayout viewChachedPage;
        public LinearLayout layoutSalesRankChart;
        public LinearLayout layoutBuyBack;
        private PlotView salesRankchartView;
        private LinearLayout plotOverlay;
        private ImageView closeSalesChart;
        int _originalLockX;
        int _originalLockY;
        public const string NA = "--";

        /// <summary>
        /// Fixed at 15 slots and static, so one array is shared by every MainActivity instance.
        /// </summary>
        private static readonly View[] _cogsButtonArray = new View[15];

        Button dismissPriceButtons;
        private CheckBox cogsVoice;
        private Button btnAbc;

        /// <summary>
        /// Request codes; all of them, including the permission codes from 117 to 125, hold
        /// distinct values, and any new code must not repeat one of them.
        /// </summary>
        public const int RequestCodeForCriteria = 2;
        public const int RequestCodeForConfig = 4;
        private const int RequestCodeForDisplayingMultipleItems = 6;
        public const int RequestCodeForDownloading = 8;
        public const int RequestCodeForMenu = 9;
        private const int RequestCodeForDownloadingUpdate = 10;
        public const int RequestCodeForBasicTrigger = 11;
        public const int RequestCodeForAdvancedTrigger = 12;
        public const int RequestCodeForLock = 13;
        public const int RequestCodeForBuyItem = 14;
        public const int RequestCodeForProfitBox = 15;
        public const int RequestCodeForHistoryAndWatch = 16;
        private const int REQUEST_CAMERA_PERMISSION = 117;
        private const int REQUEST_WRITE_STORAGE_PERMISSION = 118;
        public const int RequestCodeForOCRScanner = 19;
        public const int RequestCodeForMultilineSearch = 20;
        public const int REQUEST_AUDIO_RECORD_PERMISSION = 121;
        public const int CheckBluetoothPermissionsResult = 122;
        public const int RequestForDashboard = 22;
        public const int RequestCodeForBarcodeScanner = 23;
        public const int DO_NOT_DISTURB_CALLBACK_CODE = 24;
        private const int REQUEST_CAMERA_PERMISSION_FOR_OCR = 125;
        private const int DO_NOT_DISTURB_CALLBACK_FOR_RINGER = 26;

        private bool FromSplashScreen { get; set; }

        public const string FromSplashScreenKey = "fromSplashScreen";
        public const string LockKey = "lock";
        public const string DataTestKey = "DataTest";
        public const string Buy_Item_Barcode = "buy_item_barcode";
        public const string HistoryWatch_Item_Barcode = "history_watch_item_barcode";
        private ItemReturnInfo[] _itemreturninfos;

        private RingerMode _previousRingerMode;
        private int _previousMediaVolumn;
        public bool IsBlocked { get; private set; }

        public static bool IsRestrictedNotificationDisplayed = false;
        public static bool DisableDataTest { get; set; }
        public bool BlEScannerIsConnected { get; set; }
        /// <summary>
        /// Reads straight from the shared static text view, so it gives whatever text the field
        /// holds at that moment, not a stored copy.
        /// </summary>
        public string Barcode
        {
            get
            {
                return _txtBarCode.Text;
            }
        }
        /// <summary>
        /// Static, so one reference is visible to all code that reaches MainActivity.
        /// </summary>
        public static MainActivity Instance { get; set; }
        public CachedPageWebView CachedPageView { get; set; }
        public static bool ColumnOrderChanged { get; set; }
        public static bool ColumnDisplayCountChanged { get; set; }
        public BirdHelper BarFeatureHelper { get; set; }
        private PowerManager.WakeLock wakeLock;
        private int screenWidth;
        private int screenHeight;
        private Timer dataTestTimer;
        private Timer muteTimer;
        private Timer speechRecTimer;

        private static bool _firstTimeLoad = false;
        private static bool firstPriceView;

        internal static ProfitType profitValue;
        public static Utils.RestrictedItemHelper restrictedItemHelper;
        /// <summary>
        /// Picks the view again on each access, so changing DisplayTitleOnTop sends later uses to
        /// the other image view.
        /// </summary>
        private ImageView _ivMulti => PreferenceClass.DisplayTitleOnTop ? ivTopMultiple : ivBottomMultiple;

        private MultipleItemsHelper<SearchResultAdapter> multiItemHelper;
        public GoogleVoiceRecognition googleVoiceFeature;
        public CustomKeyboardView mKeyboardView;
        public CustomKeyboardView mNumberKeyboardView;
        public Android.InputMethodServices.Keyboard mKeyboard;
        public Android.InputMethodServices.Keyboard mNumberKeyboard;
        private bool caps;
        public static LinearLayout _mPriceButtons;
        private LinearLayout _voiceRecogView;
        private ImageView _voiceCancel;
        private ImageView _voiceClear;
        private ImageView _voiceSearch;
        private ImageView _voiceEdit;
        private TextView _voiceRecogResult;
        private ImageView gifImageView;
        private Switch _voiceInstantSearch;
        /// <summary>
        /// Fixed at 13 slots and static, shared by every instance.
        /// </summary>
        private static readonly View[] Mykeys = new View[13];

        private SpeechListener _speechListener;
        private Button _btnSearchText;
        private Button _btnCancelText;
        private ImageView btnClearText;
        private TextView btnGoogleVoice;

        private RadioButton rbAll;
        private RadioButton rbBooks;
        private RadioButton rbVideo;
        private RadioButton rbCD;
        private RadioButton rbGame;
        private RadioButton rbToy;
        private LinearLayout _topTitleLayout;
        private LinearLayout _bottomTitleLayout;
        private LinearLayout _topPriceWeightLayout;
        private LinearLayout _bottomPriceWeightLayout;
        private LinearLayout _profitRankLayout;
        private LinearLayout topBirdView;
        private TextView _tipTextView;
        private CustomLinksHelper customLink;
        // Kept so that OnDestroy can take the handler off the static event again.
        private EventHandler<MessageAppearEventArgs> alertAppearHandler;
        public bool CountDownAlertDisplayed;
        private Timer countDownTimer;
        int countDownAmount;
        private SummaryUtils summaryUtils;
        private View summaryView;
        BluetoothService _bluetoothService;
        bool birdTopInfoDisplayed;
        private ViewStates chartVisibilityState;
        private bool chartForcedToHide;
        /// <summary>
        /// Sets the row count of _scoutScreenOffersTable, which is 25 rows by 4 columns.
        /// </summary>
        const int NumberOfPriceToDisplay = 25;
        public const int MAX_VISABLE_ROWS_COUNT = 7;
        const string SarabunFont = "fonts/Sarabun-Medium.ttf";
        const string ArialBoldFont = "fonts/Arial-Bold.ttf";
        const string RobotoMediumFont = "fonts/Roboto-Medium.ttf";
        GestureDetector _gestureDetector;
        MyOnClickOnTouchListener _onClickTouchListener;
        OnTableHeaderListener _onClickTableHeader;
        public ItemReturnInfo _itemReturnInfo;
        bool popupLaunched;

        bool CheckingChildAccountStarted;
        /// <summary>
        /// Shake tuning values that work together with mShakeTimestamp, mShakeCount and secondShake
        /// below.
        /// </summary>
        private const float SHAKE_THRESHOLD_GRAVITY = 2.1f;
        private const int SHAKE_SLOP_TIME_MS = 500;
        private const int SHAKE_COUNT_RESET_TIME_MS = 3000;
        private DateTime mShakeTimestamp;
        private int mShakeCount;
        private bool secondShake = false;
        private bool isDrawn;

        Stack<MainPopupType> popupTypeList;

        public bool TestChart;
        private bool isBarcodeInBottom;
        private ImageView imgFlag;
        private bool isGestureForFlagAdded;
        private TextToSpeech _mts;
        // The flag of each country is named as the account screen's flag views are.
        private static Dictionary<SupportedCountry, string> countryFlags = new Dictionary<SupportedCountry, string>
        {
            { SupportedCountry.UnitedStates, "us_flag" }, { SupportedCountry.Canada, "canada_flag" },
            { SupportedCountry.UnitedKingdom, "uk_flag" }, { SupportedCountry.France, "france_flag" },
            { SupportedCountry.Germany, "germany_flag" }, { SupportedCountry.Italy, "italy_flag" },
            { SupportedCountry.Spain, "spain_flag" }, { SupportedCountry.None, "" }, { SupportedCountry.GoLocal, "us_flag" },
        };
        private bool scannerIsRunning = false;
        private ArrayList timeSpentArray = new ArrayList();
        private ArrayList originTimeSpentArray = new ArrayList();
        private ArrayList numbersArray = new ArrayList();
        private string barcode;
        private Timer dimTimer;
        /// <summary>
        /// Static, so the list outlives any single activity instance.
        /// </summary>
        public static List<RepeatScanItem> repeatScanList = new List<RepeatScanItem>();
        private BookScouterParser bookScouterWebParser;
        private bool TestBuyBack;

        private int callIndex;
        private bool TableManuallyHidden;
        private TextView LastSelectedPriceLabel;
        private TextView _targetLabel;
        private bool _alreadyLoadStockImage;
        private TableLayout _tableLayout;
        /// <summary>
        /// Static grid of 25 rows by 4 columns, sized by NumberOfPriceToDisplay; changing that
        /// constant resizes it.
        /// </summary>
        private static TextView[,] _scoutScreenOffersTable = new TextView[NumberOfPriceToDisplay, 4];
        private RelativeLayout _table;
        private LinearLayout _scrollViewTableRow;
        private TableLayout _dynamicTable;
        /// <summary>
        /// Static, so cell references stay shared across instances.
        /// </summary>
        private static List<TextView> PriceCellLocations = new List<TextView>();
        private static ItemOfferType _lastSelectedItemType;
        private Drawable _drawable;
        private List<TitleSearchType> LastTitleSearchResult;
        private ActionMode actionMenuCallback;
        private ImageView imgRestricted;
        private ImageView bottomRestrictedImage;
        private BuyBackScrapper buyBackScraper;
        private CustomViewPager mainPager;
        private MultipleTextResultAdapter scannedTextAdapter;
        private MultipleItemsHelper<MultipleTextResultAdapter> multipleTextResult;
        private ScrollView priceScrollView;
        private int ScanningSameBarcodeTimes;
        private static int DesiredCellHight;

        /// <summary>
        /// Closes at most one overlay per press: the text result view takes priority and returns at
        /// once, and the multi-item view closes only when the text view is not showing.
        /// base.OnBackPressed is never called, so a back press here never closes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (multipleTextResult != null && multipleTextResult.isDisplayed)
            {
                multipleTextResult.HideMultipleView();
                return;
            }
            if (multiItemHelper != null && multiItemHelper.isDisplayed)
            {
                multiItemHelper.HideMultipleView();
            }
        }

        /// <summary>
        /// Forwards to _bluetoothService, which must already be set or this throws.
        /// </summary>
        public string BLEScanner()
        {
            return _bluetoothService.BLEScanner();
        }

        public void DisconnectBLEDeviceAsync()
        {
            _bluetoothService.DisconnectBLEDeviceAsync();
        }

        /// <summary>
        /// View work is wrapped in RunOnUiThread so it runs on the UI thread whichever thread
        /// raised the status event. The alert lasts 5 seconds, or 15 when nextCheck is zero or
        /// less; for example nextCheck = 0 gives timeout = 15.
        /// </summary>
        private void _engine_EvtReportStatus(int nextCheck, string status)
        {
            RunOnUiThread(() =>
            {
                int timeout = 5;
                if (nextCheck <= 0)
                    timeout = 15;

                // A failing alert is reported rather than thrown, and the barcode field is
                // refocused either way.
                try
                {
                    ShowCountDownAlert("Warning", status, timeout);
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash(string.Format("ShowCountDownAlert: status = {0}; timeout = {1}", status, timeout), ex);
                }
                FocusBarcodeEntry();
            });
        }

        /// <summary>
        /// Looks up the alert's views on every call, then shows a sliding alert over a fading
        /// overlay and counts down once a second before sliding it out. countDownAmount is a field
        /// shared with the timer, so a second call while the alert is open resets the remaining
        /// count to the new timeout and replaces the message and title, but does not start a second
        /// timer.
        /// </summary>
        private void ShowCountDownAlert(string title, string message, int timeoutSeconds)
        {
            countDownAmount = timeoutSeconds;
            LinearLayout alertView = FindViewById<LinearLayout>(Resource.Id.countDownAlert);
            LinearLayout alertOverlay = FindViewById<LinearLayout>(Resource.Id.countDownAlertOverlay);
            RelativeLayout alertContainer = FindViewById<RelativeLayout>(Resource.Id.countDownContainer);
            TextView tvCountDownLabel = FindViewById<TextView>(Resource.Id.tvCountDown);
            tvCountDownLabel.Text = countDownAmount.ToString();
            TextView tvMessage = FindViewById<TextView>(Resource.Id.tvAlertMessage);
            TextView tvTitle = FindViewById<TextView>(Resource.Id.tvAlertTitle);
            if (tvMessage != null)
                tvMessage.Text = message;
            if (tvTitle != null)
                tvTitle.Text = title;

            // Without the overlay nothing can be shown, so the crash is reported and focus goes
            // back to the barcode field.
            if (alertOverlay == null)
            {
                StaticHolder.ReportCrash("alertOverlay is null", new NullReferenceException("alertOverlay is null"));
                FocusBarcodeEntry();
                return;
            }

            // Focus moves to the overlay even when the alert is already up, keeping it off the
            // barcode field.
            alertOverlay.RequestFocus();
            // An open alert keeps its running timer; only the updated text and count from above
            // take effect.
            if (CountDownAlertDisplayed)
                return;

            // Set before the animations start, so calls that arrive in the meantime stop at the
            // check above.
            CountDownAlertDisplayed = true;
            alertContainer.Visibility = ViewStates.Visible;
            // Every later exit path, including both null-animation returns, the normal close and
            // the catch, sets Enabled back to true and refocuses the field.
            _txtBarCode.Enabled = false;

            Animation alertAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.alert_slide_in);
            Animation overlayAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.overlay_fade_in);
            // Once the fade-in ends the overlay is pinned at 0.6 alpha, so it stays half
            // see-through behind the alert.
            AnimListener overlayListener = new AnimListener
            {
                AnimationEnd = () =>
                {
                    RunOnUiThread(() =>
                    {
                        if (alertOverlay != null)
                            alertOverlay.Alpha = 0.6f;
                    });
                }
            };

            if (overlayAnimation == null)
            {
                _txtBarCode.Enabled = true;
                FocusBarcodeEntry();
                StaticHolder.ReportCrash("ShowCountDownAlert: ", new NullReferenceException("overlayAnimation is null"));
                return;
            }
            overlayAnimation.SetAnimationListener(overlayListener);

            if (alertView == null)
            {
                _txtBarCode.Enabled = true;
                FocusBarcodeEntry();
                StaticHolder.ReportCrash("ShowCountDownAlert: ", new NullReferenceException("alertView is null"));
                return;
            }

            alertView.StartAnimation(alertAnimation);
            alertOverlay.StartAnimation(overlayAnimation);

            // System.Timers.Timer fires on a pool thread, so each tick moves to the UI thread.
            // With timeoutSeconds = 5 the label reads 5, then 4, 3, 2, 1, 0 on the next five
            // ticks, and the sixth tick closes the alert, about six seconds in all.
            countDownTimer = new Timer { Interval = 1000 };
            countDownTimer.Elapsed += (s, e) =>
            {
                RunOnUiThread(() =>
                {
                    if (countDownAmount > 0)
                    {
                        countDownAmount--;
                        tvCountDownLabel.Text = countDownAmount.ToString();
                        return;
                    }

                    try
                    {
                        // Stopped first so no further ticks run while the slide-out animation
                        // plays.
                        countDownTimer.Stop();
                        // Resets the shared count to the timeout this timer was created with, not
                        // to one passed by a later call.
                        countDownAmount = timeoutSeconds;
                        Animation alertOutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.alert_slide_out);
                        Animation overlayOutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.overlay_fade_out);
                        AnimListener closeListener = new AnimListener();
                        alertOutAnimation.SetAnimationListener(closeListener);
                        // Only the slide-out animation has a listener, so its end alone hides the
                        // container, clears CountDownAlertDisplayed and unlocks the barcode field;
                        // the overlay fade-out has none.
                        closeListener.AnimationEnd = () =>
                        {
                            alertContainer.Visibility = ViewStates.Gone;
                            CountDownAlertDisplayed = false;
                            tvCountDownLabel.Text = timeoutSeconds.ToString();
                            _txtBarCode.Enabled = true;
                            FocusBarcodeEntry();
                        };
                        alertView.StartAnimation(alertOutAnimation);
                        alertOverlay.StartAnimation(overlayOutAnimation);
                    }
                    catch (Exception ex)
                    {
                        _txtBarCode.Enabled = true;
                        FocusBarcodeEntry();
                        StaticHolder.ReportCrash("countDownTimer", ex);
                    }
                });
            };
            countDownTimer.Start();
        }

        private void RespondToLive(ItemReturnInfo[] itemreturninfos)
        {
        }

        /// <summary>
        /// Results that arrive while scannerIsRunning is set are dropped and nothing is shown.
        /// Otherwise they go into both the field and the static StaticHolder.ReturnInfos, which
        /// DoAudioNotification and other readers use.
        /// </summary>
        private void FinishLookup(ItemReturnInfo[] itemreturninfos)
        {
            Log.Debug(StaticHolder.PerformanceLog, "Start FinishLookup ");
            if (scannerIsRunning)
                return;

            _itemreturninfos = itemreturninfos;
            StaticHolder.ReturnInfos = _itemreturninfos;
            // Tags the first result with input barcode, result count, ASIN and a 12-hour time with
            // milliseconds; for example three results at 2:15:07.123 give "<barcode>:3:<ASIN>
            // 02:15:07.123".
            if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0)
            {
                StaticHolder.ReturnInfos[0].AssignReturnInfoAndTimeStamp = string.Format("{0}:{1}:{2} {3}",
                    StaticHolder.ReturnInfos[0].InputBarcode,
                    StaticHolder.ReturnInfos.Length,
                    StaticHolder.ReturnInfos[0].ASIN,
                    DateTime.Now.ToString("hh:mm:ss.fff"));
            }

            // A sound is played here only when there is exactly one result and the bulk API
            // preference is off, on the calling thread and before the UI update is posted; any
            // error in it is swallowed so the UI still updates.
            if (_itemreturninfos != null && _itemreturninfos.Length == 1)
            {
                try
                {
                    Log.Debug(StaticHolder.PerformanceLog, "Start DoAudioSound ");
                    if (!PreferenceClass.UseSBYBBulkAPI)
                        DoAudioSound(_itemreturninfos[0], false);
                }
                catch (Exception)
                {
                }
            }

            // The UI update is posted to the UI thread, so when this is called from another thread
            // the "End FinishLookup" log line can be written before FinishLookupUI has run.
            RunOnUiThread(() =>
            {
                try
                {
                    Log.Debug(StaticHolder.PerformanceLog, "Start FinishLookupUI ");
                    FinishLookupUI();
                    Log.Debug(StaticHolder.PerformanceLog, "End FinishLookupUI ");
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("FinishLookup line 428", ex);
                }
            });
            Log.Debug(StaticHolder.PerformanceLog, "End FinishLookup ");
        }

        /// <summary>
        /// The compiler fills callerMemberName with the calling member's name, which is only used
        /// in the crash report below. Precondition: StaticHolder.ReturnInfos holds at least one
        /// entry, since the selected entry is read by index.
        /// </summary>
        public void DoAudioNotification([CallerMemberName] string callerMemberName = "")
        {
            // An index past the end is reported and clamped to the last entry; for example index 3
            // with two results becomes 1.
            if (StaticHolder.SelectedWhichResultToDisplay >= StaticHolder.ReturnInfos.Length)
            {
                StaticHolder.ReportCrash(string.Format("DoAudioNotification: {0}: {1} Length={2} caller={3}",
                    StaticHolder.UpcInput,
                    StaticHolder.SelectedWhichResultToDisplay,
                    StaticHolder.ReturnInfos.Length,
                    callerMemberName), new ApplicationException("select index is out of boundary"));
                StaticHolder.SelectedWhichResultToDisplay = StaticHolder.ReturnInfos.Length - 1;
            }

            // Either the sound-off or the indication-off preference silences everything, the
            // restricted tone included.
            if (PreferenceClass.DisableSound || !PreferenceClass.ShowIndication)
                return;

            ItemReturnInfo selectedInfo = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay];
            // An item whose restriction is not yet checked but whose result marks it restricted
            // gets no sound at all from this method.
            if (selectedInfo.RestrictedItem == RestrictionType.NotCheckYet && selectedInfo.ItemResult.RestrictedItem)
                return;

            // && binds tighter than ||, so AlwaysRestricted plays the restricted tone whatever
            // ItemResult says, while Restricted needs ItemResult.RestrictedItem to be true as
            // well.
            if (selectedInfo.RestrictedItem == RestrictionType.AlwaysRestricted
                || (selectedInfo.RestrictedItem == RestrictionType.NotCheckYet || selectedInfo.RestrictedItem == RestrictionType.Restricted) && selectedInfo.ItemResult.RestrictedItem)
            {
                StaticHolder.SoundEngine.PlaySound(LookupReturnValue.RestrictedItem);
                return;
            }

            // In voice-only mode no tone is played for buy or other results.
            if (!PreferenceClass.VoiceOnly)
            {
                ItemResult itemResult = selectedInfo.ItemResult;
                // A Buy result that came from a trigger plays that trigger's own sound, cast to
                // AudioFilesType; any other result plays the default sound for its Result value.
                if (itemResult.Result == LookupReturnValue.Buy && itemResult.TriggerUsed != null)
                {
                    StaticHolder.SoundEngine.PlaySound((AudioFilesType)itemResult.TriggerUsed.AudioSound);
                    return;
                }
                StaticHolder.SoundEngine.PlaySound(itemResult.Result);
            }
        }

        /// <summary>
        /// _onClickTouchListener is passed as the engine's init listener, so it must be created
        /// before this runs. The engine is also stored in StaticHolder.Mts for shared use.
        /// </summary>
        private void InitTTS()
        {
            _mts = new TextToSpeech(this, _onClickTouchListener);
            StaticHolder.Mts = _mts;
        }

        /// <summary>
        /// Moves the main UI into a non-swipeable two-page pager, page 0 being the main UI and page
        /// 1 the summary, and sets the pager above the bottom menu in a new vertical holder. It
        /// needs the layout already set so the views it looks up exist, and _flipView must be
        /// assigned before the first page change, since the handler reads it.
        /// </summary>
        private void SetupParentPager()
        {
            RelativeLayout parentLayout = FindViewById<RelativeLayout>(Resource.Id.parentLayout);
            MainUI = FindViewById<RelativeLayout>(Resource.Id.mainUI);
            summaryView = LayoutInflater.Inflate(Resource.Layout.summary_layout, null);
            RelativeLayout bottomMenu = FindViewById<RelativeLayout>(Resource.Id.layoutBottomMenu);
            LinearLayout bottomContainer = FindViewById<LinearLayout>(Resource.Id.layoutBottomContainer);
            mainPager = FindViewById<CustomViewPager>(Resource.Id.parentPager);

            // Each view is taken off its current parent before being added elsewhere, because
            // Android throws when a view that still has a parent is added to another.
            parentLayout.RemoveView(MainUI);
            mainPager.Visibility = ViewStates.Visible;
            mainPager.AddView(MainUI);
            mainPager.AddView(summaryView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            parentLayout.RemoveView(mainPager);
            bottomContainer.RemoveView(bottomMenu);

            LinearLayout pagerHolder = new LinearLayout(this);
            pagerHolder.Orientation = Orientation.Vertical;
            // With weight 1 in a vertical LinearLayout, the pager shrinks by the menu's height, so
            // the menu stays visible below it.
            pagerHolder.AddView(mainPager, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1f));
            pagerHolder.AddView(bottomMenu);
            parentLayout.AddView(pagerHolder, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            // The summary page is filled with data before it is placed in the pager.
            summaryUtils = new SummaryUtils(summaryView, this);
            summaryUtils.UpdateUIWithData();

            List<View> pages = new List<View>
            {
                MainUI,
                summaryView
            };
            mainPager.Adapter = new FlipPagerAdapter(pages);
            mainPager.SetCurrentItem(0, false);
            // Swiping is off, so page changes come only from code calling SetCurrentItem.
            mainPager.SetSwipeable(false);

            TextView indicator1 = FindViewById<TextView>(Resource.Id.indicator1);
            TextView indicator2 = FindViewById<TextView>(Resource.Id.indicator2);
            TextView indicator3 = FindViewById<TextView>(Resource.Id.indicator3);
            // Returning to page 0 redraws the dots from _flipView's current item, while the
            // summary page lights only the third dot.
            mainPager.PageSelected += (s, e) =>
            {
                if (e.Position == 0)
                {
                    SelectIndicator(_flipView.CurrentItem);
                }
                if (e.Position == 1)
                {
                    indicator1.SetBackgroundResource(Resource.Drawable.indicator_dot_normal);
                    indicator2.SetBackgroundResource(Resource.Drawable.indicator_dot_normal);
                    indicator3.SetBackgroundResource(Resource.Drawable.indicator_dot_selected);
                }
            };
        }
    }
}
