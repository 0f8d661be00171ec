/*
 * Turns one lookup result (ItemReturnInfo) into the result screen of MainActivity: the decision
 * colour, an optional spoken prompt, the rank text, the not-found message, which result panels are
 * visible, and the profit figure with its price cell highlighted. Several methods share selection
 * state: LastSelectedItemType, LastSelectedFbaType and SelectedCellIndexToHighlight pick a cell in
 * the offer table _trArray, and profitValue holds the figure that is shown.
 * HighlightTargetPriceBasedOnProfitTrigger sets that state from a trigger's target offer before it
 * shows the profit. DisplayProfitforBasic_AdvTriggers reads the state, falls back through other
 * offer types when no price is found, highlights the winning cell, and then restores the state it
 * started with.
 */
using Android.App;
using Android.Hardware;
using Android.OS;
using Android.Speech.Tts;
using Android.Util;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using AndroidX.AppCompat.App;
using HtmlAgilityPack;
using Interface.Models;
using Java.Util;
using MFStorageWebApiProxy;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Plugin.StoreReview;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Android.Views.View;
using Android.Graphics.Drawables;
using Android.Runtime;
using Interface;
using Java.Interop;
using Android.Graphics;
using Android.Text.Util;
using HtmlAgilityPack.CssSelectors.NetCore;

namespace AmazonPriceChecker_mono
{


    // ConfigurationChanges lists orientation, screen size, screen layout and hidden keyboard, so
    // Android does not recreate the activity for these changes and its fields stay as they are.
    // SingleInstance keeps a single instance of it in its own task.
    [Activity(Label = "@string/app_name",
   #region Manifest Header
              Theme = "@style/AppTheme.NoActionBar"
             , ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize
             , Icon = "@mipmap/ic_launcher", RoundIcon = "@mipmap/ic_launcherround"
              , Exported = false
              , LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, RequestLegacyExternalStorage = true)]
    #endregion
    public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler

