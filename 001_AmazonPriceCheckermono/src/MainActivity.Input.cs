/*
 * The MainActivity partial handles input and search flow on the main screen. It switches between
 * the custom number pad and the soft keyboard, and opens a multiline search screen. It runs title
 * searches off the UI thread and shows the hits in a chooser; a pick starts an ASIN search, and
 * the same hits are sent to a wearable. It also relabels the cost buttons, wires the screen's
 * click and touch handlers, and checks or requests selling approval for the displayed result.
 * State is shared through LastSearchText, LastTitleSearchResult and HasTitleSearch, and through
 * StaticHolder.ReturnInfos indexed by SelectedWhichResultToDisplay.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AmazonPriceChecker_mono.Activities;
using AmazonPriceChecker_mono.Adapters;
using AmazonPriceChecker_mono.Utils;
using Interface;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Android;
using AndroidX.AppCompat.App;
using Bumptech.Glide;
using MFStorageTypes;
using Object = System.Object;
using Thread = System.Threading.Thread;
using Timer = System.Timers.Timer;
using Android.Animation;
using Android.Gms.Common.Apis;
using Android.Graphics.Drawables;
using AndroidX.Fragment.App;
using Plugin.CurrentActivity;
using static AmazonPriceChecker_mono.Utils.RestrictedItemHelper;
using static System.String;
using WearHelperLib;
using JavaObject = System.Object;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler
    {
        #region declaration

        #endregion

        /// <summary>
        /// Hides the soft keyboard first so it cannot sit over the custom pad, then flips the
        /// custom keyboard helper: it is shown when its visibility is Gone and hidden in every
        /// other state.
        /// </summary>
        private void ToggleNumPadVisibility(bool selectAllText = true)
        {
            HideKeyBoard();
            if (customKeyboardHelper.Visibility == ViewStates.Gone)
            {
                customKeyboardHelper.Show(AddonButtonType.Unknown);
            }
            else
            {
                customKeyboardHelper.Hide();
            }
        }

        /// <summary>
        /// Opens the multiline search screen and passes the text in the "text" extra; a null or
        /// empty argument falls back to LastSearchText. The outcome comes back to the activity's
        /// result callback tagged with RequestCodeForMultilineSearch.
        /// </summary>
        public void NavigateToMultilineSearchBox(string text = null)
        {
            var intent = new Intent(this, typeof(MultilineSearchBoxActivity));
            if (IsNullOrEmpty(text))
            {
                intent.PutExtra("text", LastSearchText);
            }
            else
            {
                intent.PutExtra("text", text);
            }

            StartActivityForResult(intent, RequestCodeForMultilineSearch);
        }

        /// <summary>
        /// The window token comes from the focused view, so the keyboard is hidden only when the
        /// input method manager is available and some view has focus; otherwise nothing happens.
        /// </summary>
        void HideKeyBoard()
        {
            if (GetSystemService(InputMethodService) is InputMethodManager imm && CurrentFocus != null)
            {
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Asks for the soft keyboard on the focused view as an implicit request; nothing happens
        /// when no view has focus.
        /// </summary>
        void ShowKeyBoard()
        {
            if (GetSystemService(InputMethodService) is InputMethodManager imm && CurrentFocus != null)
            {
                imm.ShowSoftInput(CurrentFocus, ShowFlags.Implicit);
            }
        }

        /// <summary>
        /// Set true when the shown title search has at least one hit; cleared on search failure and
        /// by HideTitleSearchDetails.
        /// </summary>
        bool HasTitleSearch { get; set; }

        /// <summary>
        /// Holds the text of the latest title search. It is copied from Barcode before the engine
        /// runs and reset to empty after a chooser pick is handled, and
        /// NavigateToMultilineSearchBox falls back to it.
        /// </summary>
        string LastSearchText { get; set; }

        /// <summary>
        /// Shows title-search hits in a chooser. With requireNewTitleSearch it searches the current
        /// Barcode first; with false it shows the existing LastTitleSearchResult again. Because it
        /// is async void, callers cannot await it and only the try blocks catch its errors.
        /// fromScan decides whether dismissing the chooser returns to the scanned-text list.
        /// </summary>
        async void ShowTitleSearchResult(bool requireNewTitleSearch = true, bool fromScan = false, MediaType2 mediaType = MediaType2.Max)
        {
            WorkAroundForDispatchKeyEventBUGS();

            string errorMsg = string.Empty;

            bool success;
            if (requireNewTitleSearch)
            {
                try
                {
                    StartLiveSearchButtonFlashing();
                    LastSearchText = Barcode;
                    // The engine call blocks, so it runs on the thread pool. Its out values land
                    // in the LastTitleSearchResult field and in the captured errorMsg local, which
                    // is why errorMsg is declared before the try.
                    var result = await Task.Run(() =>
                    {
                        return StaticHolder.Engine.TitleSearch(LastSearchText, mediaType, out LastTitleSearchResult, out errorMsg);
                    });
                    success = result;
          // Stops the flashing once the engine returns, whether it reported success or failure.
          StopLiveSearchButtonFlashing();
                }
                catch (Exception e)
                {
                    // On an exception, a message the engine set before throwing takes priority;
                    // the exception's own message is used only when none was set.
                    success = false;
                    if (IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = e.Message;
                    }

                    StaticHolder.ReportCrash($"ShowTitleSearchResult: Title:{LastSearchText} Error{errorMsg}", e);
                }
            }
            else
            {
                // Without a new search the previous results are shown again unchanged.
                success = true;
            }

            HideKeyBoard();

            try
            {
                // On failure the error is shown in an alert, the barcode field is cleared, the
                // title-search flag is dropped and the multi-result icon is hidden before
                // returning.
                if (!success)
                {
                    this.ShowAlert(Empty, errorMsg);
                    _txtBarCode.Text = Empty;
                    HasTitleSearch = false;
                    if (_ivMulti != null)
                    {
                        _ivMulti.Visibility = ViewStates.Gone;
                    }

                    return;
                }

                // The chooser helper is created on first use and reused for later searches.
                if (multiItemHelper == null)
                {
                    multiItemHelper = new MultipleItemsHelper<SearchResultAdapter>(this, false);
                }

                // A successful search that left no result list is reported with the search text,
                // or a note that the text was empty, and nothing is displayed.
                if (LastTitleSearchResult == null)
                {
                    if (!IsNullOrEmpty(LastSearchText))
                    {
                        StaticHolder.ReportCrash($"Search Text: {LastSearchText}", new NullReferenceException("LastTitleSearchResult is null"));
                    }
                    else
                    {
                        StaticHolder.ReportCrash("Search Text is empty", new NullReferenceException("LastTitleSearchResult is null"));
                    }

                    return;
                }

                HasTitleSearch = LastTitleSearchResult.Count > 0;
                // Counts of 0 and 1 use the singular form, e.g. 0 gives "0 Result Found" and 3
                // gives "3 Results Found".
                multiItemHelper.SetTitle(LastTitleSearchResult.Count <= 1
                    ? $"{LastTitleSearchResult.Count} Result Found"
                    : $"{LastTitleSearchResult.Count} Results Found");

                // Building the adapter and showing the chooser are posted to the UI thread; the
                // wear data below is built and sent without waiting for that.
                RunOnUiThread(() =>
                {
                    var adapter = new SearchResultAdapter(LastTitleSearchResult);
                    // The callback gets the chosen index; a negative index means the chooser was
                    // dismissed without a pick.
                    multiItemHelper.DisplayResult(adapter, (selected, extraMsg) =>
                    {
                        if (multiItemHelper != null)
                        {
                            if (selected < 0)
                            {
                                // When the title search came from a scan, dismissing the chooser
                                // reopens the list of scanned text strings.
                                if (fromScan)
                                {
                                    ShowTextResult();
                                }
                                multiItemHelper.HideMultipleView();
                                return;
                            }

                            // A real pick also closes the scanned-text chooser if it is open.
                            multipleTextResult?.HideMultipleView();

                            if (LastTitleSearchResult != null && LastTitleSearchResult.Count > 0)
                            {
                                // An index past the end is reported and clamped to the last item;
                                // e.g. selected 5 with 3 results becomes 2.
                                if (selected >= LastTitleSearchResult.Count)
                                {
                                    StaticHolder.ReportCrash("ShowTitleSearchResult: ", new ApplicationException($"selected is {selected}; total is {LastTitleSearchResult.Count}"));
                                    selected = LastTitleSearchResult.Count - 1;
                                }

                                try
                                {
                                    if (!IsNullOrEmpty(LastTitleSearchResult[selected].ASIN))
                                    {
                                        if (selected >= 0 && !IsNullOrEmpty(LastTitleSearchResult[selected].ASIN))
                                        {
                                            // Starts a search by the chosen item's ASIN and puts
                                            // that ASIN in the barcode field; items with an empty
                                            // ASIN are skipped.
                                            StartSearch(LastTitleSearchResult[selected].ASIN);
                                            _txtBarCode.Text = LastTitleSearchResult[selected].ASIN;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    StaticHolder.ReportCrash("ShowTitleSearchResult 5: ", e);
                                }
                            }
                        }

                        // Runs after a pick, or when the helper has been cleared, but not after a
                        // dismissal, which returns earlier.
                        LastSearchText = Empty;
                        HideKeyBoard();
                    }, () =>
                    {
                    });
                });

                // Maps each hit to a wear item. An empty low price becomes "n/a"; otherwise the
                // currency symbol is prefixed. The weight gets a space and the short unit of mass
                // appended, e.g. 1.2 becomes "1.2 " followed by that unit.
                var wearData = LastTitleSearchResult.Select(s => new WKMultipleResultItem
                {
                    ASIN = s.ASIN,
                    Category = s.Category,
                    FullTitle = s.FullTitle,
                    ImageUrl = s.ImageUrl,
                    LowPrice = !IsNullOrEmpty(s.LowPrice) ? $"{StaticHolder.CurrencySymbol}{s.LowPrice}" : "n/a",
                    SalesCount = s.SalesCount,
                    Weight = $"{s.Weight} {StaticHolder.UnitOfMassShort}",
                    SalesRank = s.SalesRank
                }).ToList();

                // Hands the mapped list to the shared wear helper instance for the watch.
                WearSendDataHelper.Instance.SendTitleResult(wearData);
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("ShowTitleSearchResult 2: ", e);
            }
        }

        /// <summary>
        /// Shows the strings recognized from a scan in a chooser placed inside
        /// ApproveListingLayout; the helper is created once and reused.
        /// </summary>
        private void ShowTextResult()
        {
            if (multipleTextResult == null)
            {
                multipleTextResult = new MultipleItemsHelper<MultipleTextResultAdapter>(FindViewById<LinearLayout>(Resource.Id.ApproveListingLayout), this, false);
            }

            multipleTextResult.DisplayResult(scannedTextAdapter, (selected, extraMsg) =>
            {
                // An index beyond the adapter's count is ignored and leaves the chooser open.
                if (selected >= scannedTextAdapter.Count) return;

                if (selected > -1)
                {
                    multipleTextResult.HideMultipleView();

                    var item = scannedTextAdapter.GetItem(selected);
                    // The chosen item's string form becomes the barcode field text before the
                    // price check reads it.
                    _txtBarCode.Text = item.ToString();
                    // Picking a scanned string replaces the field text and runs a price check with
                    // the current mode, as a search from the scan.
                    CheckPrice(PreferenceClass.OperationMode, true, MediaType2.Max, true);
                }
                else
                {
                    // A negative index means dismissal, which only closes the chooser.
                    multipleTextResult.HideMultipleView();
                }
            });
        }

        /// <summary>
        /// Acts only while a title search is marked, so repeated calls are harmless. It clears the
        /// flag and hides the multi-result icon.
        /// </summary>
        void HideTitleSearchDetails()
        {
            if (HasTitleSearch)
            {
                HasTitleSearch = false;
                _ivMulti.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Copies the display strings held in profitValue into the main, FBA and MF profit views,
        /// and puts the calculation type in the label, e.g. "Profit (" + type + ")". When
        /// DisplayFBAVsMFProfit is on, the label of the source that produced the profit turns white
        /// and the other black.
        /// </summary>
        public void DisplayProfit(ProfitType profit)
        {
            tvProfit.Text = profitValue.ValueDisplay;
            tvProfitLabel.Text = "Profit (" + profitValue.ProfitCalcType + ")";
            tvFBAProfit.Text = profitValue.FBAProfitDisplay;
            tvMfProfit.Text = profitValue.MFProfitDisplay;

            if (PreferenceClass.DisplayFBAVsMFProfit)
            {
                if (profitValue.ProfitIsFromFBA)
                {
                    tvFBAProfitLabel.SetTextColor(Color.White);
                    tvMfProfitLabel.SetTextColor(Color.Black);
                }
                else
                {
                    tvFBAProfitLabel.SetTextColor(Color.Black);
                    tvMfProfitLabel.SetTextColor(Color.White);
                }
            }
        }

        /// <summary>
        /// Fills the first page of cost buttons with 0.25, 0.5, 0.75, 1, 1.25, 1.5, 1.75, 2, 2.5,
        /// 3, 3.5, 4, 5 and 0, and records the page in firstPriceView. It needs at least 14 entries
        /// in _cogsButtonArray, each a Button.
        /// </summary>
        static void ChangeToFirstPriceView()
        {
            firstPriceView = true;

            ((_cogsButtonArray[0] as Button)).Text = CreateDecimalValue("0", "25");
            ((_cogsButtonArray[1] as Button)).Text = CreateDecimalValue("0", "5");
            ((_cogsButtonArray[2] as Button)).Text = CreateDecimalValue("0", "75");
            ((_cogsButtonArray[3] as Button)).Text = "1";
            ((_cogsButtonArray[4] as Button)).Text = CreateDecimalValue("1", "25");
            ((_cogsButtonArray[5] as Button)).Text = CreateDecimalValue("1", "5");
            ((_cogsButtonArray[6] as Button)).Text = CreateDecimalValue("1", "75");
            ((_cogsButtonArray[7] as Button)).Text = "2";
            ((_cogsButtonArray[8] as Button)).Text = CreateDecimalValue("2", "5");
            ((_cogsButtonArray[9] as Button)).Text = "3";
            ((_cogsButtonArray[10] as Button)).Text = CreateDecimalValue("3", "5");
            ((_cogsButtonArray[11] as Button)).Text = "4";
            ((_cogsButtonArray[12] as Button)).Text = "5";
            ((_cogsButtonArray[13] as Button)).Text = "0";
        }

        /// <summary>
        /// Joins the two parts with the current culture's decimal separator so the labels match the
        /// locale; e.g. "1" and "5" give "1.5", or "1,5" where the separator is a comma.
        /// </summary>
        static string CreateDecimalValue(string firstPart, string secondPart)
        {
            string decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

            return firstPart + decimalSeparator + secondPart;
        }

        /// <summary>
        /// The second page puts the whole amounts 6 through 19 on the same 14 buttons and clears
        /// firstPriceView.
        /// </summary>
        static void ChangeToSecondPriceView()
        {
            firstPriceView = false;

            ((_cogsButtonArray[0] as Button)).Text = "6";
            ((_cogsButtonArray[1] as Button)).Text = "7";
            ((_cogsButtonArray[2] as Button)).Text = "8";
            ((_cogsButtonArray[3] as Button)).Text = "9";
            ((_cogsButtonArray[4] as Button)).Text = "10";
            ((_cogsButtonArray[5] as Button)).Text = "11";
            ((_cogsButtonArray[6] as Button)).Text = "12";
            ((_cogsButtonArray[7] as Button)).Text = "13";
            ((_cogsButtonArray[8] as Button)).Text = "14";
            ((_cogsButtonArray[9] as Button)).Text = "15";
            ((_cogsButtonArray[10] as Button)).Text = "16";
            ((_cogsButtonArray[11] as Button)).Text = "17";
            ((_cogsButtonArray[12] as Button)).Text = "18";
            ((_cogsButtonArray[13] as Button)).Text = "19";
        }

        /// <summary>
        /// True when the selection in the barcode field covers all of its text; an empty field with
        /// the cursor at 0 also counts.
        /// </summary>
        static bool IsSelectAll()
        {
            return _txtBarCode.SelectionStart == 0 && _txtBarCode.SelectionEnd == _txtBarCode.Text.Length;
        }

        /// <summary>
        /// Registers the screen's handlers and must run after every view field is bound, since each
        /// one is used directly. Most views share _onClickTouchListener, which serves as both click
        /// and touch listener.
        /// </summary>
        void SetListeners()
        {
            _btnCapture.SetOnClickListener(_onClickTouchListener);
            _btnCaptureBottom.SetOnClickListener(_onClickTouchListener);
            _btnLiveSearch.SetOnClickListener(_onClickTouchListener);
            ((AnimationDrawable)_btnLiveSearch.Drawable).Stop();
            btnCheckRestriction.Click += btnCheckRestrictionClick;

            _btnGo.SetOnClickListener(_onClickTouchListener);
            _ivSelectedLinkIcon.SetOnClickListener(_onClickTouchListener);
            _ivDashboard.SetOnClickListener(_onClickTouchListener);
            _ivLink.SetOnClickListener(_onClickTouchListener);
            ivTopMultiple.SetOnClickListener(_onClickTouchListener);
            ivBottomMultiple.SetOnClickListener(_onClickTouchListener);
            btnCollapse.SetOnClickListener(_onClickTouchListener);
            _ivUpdate.SetOnClickListener(_onClickTouchListener);
            _ivEbay.SetOnClickListener(_onClickTouchListener);
            _ivKeepa.SetOnClickListener(_onClickTouchListener);
            _ivBookScouter.SetOnClickListener(_onClickTouchListener);
            _ivMenu.SetOnClickListener(_onClickTouchListener);

            _productImageView.SetOnClickListener(_onClickTouchListener);
            _bottomProductImageView.SetOnClickListener(_onClickTouchListener);
            _txtBuy.SetOnTouchListener(_onClickTouchListener);
            FindViewById(Resource.Id.btnBuyProductInfo).SetOnClickListener(_onClickTouchListener);

            // The gesture detector uses the shared listener for both ordinary gestures and double
            // taps.
            _gestureDetector = new GestureDetector(this, _onClickTouchListener);
            _gestureDetector.SetOnDoubleTapListener(_onClickTouchListener);
            _ivLockIcon.SetOnTouchListener(_onClickTouchListener);

            brightnessOverlay.SetOnTouchListener(_onClickTouchListener);

            // Taps on the four table headers go to their own listener, built with this activity.
            _onClickTableHeader = new OnTableHeaderListener(this);
            tvUsedLayout.SetOnClickListener(_onClickTableHeader);
            tvFbaNewLayout.SetOnClickListener(_onClickTableHeader);
            tvFbaUsedLayout.SetOnClickListener(_onClickTableHeader);
            tvNewLayout.SetOnClickListener(_onClickTableHeader);

            // Swaps the barcode field's text-selection action mode for a custom callback;
            // CloseContextMenu ends such a mode through actionMenuCallback.
            _txtBarCode.CustomSelectionActionModeCallback = new ActionModeCallback(this);
            _txtBarCode.SetOnKeyListener(_onClickTouchListener);

            _viewCogs.SetOnTouchListener(_onClickTouchListener);

            // Keys 10 and 11 go through the shared listener, while key 12 appends its own label to
            // the barcode field text.
            Mykeys[10].SetOnClickListener(_onClickTouchListener);
            Mykeys[11].SetOnClickListener(_onClickTouchListener);
            ((Button)Mykeys[12]).Click += (s, e) => { _txtBarCode.Text += ((Button)s).Text; };

            _btnSearchText.SetOnClickListener(_onClickTouchListener);
            _btnCancelText.SetOnClickListener(_onClickTouchListener);
            btnGoogleVoice.SetOnClickListener(_onClickTouchListener);

            btnAbc.SetOnClickListener(_onClickTouchListener);

            tvProfit.SetOnClickListener(_onClickTouchListener);
            tvFBAProfit.SetOnClickListener(_onClickTouchListener);
            tvMfProfit.SetOnClickListener(_onClickTouchListener);
            topProfitView.SetOnClickListener(_onClickTouchListener);
            topFbaProfitView.SetOnClickListener(_onClickTouchListener);
            topMfProfitView.SetOnClickListener(_onClickTouchListener);

            // Each cost button gets its own listener instance.
            for (int i = 0; i < _cogsButtonArray.Length; i++)
            {
                _cogsButtonArray[i].SetOnClickListener(new CogsBtnClickListener(this));
            }

            dismissPriceButtons.SetOnClickListener(_onClickTouchListener);

            _voiceCancel.SetOnClickListener(_onClickTouchListener);
            _voiceClear.SetOnClickListener(_onClickTouchListener);
            _voiceSearch.SetOnClickListener(_onClickTouchListener);
            // The voice edit view may be null, hence the null-conditional call.
            _voiceEdit?.SetOnClickListener(_onClickTouchListener);
        }

        /// <summary>
        /// Does nothing when there are no results or the selected index is past their end. For a
        /// result whose restriction state is anything but Allow it runs the restriction check.
        /// Otherwise it opens the product's approval request page, unless IsBlocked is set.
        /// </summary>
        async void btnCheckRestrictionClick(object sender, System.EventArgs e)
        {
            if (StaticHolder.ReturnInfos == null || StaticHolder.ReturnInfos.Length <= StaticHolder.SelectedWhichResultToDisplay)
            {
                return;
            }

            if (StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].RestrictedItem != RestrictionType.Allow)
            {
                await CheckRestrictionAsync();
            }
            else
            {
                string asin = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN;

                // Being processed, dismiss.
                if (IsBlocked)
                {
                    return;
                }

                // Media items ask for the "used" condition, all others for "new".
                string condition = ItemReturnInfo.IsMedia(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].MediaType) ? "used" : "new";

                // The URL is ProductSearchUrl followed by the ASIN, the condition parameter and a
                // fixed ref parameter.
                string productUrl = ProductSearchUrl + asin + "&itemcondition=" + condition + "&ref_=xx_addlisting_dnav_xx";

                // The last argument is the negation of InternalBrowser, so the setting picks
                // between the in-app browser and an outside one.
                this.OpenUrl(productUrl, "Request Approval", null, !PreferenceClass.InternalBrowser);
            }
        }

        /// <summary>
        /// Asks the engine about selling restrictions for the selected result, using the current
        /// country's marketplace string and the stored user ID, password and device key. The ASIN
        /// is read up front so the answer can be matched to the result still on screen.
        /// </summary>
        async Task CheckRestrictionAsync()
        {
            string asin = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN;
            // An empty ASIN means no live search has filled the result yet, so a centered toast
            // asks for one and no request is made.
            if (IsNullOrEmpty(asin))
            {
                RunOnUiThread(() =>
                {
                    try
                    {
                        var toast = Toast.MakeText(this, "Please do a live search to check restriction", ToastLength.Short);
                        toast.SetGravity(GravityFlags.CenterVertical, 0, 0);
                        toast.Show();
                    }
                    catch (Exception e)
                    {
                        StaticHolder.ReportCrash("CheckRestrictionAsync", e);
                    }
                });
         
                return;
            }
            // The loading animation runs on the button while the engine call is awaited, and the
            // image is restored once it returns.
            StartRestrictionAnimation();
         
            var (success, errorCode, errorMessage) = await 
                StaticHolder.Engine.CheckRestriction(
                    StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay],
                    StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey);

            StopRestrictionAnimation();
         
            RunOnUiThread(() =>
            {
                try
                {
                    // If the user moved to another result while the check ran, the answer is
                    // dropped so it cannot paint over the new item.
                    if (asin != StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN)
                    {
                        return;
                    }

                    if (!success)
                    {
                        System.Console.WriteLine("Error code = " + errorCode + " Message = " + errorMessage);
                        string msg;
                        // Error codes "18" and "19" switch the check-restriction-on-accept setting
                        // off and say so; every other code only asks the user to switch it off.
                        if (errorCode == "18" || errorCode == "19")
                        {
                            msg = "Check restriction fail. Error code = " + errorCode +
                                  " We disable Settings -> Check Restriction option.";
                            PreferenceClass.CheckRestrictionOnAccept = false;
                        }
                        else
                        {
                            msg = "Check restriction fail. Error code = " + errorCode +
                                  " Please disable Settings -> Check Restriction option.";
                        }

                        var toast = Toast.MakeText(this, msg, ToastLength.Long);
                        toast.SetGravity(GravityFlags.CenterVertical, 0, 0);
                        toast.Show();
                    }
                    else
                    {
                        System.Console.WriteLine(
                            $"Item is {StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].RestrictedItem}");
                        // On success both restricted icons are hidden and the audio notification
                        // plays.
                        imgRestricted.Visibility = ViewStates.Gone;
                        bottomRestrictedImage.Visibility = ViewStates.Gone;
                        DoAudioNotification("CheckRestrictionAsync");
                    }

                    // The decision text and background are refreshed after success or failure, and
                    // the watch update runs on the thread pool to keep it off the UI thread.
                    SetDecisionTextAndBackground(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay]);
                    Task.Run(() =>
                    {
                        SendDataToWatch(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay]);
                    });
                }
                catch (Exception e)
                {
                    StaticHolder.ReportCrash("CheckRestrictionAsync", e);
                }
            });
        }

        /// <summary>
        /// Loads the animated loading drawable into the restriction button through Glide;
        /// StopRestrictionAnimation puts the Approval image back. Both post to the UI thread, so
        /// either can be called from a background thread.
        /// </summary>
        void StartRestrictionAnimation()
        {
            RunOnUiThread(() =>
            {
                Glide.With(this).Load(Resource.Drawable.loading).Into(btnCheckRestriction);
            });
        }

        void StopRestrictionAnimation()
        {
            RunOnUiThread(() => { btnCheckRestriction.SetImageResource(Resource.Drawable.Approval); });
        }

        /// <summary>
        /// Appends the current UpcInput and a CRLF line end to the file; StreamWriter in append
        /// mode creates the file if it is missing, and the using block closes it.
        /// </summary>
        void AppendToFile(string file)
        {
            using (TextWriter tw = new StreamWriter(file, true))
            {
                tw.Write(StaticHolder.UpcInput);
                tw.Write("\r\n");
                tw.Flush();
            }
        }

        static void Go()
        {
        }

        /// <summary>
        /// Clears any queued intro pages and, unless the user opted out, calls ResumeBeforeStop and
        /// starts the intro. LaunchPopups runs in both cases.
        /// </summary>
        void DisplayIntro()
        {
            IntroManager.RemoveAll();

            var dontShow = PreferenceClass.DontDisplayIntro;
            if (!dontShow)
            {
                ResumeBeforeStop();

                IntroManager.Add(typeof(Intro));
                IntroManager.Start(this);
            }

            LaunchPopups();
        }

        /// <summary>
        /// Returns the barcode field text; if the field is not bound yet, it reports the null and
        /// returns an empty string.
        /// </summary>
        static string GetBarcode()
        {
            if (_txtBarCode != null)
            {
                return _txtBarCode.Text;
            }

            StaticHolder.ReportCrash("GetBarcode: ", new NullReferenceException("_txtBarCode is null"));
            return Empty;
        }

        /// <summary>
        /// Reads the title from whichever view is in use: the top one when DisplayTitleOnTop is
        /// set, otherwise the bottom one.
        /// </summary>
        string GetProductTitle()
        {
            return !PreferenceClass.DisplayTitleOnTop ? _txtBottomTitle.Text : _txtTitle.Text;
        }

        public RelativeLayout MainUI { get; private set; }

        /// <summary>
        /// Opens img.jpg from the app assets; the caller owns the stream and must dispose it.
        /// </summary>
        Stream GetTestImage()
        {
            var ms = Assets.Open("img.jpg");
            return ms;
        }

        /// <summary>
        /// Ends the custom action mode when one is active; with none, it does nothing.
        /// </summary>
        public void CloseContextMenu()
        {
            actionMenuCallback?.Finish();
        }
    }
}
