/*
 * Drives a price-lookup screen: it takes a scanned code or title text, hands it to the shared
 * engine, and renders the engine's answer into a set of display helpers. CheckPrice starts a
 * lookup. The engine's EvtPerformLive opens a progress dialog, and EvtFinishLookUp (hooked by
 * SubscribeToEvents) is posted to the UI thread into FinishLookupUI. A single result flows through
 * HandleResult and DoDisplayResult, which clear and refill the helpers and then run buyback and
 * restriction checks together; several results open a picker that sends the chosen one back
 * through HandleResult. State is shared through StaticHolder (ReturnInfos,
 * SelectedWhichResultToDisplay, UpcInput), and the isShowLoadingScreen flag pairs each opened
 * dialog with one HideLoading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Speech.Tts;
using Android.Text.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AmazonPriceChecker_mono.Adapters;
using AmazonPriceChecker_mono.Utils;
using CyvaNix;
using Bumptech.Glide;
using Interface;
using Interface.Models;
using UrlImageViewHelper;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    /// <summary>
    /// Owns one set of display helpers bound to a container layout: build it with the activity and
    /// layout, call SubscribeToEvents before lookups, and call Dispose when the screen goes away.
    /// </summary>
    public class PriceLookupHelper
    {
        /// <summary>
        /// Taken from StaticHolder.Engine in the constructor and set to null by Dispose; both
        /// Dispose and the finalizer test it before unhooking events.
        /// </summary>
        [Weak]
        public IEngine _engine;

        [Weak]
        private Activity act;

        [Weak]
        private View parentLayout;

        [Weak]
        private TextView lblError;

        [Weak]
        private LinearLayout profitRankDetails;

        [Weak]
        private ImageView productImage;

        [Weak]
        private ImageView imgLoading;

        /// <summary>
        /// Normalized code of the lookup in progress or last shown. CheckPrice uses it to skip
        /// repeats, and FinishLookupUI drops answers whose InputBarcode does not match it.
        /// </summary>
        private string LastBarcode = string.Empty;
        private BuyHelper buyHelper;
        private RankHelper rankHelper;
        private CommonPriceHelper commonPriceHelper;
        private SoundHelper soundHelper;
        private TablePriceHelper tablePriceHelper;
        /// <summary>
        /// Result currently on screen, set by DoDisplayResult; CheckPrice reuses it to replay the
        /// voice prompt when the same code is scanned again.
        /// </summary>
        private ItemReturnInfo returnInfo;
        public HeaderHelper headerHelper;
        public PriceHighlight priceHighlight;
        /// <summary>
        /// Picker for several results. ShowTitleSearchResult creates a new title-mode one each
        /// time, ShowMultipleSearchResults creates one only when none exists, and CheckPrice hides
        /// it before each new lookup.
        /// </summary>
        private MultipleItemsHelper<SearchResultAdapter> multiItemHelper;

        /// <summary>
        /// Created in the constructor; DisplayBuyBackResult rebuilds it when it is null but the
        /// container layout is still set.
        /// </summary>
        private BuyBackScrapper buyBackScraper;
        private SummaryHelper summaryHelper;
        /// <summary>
        /// Dialog from the latest ShowLoading; HideLoading dismisses it if it is still showing.
        /// </summary>
        private ProgressDialog progDialog;
        private CustomLinksHelper customLink;

        /// <summary>
        /// Raised after a result is displayed, and again after a background restriction check has
        /// recoloured the header.
        /// </summary>
        public event EventHandler<ItemReturnInfo> OnResult;

        /// <summary>
        /// Order matters here: HeaderHelper must exist before PriceHighlight, which is then handed
        /// to TablePriceHelper and CommonPriceHelper. EvtPerformLive is hooked here, but
        /// EvtFinishLookUp waits for SubscribeToEvents.
        /// </summary>
        public PriceLookupHelper(Activity act, View containerLayout)
        {
            parentLayout = containerLayout;
            rankHelper = new RankHelper(act, parentLayout);
            soundHelper = new SoundHelper();
            _engine = StaticHolder.Engine;
            _engine.EvtPerformLive += LoadingScreen;
            this.act = act;
            buyHelper = new BuyHelper(_engine);
            headerHelper = new HeaderHelper(act, parentLayout);
            priceHighlight = new PriceHighlight(act, _engine, parentLayout, headerHelper);
            tablePriceHelper = new TablePriceHelper(act, parentLayout, priceHighlight);
            tablePriceHelper.InitTablePrice();
            commonPriceHelper = new CommonPriceHelper(parentLayout);
            commonPriceHelper.ShareUI(priceHighlight);
            buyBackScraper = new BuyBackScrapper(act, parentLayout.FindViewById<LinearLayout>(Resource.Id.lottoContainer));
            // These two views are found through the activity's view tree, not through the
            // container like the others.
            lblError = act.FindViewById<TextView>(Resource.Id.lblError);
            profitRankDetails = act.FindViewById<LinearLayout>(Resource.Id.profitRankDetails);
            productImage = parentLayout.FindViewById<ImageView>(Resource.Id.bookImage);
            imgLoading = parentLayout.FindViewById<ImageView>(Resource.Id.imgLoading);
            // imgLoading gets the loading drawable once here; the restriction check later only
            // toggles its visibility.
            Glide.With(act).Load(Resource.Drawable.loading).Into(imgLoading);
            customLink = new CustomLinksHelper(act, null, null);
        }

        /// <summary>
        /// Unhooks LoadingScreen when Dispose was never called; after Dispose, _engine is null, so
        /// nothing happens here.
        /// </summary>
        ~PriceLookupHelper()
        {
            if (_engine != null)
            {
                _engine.EvtPerformLive -= LoadingScreen;
            }
        }

        /// <summary>
        /// True from the moment a dialog is requested until HideLoading runs. It stops
        /// LoadingScreen and ShowTitleSearchResult from opening a second dialog, and it lets
        /// HideLoading act only once per dialog.
        /// </summary>
        public bool isShowLoadingScreen;

        /// <summary>
        /// Handler for EvtPerformLive. It labels the dialog with the first result's InputBarcode,
        /// or with an empty string when the array is null or empty; for example,
        /// [{InputBarcode="123"}] shows "Searching 123...".
        /// </summary>
        private void LoadingScreen(ItemReturnInfo[] itemreturninfos)
        {
            if (!isShowLoadingScreen)
            {
                isShowLoadingScreen = true;
                if (itemreturninfos != null && itemreturninfos.Length > 0)
                {
                    ShowLoading(itemreturninfos[0].InputBarcode);
                }
                else
                {
                    ShowLoading(string.Empty);
                }
            }
        }

        /// <summary>
        /// Results reach the UI only after this is called. Each call adds one more handler, so pair
        /// each call with one UnSubscribeToEvents.
        /// </summary>
        public void SubscribeToEvents()
        {
            _engine.EvtFinishLookUp += _engine_EvtFinishLookUp;
        }

        public void UnSubscribeToEvents()
        {
            _engine.EvtFinishLookUp -= _engine_EvtFinishLookUp;
        }


        /// <summary>
        /// Set by ShowTitleSearchResult and cleared at the end of DoDisplayResult, not when the
        /// title search itself returns.
        /// </summary>
        public bool DoingTitleSearch { get; private set; }
        public int ScanningSameBarcodeTimes { get; private set; }

        /// <summary>
        /// async void, so callers cannot await it or observe its exceptions. It returns at once
        /// when the raw input equals LastBarcode; otherwise CheckInput normalizes upc, and the
        /// engine lookup starts only when val and goTitleSearch both come back false.
        /// </summary>
        public async void CheckPrice(string barcode, OperationModeType operationMode)
        {
            if (LastBarcode == barcode)
            {
                return;
            }

            bool val = false;
            string upc = barcode.Trim();
            bool goTitleSearch;

            // The repeat test below compares the trimmed, normalized upc. A raw " 123" against a
            // LastBarcode of "123" passes the first check but matches here, so it only replays the
            // prompt.
            StaticHolder.CheckInput(ref upc, ref val, out goTitleSearch);

            // If exactly the same barcode and already got value, play the sound only
            if (upc.Trim().Equals(LastBarcode) && !upc.Trim().Equals("0") && returnInfo != null)
            {
                // The voice text for the stored result is spoken on a worker thread, and
                // QueueMode.Flush drops any speech still queued.
                if (!PreferenceClass.DisableSound && !PreferenceClass.ShouldMuteScannerPage)
                {
                    await Task.Run(() =>
                    {
                          return StaticHolder.Mts.Speak(_engine.StartVoicePrompt(returnInfo), QueueMode.Flush, new Dictionary<string, string>());
                    });
                }

                // Closes any dialog already open, because no new lookup follows in this branch.
                HideLoading();
                return;
            }

            // Recorded before the lookup so FinishLookupUI can match the engine's answer against
            // it; it is set even when val or goTitleSearch suppress the lookup.
            LastBarcode = upc;

            // Hiding the picker is posted to the UI thread, while Lookup is called on the current
            // thread.
            if (!val && goTitleSearch == false)
            {
                act?.RunOnUiThread(() =>
                {
                    multiItemHelper?.HideMultipleView();
                });

                _engine.Lookup(LastBarcode, operationMode);
            }
        }

        /// <summary>
        /// False until a picker has been created; after that it reflects the picker's own
        /// isDisplayed flag.
        /// </summary>
        public bool IsMultipleResultDisplayed { get { return multiItemHelper != null && multiItemHelper.isDisplayed; } }

        /// <summary>
        /// Runs a title search off the UI thread and, on success, shows the matches in a new
        /// title-mode picker. onCompletion receives the chosen ASIN, or null when the picker
        /// reports a negative index. onSearchComplete runs after the search and before the picker
        /// appears, and it is skipped if the search throws.
        /// </summary>
        public async void ShowTitleSearchResult(string lastSearchText, Action<string> onCompletion, Action onSearchComplete = null)
        {
            DoingTitleSearch = true;
            bool doTitleSearch = false;
            string errorMsg = string.Empty;
            List<TitleSearchType> lastTitleSearchResult = new List<TitleSearchType>();

            try
            {
                if (!isShowLoadingScreen)
                {
                    isShowLoadingScreen = true;
                    ShowLoading(lastSearchText);
                }

                // The lambda captures the locals, so the out arguments write straight into
                // lastTitleSearchResult and errorMsg, and they hold the engine's values once the
                // await resumes.
                doTitleSearch = await Task.Run(() =>
                {
                    return _engine.TitleSearch(lastSearchText, MediaType2.Max, out lastTitleSearchResult, out errorMsg);
                });
                
                // Not reached when TitleSearch throws; the dialog then stays until the 30-second
                // timer in ShowLoading closes it.
                HideLoading();

                onSearchComplete?.Invoke();
            }
            catch (Exception exp)
            {
                // A thrown search is treated like a failed one: the exception message becomes the
                // alert text unless the engine already set errorMsg.
                doTitleSearch = false;
                if (string.IsNullOrEmpty(errorMsg))
                    errorMsg = exp.Message;
                StaticHolder.ReportCrash("ShowTitleSearchResult: Title:" + lastSearchText +" Error" + errorMsg, exp);
            }


            try
            {
                // On failure, errorMsg is shown in an alert with an empty title, and no picker is
                // built.
                if (!doTitleSearch)
                {
                    act?.ShowAlert(string.Empty, errorMsg);
                    return;
                }

                LinearLayout contentLayout = act?.FindViewById<LinearLayout>(Resource.Id.ShowMultipleContent);
                // A new picker replaces the earlier one, so IsMultipleResultDisplayed refers to
                // this one from now on.
                multiItemHelper = new MultipleItemsHelper<SearchResultAdapter>(contentLayout, act
                    , _titleSearch: true);

                if (lastTitleSearchResult == null)
                {
                    StaticHolder.ReportCrash(!string.IsNullOrEmpty(lastSearchText) ? "Search Text: " + lastSearchText : "Search Text is empty", new NullReferenceException("LastTitleSearchResult is null"));
                    return;
                }
                
                // A count of 0 or 1 uses the singular ("1 Result Found"); 2 or more use the plural
                // ("2 Results Found").
                multiItemHelper.SetTitle(lastTitleSearchResult.Count <= 1
                    ? $"{lastTitleSearchResult.Count} Result Found"
                    : $"{lastTitleSearchResult.Count} Results Found"
                    );
                SearchResultAdapter searchResultAdapter = new SearchResultAdapter(lastTitleSearchResult);

                // An index past the end is reported and clamped to the last row; for example,
                // selected 5 with 3 results becomes 2. The ASIN is passed on only when it is not
                // empty. A negative index hands null to onCompletion.
                multiItemHelper.DisplayResult(searchResultAdapter, (selected, extraMsg) =>
                {
                    if (multiItemHelper != null)
                    {
                        if (selected > -1)
                        {
                            if (lastTitleSearchResult != null)
                            {
                                if (lastTitleSearchResult.Count > 0)
                                {
                                    if (selected >= lastTitleSearchResult.Count)
                                    {
                                        StaticHolder.ReportCrash("Scanner ShowTitleSearchResult: "
                                        , new ApplicationException($"selected is {selected}; total is {lastTitleSearchResult.Count}"));
                                        selected = lastTitleSearchResult.Count - 1;
                                    }

                                    try
                                    {
                                        if (lastTitleSearchResult.Count > selected && selected >= 0 && !string.IsNullOrEmpty(lastTitleSearchResult[selected].ASIN))
                                        {
                                            onCompletion?.Invoke(lastTitleSearchResult[selected].ASIN);
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        StaticHolder.ReportCrash("ShowTitleSearchResult 5: ", ex);
                                    }
                                }
                            }
                           
                        }
                        else
                        {
                            onCompletion?.Invoke(null);
                        }
                    }
                },lineNumber:247);
            }
            catch (System.Exception ex)
            {
                StaticHolder.ReportCrash("ShowTitleSearchResult 2: ", ex);
            }
        }

        /// <summary>
        /// The engine callback may arrive off the UI thread, so rendering is posted with
        /// RunOnUiThread; after Dispose sets act to null, nothing is posted.
        /// </summary>
        private void _engine_EvtFinishLookUp(ItemReturnInfo[] itemReturnInfos)
        {
            act?.RunOnUiThread(() =>
                {
                    try
                    {
                        FinishLookupUI(itemReturnInfos);
                    }
                    catch (System.Exception ex)
                    {
                        StaticHolder.ReportCrash("FinishLookup line 428",ex);
                    }
                }
            );
        }

        /// <summary>
        /// Normalizes the engine output and then routes it. A null or empty array, or a null first
        /// entry, becomes one ProgramError entry for StaticHolder.UpcInput. Answers for a code
        /// other than LastBarcode are dropped. More than one result opens the picker, and exactly
        /// one goes to HandleResult.
        /// </summary>
        private async Task FinishLookupUI(ItemReturnInfo[] _itemreturninfos)
        {
            // Runs first so the dialog closes even when the answer turns out stale and returns
            // below.
            HideLoading();

            try
            {
                if (_itemreturninfos == null || _itemreturninfos.Length == 0 || _itemreturninfos[0] == null)
                {
                    _itemreturninfos = new ItemReturnInfo[1];
                    _itemreturninfos[0] = new ItemReturnInfo()
                    {
                        InputBarcode = StaticHolder.UpcInput,
                        Result = LookupReturnValue.ProgramError,
                        OutputText = "Program Error"
                    };
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("FinishLookupUI line 452", ex);
            }

            try
            {
                // In the NF, MR and LV operation modes, a ProgramError whose text contains the
                // no-internet message gets the extra hint appended.
                if (_itemreturninfos[0].Result == LookupReturnValue.ProgramError)
                {
                    if (PreferenceClass.OperationMode == OperationModeType.NF
                        || PreferenceClass.OperationMode == OperationModeType.MR
                        || PreferenceClass.OperationMode == OperationModeType.LV)
                    {
                        if (_itemreturninfos[0].OutputText.Contains(StaticHolder.NoInternetErrorMsg))
                        {
                            _itemreturninfos[0].OutputText += "Switch to database only mode";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("FinishLookupUI line 486", ex);
            }
            // Drops late answers. With LastBarcode "123", a result whose InputBarcode is " 123 "
            // is kept (trimmed, case-insensitive), while one for "456" is dropped without display.
            if (LastBarcode != null && _itemreturninfos != null && string.Compare(_itemreturninfos[0].InputBarcode.Trim(), LastBarcode.Trim(), StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                return;
            }

            try
            {
                // A title containing this response text triggers an alert asking the user to sign
                // in to the WiFi network; the OK action does nothing.
                if (_itemreturninfos != null && _itemreturninfos.Length > 0 && !string.IsNullOrEmpty(_itemreturninfos[0].Title))
                {
                    if (_itemreturninfos[0].Title.Contains("Not supported Content-Type in the response"))
                    {
                        this.act?.ShowAlert("You need to sign in to this WiFi network first before your phone can connect to the Internet via this WiFi network. If you do not have permission to access this WiFi network, tap Cancel and disable WiFi on this phone. Tap OK to sign in to this WiFi network", "", () =>
                        {
                        }, true, cancelMethod: null);
                    }
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("FinishLookupUI line 514", ex);
            }

            // Stored before branching because FetchMultipleData, DisplayBuyBackResult and
            // CheckRestrictionInBackgroundAsync read StaticHolder.ReturnInfos instead of a
            // parameter.
            StaticHolder.ReturnInfos = _itemreturninfos;
            if (_itemreturninfos.Length > 1)
            {
                // The multi-result sound plays only when sound is on, indication is enabled, the
                // scanner page is not muted and a sound engine exists.
                if (!PreferenceClass.DisableSound && PreferenceClass.ShowIndication && !PreferenceClass.ShouldMuteScannerPage && StaticHolder.SoundEngine != null)
                {
                   StaticHolder.SoundEngine.PlaySound(LookupReturnValue.MagicWand);
                }
                ShowMultipleSearchResults();
            }
            else
            {
                await HandleResult(_itemreturninfos[0]);
            }
        }

        /// <summary>
        /// Shared by the single-result path and the picker. It displays the result and then raises
        /// OnResult; an exception from either step is reported and swallowed, so OnResult is
        /// skipped when display fails.
        /// </summary>
        private async Task HandleResult(ItemReturnInfo returnInfo)
        {
            try
            {
                await DoDisplayResult(returnInfo);
                OnResult?.Invoke(this, returnInfo);
                
            }
            catch (System.Exception ex)
            {
                StaticHolder.ReportCrash("HandleResult: ", ex);

            }
        }

        /// <summary>
        /// Stores the result, resets the helpers through Clear, plays the result sound unless
        /// muted, runs the summary and buy checks, and colours the header. It then fills the
        /// details when Found is true, or shows the error text otherwise. DoingTitleSearch is reset
        /// at the end of both branches.
        /// </summary>
        private async Task DoDisplayResult(ItemReturnInfo returnInfo)
        {
            this.returnInfo = returnInfo;
            Clear();
            if (!PreferenceClass.ShouldMuteScannerPage)
            {
                soundHelper?.MakeAudioSound(returnInfo, LastBarcode);
            }

            SummaryHelper.Calculate(returnInfo);
            buyHelper?.CheckBuyItem(returnInfo);
            
            headerHelper?.SetHeaderBackgroundColor(returnInfo);
            

            if (returnInfo.Found)
            {
                // A found item with no ASIN gets a toast suggesting a live search, and the rest of
                // the display still runs.
                if (string.IsNullOrEmpty(returnInfo.ASIN))
                {
                    Toast toast = null;
                    try
                    {
                        toast = Toast.MakeText(act, "Please do a live search to check restriction",
                            ToastLength.Long);
                        toast.SetGravity(GravityFlags.CenterVertical, 0, 0);
                        toast.Show();
                    }
                    catch (System.Exception ex)
                    {
                        StaticHolder.ReportCrash("DoDisplayResult: ", ex);
                    }
                }

                headerHelper?.SetHeaderText(returnInfo);

                // Favourites are added through the main activity when one is registered; the cast
                // requires StaticHolder.MainUI to be a MainActivity.
                if (StaticHolder.MainUI != null)
                {
                    ((MainActivity)StaticHolder.MainUI).AddToFavorite(act, returnInfo, LastBarcode);
                }

                rankHelper?.DisplayRank(returnInfo);
                commonPriceHelper?.ShowItemMetaData(returnInfo);

                if (tablePriceHelper != null)
                {
                    tablePriceHelper.AddRows(returnInfo);

                    // Highlighting needs the rows just added, so it runs after AddRows. The
                    // profit-trigger path reads the trigger and the target offer from ItemResult.
                    if (PreferenceClass.UseProfitTrigger)
                    {
                        priceHighlight.HighlightTargetPriceBasedOnProfitTrigger(returnInfo.ItemResult.TriggerUsed as ProfitTrigger, returnInfo.ItemResult.TargetOffer, returnInfo, tablePriceHelper.TableRows);
                    }
                    else
                    {
                        priceHighlight.DisplayProfitforBasic_AdvTriggers(returnInfo, tablePriceHelper.TableRows);

                    }
                }

                // Buyback, the optional restriction check and a 350 ms delay run together, so this
                // await lasts at least 350 ms, and longer if either of the other two takes longer.
                List<Task> listTasks = new List<Task>();
                Task task1 = DisplayBuyBackResult();
                listTasks.Add(task1);

                // Starts only for an accepted result with an ASIN when CheckRestrictionOnAccept is
                // on. The try catches failures raised while starting the task; later failures are
                // handled inside the method.
                if (!string.IsNullOrEmpty(returnInfo.ASIN) && returnInfo.Result == LookupReturnValue.AcceptLookupResult && PreferenceClass.CheckRestrictionOnAccept)
                {
                    try
                    {
                        Task task2 = CheckRestrictionInBackgroundAsync();
                        listTasks.Add(task2);
                    }
                    catch (Exception ex)
                    {
                        StaticHolder.ReportCrash("CheckRestrictionInBackgroundAsync", ex);
                    }
                }
                Task task3 = Task.Delay(350);
                listTasks.Add(task3);
                await Task.WhenAll(listTasks);
            }
            else
            {
                // ShowNotFoundError then hides the details panel and image that Clear made
                // visible.
                Clear();
                ShowNotFoundError(returnInfo);
            }
            
             DoingTitleSearch = false;
        }

        /// <summary>
        /// Checks the item at SelectedWhichResultToDisplay, showing imgLoading while the engine
        /// call runs and hiding it in finally whether the call succeeds or throws. The ASIN is
        /// captured before the await and compared again on the UI thread, so nothing is updated if
        /// the selection changed meanwhile. An exception is reported and ends the method with no UI
        /// change.
        /// </summary>
        private async Task CheckRestrictionInBackgroundAsync()
        {
            string errorCode;
            string errorMessage;
            string asin;
            // Nothing happens unless the selected index lies inside ReturnInfos.
            if (StaticHolder.ReturnInfos != null && StaticHolder.SelectedWhichResultToDisplay >= 0 && StaticHolder.ReturnInfos.Length > StaticHolder.SelectedWhichResultToDisplay)
            {
                (bool check, string errorCode, string message) check;
                asin = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN;

                try
                {
                    StartRestrictionAnimation();

                    // The country string is picked by the integer value of the CurrentCountry
                    // enum.
                    check = await _engine.CheckRestriction(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay],
                        StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                        PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey);
                    
                }
                catch (System.Exception ex)
                {
                    StaticHolder.ReportCrash("CheckRestrictionInBackgroundAsync", ex);
                    return;
                }
                finally
                {
                    StopRestrictionAnimation();
                }

                
                act?.RunOnUiThread(() =>
                {
                    if (asin != StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN)
                    {
                        return;
                    }

                    // A failed check shows its error code and message in a toast, and a passing
                    // check hides the restricted icon. In both cases the decision colour is
                    // recomputed: a Restricted item shows RestrictedItem, and any other item shows
                    // its own Result.
                    if (!check.check)
                    {
                        errorCode = check.errorCode;
                        errorMessage = check.message;
                        Console.WriteLine($"Error code = {errorCode} Message = {errorMessage}");
                        Toast toast = Toast.MakeText(act, $"Check restriction fail. Error code = {errorCode} Message = {errorMessage}",
                            ToastLength.Long);
                        toast.SetGravity(GravityFlags.CenterVertical, 0, 0);
                        toast.Show();
                        
                    }
                    else
                    {
                        Console.WriteLine($"Item is {StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].RestrictedItem}");
                        headerHelper.imgRestricted.Visibility = ViewStates.Gone;
                    }

                    headerHelper?.SetDecisionBackgroundColor(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].RestrictedItem == RestrictionType.Restricted ? LookupReturnValue.RestrictedItem : StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result);
                    // Raised with the returnInfo field, the item last shown by DoDisplayResult,
                    // not the ReturnInfos entry read above.
                    OnResult?.Invoke(this, returnInfo);
                });
            }
           
        }

        /// <summary>
        /// Invisible rather than Gone, so imgLoading keeps its space in the layout.
        /// </summary>
        private void StopRestrictionAnimation()
        {
            act?.RunOnUiThread(() =>
            {
                imgLoading.Visibility = ViewStates.Invisible;
            });
        }

        /// <summary>
        /// Visibility changes are posted to the UI thread because these are called from the async
        /// restriction check.
        /// </summary>
        private void StartRestrictionAnimation()
        {
            act?.RunOnUiThread(() =>
            {
                imgLoading.Visibility = ViewStates.Visible;
            });
        }

        /// <summary>
        /// Messages longer than 10 characters are left-aligned at 19sp, and shorter ones are
        /// centred at 24sp; for example, "Not Found" (9) is centred and "Program Error" (13) is
        /// left-aligned. Linkify turns web addresses, emails, phone numbers and map addresses in
        /// the text into links. Without lblError the message goes to a toast, and the details panel
        /// and image are hidden in both cases.
        /// </summary>
        private void ShowNotFoundError(ItemReturnInfo returnInfo)
        {
            string msg = returnInfo.OutputText;
            if (lblError != null)
            {
                if (msg.Length > 10)
                {
                    lblError.Gravity = GravityFlags.Left;
                    lblError.SetTextSize(Android.Util.ComplexUnitType.Sp, 19);
                }
                else
                {
                    lblError.Gravity = GravityFlags.Center;
                    lblError.SetTextSize(Android.Util.ComplexUnitType.Sp, 24);
                }
                lblError.Visibility = ViewStates.Visible;
                lblError.Text = msg;
                Linkify.AddLinks(lblError, MatchOptions.All);
            }
            else
            {
                Toast.MakeText(act, msg, ToastLength.Long)?.Show();
            }
            profitRankDetails.Visibility = ViewStates.Invisible;
            productImage.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Shows buyback offers for the selected found item when buyback is on, either always or
        /// from the database once the item already has vendors, and the country is the United
        /// States or the United Kingdom. In HiddenMode nothing is fetched. Fetching runs on a
        /// worker thread, the vendor list returned through ref is stored back on the item, and the
        /// UI update is posted to the UI thread.
        /// </summary>
        public async Task DisplayBuyBackResult()
        {
            bool mute = PreferenceClass.ShouldMuteScannerPage;
            string input = StaticHolder.UpcInput;

            if (StaticHolder.ReturnInfos == null || StaticHolder.ReturnInfos.Length == 0)
            {
                return;
            }

            ItemReturnInfo currentItem = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay];
            if (!currentItem.Found)
            {
                return;
            }

            try
            {
                if (((PreferenceClass.ShowBuyBackInDB && currentItem.BuyBackVendorList != null && currentItem.BuyBackVendorList.Count > 0) || PreferenceClass.ShowBuyBack)  //Get all available vendors buyback
                && (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedStates || PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedKingdom))
                {
                    List<BuyBackModel> vendorsList = null;

                    if (!PreferenceClass.HiddenMode)
                    {
                        
                        await Task.Run(() =>
                        {
                            bool ScrapperRequiresProcess = false;
                            List<VendorBuyBackType> vendorBuyBackList = currentItem.BuyBackVendorList;
                            vendorsList = buyBackScraper.ShowBuyBackOptionWSAPI(_engine, currentItem, ref vendorBuyBackList, ref ScrapperRequiresProcess);
                            currentItem.BuyBackVendorList = vendorBuyBackList;

                            if (vendorsList != null && vendorsList.Count > 0)
                            {
                                // The coin sound marks a Buy or AcceptWithPriceDrop decision whose
                                // best vendor price beats PurchaseCost. For example, with
                                // PurchaseCost 5.00, a best price of 6.50 plays it and 4.00 does
                                // not.
                                decimal maxBuyBack = currentItem.BuyBackVendorList.Max(s => s.BuyBackPrice);
                                LookupReturnValue decisionResult = currentItem.Result;
                                bool lowerRank = decisionResult == LookupReturnValue.Buy || decisionResult == LookupReturnValue.AcceptWithPriceDrop;

                                if (!mute && lowerRank && maxBuyBack > PreferenceClass.PurchaseCost)
                                {
                                    StaticHolder.SoundEngine?.PlaySound(Resource.Raw.coins);
                                }
                            }

                            act?.RunOnUiThread(() =>
                            {
                                try
                                {
                                    // Rebuilds the scraper when it is null while the container
                                    // layout is still set.
                                    if (parentLayout != null && buyBackScraper == null)
                                    {
                                        buyBackScraper = new BuyBackScrapper(act, parentLayout.FindViewById<LinearLayout>(Resource.Id.lottoContainer));
                                    }


                                    buyBackScraper?.SetBuybackOfferOnUI(vendorsList, true);
                                }
                                catch (Exception ex)
                                {
                                    StaticHolder.ReportCrash("buyBackScraper: ", ex);
                                }
                            });
                        });
                    }
                }
            }
            catch (System.Exception ex)
            {
                StaticHolder.ReportCrash("DisplayBuyBackResult in CameraView=" + input, ex);
            }
        }

        /// <summary>
        /// Builds rows from StaticHolder.ReturnInfos and shows them in the picker, creating it on
        /// first use. A pick at zero or above sets SelectedWhichResultToDisplay and shows that
        /// entry through HandleResult. A pick past the row list is reported and replaced by the
        /// last row, and a negative pick only closes the picker. The caller's member name goes into
        /// crash reports.
        /// </summary>
        private void ShowMultipleSearchResults([System.Runtime.CompilerServices.CallerLineNumber]int lineNumber = 0, [System.Runtime.CompilerServices.CallerMemberName]string callerMemberName = "")
        {
            string originalUpcNumberwithMultipleResults = StaticHolder.ReturnInfos[0].InputBarcode;
            if (multiItemHelper == null)
                multiItemHelper = new MultipleItemsHelper<SearchResultAdapter>(act?.FindViewById<LinearLayout>(Resource.Id.ShowMultipleContent),
                    act
                    , false, true);

            List<TitleSearchType> multipleDataList = FetchMultipleData();

            int resultsNum = multipleDataList.Count;
            multiItemHelper.SetTitle(multipleDataList.Count <= 1
                ? $"{multipleDataList.Count} Result Found"
                : $"{multipleDataList.Count} Results Found"
                );
            SearchResultAdapter searchResultAdapter = new SearchResultAdapter(multipleDataList, isBarcodeSearch: true);
            multiItemHelper.DisplayResult(searchResultAdapter, async (selectedIndex, extraMsg) =>
            {
                // The picker closes before any result is displayed.
                multiItemHelper.HideMultipleView();

                if (selectedIndex >= 0)
                {
                    if (selectedIndex < multipleDataList.Count)
                    {
                        // Compares the pick with the length of ReturnInfos and reports a mismatch
                        // with both ASINs and barcodes.
                        if (selectedIndex >= StaticHolder.ReturnInfos.Length)
                        {
                            StaticHolder.ReportCrash("0=" + originalUpcNumberwithMultipleResults + " 1=" +
                                multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ASIN + " 2=" + StaticHolder.ReturnInfos[0].ASIN
                                + " 3=" + multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ItemInfo.InputBarcode + " 4=" + StaticHolder.ReturnInfos[0].InputBarcode
                                , new ApplicationException("multipleDataList mismatch"));
                            StaticHolder.SelectedWhichResultToDisplay = StaticHolder.ReturnInfos.Length - 1;
                        }
                        try
                        {
                            StaticHolder.SelectedWhichResultToDisplay = selectedIndex;
                            await HandleResult(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay]);

                        }
                        catch (Exception)
                        {
                            StaticHolder.ReportCrash("HandleResult: 0=" +
                                originalUpcNumberwithMultipleResults + " 1=" +
                                multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ASIN + " 2=" +
                                StaticHolder.ReturnInfos[0].ASIN
                                + " 3=" + multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ItemInfo.InputBarcode
                                + " 4=" + StaticHolder.ReturnInfos[0].InputBarcode
                                , new ApplicationException("multipleDataList mismatch"));
                        }
                    }
                    else
                    {
                        StaticHolder.ReportCrash($"ShowMultipleItems caller={callerMemberName}:{lineNumber} Selected={StaticHolder.SelectedWhichResultToDisplay}:{multipleDataList.Count}:{resultsNum}:{originalUpcNumberwithMultipleResults} {StaticHolder.UpcInput}", new ApplicationException(multipleDataList[0].ASIN + " " + multipleDataList[0].FullTitle));

                        // An out-of-range pick falls back to the last row's ItemInfo; for example,
                        // index 4 with 3 rows shows row 2.
                        StaticHolder.SelectedWhichResultToDisplay = multipleDataList.Count - 1;
                        try
                        {
                            await HandleResult(multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ItemInfo);

                        }
                        catch (Exception)
                        {
                            StaticHolder.ReportCrash("HandleResult2: 0=" +
                                originalUpcNumberwithMultipleResults + " 1=" +
                                multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ASIN + " 2=" +
                                StaticHolder.ReturnInfos[0].ASIN
                                + " 3=" + multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ItemInfo.InputBarcode
                                + " 4=" + StaticHolder.ReturnInfos[0].InputBarcode
                                , new ApplicationException("multipleDataList mismatch"));
                        }
                    }

                }

            },lineNumber:721);
        }

        /// <summary>
        /// Does nothing before any picker exists.
        /// </summary>
        public void HideMultipleResult()
        {
            if (multiItemHelper != null)
            {
                multiItemHelper.HideMultipleView();
            }
        }

        /// <summary>
        /// Maps each ReturnInfos entry to one picker row and keeps the source in ItemInfo so a pick
        /// can be displayed directly. Weight uses the N2 format, so 1.5 reads 1.50 in an English
        /// culture. A null or empty ReturnInfos gives an empty list.
        /// </summary>
        private static List<TitleSearchType> FetchMultipleData()
        {
            if (StaticHolder.ReturnInfos == null || StaticHolder.ReturnInfos.Length == 0)
            {
                return new List<TitleSearchType>();
            }

            var multipleDataList = StaticHolder.ReturnInfos.Select(media => new TitleSearchType()
            {
                FullTitle = media.Title,
                Category = media.AmznMwsProductGroup,
                SalesRank = media.DisplaySalesRankInShort,
                ImageUrl = media.ImageUrl,
                ASIN = media.ASIN,
                Weight = media.ItemWeight.ToString("N2"),
                LowPrice = media.AmazonPrice,
                ItemInfo = media
            }).ToList();

            if (StaticHolder.ReturnInfos.Length < multipleDataList.Count && StaticHolder.ReturnInfos.Length >0 )
                StaticHolder.ReportCrash(StaticHolder.ReturnInfos[0].InputBarcode + ":" + StaticHolder.ReturnInfos[0].ASIN + ":" + multipleDataList[0].ASIN
                    , new Java.Lang.ArrayIndexOutOfBoundsException("FetchMultipleData"));
            return multipleDataList;
        }

        /// <summary>
        /// Resets each display helper. Outside HiddenMode the details panel and product image are
        /// made visible again, and the error label is removed from the layout. Exceptions are
        /// reported rather than thrown, so a failing helper leaves the helpers after it uncleared.
        /// </summary>
        private void Clear()
        {
            try
            {
                if (!PreferenceClass.HiddenMode)
                {
                    if (profitRankDetails != null) profitRankDetails.Visibility = ViewStates.Visible;
                    if (productImage != null) productImage.Visibility = ViewStates.Visible;
                }

                if (lblError != null)
                {
                    lblError.Visibility = ViewStates.Gone;
                }
                rankHelper?.Clear();
                commonPriceHelper?.Clear();
                priceHighlight?.Clear();
                tablePriceHelper?.Clear();
                headerHelper?.Clear();
            }
            catch (System.Exception ex)
            {
                StaticHolder.ReportCrash("Clear:", ex);
            }
           
        }

        /// <summary>
        /// Returns at once on a second call, because _engine is already null. It unhooks both
        /// engine events and disposes the helpers before dropping references; once act is null,
        /// later act?.RunOnUiThread calls post nothing.
        /// </summary>
        public void Dispose()
        {
            if (_engine == null)
                return;
            HideLoading();
            UnSubscribeToEvents();
            _engine.EvtPerformLive -= LoadingScreen;

            rankHelper.Dispose();
            buyHelper.Dispose();
            headerHelper.Dispose();
            priceHighlight.Dispose();
            tablePriceHelper.Dispose();
            commonPriceHelper.Dispose();
            buyBackScraper.Dispose();

            _engine = null;
            rankHelper = null;
            soundHelper = null;
            buyHelper = null;
            headerHelper = null;
            priceHighlight = null;
            tablePriceHelper = null;
            commonPriceHelper = null;
            buyBackScraper = null;
            parentLayout = null;


            lblError = null;
            profitRankDetails = null;
            productImage = null;
            imgLoading = null;
            act = null;
        }


        /// <summary>
        /// async void. It opens a cancelable, indeterminate ProgressDialog on the UI thread unless
        /// the activity is gone or finishing, then waits 30 seconds. If the flag is still set after
        /// that wait, it closes the dialog and clears IsSearching, so a lookup that never answers
        /// does not leave the dialog up.
        /// </summary>
        private async void ShowLoading(string barcode)
        {
            if (act == null)
                return;
            act?.RunOnUiThread(() =>
            {
                if (act == null || act.IsFinishing)
                {
                    return;
                }
                try
                {
                    progDialog = ProgressDialog.Show(act, "Searching...", "Searching " + barcode + "...", true, true);
                    progDialog?.SetMessage("Searching " + barcode + "...");
                    progDialog?.Show();
                }
                catch (System.Exception ex)
                {
                    StaticHolder.ReportCrash("ShowLoading:", ex);
                }
            });
            await Task.Delay(TimeSpan.FromSeconds(30));
            if (isShowLoadingScreen)
            {
                HideLoading();
                IsSearching = false;
            }
        }

        public bool IsSearching;
        /// <summary>
        /// Clears the flag at once, then dismisses the dialog on the UI thread if it is still
        /// showing; a dialog the user has already cancelled fails the IsShowing check. Calls made
        /// while the flag is false do nothing.
        /// </summary>
        private void HideLoading()
        {
            if (!isShowLoadingScreen)
                return;
            isShowLoadingScreen = false;
            act?.RunOnUiThread(() =>
            {
                if (progDialog != null && progDialog.IsShowing)
                {
                    try
                    {
                        progDialog.Dismiss();
                    }
                    catch (System.Exception ex)
                    {
                        StaticHolder.ReportCrash("HideLoading", ex);
                    }
                }
            });
        }

    }
}