    {

        /// <summary>
        /// Picks the decision colour in priority order. A RISKY restriction wins first. Next, a
        /// missing or rejecting advanced trigger falls back to the colour for the lookup's Result.
        /// Otherwise the choice depends on the ShowIndication preference.
        /// </summary>
        private void SetDecisionBackgroundColor(ItemReturnInfo returnInfo)
        {
            if (returnInfo.RestrictedItem == RestrictionType.RISKY)
            {
                // Passes a LookupReturnValue, so this goes to the overload that maps a lookup
                // value to a colour, not the Color overload below.
                SetDecisionBackgroundColor(LookupReturnValue.RISKY);
            }
            else if (Util.AdvTriggerIsNullOrReject(returnInfo.ItemResult))
            {
                // The trigger either gave no answer or rejected the item, so its colour is not
                // used; the colour comes from the overall Result value.
                SetDecisionBackgroundColor(returnInfo.Result);
            }
            else
            {
                if (PreferenceClass.ShowIndication)
                {
                    if (returnInfo.Result == LookupReturnValue.PROFIT_TEST)
                    {
                        // A PROFIT_TEST result always shows red, whatever colour the trigger
                        // itself carries.
                        SetDecisionBackgroundColor(AppColor.GetColor(AppColor.AppColorType.Red));
                    }
                    else
                    {
                        // The trigger that produced the decision supplies its own colour, so each
                        // trigger can have a distinct background.
                        SetDecisionBackgroundColor(returnInfo.ItemResult.TriggerUsed.Color);
                    }
                }
                else
                {
                    // With indication off, only _decisionLayout is set, to white. The Color
                    // overload is skipped, so _txtBuyInFastFBA and the rank layout keep their
                    // current colours and the buy text is not switched to black.
                    _decisionLayout.SetBackgroundColor(AppColor.GetColor(AppColor.AppColorType.White));
                    // Puts the decision texts back to orange on the white background.
                    ChangeDecisionTextColor();
                }
            }
        }

        /// <summary>
        /// Runs only when the voice-only preference is on and sound is not disabled. It speaks the
        /// built voice prompt for the item currently on screen (_itemReturnInfo) if that item was
        /// found. Otherwise it falls back to the OutputText of the result it was given.
        /// </summary>
        private async void SpeakVoiceCommand(ItemReturnInfo returnInfo)
        {
            if (PreferenceClass.VoiceOnly && !PreferenceClass.DisableSound)
            {
                if (_itemReturnInfo != null && _itemReturnInfo.Found)
                {
                    // QueueMode.Flush drops any utterance still queued, so a new scan interrupts
                    // the previous one instead of waiting behind it. Task.Run moves the Speak call
                    // off the UI thread.
                    await Task.Run(()
                        => _mts.Speak(StaticHolder.Engine.StartVoicePrompt(_itemReturnInfo), QueueMode.Flush, new Dictionary<string, string>()));
                }
                else if (!string.IsNullOrEmpty(returnInfo.OutputText))
                {
                    // Reached for results that were not found, or when no item is on screen; an
                    // empty message is never spoken.
                    await Task.Run(()
                        => _mts.Speak(returnInfo.OutputText, QueueMode.Flush, new Dictionary<string, string>()));
                }
            }
        }

        /// <summary>
        /// Refreshes the bird-view overlay from the on-screen position of _frameMain. The Task.Run
        /// only posts the work, because RunOnUiThread sends all of it back to the UI thread, where
        /// view positions may be read.
        /// </summary>
        private async void UpdateBirdView()
        {

            await Task.Run(() => RunOnUiThread(() =>
            {
                var wLocation = new int[2];
                // GetLocationOnScreen fills the array as {x, y}; only the y value at index 1 is
                // passed on, as the vertical offset for the bird view.
                _frameMain.GetLocationOnScreen(wLocation);
                BarFeatureHelper.UpdateBirdViewInfos(wLocation[1]);
                // Runs after UpdateBirdViewInfos, so the top info and the summary are built from
                // bird-view data that already has the new offset.
                UpdateBirdTopInfo();
                summaryUtils.UpdateUIWithData();

            }));
        }

        /// <summary>
        /// Shows the not-found text and makes any web URLs in it clickable through Linkify.
        /// Messages longer than 18 characters are left-aligned at 19sp so they wrap readably.
        /// Shorter ones are centred at 24sp; for example "Item not found" has 14 characters and is
        /// centred.
        /// </summary>
        private void ShowNotFoundError(ItemReturnInfo returnInfo)
        {
            var TxtNotFound = FindViewById<TextView>(Resource.Id.txtNotFound);
            TxtNotFound.Text = returnInfo.OutputText;
            var notFoundText = returnInfo.OutputText;
            Linkify.AddLinks(TxtNotFound, MatchOptions.WebUrls);
            if (notFoundText.Length > 18)
            {
                TxtNotFound.Gravity = GravityFlags.Left;
                TxtNotFound.SetTextSize(Android.Util.ComplexUnitType.Sp, 19);
            }
            else
            {
                TxtNotFound.Gravity = GravityFlags.Center;
                TxtNotFound.SetTextSize(Android.Util.ComplexUnitType.Sp, 24);
            }
        }

        /// <summary>
        /// Two routes lead to the profit. In profit-trigger mode with a target offer, the trigger's
        /// chosen offer is highlighted and its precomputed profit is used. In every other case the
        /// profit is computed from the current cell selection, and the flag tells that method when
        /// profit-trigger mode is on but gave no target offer.
        /// </summary>
        private void DisplayProfit(ItemReturnInfo returnInfo)
        {
            if (PreferenceClass.UseProfitTrigger && returnInfo.ItemResult.TargetOffer != null)
            {
                HighlightTargetPriceBasedOnProfitTrigger(returnInfo.ItemResult.TriggerUsed as ProfitTrigger, returnInfo.ItemResult.TargetOffer, returnInfo);
            }
            else
            {
                try
                {
                    // This argument is true only in profit-trigger mode without a target offer.
                    // DisplayProfitforBasic_AdvTriggers then skips the user's selection and goes
                    // straight to its fallback chain.
                    DisplayProfitforBasic_AdvTriggers(PreferenceClass.UseProfitTrigger && returnInfo.ItemResult.TargetOffer == null);
                }
                catch (NoSuchElementException)
                {
                    //this happens when there is no offer price for the selected offer type
                }
                catch (Exception ex)
                {
                    // Builds a crash report that names the barcode of the result being shown. The
                    // barcode is read only when SelectedWhichResultToDisplay is a valid index into
                    // ReturnInfos; otherwise "No Barcode" is kept.
                    try
                    {
                        var barcode = "No Barcode";
                        if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 0
                             && StaticHolder.SelectedWhichResultToDisplay >= 0 && StaticHolder.SelectedWhichResultToDisplay < StaticHolder.ReturnInfos.Length)
                        {
                            barcode = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].InputBarcode;
                        }
                        StaticHolder.ReportCrash($"Inside DoDisplayResult6: {barcode}:index={StaticHolder.SelectedWhichResultToDisplay}:length={StaticHolder.ReturnInfos.Length}", ex, nameof(DisplayProfit));
                    }
                    catch (Exception innerEx)
                    {
                        // If building or sending the first report throws, this catch reports that
                        // failure instead, so no exception leaves DisplayProfit.
                        StaticHolder.ReportCrash($"Inside DoDisplayResult7:", innerEx, nameof(DisplayProfit));
                    }
                }
            }
        }

        /// <summary>
        /// Records the scanned item in history on a background task. It skips the barcode when it
        /// equals HistoryAndFavorites.LastClickedBarcode, so opening an item from the history list
        /// does not add it again. It writes only when an activity is given and it holds
        /// WriteExternalStorage permission.
        /// </summary>
        public async void AddToFavorite(Android.App.Activity act, ItemReturnInfo returnInfo, string barcode)
        {

            if (barcode != HistoryAndFavorites.LastClickedBarcode)
            {
                await Task.Run(() =>
                {
                    try
                    {
                        if (act != null && PermissionHelper.HasPermissionFor(act, Android.Manifest.Permission.WriteExternalStorage))
                        {
                            try
                            {
                                // The stored price is the engine's lowest price for the result,
                                // and the rank is the short display form, not the raw number.
                                StaticHolder.HistoryManager.AddHistoryItem(
                                returnInfo.Title
                                , returnInfo.AmznMwsProductGroup
                                , barcode
                                , returnInfo.ImageUrl
                                , StaticHolder.Engine.GetLowestPrice(returnInfo)
                                , returnInfo.DisplaySalesRankInShort);
                            }
                            catch (Exception historyEx)
                            {
                                // A failure in the history store is reported here and does not
                                // reach the outer catch, which reports only failures of the
                                // permission check.
                                StaticHolder.ReportCrash("AddHistoryItem:", historyEx, nameof(AddToFavorite));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        StaticHolder.ReportCrash("AddToFavorite: ", ex, nameof(AddToFavorite));
                    }
                });
            }
        }

        /// <summary>
        /// Moves the highlight to the offer a profit trigger chose, updates the shared selection
        /// state, and shows that offer's precomputed profit and price. It does nothing when the
        /// trigger or target is missing, or when the offer type is Unknown.
        /// </summary>
        private void HighlightTargetPriceBasedOnProfitTrigger(ProfitTrigger trigger, ProfitTriggerTargetOffer targetOffer, ItemReturnInfo returnInfo)
        {
            if (trigger == null || targetOffer == null || targetOffer.OfferType == ProfitTriggerTargetOfferType.Unknown)
            {
                return;
            }
            // The three buy-box and retail types are header views, not table cells. Each one sets
            // its own negative SelectedCellIndexToHighlight in place of a row index and highlights
            // the top or bottom copy of its view, chosen by DisplayTitleOnTop.
            if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsUsedBb)
            {
                LastSelectedItemType = ItemOfferType.UsedBB;
                LastSelectedFbaType = FBAItemOfferType.Used;
                SelectedCellIndexToHighlight = -333;
                HighlightBackground(PreferenceClass.DisplayTitleOnTop ? _tvUsedBuyBox : _bottomUsedBuyBox);
            }
            else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsNewBb)
            {
                LastSelectedItemType = ItemOfferType.NewBB;
                LastSelectedFbaType = FBAItemOfferType.New;
                SelectedCellIndexToHighlight = -444;
                HighlightBackground(PreferenceClass.DisplayTitleOnTop ? _tvNewBuyBox : _bottomNewBuyBox);
            }
            else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsAmazon)
            {
                LastSelectedItemType = ItemOfferType.Amazon;
                LastSelectedFbaType = FBAItemOfferType.New;
                SelectedCellIndexToHighlight = -555;
                HighlightBackground(PreferenceClass.DisplayTitleOnTop ? _tvAmazonPrice : _bottomAmazonPrice);
            }
            else
            {
                // The column of the cell inside a table row depends on the layout. In three-column
                // mode, used MF is column 1, new MF is column 2 and FBA is column 0. In
                // four-column mode, used MF is 0, FBA used is 1, FBA new is 2 and new MF is 3.
                var selectOfferColumn = 0;
                TextView highlightView;
                if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsUsedOffer)
                {
                    LastSelectedItemType = ItemOfferType.Used;
                    LastSelectedFbaType = FBAItemOfferType.None;
                    // For MF offers the trigger's OfferIndex is used as the row index directly. A
                    // negative value is reported here and then turned away by the bounds check
                    // further down.
                    SelectedCellIndexToHighlight = targetOffer.OfferIndex;
                    if (SelectedCellIndexToHighlight < 0)
                    {
                        StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException(), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                    }

                    if (SelectedCellIndexToHighlight < 0)
                    {
                        StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException(), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                    }

                    if (PreferenceClass.IsThreeColumn)
                    {
                        selectOfferColumn = 1;
                    }
                    else
                    {
                        selectOfferColumn = 0;
                    }
                }
                else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsNewOffer)
                {
                    LastSelectedItemType = ItemOfferType.New;
                    LastSelectedFbaType = FBAItemOfferType.None;
                    SelectedCellIndexToHighlight = targetOffer.OfferIndex;
                    if (SelectedCellIndexToHighlight < 0)
                    {
                        StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException(), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                    }
                    if (PreferenceClass.IsThreeColumn)
                    {
                        selectOfferColumn = 2;
                    }
                    else
                    {
                        selectOfferColumn = 3;
                    }
                }
                else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsFBA)
                {
                    List<OfferType> usedOffers;
                    // When the trigger ignores new FBA offers, only offers whose Condition is not
                    // "N" are candidates. If that leaves none, the full FBA list is used, so the
                    // trigger can still point at a new offer.
                    if (trigger.IgnoreNewFBAOffers)
                    {
                        usedOffers = returnInfo.FBAOffers.Where(c => c.Condition != "N").ToList();
                        if (usedOffers.Count == 0)
                        {
                            usedOffers = returnInfo.FBAOffers;
                        }
                    }
                    else
                    {
                        usedOffers = returnInfo.FBAOffers;
                    }

                    // With no candidate offers there is nothing to highlight. The state of the
                    // trigger and offer is reported, and the method returns before any profit is
                    // shown.
                    if (usedOffers.Count() == 0)
                    {
                        var errMessage = returnInfo.FBAOffers.Count > 0 ? returnInfo.FBAOffers[0].LandedPrice.ToString() : "No FBA Offer";
                        StaticHolder.ReportCrash($"HighlightTargetPriceBasedOnProfitTrigger: {targetOffer.FailedMinPriceTest}; {returnInfo.FBAOffers.Count}; {trigger.IgnoreNewFBAOffers}; {errMessage}; {StaticHolder.JustDidLiveSearch}", new IndexOutOfRangeException(), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                        return;
                    }

                    // Clamps an out-of-range OfferIndex to the last candidate. For example, 3
                    // candidates with OfferIndex 5 give index 2. The clamped value is written back
                    // into targetOffer.
                    if (targetOffer.OfferIndex >= usedOffers.Count())
                    {
                        targetOffer.OfferIndex = usedOffers.Count() - 1;
                    }

                    var sOfferused = usedOffers[targetOffer.OfferIndex];

                    LastSelectedItemType = ItemOfferType.FBA;

                    // The row is found again by matching the chosen offer object in the list that
                    // the table shows for this layout. Three-column mode lists all FBA offers in
                    // one column.
                    if (PreferenceClass.IsThreeColumn)
                    {
                        SelectedCellIndexToHighlight = returnInfo.FBAOffers.ToList().IndexOf(sOfferused);
                        if (SelectedCellIndexToHighlight < 0)
                        {
                            StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException(), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                        }
                        selectOfferColumn = 0;
                    }
                    else
                    {
                        if (targetOffer.isUsedFBA)//very bad if use offerIndex
                        {
                            // In four-column mode, used and new FBA offers sit in separate
                            // columns. The row is therefore the offer's position among the non-"N"
                            // offers, not its position in the candidate list.
                            SelectedCellIndexToHighlight = returnInfo.FBAOffers.Where(c => c.Condition != "N").ToList().IndexOf(sOfferused);

                            if (SelectedCellIndexToHighlight < 0)
                            {
                                StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException(), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                            }
                            selectOfferColumn = 1;
                            LastSelectedFbaType = FBAItemOfferType.Used;
                        }
                        else
                        {
                            // New FBA offers: the row is the offer's position among the "N"
                            // offers, shown in column 2. If the offer is not among them, IndexOf
                            // returns -1 and the full trigger settings are reported.
                            SelectedCellIndexToHighlight = returnInfo.FBAOffers.Where(c => c.Condition == "N").ToList().IndexOf(sOfferused);

                            if (SelectedCellIndexToHighlight < 0)
                            {
                                StaticHolder.ReportCrash($"{trigger.CheckMinMFPrice}; {trigger.IgnoreNewFBAOffers}; {trigger.FBAOfferIndex}; {trigger.UsedOfferIndex};{trigger.NewOfferIndex}; {trigger.UseUsedOffer};{targetOffer.Price}; {targetOffer.OfferIndex}; {targetOffer.OfferType}", new IndexOutOfRangeException($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}"), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                            }
                            selectOfferColumn = 2;
                            LastSelectedFbaType = FBAItemOfferType.New;
                        }
                    }
                }

                // Guards the cell lookup. A row outside _trArray is reported, and the method
                // returns without highlighting or showing a profit.
                if (SelectedCellIndexToHighlight >= 0 && SelectedCellIndexToHighlight < _trArray.Count)
                {
                    highlightView = (_trArray[SelectedCellIndexToHighlight] as ViewGroup).GetChildAt(selectOfferColumn) as TextView;

                    HighlightBackground(highlightView);
                    // Runs only once a table cell has been highlighted; the buy-box branches above
                    // skip this restriction check.
                    CheckGeneralRestrictionOnThisItem(returnInfo);
                }
                else
                {
                    StaticHolder.ReportCrash($"{trigger.CheckMinMFPrice}; {trigger.IgnoreNewFBAOffers}; {trigger.FBAOfferIndex}; {trigger.UsedOfferIndex};{trigger.NewOfferIndex}; {trigger.UseUsedOffer};${targetOffer.Price}; {targetOffer.OfferIndex}; {targetOffer.OfferType};Row={SelectedCellIndexToHighlight}; Array={_trArray.Count}", new IndexOutOfRangeException($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}"), nameof(HighlightTargetPriceBasedOnProfitTrigger));
                    return;
                }
            }

            if (targetOffer.OfferType != ProfitTriggerTargetOfferType.Unknown)
            {
                // Uses the profit the trigger already computed for the target offer instead of
                // computing it again from the selection. The price label stays empty when the
                // target price is zero.
                profitValue = targetOffer.Profit;
                DisplayProfit(profitValue);
                _tvHighlightPrice.Text = targetOffer.Price != decimal.Zero ? $"{StaticHolder.CurrencySymbol}{targetOffer.Price}" : string.Empty;
            }
            else
            {
                tvFBAProfit.Text = string.Empty;
                tvMfProfit.Text = string.Empty;
            }
        }


        private ProfitTrigger MockTrigger()
        {
            var trig = ProfitTrigger.DefaultTriggers()[3];

            var targetOffer = new ProfitTriggerTargetOffer();

            targetOffer.OfferType = ProfitTriggerTargetOfferType.IsUsedOffer;
            targetOffer.Price = 34;
            targetOffer.Profit = new ProfitType();
            targetOffer.Profit.Value = "10.0";
            targetOffer.Profit.ProfitIsFromFBA = true;

            return trig;
        }

        private void DisplayRank(ItemReturnInfo returnInfo)
        {
            // A SalesRank of 0 means there is no rank. The label stays empty and becomes "No Rank"
            // below.
            var rankLabel = returnInfo.SalesRank == 0 ? string.Empty : returnInfo.DisplaySalesRankInShort;
            if (PreferenceClass.DisplayAvgRank && !string.IsNullOrEmpty(rankLabel))
            {
                // When average rank is enabled and a rank exists, the average is added after a
                // slash (for example "A/B"). It is not added when AvgSalesRank is 0.
                rankLabel += returnInfo.AvgSalesRank != 0 ? ("/" + returnInfo.DisplayAvgSalesRank) : "";
            }
            // The same text goes to both the header and the body rank views so they always match.
            _txtSalesRank.Text = tvHederSalesRank.Text = string.IsNullOrEmpty(rankLabel) ? "No Rank" : rankLabel;
        }

        public async override void OnLowMemory()
        {
            // Forces a full garbage collection on a worker thread when the system reports low
            // memory. The base handler runs after the collection completes.
            await Task.Run(() => GC.Collect());
            base.OnLowMemory();
        }


        /// <summary>
        /// Switches between the not-found state and the result state. It stores the choice in
        /// TableManuallyHidden. The title position preference decides whether the top or the bottom
        /// set of panels is changed.
        /// </summary>
        private void SetHidden(bool hide)
        {
            var LookupResults = FindViewById<TextView>(Resource.Id.txtNotFound);
            var TopMediaPriceLayout = FindViewById<FrameLayout>(Resource.Id.expandMediaPriceLayout);
            // The bottom copy of expandMediaPriceLayout is looked up inside _bottomTitleLayout,
            // because the same id also exists at the top of the screen.
            var BottomMediaPriceLayout = _bottomTitleLayout.FindViewById<FrameLayout>(Resource.Id.expandMediaPriceLayout);
            TableManuallyHidden = hide;
            if (hide)
            {
                _txtTitle.Visibility = ViewStates.Invisible;
                _profitRankLayout.Visibility = ViewStates.Invisible;
                topBirdView.Visibility = ViewStates.Invisible;
                _scrollViewTableRow.Visibility = ViewStates.Invisible;

                LookupResults.Visibility = ViewStates.Visible;
                _txtTitle.Gravity = GravityFlags.Left;
                // Clearing _itemReturnInfo makes SpeakVoiceCommand and SetDecisionBackgroundColor
                // treat the screen as having no item.
                _itemReturnInfo = null;

                if (PreferenceClass.DisplayTitleOnTop)
                {
                    TopMediaPriceLayout.Visibility = ViewStates.Invisible;
                    _topPriceWeightLayout.Visibility = ViewStates.Invisible;
                    _topTitleLayout.Visibility = ViewStates.Invisible;
                }
                else
                {
                    BottomMediaPriceLayout.Visibility = ViewStates.Invisible;

                    _bottomPriceWeightLayout.Visibility = ViewStates.Invisible;
                    // With the title at the bottom, the bottom capture button stays visible while
                    // the results are hidden.
                    _btnCaptureBottom.Visibility = ViewStates.Visible;
                    _txtBottomTitle.Visibility = ViewStates.Invisible;
                }
            }
            else
            {
                // The top media price layout is made visible before either branch below, whatever
                // the title position.
                TopMediaPriceLayout.Visibility = ViewStates.Visible;

                _txtTitle.Visibility = ViewStates.Visible;
                // Gone, unlike Invisible, also frees the space the not-found text took up, so the
                // result panels move into it.
                LookupResults.Visibility = ViewStates.Gone;
                _txtTitle.Gravity = GravityFlags.CenterHorizontal;

                //The user prefer not to display bird view, only show the top profit/rank info
                if (!PreferenceClass.HiddenMode)
                {
                    topBirdView.Visibility = ViewStates.Visible;
                    // _profitRankLayout is shown only while birdTopInfoDisplayed is false, so it
                    // and the bird top info do not appear at the same time.
                    if (birdTopInfoDisplayed)
                    {
                        _profitRankLayout.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        _profitRankLayout.Visibility = ViewStates.Visible;
                    }
                    _scrollViewTableRow.Visibility = ViewStates.Visible;
                    if (PreferenceClass.DisplayTitleOnTop)
                    {
                        TopMediaPriceLayout.Visibility = ViewStates.Visible;
                        _topPriceWeightLayout.Visibility = ViewStates.Visible;
                        _topTitleLayout.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        BottomMediaPriceLayout.Visibility = ViewStates.Visible;
                        _bottomPriceWeightLayout.Visibility = ViewStates.Visible;
                        _txtBottomTitle.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    // In hidden mode the bird view, profit/rank layout and table keep their
                    // current visibility. Only the title and media price panels are shown, and the
                    // price/weight row is kept invisible.
                    if (PreferenceClass.DisplayTitleOnTop)
                    {
                        _topPriceWeightLayout.Visibility = ViewStates.Invisible;
                        _topTitleLayout.Visibility = ViewStates.Visible;
                        TopMediaPriceLayout.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _bottomPriceWeightLayout.Visibility = ViewStates.Invisible;
                        _txtBottomTitle.Visibility = ViewStates.Visible;
                        BottomMediaPriceLayout.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        private global::Android.Graphics.Drawables.Drawable LastSelectedPriceBackground { get; set; }
        private Int32 LastSelectedPriceColor { get; set; }


        /******************************
          * FEATURE:  Enable Profit Calculator           
         ****************************/
        private void DisplayProfitforBasic_AdvTriggers(bool UseProfitTriggerButNoTargetOffer = false)
        {
            // Clears any earlier highlight first, so that only the cell chosen here ends up
            // highlighted.
            RemoveHighlight();
            int index = 0;
            string anErrMsg;
            decimal targetPrice;
            targetPrice = default(decimal);

            // Resolves the user's selected cell to a row that has a profit. If the selected row
            // has none, it searches toward row 0. If that search finds nothing it throws, which is
            // caught here and leaves targetPrice at 0, so the fallback chain below runs.
            if (!UseProfitTriggerButNoTargetOffer)// otherwise it will display error msg
            {
                try
                {
                    if (HasProfit(LastSelectedItemType, SelectedCellIndexToHighlight))
                    {
                        index = SelectedCellIndexToHighlight;
                    }
                    else
                    {
                        index = GetIndexOfAvailablePrice(LastSelectedItemType, SelectedCellIndexToHighlight);
                    }

                    profitValue = StaticHolder.GetProfit(LastSelectedItemType, index, LastSelectedFbaType, out targetPrice, out anErrMsg);

                }

                catch (Exception)
                {
                    targetPrice = 0;
                }
            }//we should be able to display MF or fBA
            // Saves the resolved selection so it can be restored at the end, because the fallback
            // chain overwrites the shared selection fields.
            var lastType = LastSelectedItemType;
            var lastIndex = index;
            var lastFBAIndex = LastSelectedFbaType;
            // Every fallback looks at row 0 only. The order is used MF, FBA used, FBA new, then
            // new MF, and the chain stops at the first call that returns a non-zero target price.
            // If all four return 0, profitValue is left from the new MF call.
            SelectedCellIndexToHighlight = 0;
            index = 0;
            if (targetPrice == 0)
            {
                LastSelectedItemType = ItemOfferType.Used;
                LastSelectedFbaType = FBAItemOfferType.None;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, index, LastSelectedFbaType, out targetPrice, out anErrMsg);
            }
            if (targetPrice == 0)
            {

                LastSelectedItemType = ItemOfferType.FBA;
                LastSelectedFbaType = FBAItemOfferType.Used;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, index, LastSelectedFbaType, out targetPrice, out anErrMsg);
            }
            if (targetPrice == 0)
            {

                LastSelectedItemType = ItemOfferType.FBA;
                LastSelectedFbaType = FBAItemOfferType.New;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, index, LastSelectedFbaType, out targetPrice, out anErrMsg);
            }
            if (targetPrice == 0)
            {

                LastSelectedItemType = ItemOfferType.New;
                LastSelectedFbaType = FBAItemOfferType.None;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, index, LastSelectedFbaType, out targetPrice, out anErrMsg);
            }

            // Shows whichever profit was found last. Only the FBA profit view is re-enabled here.
            DisplayProfit(profitValue);
            tvFBAProfit.Enabled = true;

            _tvHighlightPrice.Text = targetPrice != decimal.Zero ? $"{StaticHolder.CurrencySymbol}{targetPrice}" : string.Empty;
            // Highlights only when the table exists and a profit value was produced. Because index
            // was reset to 0 above, a table cell is taken from row 0 in the column of the type
            // that supplied the price.
            if (_trArray != null && !String.IsNullOrEmpty(profitValue.Value))
            {
                // index is passed by ref, so any clamping done inside GetLastSelectedPriceLabel
                // also becomes the highlighted row.
                LastSelectedPriceLabel = GetLastSelectedPriceLabel(ref index);

                if (LastSelectedPriceLabel != null)
                {
                    SelectedCellIndexToHighlight = index;
                    if (SelectedCellIndexToHighlight < 0)
                    {
                        StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException(), nameof(DisplayProfitforBasic_AdvTriggers));
                    }
                    HighlightView(LastSelectedPriceLabel);
                }
            }
            // Restores the type, FBA kind and row resolved before the fallback. Later calls then
            // start again from that selection and not from the fallback's choice. When the
            // fallback was forced, lastIndex is 0.
            LastSelectedItemType = lastType;
            index = lastIndex;
            LastSelectedFbaType = lastFBAIndex;
            SelectedCellIndexToHighlight = lastIndex;
            if (SelectedCellIndexToHighlight < 0 && PreferenceClass.UseProfitTrigger)
            {
                StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException(), nameof(DisplayProfitforBasic_AdvTriggers));
            }

        }


        /// <summary>
        /// Maps the current selection to the view that shows its price. Buy-box and retail types
        /// return a header view at once, without looking at the row. For table types the row index
        /// is clamped into range and the clamped value is written back through rowIndex. It returns
        /// null when the table has no rows.
        /// </summary>
        public TextView GetLastSelectedPriceLabel(ref int rowIndex)
        {
            var selectOfferColumn = 0;

            if (PreferenceClass.IsThreeColumn)
            {
                switch (LastSelectedItemType)
                {
                    case ItemOfferType.FBA:
                        // In three-column mode the column of each type comes from a user
                        // preference, not from a fixed position.
                        selectOfferColumn = PreferenceClass.FBAColumnPosition;
                        break;
                    case ItemOfferType.Used:
                        selectOfferColumn = PreferenceClass.USEDColumnPosition;
                        break;
                    case ItemOfferType.New:
                        selectOfferColumn = PreferenceClass.NEWColumnPosition;
                        break;
                    case ItemOfferType.UsedBB:
                        return PreferenceClass.DisplayTitleOnTop ? _tvUsedBuyBox : _bottomUsedBuyBox;
                    case ItemOfferType.NewBB:
                        return PreferenceClass.DisplayTitleOnTop ? _tvNewBuyBox : _bottomNewBuyBox;
                    case ItemOfferType.Amazon:
                        return PreferenceClass.DisplayTitleOnTop ? _tvAmazonPrice : _bottomAmazonPrice;

                }
            }
            else
            {
                switch (LastSelectedItemType)
                {
                    // In four-column mode, FBA takes column 1 for used and 2 for new, used MF
                    // takes 0 and new MF takes 3. Any other type keeps column 0.
                    case ItemOfferType.FBA: //fba
                        if (LastSelectedFbaType == FBAItemOfferType.Used)
                        {
                            selectOfferColumn = 1;
                        }
                        else
                        {
                            selectOfferColumn = 2;
                        }
                        break;
                    case ItemOfferType.Used://mf
                        selectOfferColumn = 0;
                        break;
                    case ItemOfferType.New: //mf new
                        selectOfferColumn = 3;

                        break;
                    case ItemOfferType.UsedBB:
                        return PreferenceClass.DisplayTitleOnTop ? _tvUsedBuyBox : _bottomUsedBuyBox;
                    case ItemOfferType.NewBB:
                        return PreferenceClass.DisplayTitleOnTop ? _tvNewBuyBox : _bottomNewBuyBox;
                    case ItemOfferType.Amazon:
                        return PreferenceClass.DisplayTitleOnTop ? _tvAmazonPrice : _bottomAmazonPrice;

                }
            }

            // Both out-of-range cases are reported and then clamped rather than thrown. For
            // example, rowIndex 7 with 5 rows becomes 4, and -2 becomes 0. With an empty table the
            // clamp gives -1 and the Count check below returns null.
            if (rowIndex >= _trArray.Count)
            {
                StaticHolder.ReportCrash($"rowIndex={rowIndex} _trArray={_trArray.Count} {selectOfferColumn}:selectOfferColumn", new IndexOutOfRangeException("GetLastSelectedPriceLabel"), nameof(GetLastSelectedPriceLabel));
                rowIndex = _trArray.Count - 1;
            }
            else
            {
                if (rowIndex < 0)
                {
                    StaticHolder.ReportCrash($"rowIndex is Negative! {rowIndex} {LastSelectedItemType} _trArray={_trArray.Count} selectOfferColumn={selectOfferColumn}", new IndexOutOfRangeException("GetLastSelectedPriceLabel"), nameof(GetLastSelectedPriceLabel));
                    rowIndex = 0;
                }
            }

            if (_trArray.Count > 0)
            {
                return ((_trArray[rowIndex] as ViewGroup).GetChildAt(selectOfferColumn) as TextView);
            }
            return null;
        }


        /// <summary>
        /// Walks from rowIndex down toward row 0 and returns the first row that has a profit for
        /// the type. For example, starting at 3 with no profit in rows 3 and 2 but a profit in row
        /// 1 gives 1. It throws NoSuchElementException when no row qualifies, including when
        /// rowIndex starts negative.
        /// </summary>
        private int GetIndexOfAvailablePrice(ItemOfferType type, int rowIndex)
        {
            while (rowIndex >= 0)
            {
                if (HasProfit(type, rowIndex))
                {
                    return rowIndex;
                }
                else
                {
                    rowIndex--;
                }
            }
            throw new NoSuchElementException($"no offer price for this itemtype: {type}");
        }

        private void ChangeDecisionTextColor()
        {
            // Puts the buy text, FBA profit and highlighted price back to orange; the Color
            // overload may then override the buy text.
            _txtBuy.SetTextColor(Interface.Models.AppColor.GetColor(AppColor.AppColorType.Orange));
            tvFBAProfit.SetTextColor(Interface.Models.AppColor.GetColor(AppColor.AppColorType.Orange));
            _tvHighlightPrice.SetTextColor(Interface.Models.AppColor.GetColor(AppColor.AppColorType.Orange));
        }

        /// <summary>
        /// Applies one colour to both decision backgrounds. It then resets the text colours and,
        /// when an item is on screen, colours the rank layout by its media type and rank. Start and
        /// end are logged under the performance tag.
        /// </summary>
        private void SetDecisionBackgroundColor(Android.Graphics.Color decision)
        {
            Android.Util.Log.Debug(Interface.StaticHolder.PerformanceLog, "Start SetDecisionBackgroundColor ");
            _decisionLayout.SetBackgroundColor(decision);
            _txtBuyInFastFBA.SetBackgroundColor(decision);

            // Runs before the white check, so that on a white background the black buy text is set
            // last and is not overwritten by orange.
            ChangeDecisionTextColor();

            if (decision == Android.Graphics.Color.White)
            {
                _txtBuy.SetTextColor(Android.Graphics.Color.Black);
            }

            if (_itemReturnInfo != null)
            {
                // Skipped when _itemReturnInfo is null, for example after SetHidden(true) has
                // cleared it.
                SetRankLayoutColor(GetColorForMediaType(_itemReturnInfo.MediaType, _itemReturnInfo.ItemResult.Rank));
            }
            Android.Util.Log.Debug(Interface.StaticHolder.PerformanceLog, "End SetDecisionBackgroundColor ");
        }

    }
}
