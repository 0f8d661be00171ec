/*
 * Drives the main scanning screen through its lifecycle and builds the price table. InitTablePrice
 * fills a grid of text cells, _scoutScreenOffersTable, from rows made by AllocateMemoryForTable,
 * and colours each column by the saved column order. OnResume rebuilds that grid when column
 * settings changed and redraws the current result. OnStart and OnResume reapply preferences,
 * Bluetooth, sensors and layout, each step guarded so one failure is reported and the rest still
 * run. LaunchPopups walks a stack of start-up popups: each popup, or its close event, calls
 * LaunchPopups again to pop the next. LockScreen and the shake listener share IsBlocked-style
 * state with the touch listener.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Speech;
using AndroidX.Core.Content;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using CyvaNix;
using FFImageLoading;
using Interface;
using Interface.Models;
using Newtonsoft.Json;
using OxyPlot.Xamarin.Android;
using Plugin.CurrentActivity;
using Plugin.StoreReview;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using WebApiLib;
using Xamarin.Essentials;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using File = System.IO.File;
using StoreReview = Plugin.StoreReview.CrossStoreReview;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AndroidX.AppCompat.App.AppCompatActivity, ISensorEventListener, ISpeechListenerHandler
    {
        #region AllocateSpaceForPrices

        /// <summary>
        /// Expects _trArray to be empty and _tableLayout cleared, as OnResume does, since
        /// AllocateMemoryForTable adds the rows. In three-column mode each saved column position is
        /// both the child index in the row and the column index in _scoutScreenOffersTable.
        /// Otherwise the row layout is fixed: child 0 used, 1 FBA, 2 the extra column, 3 new.
        /// </summary>
        private void InitTablePrice()
        {

            AllocateMemoryForTable(this, _trArray, NumberOfPriceToDisplay, new Action<object, EventArgs>(PriceClicked), _tableLayout);

            // Each column position is turned into an index into PricingColumnOrder.UIColorList, so
            // every cell in a column gets that column's colour.
            int fbaPosition = GetColorForColumnPosition(PreferenceClass.FBAColumnPosition);
            int usedPosition = GetColorForColumnPosition(PreferenceClass.USEDColumnPosition);
            int newPosition = GetColorForColumnPosition(PreferenceClass.NEWColumnPosition);
            for (int i = 0; i < _trArray.Count; i++)
            {
                TableRow tableRow = _trArray[i];
                // The cast to TextView assumes every child at these indexes is a TextView. A wrong
                // saved position in three-column mode would throw here, or return null and fail at
                // SetTextColor.
                var fba = PreferenceClass.IsThreeColumn ? (TextView)((ViewGroup)tableRow).GetChildAt(PreferenceClass.FBAColumnPosition) : (TextView)tableRow.GetChildAt(1);
                fba.SetTextColor(Activities.PricingColumnOrder.UIColorList[fbaPosition]);

                var used = PreferenceClass.IsThreeColumn ? (TextView)((ViewGroup)tableRow).GetChildAt(PreferenceClass.USEDColumnPosition) : (TextView)tableRow.GetChildAt(0);
                used.SetTextColor(Activities.PricingColumnOrder.UIColorList[usedPosition]);
                var mf = PreferenceClass.IsThreeColumn ? (TextView)((ViewGroup)tableRow).GetChildAt(PreferenceClass.NEWColumnPosition) : (TextView)tableRow.GetChildAt(3);
                mf.SetTextColor(Activities.PricingColumnOrder.UIColorList[newPosition]);

                if (PreferenceClass.IsThreeColumn)
                {
                    _scoutScreenOffersTable[i, PreferenceClass.FBAColumnPosition] = fba;
                    _scoutScreenOffersTable[i, PreferenceClass.USEDColumnPosition] = used;
                    _scoutScreenOffersTable[i, PreferenceClass.NEWColumnPosition] = mf;
                }
                else
                {
                    // Four-column map: the grid columns match the child order of the row, so the
                    // same [row, col] index reaches the same cell that was coloured above.
                    _scoutScreenOffersTable[i, 0] = used;
                    _scoutScreenOffersTable[i, 1] = fba;
                    _scoutScreenOffersTable[i, 3] = mf;
                }

                if (!PreferenceClass.IsThreeColumn)
                {
                    // Used Column for Add
                    TextView Add = (TextView)tableRow.GetChildAt(2);

                    if (Add != null)
                    {
                        // The extra column shares the New colour only when the New column resolved
                        // to colour index 19; any other index gives it the fixed RGB (65, 105,
                        // 225).
                        if (newPosition == 19)
                        {
                            // change Add color to color of New, in column order setting
                            Add.SetTextColor(Activities.PricingColumnOrder.UIColorList[newPosition]);
                        }
                        else
                        {
                            // Color Add as default otherwise
                            Add.SetTextColor(new Color(65, 105, 225));
                        }
                    }

                    // Stored even when GetChildAt(2) returned null, so later code reading column 2
                    // must handle a null cell.
                    _scoutScreenOffersTable[i, 2] = Add;
                }

            }
            // Touches on the table go through _onClickTouchListener. Headers are ordered last,
            // after all cells exist.
            _scrollViewTableRow.LongClickable = true;
            _dynamicTable.Clickable = true;
            _dynamicTable.SetOnTouchListener(_onClickTouchListener);
            OrderColumnHeader();
        }

        private void ResumeBeforeStop()
        {
            // Calls the base OnResume directly on SDK level 19 and above before another activity
            // is started. Build.VERSION.Sdk is a string, so it is parsed here.
            if (int.Parse(Android.OS.Build.VERSION.Sdk) >= 19) { base.OnResume(); }
        }

        private async Task RequestReview()
        {
            // The false argument is passed through to the plugin's review request; the result is
            // not checked.
            await Plugin.StoreReview.CrossStoreReview.Current.RequestReview(false);
        }

        /// <summary>
        /// Tries the Play Store app's market: link first. Only when starting that intent throws
        /// does it fall back to the web store page. Only a failure of the fallback is sent to crash
        /// reporting; the first failure is just written to the console.
        /// </summary>
        public void OpenStoreReviewPage(string appId)
        {
            string url = "market://details?id=" + appId;
            try
            {
                Intent marketIntent = GetRateIntent(url);
                // Started from the application context rather than the activity, which is why the
                // intent carries a new-task flag.
                Android.App.Application.Context.StartActivity(marketIntent);
                return;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Unable to launch app store: " + ex.Message);
            }

            url = "https://play.google.com/store/apps/details?id=" + appId;
            try
            {
                Intent marketIntent = GetRateIntent(url);
                Android.App.Application.Context.StartActivity(marketIntent);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Unable to launch app store: " + ex.Message);
                Interface.StaticHolder.ReportCrash("Unable to launch app store:", ex);
            }
        }


        /// <summary>
        /// Builds a view intent for the given URL. It picks a document flag on SDK 21 and above and
        /// the older task-reset flag below that.
        /// </summary>
        private Intent GetRateIntent(string url)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));

            intent.AddFlags(ActivityFlags.NoHistory);
            intent.AddFlags(ActivityFlags.MultipleTask);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {

                intent.AddFlags(ActivityFlags.NewDocument);

            }
            else
            {
                intent.AddFlags(ActivityFlags.ClearWhenTaskReset);
            }
            intent.SetFlags(ActivityFlags.ClearTop);
            intent.SetFlags(ActivityFlags.NewTask);

            return intent;

        }




        #endregion

        #region Init
        /// <summary>
        /// Set Fonts
        /// </summary>
        private void SetFonts()
        {
            //Set Button Title and button font
            Helper.SetCustomFont(_btnOperationMode, ArialBoldFont, false);

            //Set Top title font with custom font with Bold style
            Helper.SetCustomFont(_txtTitle, RobotoMediumFont, true);

            //Set bottom title font with custom font with Bold style
            Helper.SetCustomFont(_txtBottomTitle, RobotoMediumFont, true);

            //Set Purchase Custom Font
            TextView txtPurchaseText = FindViewById<TextView>(Resource.Id.textView7);
            // Looked up but not given a font here.
            TextView txtPriceText = FindViewById<TextView>(Resource.Id.infoText);

            Helper.SetCustomFont(txtPurchaseText, ArialBoldFont, false);
            var dolorView = FindViewById<TextView>(Resource.Id.textViewDollarSign);
            Helper.SetCustomFont(_txtBuyTemp, ArialBoldFont, false);
            Helper.SetCustomFont(dolorView, RobotoMediumFont, false);
        }
        #endregion

        #region MainActivity Life Cycle (OnCreate, OnStart, OnPause, OnResume, OnDestroy)
        /// <summary>
        /// Runs every time the activity becomes visible, so each step is either guarded or cheap to
        /// repeat.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            // CheckingChildAccountStarted makes user identification start once, only after the
            // splash screen and only when an app path exists. The task runs unawaited, with errors
            // handled by the helper.
            if (FromSplashScreen && !CheckingChildAccountStarted && Interface.StaticHolder.HasAppPath)
            {
                CheckingChildAccountStarted = true;
                Extensions.DoNotAwaitAndHandleError(AccountManager.Instance.IdentifyUser());
            }

            activityVisible = true;
            SetModeDrawable();

            // Screen metrics are logged only under a debugger.
            if (Debugger.IsAttached)
            {
                ShowScreenInfo();
            }
            // Each step below has its own try so that a failure in one is reported under its own
            // label and the later steps still run.
            try
            {
                LoadCustomActionList();
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnStart 3", ex);
            }

            try
            {
                Interface.PreferenceClass.SetValues();
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnStart 4", ex);
            }

            try
            {
                UpdateProfitView();
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("UpdateProfitView 4", ex);
            }

            // Skipped silently when the engine has not been created yet.
            StaticHolder.Engine?.VerifyUserAccount();

            // start bluetooth
            if (_bluetoothService == null)
            {
                // The service is created once and kept across later OnStart calls, so the handlers
                // are subscribed only once and never stacked.
                _bluetoothService = new BluetoothService(ReceiveBarcodeCallback);
                _bluetoothService.BLEConnectionEstablished += HandleBLEConnection;
                _bluetoothService.BLEConnectionLost += HandleBLEConnectionLost;
                _bluetoothService.ConnectionStatusChanged += (s, msg) => Util.ShowToastInCenter(msg, this);
            }

            // Reconnects to the last BLE scanner when one is remembered. Otherwise the BLE hint
            // toast is shown once, on the first launch where initialLaunch is still set.
            if (_bluetoothService.HasLastBLEScanner)
            {
                _bluetoothService.ConnectToLastBLEScannerAsync();
            }
            else if (initialLaunch)
            {
                initialLaunch = false;
                Util.ShowToastInCenter("For a fast scanning speed, please set your scanner in Bluetooth BLE mode " +
                    ", then tap the BLE icon on the bottom to connect.", this);
            }

            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End OnStart");
        }

        /// <summary>
        /// Returns true when nothing must be asked for. On SDK 31 and above it needs scan, connect
        /// and fine location; on SDK 23 to 30 only fine location; below 23 it always returns true.
        /// When false, a request is already in flight and its answer arrives in the permission
        /// callback under CheckBluetoothPermissionsResult.
        /// </summary>
        private bool CheckBluetoothPermissions()
        {
            var permissions = new[]
{
                    Android.Manifest.Permission.Bluetooth,
                    Android.Manifest.Permission.BluetoothAdmin,
                    Android.Manifest.Permission.AccessCoarseLocation,
                    Android.Manifest.Permission.AccessFineLocation,
                    Android.Manifest.Permission.BluetoothScan,
                    Android.Manifest.Permission.BluetoothConnect,
                    Android.Manifest.Permission.BluetoothAdvertise,
                };

            var hasPermissions = true;
            if ((int)Build.VERSION.SdkInt >= 31)
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.BluetoothScan) != Android.Content.PM.Permission.Granted
                    || ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.BluetoothConnect) != Android.Content.PM.Permission.Granted
                    || ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted
                    )
                {
                    hasPermissions = false;
                    // Need to request Bluetooth permission
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.BluetoothScan, Android.Manifest.Permission.BluetoothConnect, Android.Manifest.Permission.AccessFineLocation }, CheckBluetoothPermissionsResult);
                }
            }
            else if ((int)Build.VERSION.SdkInt >= 23)
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != Android.Content.PM.Permission.Granted)
                {
                    hasPermissions = false;
                    // Need to request Bluetooth permission
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.AccessFineLocation }, CheckBluetoothPermissionsResult);
                }
            }
            return hasPermissions;
        }

        /// <summary>
        /// Three display states. In hidden mode both split profit views are gone and the single one
        /// is invisible, so it still keeps its space. Otherwise it shows either the FBA and MF pair
        /// or the single profit view, never both.
        /// </summary>
        private void UpdateProfitView()
        {
            if (Interface.PreferenceClass.HiddenMode) // if hiding profit
            {
                topMfProfitView.Visibility = ViewStates.Gone;
                topFbaProfitView.Visibility = ViewStates.Gone;
                topProfitView.Visibility = ViewStates.Invisible;
                return;
            }
            if (Interface.PreferenceClass.DisplayFBAVsMFProfit)
            {
                topMfProfitView.Visibility = ViewStates.Visible;
                topFbaProfitView.Visibility = ViewStates.Visible;
                topProfitView.Visibility = ViewStates.Gone;
            }
            else
            {
                topMfProfitView.Visibility = ViewStates.Gone;
                topFbaProfitView.Visibility = ViewStates.Gone;
                topProfitView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Prints density and size in pixels and in dp, where dp = pixels / density. For example,
        /// 1920 px at density 3.0 gives 640 dp.
        /// </summary>
        private void ShowScreenInfo()
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            DisplayMetrics metrics = Application.Context.Resources.DisplayMetrics;
            Console.WriteLine(string.Format("Density: {0}", metrics.Density));
            Console.WriteLine(string.Format("Height px: {0}", metrics.HeightPixels));
            Console.WriteLine(string.Format("Width px: {0}", metrics.WidthPixels));
            // Converting display height and width from pixels to dp
            float dpHeight = metrics.HeightPixels / metrics.Density;
            float dpWidth = metrics.WidthPixels / metrics.Density;

            Console.WriteLine(string.Format("Height DP: {0}", dpHeight));
            Console.WriteLine(string.Format("Width DP: {0}", dpWidth));
        }

        /// <summary>
        /// Shows the numbered notes once per app version, storing the version before showing them
        /// so that a crash or rotation does not show them again. When nothing is new it goes
        /// straight on to the next popup.
        /// </summary>
        private void DisplayWhatisNew()
        {
            if (Interface.PreferenceClass.WhatisNewVersion != CurrentVersion())
            {
                Interface.PreferenceClass.WhatisNewVersion = CurrentVersion();
                string[] whatisnew = Interface.StaticHolder.WhatisNew();
                var item = new System.Text.StringBuilder();
                // Each note becomes a line such as "  1. first note" followed by a newline.
                for (int item_num = 0; item_num < whatisnew.Length; item_num++)
                    item.AppendFormat("  {0}. {1}\n", item_num + 1, whatisnew[item_num]);
                Intent intent = new Intent(this, typeof(WhatsNewActivity));
                intent.PutExtra("data", item.ToString());
                ResumeBeforeStop();
                // The popup chain continues only when WhatsNewActivity raises WhatsClosed. The
                // handler unsubscribes itself there.
                WhatsNewActivity.WhatsClosed += WhatsNewActivity_WhatsClosed;
                StartActivity(intent);
            }
            else
            {
                LaunchPopups();
            }
        }

        /// <summary>
        /// Checks for an update at most about once a week. Days are counted from a fixed epoch. For
        /// example, a stored count of 100 and today's count of 108 gives 8, which is more than 7,
        /// so the engine checks and 108 is stored. At 107 the difference is 7 and nothing happens.
        /// </summary>
        private void CheckForUpdate()
        {
            string AppUpdateURL = string.Empty;
            string version = CurrentVersion();
            TimeSpan ts = DateTime.Now - new DateTime(1973, 1, 1);
            int days = ((int)ts.TotalDays) - Interface.PreferenceClass.LastCheckedDays;
            if (days > 7)
            {
                Interface.StaticHolder.Engine.CheckForUpdate(version);
                Interface.PreferenceClass.LastCheckedDays = (int)ts.TotalDays;
            }
        }

        /// <summary>
        /// Returns an empty string when no package info comes back, which still counts as a version
        /// change if the stored value differs.
        /// </summary>
        private string CurrentVersion()
        {
            Android.Content.PM.PackageInfo pinfo = PackageManager.GetPackageInfo(PackageName, 0);
            if (pinfo == null) return string.Empty;
            return pinfo.VersionName;
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
            // not in use
        }

        /// <summary>
        /// Accelerometer callback. Ignored while the screen is locked or when shake-to-scan is off.
        /// </summary>
        public void OnSensorChanged(SensorEvent e)
        {

            if (IsBlocked)
                return;

            if (!Interface.PreferenceClass.CameraByShake) return;
            float x = e.Values[0];
            float y = e.Values[1];
            float z = e.Values[2];

            // Each axis is turned into g units. At rest, readings of (0, 0, 9.81) give a force of
            // about 1.
            float gX = x / SensorManager.GravityEarth;
            float gY = y / SensorManager.GravityEarth;
            float gZ = z / SensorManager.GravityEarth;

            // gForce will be close to 1 when there is no movement.

            float gForce = (float)Math.Sqrt(gX * gX + gY * gY + gZ * gZ);

            // Only readings above SHAKE_THRESHOLD_GRAVITY count as a shake.
            if (gForce > SHAKE_THRESHOLD_GRAVITY)
            {
                var now = System.DateTime.Now;

                // ignore shake events too close to each other (500ms)

                if (mShakeTimestamp.AddMilliseconds(SHAKE_SLOP_TIME_MS) > now)
                {
                    return;
                }
                // reset the shake count after 3 seconds of no shakes

                if (mShakeTimestamp.AddMilliseconds(SHAKE_COUNT_RESET_TIME_MS) < now)
                {
                    mShakeCount = 0;
                    secondShake = false;
                }

                mShakeTimestamp = now;
                mShakeCount++;
                // With a limit of 1, each accepted shake starts the scanner at once and resets the
                // count.
                if (mShakeCount >= 1)
                {
                    mShakeCount = 0;
                    StartScanner();
                    secondShake = !secondShake;
                }
            }
        }

        /// <summary>
        /// Records that the keep-screen-on flags and the wake lock were taken in lock mode, so
        /// Release is only called after a matching Acquire.
        /// </summary>
        private bool IsKeepScreenSet { get; set; }

        /// <summary>
        /// Switches the lock overlay on or off and hides the credit info while locked. The circle
        /// is drawn once, tracked by isDrawn. An open number pad is toggled closed on lock.
        /// </summary>
        private void LockScreen(bool isBlocked)
        {

            _circle.Visibility = ViewStates.Invisible;
            LinearLayout creditInfoView = FindViewById<LinearLayout>(Resource.Id.creditInfoView);
            if (isBlocked)
            {
                locakOverlay.Visibility = ViewStates.Visible;
                _ivLockIcon.Visibility = ViewStates.Visible;
                creditInfoView.Visibility = ViewStates.Invisible;
            }
            else
            {
                locakOverlay.Visibility = ViewStates.Gone;
                _ivLockIcon.Visibility = ViewStates.Invisible;
                creditInfoView.Visibility = ViewStates.Visible;
            }

            if (isBlocked && !isDrawn) DrawCircle();
            if (isBlocked && IsNumPadVisible) ToggleNumPadVisibility(true);

            var parent = FindViewById(Resource.Id.drawer_layout);
            if (isBlocked)
            {
                // In lock mode with screen-on, brightness is lowered, and the window flag, view
                // flag and wake lock keep the screen on. Without that preference, a screen-on
                // state left from an earlier lock is undone.
                if (Interface.PreferenceClass.ScreenOnInLockMode)
                {
                    _onClickTouchListener.lockScreenHelper.SetBrightness(false);
                    IsKeepScreenSet = true;
                    parent.KeepScreenOn = true;
                    Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                    wakeLock.Acquire();
                }
                else
                {
                    _onClickTouchListener.lockScreenHelper.SetBrightness(true);
                    if (IsKeepScreenSet)
                    {
                        IsKeepScreenSet = false;
                        parent.KeepScreenOn = false;
                        wakeLock.Release();
                        Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                    }
                }
            }
            else
            {
                if (IsKeepScreenSet)
                {
                    IsKeepScreenSet = false;
                    parent.KeepScreenOn = false;
                    wakeLock.Release();
                    Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                }
            }
        }

        /// <summary>
        /// Sets the circle background and marks it as drawn so LockScreen does not draw it again.
        /// </summary>
        public void DrawCircle()
        {
            _circle.SetBackgroundResource(Resource.Drawable.round);
            isDrawn = true;
        }

        /// <summary>
        /// Hide or show main layout
        /// </summary>
        /// <param name="visible">True to show, False to hide</param>
        private void SetLayoutVisibility(bool visible)
        {
            if (_frameMain != null)
                _frameMain.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// When blocking, the multi and update icon states are saved first. On unblock those two
        /// icons get back their saved states while the others simply become visible. An unblock
        /// with no earlier block restores whatever the saved fields hold.
        /// </summary>
        private void SetButtonsVisibility(bool shouldBlock)
        {
            if (shouldBlock) SavePreviousButtonsState();

            _ivBookScouter.Visibility = shouldBlock ? ViewStates.Invisible : ViewStates.Visible;
            _ivSelectedLinkIcon.Visibility = shouldBlock ? ViewStates.Invisible : ViewStates.Visible;
            _ivEbay.Visibility = shouldBlock ? ViewStates.Invisible : ViewStates.Visible;
            _ivLink.Visibility = shouldBlock ? ViewStates.Invisible : ViewStates.Visible;

            _ivMulti.Visibility = shouldBlock ? ViewStates.Gone : _prevMultiVisibility;
            _ivUpdate.Visibility = shouldBlock ? ViewStates.Invisible : _prevUpdateVisibility;
        }

        private void SavePreviousButtonsState()
        {
            _prevMultiVisibility = _ivMulti.Visibility;
            _prevUpdateVisibility = _ivUpdate.Visibility;
        }

        private void WhatsNewActivity_WhatsClosed(object sender, EventArgs e)
        {
            WhatsNewActivity.WhatsClosed -= WhatsNewActivity_WhatsClosed;
            LaunchPopups();
        }

        /// <summary>
        /// The stack is filled once, so the pop order is SMG, then WhatIsNew, then HasUpdate. Each
        /// case moves the chain on: SMG recurses at once, WhatIsNew continues through
        /// DisplayWhatisNew or its close event, and HasUpdate ends it. Once the stack is empty,
        /// later calls do nothing because the list is not rebuilt.
        /// </summary>
        private void LaunchPopups()
        {
            if (popupTypeList == null)
            {
                popupTypeList = new Stack<MainPopupType>();
                popupTypeList.Push(MainPopupType.HasUpdate);
                popupTypeList.Push(MainPopupType.WhatIsNew);
                popupTypeList.Push(MainPopupType.SMG);
            }

            if (popupTypeList.Count > 0)
            {
                int type = (int)popupTypeList.Pop();

                switch (type)
                {
                    // RestrictionDialog is never pushed above, so this case is not reached from
                    // the start-up stack.
                    case (int)MainPopupType.RestrictionDialog:
                        //skip
                        break;
                    case (int)MainPopupType.SMG:
                        bool shouldPromptSMGLicense = Interface.PreferenceClass.AutoStartSMG;
                        LaunchPopups();
                        break;
                    case (int)MainPopupType.WhatIsNew:
                        DisplayWhatisNew();
                        break;
                    case (int)MainPopupType.HasUpdate:
                        CheckForUpdate();
                        break;
                }
            }
        }

        /// <summary>
        /// When the alert closes, the checkbox state is saved as the "do not show again" preference
        /// before OnClose runs.
        /// </summary>
        private void ShowPriceInfoDialog(Action OnClose)
        {
            var checkbox = new CheckBox(this) { Text = "I am aware of this and do not show next time." };
            string message = "This app returns Total/Landed Price (Listing + Shipping Cost)." +
                "The price displayed on the screen will be the Total price including shipping that buyer has to pay.";
            Extensions.ShowAlert(this, message, "!!! Please Read This First !!!", null, false, null, () =>
            {
                Interface.PreferenceClass.HideDisplayPriceInfoMessage = checkbox.Checked;
                if (OnClose != null) OnClose();
            }, checkbox);
        }

        /// <summary>
        /// With a saved cookie from a signed session, the cookie is checked and the result comes
        /// back through CookieResult. A valid cookie re-marks the session as signed; an invalid one
        /// turns the feature off. Without a cookie, the feature is turned off and the cookie
        /// cleared. The popup chain continues at once, without waiting for the cookie result.
        /// </summary>
        public void StartRestrictedFeatureDialog()
        {

            if (Interface.PreferenceClass.SaverestrictedItemCookie && Interface.PreferenceClass.SignedRestrictedFeatureLastTime)
            {
                // A new handler is attached on each call, so repeated calls add more handlers to
                // the same helper.
                restrictedItemHelper.CookieResult += (s, isValid) =>
                {
                    if (isValid)
                    {
                        restrictedItemHelper.MarkAsSigned(Interface.PreferenceClass.UseRestrictedFeature);
                    }
                    else
                    {
                        Interface.PreferenceClass.UseRestrictedFeature = false;
                        if (!Interface.PreferenceClass.HideRestrictedNotificationMethod)
                        {
                            ShowRestrictedFeature();
                        }
                    }
                };

                restrictedItemHelper.CheckCookie();
            }
            else
            {
                Interface.PreferenceClass.UseRestrictedFeature = false;
                restrictedItemHelper.ClearCookie(this);
                if (!Interface.PreferenceClass.HideRestrictedNotificationMethod)
                {
                    ShowRestrictedFeature();
                }
            }
            LaunchPopups();
        }

        /// <summary>
        /// Inflates the restricted-feature layout and sets its two checkboxes from the stored
        /// preferences.
        /// </summary>
        private void ShowRestrictedFeature()
        {
            var view = View.Inflate(this, Resource.Layout.restricted_content, null);
            CheckBox hideRestrictedPopupCheckbox = view.FindViewById<CheckBox>(Resource.Id.hide_restricted_popup);
            CheckBox saveCookieCheckbox = view.FindViewById<CheckBox>(Resource.Id.saveCookiesId);

            hideRestrictedPopupCheckbox.Checked = Interface.PreferenceClass.HideRestrictedNotificationMethod;
            saveCookieCheckbox.Checked = Interface.PreferenceClass.SaverestrictedItemCookie;
        }

        /// <summary>
        /// Marks the activity visible first. The steps follow in guarded blocks, so a failure in
        /// one, such as a null layout field, is reported and the next still runs.
        /// </summary>
        protected override void OnResume()
        {
            activityVisible = true;

            try
            {
                base.OnResume();

                WearHelperLib.WearManager.Instance.Start();
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnResume 1920", ex);
            }

            LinearLayout.LayoutParams layoutParamsResume = null;

            try
            {
                // Hides the restriction button and sets an 8 px right margin on the sales layout.
                // If the cast throws, layoutParamsResume stays null and is still assigned in the
                // next block.
                layoutParamsResume = (LinearLayout.LayoutParams)_salesLayout.LayoutParameters;
                btnCheckRestriction.Visibility = ViewStates.Gone;
                layoutParamsResume.RightMargin = 8;
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnResume2", ex);
            }

            try
            {
                _salesLayout.LayoutParameters = layoutParamsResume;
                // set sales icon layout to transparent
                _salesLayout.SetBackgroundColor(Color.Transparent);

                // With rank colouring off, the label and value use a fixed semi-transparent
                // yellow. Otherwise they are coloured from the media type and rank of the result
                // on screen, if one exists.
                if (!Interface.PreferenceClass.DisplayRankColor)
                {
                    _salesRankLabel.SetTextColor(Extensions.GetColorFromResource(this, Resource.Color.semi_transparent_yellow));
                    _txtSalesRank.SetTextColor(Extensions.GetColorFromResource(this, Resource.Color.semi_transparent_yellow));
                }
                else if (_itemReturnInfo != null)
                {
                    SetRankLayoutColor(GetColorForMediaType(_itemReturnInfo.MediaType, _itemReturnInfo.ItemResult.Rank));
                }

            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnResume3", ex);
            }

            try
            {
                // The table is rebuilt only when a column setting changed and results exist to
                // redraw. The flags stay set when there are no results, so the rebuild runs on a
                // later resume.
                if (ColumnDisplayCountChanged || ColumnOrderChanged)
                {
                    if (Interface.StaticHolder.ReturnInfos != null && Interface.StaticHolder.ReturnInfos.Length != 0)
                    {
                        ColumnOrderChanged = false;
                        ColumnDisplayCountChanged = false;
                        _trArray = new System.Collections.Generic.List<TableRow>();
                        _tableLayout.RemoveAllViews();
                        // The rows are made again with their colours and cell map, and the headers ordered.
                        InitTablePrice();

                        try
                        {
                            // Brings an out-of-range index back to the last result. For example, 3
                            // results with index 5 becomes 2.
                            if (Interface.StaticHolder.ReturnInfos != null && Interface.StaticHolder.ReturnInfos.Length != 0 && Interface.StaticHolder.SelectedWhichResultToDisplay >= Interface.StaticHolder.ReturnInfos.Length)
                            {
                                Interface.StaticHolder.SelectedWhichResultToDisplay = Interface.StaticHolder.ReturnInfos.Length - 1;
                            }

                            AddRows(Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay]);
                        }
                        catch (Exception ex)
                        {
                            // This report indexes ReturnInfos again, so it can throw itself when
                            // the index was the problem.
                            Interface.StaticHolder.ReportCrash("AddRows: " + Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].InputBarcode, ex);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnResume4", ex);
            }

            try
            {
                // The shake listener is registered on each resume at UI rate.
                mSensorManager.RegisterListener(this, mSensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Ui);

                // Title-on-top mode shows the top title, price and weight, hides the bottom
                // versions, and shows the main capture button only when the camera is enabled. The
                // other mode does the reverse with the bottom capture button.
                if (Interface.PreferenceClass.DisplayTitleOnTop)
                {
                    _topTitleLayout.Visibility = ViewStates.Visible;
                    _btnCaptureTop.Visibility = ViewStates.Gone;
                    _btnCapture.Visibility = Interface.PreferenceClass.UseCamera ? ViewStates.Visible : ViewStates.Invisible;
                    _bottomTitleLayout.Visibility = ViewStates.Gone;
                    _captureGap.Visibility = ViewStates.Visible;
                    _topPriceWeightLayout.Visibility = ViewStates.Visible;
                    _bottomPriceWeightLayout.Visibility = ViewStates.Gone;

                    _profitRankLayout.SetBackgroundColor(AppColor.GetColor(AppColor.AppColorType.ColumnMF));
                }
                else
                {
                    _topTitleLayout.Visibility = ViewStates.Gone;
                    _btnCaptureBottom.Visibility = Interface.PreferenceClass.UseCamera ? ViewStates.Visible : ViewStates.Invisible;
                    _btnCapture.Visibility = ViewStates.Gone;
                    _captureGap.Visibility = ViewStates.Gone;
                    _topPriceWeightLayout.Visibility = ViewStates.Gone;

                    _profitRankLayout.SetBackgroundColor(AppColor.GetColor(AppColor.AppColorType.TitleProfitRow4));

                    // In bottom-title mode an out-of-range result index is reported and reset to
                    // 0, unlike the clamp to the last result used in the rebuild above.
                    if (Interface.StaticHolder.ReturnInfos != null && Interface.StaticHolder.ReturnInfos.Length != 0 && Interface.StaticHolder.SelectedWhichResultToDisplay >= Interface.StaticHolder.ReturnInfos.Length)
                    {
                        Interface.StaticHolder.ReportCrash(string.Format("OnResume {0} {1}", Interface.StaticHolder.SelectedWhichResultToDisplay, Interface.StaticHolder.ReturnInfos.Length), new IndexOutOfRangeException());
                        Interface.StaticHolder.SelectedWhichResultToDisplay = 0;
                    }

                    _bottomPriceWeightLayout.Visibility = ViewStates.Visible;
                    _bottomTitleLayout.Visibility = ViewStates.Visible;
                }

                // These refresh steps run in one try, so an exception stops the rest of them,
                // including CheckCountryChanges.
                SetAppBackgroundColor();

                CheckInputBarcode();
                UpdateCountryFlag(true);
                CheckHiddenMode(false);
                CheckIndication();
                DisableAndEnableBirdView();
                SetMainViewFontSize();

                CheckCountryChanges();
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnResume5", ex);
            }

            try
            {
                //google voice
                googleVoiceFeature.SetLanguage(StaticHolder.CurrentCultureInfo());
                // The flag is only cleared here; nothing else reacts to it in this method.
                if (SettingsActivity.IsAutoOpenFBAPageChanged)
                {
                    SettingsActivity.IsAutoOpenFBAPageChanged = false;
                }

                // Shows the purchase cost with two decimals, for example 3.5 shown as "3.50".
                _txtPurchase.Text = PreferenceClass.PurchaseCost.ToString("F2");
                if (_txtPurchaseCurrencySymbol != null)
                {
                    _txtPurchaseCurrencySymbol.Text = StaticHolder.CurrencySymbol;
                }
            }
            catch (Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnResume6", ex);
            }

            FocusBarcodeEntry();
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End OnResume");
        }

        /// <summary>
        /// Does nothing until the barcode field is bound. Focus goes to focusHolder rather than to
        /// the barcode field itself.
        /// </summary>
        private void FocusBarcodeEntry()
        {
            try
            {
                if (_txtBarCode == null)
                {
                    return;
                }
                focusHolder.RequestFocus();
            }
            catch (System.Exception ex)
            {
                Interface.StaticHolder.ReportCrash("OnResume 1932", ex);
            }
        }
        #endregion
    }
}
