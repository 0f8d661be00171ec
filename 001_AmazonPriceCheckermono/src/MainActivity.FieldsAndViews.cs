/*
 * Binds the main screen's layout views to fields and wires their behaviour: the barcode field's
 * tap and long-press handlers, a numpad helper, and two soft keyboards whose keys are replayed as
 * key events through DispatchKeyEvent. FindViews has to run before any other code touches these
 * fields, and within it a container must be looked up before views are searched inside it, such as
 * _bottomTitleLayout and _frameMain. Nested callback classes pass speech-recognition results and
 * errors to an ISpeechListenerHandler, suppress text-selection action modes, set up
 * text-to-speech, and auto-submit a typed 10- or 13-character code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Content.PM;
using Android.Speech.Tts;
using static Android.Speech.Tts.TextToSpeech;
using Java.Util;
using Java.Lang;
using Android.Media;
using Android.Net;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Text;
using Android.Views.InputMethods;
using Android.Views.Animations;
using CyvaNix;
using Android.Graphics;
using AmazonPriceChecker_mono.Utils;
using AmazonPriceChecker_mono.List;
using Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Plugin.CurrentActivity;
using UrlImageViewHelper;
using AndroidX.AppCompat.App;
using Android.InputMethodServices;
using Android.Hardware;
using Xamarin.Essentials;
using Console = System.Console;
using static Android.Provider.Settings;
using Android.Speech;
using Android.Provider;
using static Android.Views.View;
using Android.Gms.Vision.Barcodes;
using Newtonsoft.Json.Linq;
using OxyPlot.Xamarin.Android;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Widget;
using Rect = Android.Graphics.Rect;




using Plugin.StoreReview;
using static Plugin.StoreReview.CrossStoreReview;
using Android.Webkit;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler
    {
        #region Fields
        /// <summary>
        /// Holds the [x, y] window position of layoutForCoordinate. FindViews fills it after the
        /// first layout pass; until then both entries stay 0.
        /// </summary>
        readonly int[] _absoluteCoordinate = new int[2];
        string _lastBarcode = "";
        private int PriceFontSize = 24;
        private int lastView = 1;
        /// <summary>
        /// Starts as Unknown, so no go-back target is assumed until one is assigned.
        /// </summary>
        private GoBackActivityType GoBackActivityType { get; set; } = GoBackActivityType.Unknown;
        /// <summary>
        /// Caches a font size for each main-screen label type, keyed by MainUILabelType.
        /// </summary>
        private Dictionary<MainUILabelType, float> DefaultLabelsFontSize = new Dictionary<MainUILabelType, float>();
        #endregion

        #region Variable
        bool activityVisible = true;
        private bool initialLaunch = true;
        
        /// <summary>
        /// The last applied visibility of three views, each starting as Invisible so it can be
        /// compared against a later state.
        /// </summary>
        ViewStates _prevMultiVisibility = ViewStates.Invisible;
        ViewStates _prevUpdateVisibility = ViewStates.Invisible;
        ViewStates _prevBuyState = ViewStates.Invisible;
        readonly SalesRankGraphUtil util = new SalesRankGraphUtil();
        /// <summary>
        /// Starts as None, so the first country flag shown never matches the previous one.
        /// </summary>
        StaticHolder.SupportedCountry _previousCountryFlagDisplayed = StaticHolder.SupportedCountry.None;
        #endregion


        /// <summary>
        /// A private instance used only as a lock target, so a lock taken on it cannot collide with
        /// locks on other objects.
        /// </summary>
        object lockObject = new object();
        bool ShouldExit = true;
        string preTimeStamp = "";
        /// <summary>
        /// Captures PreferenceClass.VoiceSearchCategory when the activity instance is constructed;
        /// a later change to the preference does not update this field by itself.
        /// </summary>
        MediaType2 voiceSearchCategry = PreferenceClass.VoiceSearchCategory;
        bool isFirstSearchRun = true;
        List<TitleSearchType> multipleDataList = new List<TitleSearchType>();
        List<TableRow> _trArray = new List<TableRow>();
        readonly List<TextView> _buyBoxCellList = new List<TextView>();

        /// <summary>
        /// Opens the Google home page through the activity's OpenWebBrowser helper.
        /// </summary>
        private void rm()
        {
            this.OpenWebBrowser("https://www.google.com");
        }

        #region for Voice
 


        /// <summary>
        /// Disables the text-selection action mode on a view it is attached to. Each callback
        /// returns false, and a false result from OnCreateActionMode makes Android abort the mode,
        /// so no copy/paste bar appears.
        /// </summary>
        class ActionModeCallback : Java.Lang.Object, ActionMode.ICallback
        {
            private readonly MainActivity _ma;

            public ActionModeCallback(MainActivity ma)
            {
                _ma = ma;
            }

            public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
            {
                return false;
            }
            public bool OnCreateActionMode(ActionMode mode, IMenu menu)
            {
                // Hides the keyboard before rejecting the mode, so a long-press that would start
                // selection also closes any open keyboard.
                _ma.HideKeyBoard();
                return false;
            }
            public void OnDestroyActionMode(ActionMode mode)
            {
            }
            public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
            {
                return false;
            }
        }

            /// <summary>
            /// Adapts Android's IRecognitionListener to ISpeechListenerHandler. Only final results
            /// and errors are forwarded. Begin, end and ready events are only logged to the
            /// console, and buffers, partial results, RMS changes and generic events are ignored.
            /// </summary>
            public class SpeechListener : Java.Lang.Object, Android.Speech.IRecognitionListener
    {
        private readonly ISpeechListenerHandler _ma;

        public SpeechListener(ISpeechListenerHandler ma)
        {
            _ma = ma;
        }

        public void OnResults(Bundle results)
        {
            // Passes the whole results bundle on unchanged, so the handler has to extract the
            // recognized strings itself.
            _ma.OnHandleResults(results);
        }
        public void OnError(SpeechRecognizerError error)
        {
            _ma.OnHandleError(error);
        }

        public void OnBeginningOfSpeech()
        {
            Console.WriteLine("OnBeginningOfSpeech");
        }
        public void OnBufferReceived(byte[] buffer)
        {
        }
        public void OnEndOfSpeech()
        {
            Console.WriteLine("OnEndOfSpeech");
        }

        public void OnEvent(int eventType, Bundle params1)
        {
        }

        public void OnPartialResults(Bundle partialResults)
        {
        }
        public void OnReadyForSpeech(Bundle params1)
        {
            Console.WriteLine("speech ready for");
        }
        public void OnRmsChanged(float rmsdB)
        {
        }
    }


        /// <summary>
        /// Looks up every view this activity uses and stores it in a field, then attaches click,
        /// long-click, keyboard and chart handlers. Lambdas may refer to fields assigned further
        /// down, such as _mPriceButtons, because they run only after FindViews has finished.
        /// </summary>
        void FindViews()
        {

            tvUsedLayout = FindViewById<LinearLayout>(Resource.Id.layout_used);
            tvFbaNewLayout = FindViewById<LinearLayout>(Resource.Id.layout_fbanew);
            tvFbaUsedLayout = FindViewById<LinearLayout>(Resource.Id.layout_fbaused);
            tvNewLayout = FindViewById<LinearLayout>(Resource.Id.layout_new);
            _decisionLayout = (RelativeLayout)FindViewById(Resource.Id.layoutIsBuyable);
            _txtBuyTemp = FindViewById<TextView>(Resource.Id.textView_Buy_temp);
            _viewTriggerLayout = FindViewById<LinearLayout>(Resource.Id.viewTriggerLayout);
            _flipView = (CustomViewPager)FindViewById(Resource.Id.flipper);
            _btnCapture = (ImageView)FindViewById(Resource.Id.btnCapture);
            _btnLiveSearch = (ImageView)FindViewById(Resource.Id.btnLiveSearch);
            _btnGo = (ImageButton)FindViewById(Resource.Id.btn_Go);
            // The Go button starts hidden whatever the layout says.
            _btnGo.Visibility = ViewStates.Gone;
            _viewCogs = (LinearLayout)FindViewById(Resource.Id.cogs_view);
            topProfitView = (LinearLayout)FindViewById(Resource.Id.topProfitlayout);
            topMfProfitView = (LinearLayout)FindViewById(Resource.Id.topMfProfitlayout);
            topFbaProfitView = (LinearLayout)FindViewById(Resource.Id.topFbaProfitlayout);
            _txtPurchase = (TextView)FindViewById(Resource.Id.txt_purchase);
            _topTitleLayout = FindViewById<LinearLayout>(Resource.Id.ProductInfoLayoutAlternate);
            _bottomTitleLayout = FindViewById<LinearLayout>(Resource.Id.ProductInfoLayout);
            imgFlag = FindViewById<ImageView>(Resource.Id.imgFlag);
            _txtBarCode = (TextView)FindViewById(Resource.Id.textbox);
            focusHolder= (TextView)FindViewById(Resource.Id.focus_holder);
            

            // Tapping the barcode field hides the keyboard. If the field already had focus, it
            // clears the text, hides the price buttons and may open the custom numpad for a fresh
            // entry.
            _txtBarCode.Click += (s, e) =>
            {
                HideKeyBoard();
                if (_txtBarCode.HasFocus)
                {
                    _txtBarCode.Text = string.Empty;
                    _mPriceButtons.Visibility = ViewStates.Gone;
                    if (StaticHolder.IsDigitsOnly(_txtBarCode.Text) && customKeyboardHelper.Visibility != ViewStates.Visible)
                        customKeyboardHelper.Show(AddonButtonType.Unknown);
                }
            };
            // Long-press pastes from the clipboard and starts a lookup at once. It does nothing
            // while IsBlocked is true, and shows a toast when the clipboard has no clip
            // description.
            _txtBarCode.LongClick += (s, e) =>
            {
                if (IsBlocked)
                    return;
                var clipboard = (Android.Content.ClipboardManager)GetSystemService(ClipboardService);
                if (clipboard.PrimaryClipDescription != null)
                {
                    // Only plain-text or HTML clips are pasted. The first item's text is trimmed,
                    // for example " 9780131103627 " becomes "9780131103627".
                    if (clipboard.PrimaryClipDescription.HasMimeType("text/plain") ||
                        clipboard.PrimaryClipDescription.HasMimeType("text/html"))
                    {
                        var item = clipboard.PrimaryClip.GetItemAt(0);
                        _txtBarCode.Text = item.Text.Trim();
                        HideTitleSearchDetails();
                        // DoVerifyIsbn takes the text by ref and may rewrite it, so IsASIN checks
                        // the value DoVerifyIsbn left behind, not necessarily the pasted text.
                        var tempbarcode = _txtBarCode.Text;
                        if(StaticHolder.IsDigitsOnly(_txtBarCode.Text.Trim())  || Util.DoVerifyIsbn(ref tempbarcode) || StaticHolder.IsASIN(tempbarcode))
                        {
                            // A digits-only string, a valid ISBN or an ASIN goes through the
                            // normal code lookup. Anything else takes the other branch, which
                            // calls CheckPrice with an extra true argument.
                            CheckPrice(PreferenceClass.OperationMode);
                        }
                        else
                        {
                            CheckPrice(PreferenceClass.OperationMode, true);
                        }
                    }
                }
                else
                {
                    Toast.MakeText(this, "Please copy to the clipboard first", ToastLength.Long).Show();
                    
                }
            };
            // A null input type stops the system soft keyboard from opening for this field. Input
            // arrives through the custom numpad attached further down.
            _txtBarCode.InputType = InputTypes.Null;
            // Reserves 30 pixels of right padding while keeping the other three paddings as they
            // are.
            _txtBarCode.SetPadding(_txtBarCode.PaddingLeft, _txtBarCode.PaddingTop, 30, _txtBarCode.PaddingBottom);
            
            _txtCounter = (TextView)FindViewById(Resource.Id.txt_counter);
            _txtUsedFBAHeader = (TextView)FindViewById(Resource.Id.txtUsedFBAHeader);
            _txtUsedFBAHeader.Text = "Used FBA";
            _txtNewFBAHeader = (TextView)FindViewById(Resource.Id.txtNewFBAHeader);
            // The New FBA header is shortened to "FBA" in three-column mode.
            _txtNewFBAHeader.Text = PreferenceClass.IsThreeColumn ? "FBA" : "New FBA";
            _txtUsedHeader = (TextView)FindViewById(Resource.Id.txtUsedHeader);
            _txtUsedHeader.Text = "Used";
            _txtNewHeader = (TextView)FindViewById(Resource.Id.txtNewHeader);
            _txtNewHeader.Text = "New";
            _txtUsedFBACount = (TextView)FindViewById(Resource.Id.txtUsedFBACount);
            _txtNewFBACount = (TextView)FindViewById(Resource.Id.txtNewFBACount);
            _txtUsedCount = (TextView)FindViewById(Resource.Id.txtUsedCount);
            _txtNewCount = (TextView)FindViewById(Resource.Id.txtNewCount);
            _productImageView = (ImageView)FindViewById(Resource.Id.productImageView);
            _txtTitle = (TextView) FindViewById(Resource.Id.txt_title);
            _tvCategory = (TextView)FindViewById(Resource.Id.txt_category);
            tvBirdCogs = FindViewById<TextView>(Resource.Id.tvBirdCogs);
            tvBirdProfit = FindViewById<TextView>(Resource.Id.tvBirdProfit);
            tvBirdProfitLabel = FindViewById<TextView>(Resource.Id.tvBirdProfitLabel);
            tvBirdTargetPrice = FindViewById<TextView>(Resource.Id.tvBirdTargetPrice);
            _tvUsedBuyBox = (TextView)FindViewById(Resource.Id.txtUsedBuyBox);
            _tvNewBuyBox = (TextView)FindViewById(Resource.Id.txtNewBuyBox);
            _tvAmazonPrice = (TextView)FindViewById(Resource.Id.txtAMZLowestPrice);
            _txtSalesRank = (TextView) FindViewById(Resource.Id.txt_saleRank);
            _txtSaleCount = (TextView) FindViewById(Resource.Id.txt_saleCount);
            tvFairValue = (TextView)FindViewById(Resource.Id.tv_FairValue);
            tvFairValueLabel = (TextView)FindViewById(Resource.Id.tv_FairValueLabel);
            tvHederSalesRank = FindViewById<TextView>(Resource.Id.tvHeaderSalesRank);
            tvHeaderSalesCount = FindViewById<TextView>(Resource.Id.tvHeaderSalesCount);
            _targetLabel = (TextView) FindViewById(Resource.Id.target_label);
            _txtBuy = (TextView)FindViewById(Resource.Id.textView_Buy);
            _txtBuy.SetTextColor(Color.White);
            imgRestricted = FindViewById<ImageView>(Resource.Id.btn_restriction_bottom);
            _txtBuyInFastFBA = (TextView)FindViewById(Resource.Id.textView_BuyInFastFBA);
            _llTitles = (LinearLayout) FindViewById(Resource.Id.llTitles);
            btnCollapse = (ImageView)FindViewById(Resource.Id.btn_collapse);
            _ivSelectedLinkIcon = (ImageView)FindViewById(Resource.Id.ivSelectedLink);
            _ivDashboard = (ImageView)FindViewById(Resource.Id.btn_dashboard);
            _ivLink = (ImageView) FindViewById(Resource.Id.btn_link);
            _ivUpdate = (ImageView) FindViewById(Resource.Id.btn_update);
            _ivUpdate.Visibility = ViewStates.Gone;
            _ivMenu = (TextView) FindViewById(Resource.Id.ivMenu);
            _ivEbay = (ImageView)FindViewById(Resource.Id.btn_ebay);
            _ivKeepa = (ImageView)FindViewById(Resource.Id.btn_keepa);
            _ivBookScouter = (ImageView)FindViewById(Resource.Id.btn_bookScouter);
            _ivRunOcr = (ImageView) FindViewById(Resource.Id.btn_runOcr);
            imgGoBack= (ImageView) FindViewById(Resource.Id.imgGoBack);
            goBackLayout= (RelativeLayout) FindViewById(Resource.Id.layoutGoBack);
            _ivLockIcon= (ImageView) FindViewById(Resource.Id.ivLockIcon);
            locakOverlay = FindViewById(Resource.Id.ivLockOverlay);
            brightnessOverlay = FindViewById(Resource.Id.ivDimOverlay);
            _circle = FindViewById(Resource.Id.circleScreen);
            viewChachedPage = FindViewById<RelativeLayout>(Resource.Id.cachedPageUrl);
            var _rl = (RelativeLayout)FindViewById(Resource.Id.layoutForCoordinate);
            // Deferred with Post so the position is read after layout. Read earlier,
            // GetLocationInWindow would report coordinates for an unlaid view.
            _rl.Post(() =>
            {
                _rl.GetLocationInWindow(_absoluteCoordinate);
            });

            // Saves the lock icon's laid-out Left/Top after layout, giving a reference position
            // for the icon.
            _ivLockIcon.Post(() =>
            {
                _originalLockX = _ivLockIcon.Left;
                _originalLockY = _ivLockIcon.Top;
            });

            _frameMain = FindViewById<FrameLayout>(Resource.Id.frameLayoutForinfos);
            // One listener object serves click, touch, key, text, TTS and gesture callbacks. It
            // also creates the lock-screen brightness helper.
            _onClickTouchListener = new MyOnClickOnTouchListener(this);



            _table = (RelativeLayout)FindViewById(Resource.Id.table);
            _tableLayout = (TableLayout)FindViewById(Resource.Id.mainTableLayout);
            _dynamicTable = (TableLayout)FindViewById(Resource.Id.mainTableLayout);
            _salesLayout = (LinearLayout)FindViewById(Resource.Id.salesLayout);
            _salesRankLabel = FindViewById<TextView>(Resource.Id.txt_saleRank_label);
            _salesCountLabel = FindViewById<TextView>(Resource.Id.txt_saleCount_label);
            _fairValueLabel = FindViewById<TextView>(Resource.Id.tv_FairValueLabel);
            tvProfit = (TextView)FindViewById(Resource.Id.tv_Profit);
            tvProfitLabel = FindViewById<TextView>(Resource.Id.tv_ProfitLabel);
            tvFBAProfit = (TextView)FindViewById(Resource.Id.tv_FBAProfit);
            tvFBAProfitLabel = (TextView)FindViewById(Resource.Id.tv_FBAProfitLabel);
            tvMfProfitLabel = (TextView)FindViewById(Resource.Id.tv_MfProfitLabel);
            tvMfProfit = (TextView)FindViewById(Resource.Id.tv_MfProfit);
            topProfitView = (LinearLayout)FindViewById(Resource.Id.topProfitlayout);
            _tvHighlightPrice = (TextView)FindViewById(Resource.Id.btn_profit);
            btnCheckRestriction = FindViewById<ImageView>(Resource.Id.btn_restriction);

            // Only slots 10 to 12 of Mykeys are filled here.
            Mykeys[10] = FindViewById(Resource.Id.j);
            Mykeys[11] = FindViewById(Resource.Id.h);
            Mykeys[12] = FindViewById(Resource.Id.g);

            // Creates the custom numpad helper with B_978 as its add-on button type. It is
            // attached to the barcode field further down.
            customKeyboardHelper = new NumpadKeyboardHelper(this,
                null,
                false,
                true,
                AddonButtonType.B_978
            );
            // While the numpad is visible and the title is shown at the bottom, the bottom title
            // layout is raised by the keyboard's visible height, for example 600 px gives
            // TranslationY = -600. Hiding the numpad resets the offset to 0.
            customKeyboardHelper.VisibiltyChanged += async (s,isVisable)=>
            {
                if(isVisable)
                {
                    if(!PreferenceClass.DisplayTitleOnTop)
                    {
                        Rect defaultRange = new Rect();
                        customKeyboardHelper.KeyboardView.GetLocalVisibleRect(defaultRange);
                        var height= defaultRange.Height();
                        // If the keyboard has not been measured yet and reports height 0, the
                        // handler waits 50 ms and reads once more. A second zero leaves the layout
                        // unmoved.
                        if(height <=0)
                        {
                            await Task.Delay(50);
                            customKeyboardHelper.KeyboardView.GetLocalVisibleRect(defaultRange);
                            height = defaultRange.Height();
                        }
                        _bottomTitleLayout.TranslationY = -1 * height;
                    }
                }
                else
                {
                    _bottomTitleLayout.TranslationY = 0;
                }
            };
            customKeyboardHelper.AddCustomKeyboardFor(_txtBarCode);



            _btnSearchText = (Button)FindViewById(Resource.Id.btn_search_txt);
            _btnCancelText = (Button)FindViewById(Resource.Id.btn_cancel_txt);

            btnGoogleVoice = (TextView)FindViewById(Resource.Id.btn_google_voice);
            btnAbc = FindViewById<Button>(Resource.Id.btn_Abc);
            // The listener forwards recognition results and errors back to this activity through
            // ISpeechListenerHandler.
            _speechListener = new SpeechListener(this);

            _voiceRecogView = FindViewById<LinearLayout>(Resource.Id.voiceRecognitionView);
            _voiceCancel = FindViewById<ImageView>(Resource.Id.vr_CancelVoiceRecognition);
            _voiceClear = FindViewById<ImageView>(Resource.Id.vr_ClearTextVoiceRecognition);
            _voiceEdit = FindViewById<ImageView>(Resource.Id.vr_EditTextFromVoiceRecognition);
            _voiceSearch = FindViewById<ImageView>(Resource.Id.vr_SearchFromVoiceRecognition);
            _voiceRecogResult = FindViewById<TextView>(Resource.Id.vr_VoiceRecognitionResults);

            _voiceInstantSearch=FindViewById<Android.Widget.Switch>(Resource.Id.vr_InstantSearchTracker);
            
            gifImageView = FindViewById<ImageView>(Resource.Id.progressBarLoadingProcess);
          
            rbAll = FindViewById<RadioButton>(Resource.Id.rbAll);
            rbBooks = FindViewById<RadioButton>(Resource.Id.rbBooks);
            rbVideo = FindViewById<RadioButton>(Resource.Id.rbVideo);
            rbCD = FindViewById<RadioButton>(Resource.Id.rbCD);
            rbGame = FindViewById<RadioButton>(Resource.Id.rbGame);
            rbToy = FindViewById<RadioButton>(Resource.Id.rbToy);
            _mPriceButtons = FindViewById<LinearLayout>(Resource.Id.llPriceButtons);
            // Slots 0 to 9 hold the digit buttons and slots 10 to 14 the letter-id buttons, so
            // _cogsButtonArray needs at least 15 entries or these assignments throw.
            _cogsButtonArray[0] = FindViewById(Resource.Id.zero);
            _cogsButtonArray[1] = FindViewById(Resource.Id.one);
            _cogsButtonArray[2] = FindViewById(Resource.Id.two);
            _cogsButtonArray[3] = FindViewById(Resource.Id.three);
            _cogsButtonArray[4] = FindViewById(Resource.Id.four);
            _cogsButtonArray[5] = FindViewById(Resource.Id.five);
            _cogsButtonArray[6] = FindViewById(Resource.Id.six);
            _cogsButtonArray[7] = FindViewById(Resource.Id.seven);
            _cogsButtonArray[8] = FindViewById(Resource.Id.eight);
            _cogsButtonArray[9] = FindViewById(Resource.Id.nine);
            
            _cogsButtonArray[10] = FindViewById(Resource.Id.a);
            _cogsButtonArray[11] = FindViewById(Resource.Id.b);
            _cogsButtonArray[12] = FindViewById(Resource.Id.c);
            _cogsButtonArray[13] = FindViewById(Resource.Id.d);
            _cogsButtonArray[14] = FindViewById(Resource.Id.e);
            dismissPriceButtons = FindViewById<Button>(Resource.Id.btn_Dismiss);
            cogsVoice= FindViewById<CheckBox>(Resource.Id.cogsVoice);
            _captureGap = FindViewById<View>(Resource.Id.captureGap);
            _topPriceWeightLayout = FindViewById<LinearLayout>(Resource.Id.topPriceWeightLayout);
            _profitRankLayout = FindViewById<LinearLayout>(Resource.Id.profitRankLayout);
            topBirdView= FindViewById<LinearLayout>(Resource.Id.rlBirdProfit);
            // The bottom title layout reuses the same view ids as the top one. Searching inside
            // _bottomTitleLayout picks its own copy, while the activity-wide FindViewById calls
            // above return the first match in the hierarchy.
            _txtBottomTitle = _bottomTitleLayout.FindViewById<TextView>(Resource.Id.txt_title);
            tvBottomWeight = _bottomTitleLayout.FindViewById<TextView>(Resource.Id.topWeightTextView);
            tvTopWeight= _topTitleLayout.FindViewById<TextView>(Resource.Id.topWeightTextView);
            ivTopMultiple= _topTitleLayout.FindViewById<ImageView>(Resource.Id.btn_multiple);
            ivBottomMultiple = _bottomTitleLayout.FindViewById<ImageView>(Resource.Id.btn_multiple);
            _tvBottomCategory= _bottomTitleLayout.FindViewById<TextView>(Resource.Id.txt_category);
            _btnCaptureBottom = _bottomTitleLayout.FindViewById<LinearLayout>(Resource.Id.btn_capture);
            _bottomProductImageView = _bottomTitleLayout.FindViewById<ImageView>(Resource.Id.productImageView);
            bottomRestrictedImage = _bottomTitleLayout.FindViewById<ImageView>(Resource.Id.btn_restriction_bottom);
            _btnOperationModeBottom = _bottomTitleLayout.FindViewById<TextView>(Resource.Id.btn_operation_mode);
            _bottomPriceWeightLayout = FindViewById<LinearLayout>(Resource.Id.topInformationLayout);
            // These are looked up inside _frameMain, so _frameMain must already be assigned when
            // this line runs.
            _bottomUsedBuyBox = _frameMain.FindViewById<TextView>(Resource.Id.txtUsedBuyBox);
            _bottomNewBuyBox = _frameMain.FindViewById<TextView>(Resource.Id.txtNewBuyBox);
            _bottomAmazonPrice = _frameMain.FindViewById<TextView>(Resource.Id.txtAMZLowestPrice);
            _btnCaptureTop = FindViewById<LinearLayout>(Resource.Id.btn_capture);
            _tipTextView = FindViewById<TextView>(Resource.Id.tv_tips);
            layoutBuyBack = FindViewById<LinearLayout>(Resource.Id.layoutBuyBack);

            layoutSalesRankChart = FindViewById<LinearLayout>(Resource.Id.rlSalesRankChart);

            _btnOperationMode = _topTitleLayout.FindViewById<TextView>(Resource.Id.btn_operation_mode);
            salesRankchartView = FindViewById<PlotView>(Resource.Id.salesRankchartView);
            plotOverlay = FindViewById<LinearLayout>(Resource.Id.plotOverlay);

            var ivLoadDashboard = FindViewById<TextView>(Resource.Id.tvLoadDashboard);
            // Opens the dashboard for a result, tagged with RequestForDashboard so the reply can
            // be recognised when it comes back.
            ivLoadDashboard.Click += (s, e) =>
            {
                StartActivityForResult(typeof(DashboardActivity), RequestForDashboard);
            };

            closeSalesChart = FindViewById<ImageView>(Resource.Id.closeSalesChart);
            closeSalesChart.Click += (s, e) =>
            {
                // Hides the sales-rank chart and its close button together.
                closeSalesChart.Visibility = layoutSalesRankChart.Visibility = ViewStates.Gone;;
            };

            // Taps on the overlay open the full sales-rank graph screen only while the inline
            // chart is visible. The extra tells that screen to hide its own close button.
            plotOverlay.Click += (s, e) =>
            {
                if (salesRankchartView.Visibility == ViewStates.Visible)
                {
                    var intent = new Intent(this, typeof(SalesRankGraphActivity));
                    intent.PutExtra("hideCloseButton", true);
                    StartActivity(intent);
                }
            };


            // The text keyboard used for the cost field, built from the keyboard_cogs XML layout.
            mKeyboard = new Android.InputMethodServices.Keyboard(this, Resource.Xml.keyboard_cogs);

            mKeyboardView = (CustomKeyboard.CustomKeyboardView)FindViewById(Resource.Id.topKeyboardview);

            // Attach the keyboard to the view
            mKeyboardView.Keyboard = mKeyboard;

            // Install the key handler
                mKeyboardView.Key += (object sender, KeyboardView.KeyEventArgs e) =>
                {
                    // Each key press becomes a single key-down event stamped with the current time
                    // and dispatched through the activity. No matching key-up is sent.
                    var eventTime = Java.Lang.JavaSystem.CurrentTimeMillis();
                    // The shift state is captured before caps is toggled, so after CapsLock the
                    // next key still goes out shifted and then turns caps off again.
                    MetaKeyStates metaKeyStates = caps ? MetaKeyStates.ShiftLeftOn : MetaKeyStates.None;
                    if (e.PrimaryCode.ToString() == "CapsLock" )
                    {
                        caps = !caps;
                        mKeyboard.SetShifted(caps);
                        mKeyboardView.InvalidateAllKeys();
                    }
                    else if (caps)
                    {
                        caps = !caps;
                        mKeyboard.SetShifted(caps);
                        mKeyboardView.InvalidateAllKeys();
                    }
                    // Comma and Slash are always sent with left shift on, so they produce the
                    // shifted character the key map gives for those keys.
                    if (e.PrimaryCode.ToString() == "Comma" || e.PrimaryCode.ToString() == "Slash")
                        metaKeyStates = MetaKeyStates.ShiftLeftOn;
                    // Enter hides the keyboard and clears IsNormalKeyboardVisible, but the Enter
                    // key event is still dispatched below.
                    if (e.PrimaryCode.ToString() == "Enter")
                    {
                        mKeyboardView.Visibility = ViewStates.Gone;
                        IsNormalKeyboardVisible = false;
                    }
                    var downEvent = new KeyEvent(eventTime, eventTime,
                            KeyEventActions.Down, e.PrimaryCode, 0, metaKeyStates, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode);
                    DispatchKeyEvent(downEvent);
                };
            // The numeric keyboard used for the purchase-price field, built from keyboard_numeric.
            mNumberKeyboard = new Android.InputMethodServices.Keyboard(this, Resource.Xml.keyboard_numeric);

            mNumberKeyboardView = (CustomKeyboard.CustomKeyboardView)FindViewById(Resource.Id.keyboardview);

            // Attach the keyboard to the view
            mNumberKeyboardView.Keyboard = mNumberKeyboard;

            // Install the key handler
            mNumberKeyboardView.Key += (object sender, KeyboardView.KeyEventArgs e) =>
            {
                var eventTime = Java.Lang.JavaSystem.CurrentTimeMillis();
                // On Enter, the numeric keyboard closes, the purchase text may become the stored
                // cost, and focus returns to the barcode field.
                if (e.PrimaryCode.ToString() == "Enter")
                {
                    mNumberKeyboardView.Visibility = ViewStates.Gone;
                    // An empty field, or text that is not a decimal such as a lone ".", leaves the
                    // stored cost unchanged.
                    if (decimal.TryParse(_txtPurchase.Text, out var purchaseCost))
                        PreferenceClass.PurchaseCost = purchaseCost;
                    _txtBarCode.RequestFocus();
                    // Once results are loaded, the last selected price label is highlighted again
                    // so profit is recalculated with the new cost.
                    if(StaticHolder.ReturnInfos !=null && StaticHolder.ReturnInfos.Length!=0)
                    {
                        HighlightOfferAndUpdateProfit(LastSelectedPriceLabel, out var selectedPrice, null, false, true);
                    }
                }
                // Every key, Enter included, is dispatched as a key-down event without shift.
                var downEvent = new KeyEvent(eventTime, eventTime,
                        KeyEventActions.Down, e.PrimaryCode, 0, MetaKeyStates.None, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode);
                DispatchKeyEvent(downEvent);
           };
            // Applies the three-column header text once the keyboards have been set up.
            if (PreferenceClass.IsThreeColumn)
            {
                _txtNewFBAHeader.Text = "FBA";
            }
        }

        /// <summary>
        /// Slides the text keyboard up only when it is Gone, so a call while it is already showing
        /// does nothing.
        /// </summary>
        public void ShowKeyboardWithAnimation()
        {
            if (mKeyboardView.Visibility == ViewStates.Gone)
            {
                var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.slide_up);
                mKeyboardView.ShowWithAnimation(animation);
            }
        }
        /// <summary>
        /// Shows the numeric keyboard at once, without animation, and only if it is currently Gone.
        /// </summary>
        public void ShowNumberKeyboardWithAnimation()
        {
            if (mNumberKeyboardView.Visibility == ViewStates.Gone)
            {
                mNumberKeyboardView.Visibility = ViewStates.Visible;
            }
        }
        /// <summary>
        /// Toggles the price-button panel. Showing it first switches to the first price view and
        /// sets the voice checkbox to the inverse of PlayCogsChangeVoice.
        /// </summary>
        public void ShowPriceButtons()
        {
            if (_mPriceButtons.Visibility == ViewStates.Gone)
            {
                ChangeToFirstPriceView();
                _mPriceButtons.Visibility = ViewStates.Visible;
                cogsVoice.Checked = !PreferenceClass.PlayCogsChangeVoice;
            }
            else
                _mPriceButtons.Visibility = ViewStates.Gone;
        }
        #endregion

        private partial class MyOnClickOnTouchListener : Java.Lang.Object, View.IOnClickListener, View.IOnTouchListener, View.IOnKeyListener, ITextWatcher, Android.Speech.Tts.TextToSpeech.IOnInitListener, GestureDetector.IOnDoubleTapListener, GestureDetector.IOnGestureListener
        {
            /// <summary>
            /// The activity whose views, fields and text-to-speech engine this listener reads and
            /// acts on.
            /// </summary>
            readonly MainActivity _ma;
            public LockScreenBrightness lockScreenHelper;

            public MyOnClickOnTouchListener(MainActivity ma)
            {
                _ma = ma;
                // The brightness helper is created with the activity, so it exists as long as this
                // listener does.
                lockScreenHelper = new LockScreenBrightness(_ma);
            }

            /// <summary>
            /// Text-to-speech init callback. Success or failure is only logged, then the default
            /// locale is checked on the activity's engine when that engine is not null.
            /// </summary>
            public void OnInit(Android.Speech.Tts.OperationResult status)
            {
                Android.Util.Log.Debug(
                    "OnTTSInit",
                    status == Android.Speech.Tts.OperationResult.Success ?
                    "Init completed" :
                    "Init failed");
                if (_ma._mts == null)
                    return;
                Android.Speech.Tts.LanguageAvailableResult result = _ma._mts.IsLanguageAvailable(Locale.Default);
                // If the default locale is missing data or not supported, the listener starts the
                // system's install-TTS-data activity. Any exception is reported, not rethrown.
                if (result == LanguageAvailableResult.MissingData ||
                    result == LanguageAvailableResult.NotSupported)
                {
                    var intent = new Intent();

                    try
                    {
                        Android.Util.Log.Error("000000---", "Language is not supported");
                        intent.SetAction(TextToSpeech.Engine.ActionInstallTtsData);
                        _ma.StartActivity(intent);
                    }
                    catch (System.Exception e)
                    {
                        StaticHolder.ReportCrash("OnInit: StartActivity", e);
                    }
                }
                else
                {
                    try
                    {
                        // Otherwise the engine is switched to the default locale, and a failure is
                        // reported through ReportCrash.
                        _ma._mts.SetLanguage(Locale.Default);
                    }
                    catch (System.Exception e)
                    {
                        StaticHolder.ReportCrash("OnInit: SetLanguage", e);
                    }
                }
            }

            /// <summary>
            /// Reacts only to text of length 10 or 13, the ISBN-10 and ISBN-13/EAN-13 lengths. A
            /// 12-character UPC, for example, returns at once without a lookup.
            /// </summary>
            public void AfterTextChanged(IEditable s)
            {
                if (s.Length() != 10 && s.Length() != 13)
                    return;
            
                    // With auto-submit on and a code the engine accepts, the numpad is closed and
                    // a lookup runs in the current operation mode, with no button press needed.
                    if (PreferenceClass.AutoSubmitISBN && StaticHolder.Engine.VerifyValidCode(s.ToString()))
                    {
                        _ma.ToggleNumPadVisibility(true); //close keypad
                        _ma.CheckPrice(PreferenceClass.OperationMode); //search
                    }
            }

            public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
            {
            }

            public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
            {
            }



            /// <summary>
            /// Per-listener state flags, both false until set.
            /// </summary>
            bool isLockCatched = false;
            bool isViewCollapsed = false;

        }
    }
}
