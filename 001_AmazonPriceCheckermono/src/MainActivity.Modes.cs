/*
 * Drives how the main screen reacts to the current mode and preferences: hidden mode, the history
 * chart, where the barcode bar sits, the country flag, the background colour and the
 * operation-mode label. Most methods read shared static state, namely PreferenceClass settings and
 * StaticHolder.ReturnInfos with its SelectedWhichResultToDisplay index, and then only toggle
 * visibility or move views, so they can be called again safely. Flags such as isBarcodeInBottom
 * and isGestureForFlagAdded stop repeated calls from moving views or adding handlers twice.
 * Scanner, voice and Bluetooth flows ask for a runtime permission, and the answer comes back by
 * request code to OnRequestPermissionsResult. Messages from other components are moved onto the UI
 * thread before they change the screen.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using AndroidX.AppCompat.App;
using Interface;
using WearHelperLib;
using WebApiLib;
using AmazonPriceChecker_mono.GoogleVision;
using Java.Lang;
using System.Diagnostics;
using System.Threading.Tasks;
using AndroidX.ViewPager.Widget;
using Xamarin.Essentials;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Interface.Models;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using OxyPlot;
using OxyPlot.Xamarin.Android;
using Plugin.CurrentActivity;
using OxyPlot.Series;
using OxyPlot.Axes;
using Plugin.StoreReview;
using Util = Interface.Util;
using Newtonsoft.Json;
using Android.Media;
using static Android.Views.View;
using WebApiLib;
using Xamarin.Essentials;
using Uri = Android.Net.Uri;

namespace AmazonPriceChecker_mono {
    public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler {
        /// <summary>
        /// Decides whether the selected result's sales history chart should be shown, and loads the
        /// history in the background if needed. It is marked async but awaits nothing itself. The
        /// Task.Run is not awaited, so the method returns before the history fetch ends.
        /// </summary>
        private async Task CheckChartViewAsync () {
            // Hiding first means a chart from an earlier result disappears even when one of the
            // checks below returns early.
            CloseChart ();
            // TestChart overrides both hidden mode and the ShowHistoryChart preference.
            if (!PreferenceClass.HiddenMode || TestChart) {
                if (!PreferenceClass.ShowHistoryChart && !TestChart) {
                    return;
                }

                if (StaticHolder.ReturnInfos == null || StaticHolder.ReturnInfos.Length == 0) {
                    return;
                }

                // A chart is shown after a live search. In LV or MR mode it is shown only when the
                // first result, index 0 and not the selected one, is an accept, profitable, buy,
                // script-passed, lock or network-error outcome.
                if (StaticHolder.JustDidLiveSearch || ((PreferenceClass.OperationMode == OperationModeType.LV || PreferenceClass.OperationMode == OperationModeType.MR) && (StaticHolder.ReturnInfos [0].Result == LookupReturnValue.AcceptLookupResult || StaticHolder.ReturnInfos [0].Result == LookupReturnValue.ProfitablePassedAdvancedTrigger || StaticHolder.ReturnInfos [0].Result == LookupReturnValue.Buy || StaticHolder.ReturnInfos [0].Result == LookupReturnValue.ScriptPassed || StaticHolder.ReturnInfos [0].Result == LookupReturnValue.ProfitablePassedLock || StaticHolder.ReturnInfos [0].Result == LookupReturnValue.NetworkError))) {

                    // Runs off the UI thread so the history fetch does not block the screen. Views
                    // are only touched inside the RunOnUiThread callback below.
                    Task.Run (async () => {
                        // Fetches history only when the selected result has none yet. Results that
                        // already carry a HistoryList skip the network call.
                        if (
                            StaticHolder.ReturnInfos [
                                StaticHolder.SelectedWhichResultToDisplay].HistoryList == null ||
                            StaticHolder.ReturnInfos [
                                StaticHolder.SelectedWhichResultToDisplay].HistoryList.Count == 0) {
                            // The true argument is passed as it stands to the engine. The history
                            // is read back from the same ReturnInfos entry afterwards, so the call
                            // is expected to fill it in place.
                            await StaticHolder.Engine.
                            GetHistoryData (
                                    StaticHolder.ReturnInfos [
                                        StaticHolder.SelectedWhichResultToDisplay], true);
                        }

                        RunOnUiThread (() => {
                            try {
                                // Checked again because the fetch may have left HistoryList null
                                // or empty. A failure while drawing is reported, not thrown, since
                                // nothing awaits this task.
                                if (StaticHolder.ReturnInfos [
                                        StaticHolder.SelectedWhichResultToDisplay].HistoryList != null &&
                                    StaticHolder.ReturnInfos [
                                        StaticHolder.SelectedWhichResultToDisplay].HistoryList.Count > 0)
                                    LoadHistoryChartInThumbImage ();
                            } catch (System.Exception e) {
                                StaticHolder.ReportCrash ("LoadHistoryChartInThumbImage:", e, 2782, "CheckChartViewAsync");
                            }
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Builds the chart model for the selected result and shows the chart panel with its close
        /// button. If the util reports no values, the panel stays hidden unless TestChart is set.
        /// </summary>
        private void LoadHistoryChartInThumbImage () {
            if ((StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0 &&
                    StaticHolder.ReturnInfos [StaticHolder.SelectedWhichResultToDisplay].HistoryList != null &&
                    StaticHolder.ReturnInfos [
                        StaticHolder.SelectedWhichResultToDisplay].HistoryList.Count > 0) || TestChart) {
                var item = StaticHolder.ReturnInfos [StaticHolder.SelectedWhichResultToDisplay];

                bool hasValues;
                // RefreshChartModelForThumbHistoryImage fills util.ChartModel and says through
                // hasValues whether there is anything to plot. The model is read from util
                // afterwards, not returned.
                util.RefreshChartModelForThumbHistoryImage (item, out hasValues);

                if (!hasValues && !TestChart) {
                    return;
                }

                salesRankchartView.Model = util.ChartModel;
                closeSalesChart.Visibility = ViewStates.Visible;
                layoutSalesRankChart.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Uses Gone rather than Invisible so the chart takes no layout space while closed.
        /// </summary>
        void CloseChart () {
            closeSalesChart.Visibility = ViewStates.Gone;
            layoutSalesRankChart.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Only turns the summary fields and flip-view swiping back on outside hidden mode. Turning
        /// them off is done in CheckHiddenMode.
        /// </summary>
        private void DisableAndEnableBirdView () {
            var salesRank = FindViewById<TextView> (Resource.Id.summary_sales_rank);
            var seller = FindViewById<TextView> (Resource.Id.summary_seller_count);
            var fba = FindViewById<TextView> (Resource.Id.summary_fba_count);

            if (!PreferenceClass.HiddenMode) {
                salesRank.Enabled = true;
                seller.Enabled = true;
                fba.Enabled = true;
                _flipView.SetSwipeable (true);
            }
        }

        /// <summary>
        /// Reads HasCountryChanges but does not clear it. UpdateCountryFlag is what resets the
        /// flag, so if that runs first this method does nothing.
        /// </summary>
        private void CheckCountryChanges () {
            if (HasCountryChanges && !PreferenceClass.HideRestrictedNotificationMethod) {
                if (_txtPurchaseCurrencySymbol != null) {
                    _txtPurchaseCurrencySymbol.Text = StaticHolder.CurrencySymbol;
                }

                // Redraws the current profit so it picks up the new currency symbol.
                DisplayProfit (profitValue);
            }
        }

        /// <summary>
        /// Moves the barcode input between the large top input group and the bottom bar to match
        /// DisplayTitleOnTop. isBarcodeInBottom records where it is now, so a repeated call with
        /// the same setting changes nothing. Calling RemoveView and AddView on a view already in
        /// that place would throw on Android, because a view can have only one parent.
        /// </summary>
        private void CheckInputBarcode () {
            var largeLayoutInputGroup = FindViewById<LinearLayout> (Resource.Id.large_layout_input_group);
            var bottomBarcodeLayout = _bottomTitleLayout.FindViewById<LinearLayout> (Resource.Id.bottombartwo);
            var barcodeLayout = FindViewById<RelativeLayout> (Resource.Id.inputgroup);
            var bottomLayoutWeight = _bottomTitleLayout.FindViewById<LinearLayout> (Resource.Id.bottomlayoutweight);
            var bottomIconLayout = _bottomTitleLayout.FindViewById<LinearLayout> (Resource.Id.iconlayout);

            if (!PreferenceClass.DisplayTitleOnTop) {
                // Title at the bottom: the barcode input moves into the bottom bar, and the menu
                // icon gets weight 1 to fill the space it left.
                if (!isBarcodeInBottom) {
                    largeLayoutInputGroup.RemoveView (barcodeLayout);
                    var layoutIconParams = (LinearLayout.LayoutParams)
                    _ivMenu.LayoutParameters;
                    layoutIconParams.Weight = 1f;
                    _ivMenu.LayoutParameters = layoutIconParams;

                    var barcodeLayoutParams = (LinearLayout.LayoutParams) barcodeLayout.LayoutParameters;
                    // In the bottom bar the input sits on the other side, so a left margin of 8
                    // becomes a right margin of 8 and a left margin of 0.
                    if (barcodeLayoutParams.LeftMargin > 0) {
                        //Swap the left and right margin
                        barcodeLayoutParams.RightMargin = barcodeLayoutParams.LeftMargin;
                        barcodeLayoutParams.LeftMargin = 0;
                    }

                    bottomBarcodeLayout.AddView (barcodeLayout, 0, barcodeLayout.LayoutParameters);
                    // tvBottomWeight is moved from the icon row to the weight row, inverting what
                    // the else branch does.
                    bottomIconLayout.RemoveView (tvBottomWeight);
                    bottomLayoutWeight.AddView (tvBottomWeight, 0);
                    isBarcodeInBottom = true;
                }
            } else {
                if (isBarcodeInBottom) {
                    // Title on top: every step of the branch above is undone, putting the input
                    // back at child index 2 of the top group.
                    bottomBarcodeLayout.RemoveView (barcodeLayout);
                    var barcodeLayoutParams = (LinearLayout.LayoutParams) barcodeLayout.LayoutParameters;
                    // Mirror of the earlier swap: a right margin of 8 becomes a left margin of 8.
                    if (barcodeLayoutParams.RightMargin > 0) {
                        //Swap the left and right margin
                        barcodeLayoutParams.LeftMargin = barcodeLayoutParams.RightMargin;
                        barcodeLayoutParams.RightMargin = 0;
                        barcodeLayout.LayoutParameters = barcodeLayoutParams;
                    }

                    largeLayoutInputGroup.AddView (barcodeLayout, 2);
                    var layoutIconParams = (LinearLayout.LayoutParams)
                    _ivMenu.LayoutParameters;
                    layoutIconParams.Weight = 0f;
                    _ivMenu.LayoutParameters = layoutIconParams;

                    bottomLayoutWeight.RemoveView (tvBottomWeight);
                    bottomIconLayout.AddView (tvBottomWeight, 0);
                    isBarcodeInBottom = false;
                }
            }
        }

        /// <summary>
        /// With indications on, the buy text is shown only while the trigger layout is invisible,
        /// so the two don't overlap. With indications off, the text is hidden and the decision area
        /// goes back to the main background colour.
        /// </summary>
        private void CheckIndication () {
            if (PreferenceClass.ShowIndication) {
                if (_viewTriggerLayout.Visibility == ViewStates.Invisible) {
                    _txtBuy.Visibility = ViewStates.Visible;
                }
            } else {
                _txtBuy.Visibility = ViewStates.Gone;

                _decisionLayout.SetBackgroundColor (AppColor.GetColor (AppColor.AppColorType.MainBG));
                ChangeDecisionTextColor ();
            }
        }

        /// <summary>
        /// Static, so a country chosen in another activity is seen here. UpdateCountryFlag clears
        /// it once the new flag has been handled.
        /// </summary>
        public static bool HasCountryChanges { get; set; }

        /// <summary>
        /// Shows the flag for the current country, and only changes the image when the country
        /// differs from _previousCountryFlagDisplayed. With keepPreviousCountryFlagDisplayed set
        /// and no pending change, the last flag shown stays. Example: previous UK, current US, no
        /// change pending: the flag stays UK. If a change is pending, the flag is cleared and US is
        /// shown.
        /// </summary>
        private void UpdateCountryFlag (bool keepPreviousCountryFlagDisplayed = false) {
            var country = PreferenceClass.CurrentCountry;
            if (keepPreviousCountryFlagDisplayed && !HasCountryChanges) {
                //Stops the flag to display US if not of our concern
                if (_previousCountryFlagDisplayed != StaticHolder.SupportedCountry.None) {
                    country = _previousCountryFlagDisplayed;
                }
            } else if (HasCountryChanges) {
                HasCountryChanges = false;
                country = PreferenceClass.CurrentCountry;
            }

            if (_previousCountryFlagDisplayed != country) {
                _previousCountryFlagDisplayed = country;
                var flagResourceId = GetCountryFlag (this, country);
                // GetIdentifier returns 0 when there is no drawable by that name, and then the old
                // image is kept.
                if (flagResourceId != 0) {
                    imgFlag.SetImageResource (flagResourceId);
                }

                // Attaches the click handler only once, so repeated country changes do not open
                // the selection screen several times per tap.
                if (!isGestureForFlagAdded) {
                    isGestureForFlagAdded = true;

                    imgFlag.Click += (s, e) => {
                    StartActivity(typeof(CountrySelectionActivity));  
                    };
                }
            }
        }

        /// <summary>
        /// Turns a country into a drawable resource id by looking up its flag name and lowering its
        /// case, since Android resource names are lower case. It returns 0 when the flag name is
        /// empty or no drawable matches.
        /// </summary>
        public static int GetCountryFlag (Activity act, StaticHolder.SupportedCountry country) {
            string flagName = countryFlags [country];
            if (!string.IsNullOrEmpty (flagName)) {
                int resId = act.Resources.GetIdentifier (flagName.ToLower (), "drawable", act.PackageName);
                return resId;
            }

            return 0;
        }

        protected override void OnPause () {
            // Keeps activityVisible false while paused, so scans from SMGhelper_Scanned are
            // ignored until the activity is visible again.
            activityVisible = false;
            PreferenceClass.PersistValues ();
            if (mSensorManager != null) {
                // Unregisters the sensor listener so sensor callbacks stop while the activity is
                // not in the foreground.
                mSensorManager.UnregisterListener (this);
            }
            base.OnPause ();
        }

        protected override void OnUserLeaveHint () {
            base.OnUserLeaveHint ();
            // Plays a sound when the user leaves the app while the screen is locked.
            if (IsBlocked) {
                StaticHolder.SoundEngine.PlaySound (Resource.Raw.al);
            }
        }

        /// <summary>
        /// Clears the shared results and removes this activity's handlers from the engine,
        /// singletons and static events. Without this, they would keep the destroyed activity alive
        /// and call into it.
        /// </summary>
        protected override void OnDestroy () {
            base.OnDestroy ();
            StaticHolder.ReturnInfos = null;
            StaticHolder.Engine.EvtPerformLive -= RespondToLive;
            StaticHolder.Engine.EvtFinishLookUp -= FinishLookup;
            StaticHolder.Engine.EvtCheckVersion -= HandleEvtCheckVersion;
            StaticHolder.Engine.EvtReportStatus -= _engine_EvtReportStatus;
            WearManager.Instance.Stop ();
            WearManager.Instance.MessageReceived -= Instance_MessageReceived;
            ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated -= Instance_RemoteUserMemberUpdated;
            ProfitTriggerSyncManager.Instance.RemoteDefaultTriggerSetUpdated -= Instance_RemoteDefaultTriggerSetUpdated;
            MessageCenter.AlertAppear -= alertAppearHandler;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironmentOnUnhandledException;
            // _mts is shut down and then set to null, so it must not be used after destruction.
            _mts.Shutdown();
            _mts = null;
        }

        /// <summary>
        /// Called when a newer version is reported. The update icon is shown on the UI thread.
        /// Accepting the alert opens the store URL for a result. Both answers go on to
        /// LaunchPopups, so the later popups appear either way.
        /// </summary>
        private void HandleEvtCheckVersion (string version, string message) {
            RunOnUiThread (() => _ivUpdate.Visibility = ViewStates.Visible);
            this.ShowAlert (message, $"{version} is available. Do you want to upgrade ?", () => {
            var uri = Android.Net.Uri.Parse(StaticHolder.AppStoreURL);
            var intent = new Intent(Intent.ActionView, uri);
            StartActivityForResult(intent, RequestCodeForDownloadingUpdate);
            LaunchPopups();
            }, true, () => {
            LaunchPopups();
            });
        }

        /// <summary>
        /// Saves the mode before refreshing the labels, because SetModeDrawable reads it back from
        /// PreferenceClass.
        /// </summary>
        private void SetMode (OperationModeType type) {
            PreferenceClass.OperationMode = type;
            SetModeDrawable ();
        }

        /// <summary>
        /// Both mode buttons show the enum member's name. Either one may be null if that layout is
        /// not present, and then it is skipped.
        /// </summary>
        private void SetModeDrawable () {
            string modeType = PreferenceClass.OperationMode.ToString ();
            if (!string.IsNullOrEmpty (modeType)) {
                if (_btnOperationMode != null) {
                    _btnOperationMode.Text = modeType;
                }

                if (_btnOperationModeBottom != null) {
                    _btnOperationModeBottom.Text = modeType;
                }
            }
        }

        /// <summary>
        /// Hides the bird view, the profit rank and whichever price/weight row matches the title
        /// position. It does nothing outside hidden mode.
        /// </summary>
        void ChangeMainUIForHidden () {
            if (PreferenceClass.HiddenMode) {
                topBirdView.Visibility = ViewStates.Invisible;
                _profitRankLayout.Visibility = ViewStates.Gone;
                if (PreferenceClass.DisplayTitleOnTop) {
                    _topPriceWeightLayout.Visibility = ViewStates.Gone;
                } else {
                    _bottomPriceWeightLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Parses the saved colour name without regard to case. Enum.Parse throws if the name is
        /// not an AppColorType member. The same colour is applied to the three main layouts and to
        /// the system status and navigation bars.
        /// </summary>
        void SetAppBackgroundColor () {
            string appBackgroundColor = PreferenceClass.AppBackgroundColor;
            AppColor.AppColorType whichColor =
                (AppColor.AppColorType) System.Enum.Parse (typeof(AppColor.AppColorType), appBackgroundColor, true);
            Color color = AppColor.GetColor (whichColor);
            var mainLayout = FindViewById<LinearLayout> (Resource.Id.large_layout_input_group);
            var secondLayout = FindViewById<RelativeLayout> (Resource.Id.layout_title_screen);
            var summaryLayout = summaryView.FindViewById<RelativeLayout>(Resource.Id.summary_group);
            mainLayout.SetBackgroundColor (color);
            secondLayout.SetBackgroundColor (color);
            summaryLayout.SetBackgroundColor (color);
            BaseActivity.SetStatusBarAndNavigationColor (this, color);
        }

        /// <summary>
        /// Only makes views visible again. It never hides anything, and it does nothing in hidden
        /// mode.
        /// </summary>
        void RevertMainUIFormHidden () {
            if (!PreferenceClass.HiddenMode) {
                if (_decisionLayout.Visibility != ViewStates.Visible) _decisionLayout.Visibility = ViewStates.Visible;
                if (topBirdView.Visibility != ViewStates.Visible) {
                    topBirdView.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Switches the whole main screen between hidden mode and normal mode, and keeps the
        /// selected result index within range. Hidden mode hides or disables the detail views and
        /// shows a single check or cross icon. Normal mode brings the views back based on whether
        /// the selected result was found. Both paths end by refreshing the profit view.
        /// </summary>
        void CheckHiddenMode (bool initial = false) {
            var salesRank = FindViewById<TextView> (Resource.Id.summary_sales_rank);
            var seller = FindViewById<TextView> (Resource.Id.summary_seller_count);
            var fba = FindViewById<TextView> (Resource.Id.summary_fba_count);

            var layoutHidden =  FindViewById<RelativeLayout> (Resource.Id.layout_hidden);
            if (PreferenceClass.HiddenMode) {
                layoutHidden.Visibility = ViewStates.Visible;

                {
                    _ivMulti.Visibility = ViewStates.Gone;
                    _ivSelectedLinkIcon.Visibility = ViewStates.Invisible;
                    _ivBookScouter.Visibility = ViewStates.Invisible;
                    _ivLink.Visibility = ViewStates.Invisible;
                    _ivUpdate.Visibility = ViewStates.Invisible;
                    _ivDashboard.Visibility = ViewStates.Invisible;
                    btnCheckRestriction.Visibility = ViewStates.Invisible;
                    _targetLabel.Visibility = ViewStates.Invisible;
                    _tvHighlightPrice.Visibility = ViewStates.Invisible;
                    _profitRankLayout.Visibility = ViewStates.Invisible;
                    topBirdView.Visibility = ViewStates.Invisible;
                    if (PreferenceClass.DisplayTitleOnTop) {
                        _topPriceWeightLayout.Visibility = ViewStates.Invisible;
                        _bottomPriceWeightLayout.Visibility = ViewStates.Gone;
                    } else {
                        _topPriceWeightLayout.Visibility = ViewStates.Gone;
                        _bottomPriceWeightLayout.Visibility = ViewStates.Invisible;
                    }
                    // Resets the flip view to its first page and locks swiping, so hidden mode
                    // always shows the same page.
                    _flipView.SetCurrentItem (0, false);
                    salesRank.Enabled = false;
                    seller.Enabled = false;
                    fba.Enabled = false;
                    _flipView.SetSwipeable (false);
                    _flipView.Visibility = ViewStates.Invisible;

                    HideChartAndBuyback ();
                }

                // Clamps the index to both ends. Example: with 3 results, -1 becomes 0 and 5
                // becomes 2, so the icon always reflects a real result.
                if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0) {
                    if (StaticHolder.SelectedWhichResultToDisplay < 0) {
                        StaticHolder.SelectedWhichResultToDisplay = 0;
                    } else if (StaticHolder.SelectedWhichResultToDisplay >= StaticHolder.ReturnInfos.Length) {
                        StaticHolder.SelectedWhichResultToDisplay = StaticHolder.ReturnInfos.Length - 1;
                    }
                    SetHiddenIcon(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result);
                } else {
                    // With no results, Unknown falls to the default case of SetHiddenIcon and both
                    // icons are hidden.
                    SetHiddenIcon(LookupReturnValue.Unknown);
                }
            } else {
                layoutHidden.Visibility = ViewStates.Gone;
                _ivSelectedLinkIcon.Visibility = ViewStates.Visible;
                _ivBookScouter.Visibility = ViewStates.Visible;
                _ivLink.Visibility = ViewStates.Visible;
                _ivDashboard.Visibility = ViewStates.Visible;
                btnCheckRestriction.Visibility = ViewStates.Visible;
                _targetLabel.Visibility = ViewStates.Visible;
                _tvHighlightPrice.Visibility = ViewStates.Visible;

                if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0) {
                    // Only the upper bound is checked here. An index past the end is reported and
                    // reset to 0, not to the last item: with 3 results, 5 becomes 0.
                    if (StaticHolder.SelectedWhichResultToDisplay >= StaticHolder.ReturnInfos.Length) {
                        StaticHolder.ReportCrash(
                            $"CheckHiddenMode {StaticHolder.SelectedWhichResultToDisplay} {StaticHolder.ReturnInfos.Length}",
                            new System.IndexOutOfRangeException(), 3278, "CheckHiddenMode");
                        StaticHolder.SelectedWhichResultToDisplay = 0;
                    }

                    if (StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Found) {
                        topBirdView.Visibility = ViewStates.Visible;
                        // The bird view and the profit view share the top area, so when the bird
                        // info is shown the profit views are hidden, and the other way round.
                        if (birdTopInfoDisplayed) {
                            topProfitView.Visibility = ViewStates.Invisible;
                            _profitRankLayout.Visibility = ViewStates.Invisible;
                        } else {
                            topProfitView.Visibility = ViewStates.Visible;
                            _profitRankLayout.Visibility = ViewStates.Visible;
                        }
                    }
                }

                if (PreferenceClass.DisplayTitleOnTop) {
                    _topPriceWeightLayout.Visibility = ViewStates.Visible;
                    _bottomPriceWeightLayout.Visibility = ViewStates.Gone;
                } else {
                    _topPriceWeightLayout.Visibility = ViewStates.Gone;
                    // With the title at the bottom, the price/weight row appears only for a found
                    // result. Otherwise it keeps its earlier visibility.
                    if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0 &&
                        StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Found) {
                        _bottomPriceWeightLayout.Visibility = ViewStates.Visible;
                    }
                }
                salesRank.Enabled = true;
                seller.Enabled = true;
                fba.Enabled = true;
                _flipView.SetSwipeable (true);
                _flipView.Visibility = ViewStates.Visible;
                // The chart and buyback views are only restored when neither pager is on page 1.
                if (_flipView.CurrentItem != 1 && mainPager.CurrentItem != 1) {
                    RestoreChartAndBuyback ();
                }
            }

            UpdateProfitView ();
        }

        /// <summary>
        /// Does nothing outside hidden mode. Profitable, advanced-trigger and script-passed results
        /// show xicon_hidden, and NotProfitable and a trigger's Reject show icon_hidden. Every other
        /// result, including the basic-trigger accept and lock outcomes, shows neither.
        /// </summary>
        private void SetHiddenIcon(LookupReturnValue lookupReturnValue) {
            if (!PreferenceClass.HiddenMode)
                return;
            var checkIcon = FindViewById<ImageView>(Resource.Id.icon_hidden);
            var xMarkIcon = FindViewById<ImageView>(Resource.Id.xicon_hidden);
            switch (lookupReturnValue) {
                case LookupReturnValue.AcceptLookupResult:
                case LookupReturnValue.ProfitablePassedAdvancedTrigger:
                case LookupReturnValue.ScriptPassed:
                    checkIcon.Visibility = ViewStates.Invisible;
                    xMarkIcon.Visibility = ViewStates.Visible;
                    CenterHiddenIconInScreen(xMarkIcon);
                    break;
                case LookupReturnValue.NotProfitable:
                case LookupReturnValue.Reject:
                    checkIcon.Visibility = ViewStates.Visible;
                    xMarkIcon.Visibility = ViewStates.Invisible;
                    CenterHiddenIconInScreen(checkIcon);
                    break;
                default:
                    checkIcon.Visibility = ViewStates.Invisible;
                    xMarkIcon.Visibility = ViewStates.Invisible;
                    break;
            }
        }

        /// <summary>
        /// Sizes the icon to 40% of the screen width and sets a top margin that places it in the
        /// middle of the space left in the hidden layout. Example: width 1080 gives 432. Hidden
        /// layout 1800, barcode row 150, bottom bar 120 and title 200 leave 1330. The top margin is
        /// 665 - 216 = 449.
        /// </summary>
        void CenterHiddenIconInScreen(ImageView img) {
            var hiddenLayout = FindViewById<RelativeLayout>(Resource.Id.layout_hidden);
            var descRowTwo = FindViewById<LinearLayout>(Resource.Id.desclayoutrow2);
            var barcodeRow = FindViewById<LinearLayout>(Resource.Id.barcodelayout);
            var bottomBarcodeRow = FindViewById<LinearLayout> (Resource.Id.bottombartwo);
            var titleScreenLayout = FindViewById<RelativeLayout>(Resource.Id.layout_title_screen);
            var p = (ViewGroup.MarginLayoutParams) img.LayoutParameters;

            // Uses the system display metrics, so the full screen width is used even when the
            // activity is narrower.
            var screenWidth = Resources.System.DisplayMetrics.WidthPixels;
            var dpSize = screenWidth * 0.4;

            //https://stackoverflow.com/questions/45448742/get-height-width-in-dp-of-backgroundresource/45448813
            int barcodeRowHeight = 0;
            int descRowTwoHeight = 0;
            // Only one of these terms applies: the barcode row height when the title is at the
            // bottom, or half of the second description row when it is on top.
            if (!PreferenceClass.DisplayTitleOnTop) {
                barcodeRowHeight = barcodeRow.Height;
            } else {
                descRowTwoHeight = descRowTwo.Height / 2;
            }

            // View heights are those of the last layout pass, and are 0 if the views have not been
            // laid out yet.
            var rowLayoutRowHeight = hiddenLayout.Height - (barcodeRowHeight + bottomBarcodeRow.Height + titleScreenLayout.Height);
            // Integer half of the free height minus half the icon size. It can go negative if the
            // icon is taller than the free space.
            var newScreenTopMargin = (rowLayoutRowHeight / 2) - (dpSize / 2);
            p.Height = (int) dpSize;
            p.Width = (int) dpSize;
            p.TopMargin = (int) newScreenTopMargin + descRowTwoHeight;

            img.LayoutParameters = p;
        }

        /// <summary>
        /// Does nothing while the screen is locked. Both the system and the custom keyboards are
        /// closed so they do not cover the scanner.
        /// </summary>
        private void StartScanning () {
            if (IsBlocked) {
                return;
            }

            HideKeyBoard ();
            customKeyboardHelper.Hide ();
            StartScanner ();
        }

        /// <summary>
        /// Asks for the camera permission if it is missing. In that case the scanner is launched
        /// later from OnRequestPermissionsResult, not here.
        /// </summary>
        private void StartScanner () {
            if (!AmazonPriceChecker_mono.Utils.PermissionHelper.HasPermissionFor(this, Manifest.Permission.Camera)) {
                AmazonPriceChecker_mono.Utils.PermissionHelper.AskPermissionFor(this, Manifest.Permission.Camera, REQUEST_CAMERA_PERMISSION);
            } else {
                LaunchScanner ();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) {

            // Passes the result to Xamarin.Essentials first, so permission requests made through
            // that library complete as well.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Only the first grant result is checked, so each request is treated as being for one
            // permission.
            if (grantResults.Length > 0 && grantResults [0] == Permission.Granted) {
                // We have permission, go ahead and use the phone
                if (requestCode == REQUEST_CAMERA_PERMISSION) {
                    LaunchScanner ();
                } else if (requestCode == DO_NOT_DISTURB_CALLBACK_FOR_RINGER) {
                    ToggleVoiceRecogView ();
                } else if (requestCode == REQUEST_AUDIO_RECORD_PERMISSION) {
                    StartVoiceRecog ();
                } else if (requestCode == CheckBluetoothPermissionsResult) {
                    this.ShowAlert("Bluetooth permissions are granted. Set your scanner in BLE mode and tap the BLE icon again to connect to your scanner.");
                }
            } else {
                // On denial, only the Bluetooth request shows feedback. Denied camera, audio or
                // do-not-disturb requests are dropped without notice.
                if (requestCode == CheckBluetoothPermissionsResult) {
                    Interface.Util.ShowToastInCenter("Bluetooth permissions are required to connect to the scanner.", this);
                }
            }
        }

        /// <summary>
        /// The lock and the scannerIsRunning flag stop two scanner activities from starting if
        /// launches overlap. The flag is not cleared here.
        /// </summary>
        void LaunchScanner () {
            lock (lockObject) {
                if (!scannerIsRunning) {
                    scannerIsRunning = true;
                    var activity =
                        new Intent(this, typeof(ScannerActivity));
                    StartActivityForResult (activity, RequestCodeForBarcodeScanner);
                }
            }
        }

        /// <summary>
        /// Shows the voice view before starting recognition. If starting throws, the toggle is run
        /// again to put the view back before the error alert.
        /// </summary>
        void StartVoiceRecog () {
            try {
                ToggleVoiceRecogView ();
                googleVoiceFeature.StartVoiceRecognitionActivity ();
            } catch (System.Exception e) {
                ToggleVoiceRecogView ();
                this.ShowAlert(
                    "The voice recognition is not available on this device. Please install 3rd party Voice typing app from Google Play Store.",
                    "Error");
                StaticHolder.ReportCrash ("StartVoiceRecog", e, 3505, "StartVoiceRecog");
            }
        }

        /// <summary>
        /// Passes each touch to the gesture detector when there is one. Returning false reports the
        /// event as not consumed.
        /// </summary>
        public override bool OnTouchEvent (MotionEvent e) {
            _gestureDetector?.OnTouchEvent (e);
            return false;
        }

        private void SMGhelper_Scanned (object sender, string e) {
            // Empty scans and scans that arrive while the activity is paused are ignored.
            if (!string.IsNullOrEmpty (e) && activityVisible) {
                HideTitleSearchDetails ();
                StartSearch (e);
            }
        }

        /// <summary>
        /// Handles keys sent by other components, always on the UI thread. The lock key blocks the
        /// screen. The data-test key reads test data after 2 seconds. The buy-list and history keys
        /// search the given barcode and show a back bar to return to their list.
        /// </summary>
        public void OnMessageRecieved (string key, string data = null) {
            RunOnUiThread (() => {
                if (key == LockKey) {
                    IsBlocked = true;
                    LockScreen (IsBlocked);
                } else if (key == DataTestKey) {
                    if (!DisableDataTest) {
                        // The timer handle is kept so the pending read can be found, and it is
                        // cleared before ReadTestData runs so it no longer counts as pending.
                        dataTestTimer = this.InvokeAfterSec (2, () => {
                            dataTestTimer = null;
                            ReadTestData ();
                        });
                    }
                } else if (key == Buy_Item_Barcode) {
                    if (!string.IsNullOrEmpty (data)) {
                        // The true argument is passed as it stands. The back bar and
                        // GoBackActivityType are set after the search starts.
                        StartSearch (data, true);
                        goBackLayout.Visibility = ViewStates.Visible;
                        GoBackActivityType = GoBackActivityType.BuyList;
                    }
                } else if (key == HistoryWatch_Item_Barcode) {
                    if (!string.IsNullOrEmpty (data)) {
                        StartSearch (data, true);
                        goBackLayout.Visibility = ViewStates.Visible;
                        GoBackActivityType = GoBackActivityType.HistoryList;
                    }
                }
            });
        }
    }
}
