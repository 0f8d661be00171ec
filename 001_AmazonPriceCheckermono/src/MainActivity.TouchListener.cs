/*
 * Routes touch and key input from the main screen's views back to the owning activity `_ma`.
 * `OnTouch` dispatches by view id: a drag-to-unlock gesture on the lock icon, the cogs view,
 * forwarding to the gesture detector, and a buy label that shows a trigger message. `OnKey` opens
 * the menu activity when Menu is released, and on Enter or Search it normalizes the barcode text
 * and calls `CheckPrice`. State is shared through `_ma` (`IsBlocked`, the lock icon's original
 * position, the lock zone's window offset) and through `isLockCatched`, which Down sets and Move
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;

using Android.Speech.Tts;



using AmazonPriceChecker_mono.List;

using CyvaNix;



using Interface;

using Java.Security;

using MFStorageRestServiceClient;

using Microsoft.AppCenter.Crashes;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;

using Xamarin.Essentials;

using static Android.Provider.Settings;

using Orientation = Android.Widget.Orientation;


using Exception = System.Exception;
using Math = System.Math;
using Uri = Android.Net.Uri;

using Switch = AndroidX.AppCompat.Widget.SwitchCompat;
using Entry = Android.Content.ClipData.Item;
using View = Android.Views.View;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler
        {

        private partial class MyOnClickOnTouchListener : Java.Lang.Object, View.IOnClickListener, View.IOnTouchListener, View.IOnKeyListener, global::Android.Text.ITextWatcher, INoCopySpan, TextToSpeech.IOnInitListener, GestureDetector.IOnDoubleTapListener, GestureDetector.IOnGestureListener
        {
            public bool OnTouch(View v, MotionEvent e)
            {
                // The view id picks the handling. Returning true consumes the event; falling
                // through to the final return false leaves it to the view's own handling.
                switch (v.Id)
                {
                    case Resource.Id.ivLockIcon:
                        // The lock icon consumes every action, so the Move and Up events that
                        // follow a Down keep arriving here.
                        ProcessLockIconTouching(e);
                        return true;
                    case Resource.Id.tvlayoutApp:
                        // Only Down gives focus to the lock view, but every action on this view is
                        // consumed.
                        if (e.Action == MotionEventActions.Down)
                        {
                            lockScreenHelper.ProcessLockViewTouching(); // Get focus even if tvlayoutApp area touched
                        }
                        return true;
                    case Resource.Id.cogs_view:
                        // While blocked or in hidden mode, touches on the cogs are swallowed and
                        // the price buttons are not shown.
                        if (_ma.IsBlocked || PreferenceClass.HiddenMode)
                        {
                            return true;
                        }
                        // Down swaps the custom keyboard for the price buttons and Up hides the
                        // keyboard. Any other action breaks out and returns false.
                        switch (e.Action)
                        {
                            case MotionEventActions.Down:
                                _ma.customKeyboardHelper.Hide();
                                _ma.ShowPriceButtons();
                                return true;
                            case MotionEventActions.Up:
                                _ma.HideKeyBoard();
                                return true;
                        }
                        break;
                    case Resource.Id.hsc:
                    case Resource.Id.tvCountDownPrice:
                        // The event is fed to the shared gesture detector, but false is returned
                        // so these views still process the touch themselves.
                        _ma._gestureDetector.OnTouchEvent(e);
                        return false;
                    case Resource.Id.textView_Buy:
                        if (_ma.IsBlocked)
                        {
                            return true;
                        }
                        // The trigger message is shown only when results exist, the selected
                        // result has a non-empty message and hidden mode is off.
                        if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 0
                            && !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].TriggerMessage) && !PreferenceClass.HiddenMode)
                        {
                            _ma.ShowAlert(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].TriggerMessage);
                        }
                        break;
                }

                return false;
            }

            /// <summary>
            /// Drag-to-unlock. Dragging the icon far enough from its original spot unblocks the
            /// screen, and a short drag snaps it back. Nothing here moves the icon unless the
            /// screen is blocked.
            /// </summary>
            private void ProcessLockIconTouching(MotionEvent e)
            {
                // This runs for every action, even when the screen is not blocked.
                lockScreenHelper.StopAutoDark(); // Even hold touching lock icon, interupte the schedule of changing from dimmer to normal

                if (_ma.IsBlocked)
                {
                    switch (e.Action)
                    {
                        case MotionEventActions.Down:
                            // A (0, 0) pair marks the origin as not yet recorded, so the icon's
                            // layout position is captured only on the first Down.
                            if (_ma._originalLockX == 0 && _ma._originalLockY == 0)
                            {
                                _ma._originalLockX = _ma._ivLockIcon.Left;
                                _ma._originalLockY = _ma._ivLockIcon.Top;
                            }

                            // The window offset of `rlHabitZone` is captured once. It converts raw
                            // screen coordinates into positions relative to that layout.
                            if (_ma._absoluteCoordinate[0] == 0 && _ma._absoluteCoordinate[1] == 0)
                            {
                                var ivLockZone = _ma.FindViewById<RelativeLayout>(Resource.Id.rlHabitZone);
                                ivLockZone.GetLocationInWindow(_ma._absoluteCoordinate);
                            }

                            // Get focus even if other area touched
                            isLockCatched = true;
                            lockScreenHelper.ProcessLockViewTouching();

                            // The circle stays visible while the icon is being dragged.
                            _ma._circle.Visibility = ViewStates.Visible;
                            break;
                        case MotionEventActions.Move:
                            if (isLockCatched)
                            {
                                // Centres the icon under the finger. For example, RawX 500, icon
                                // width 100 and zone offset x 40 give cx = |500 - 50 - 40| = 410
                                // as the new left edge. Abs keeps the layout coordinates
                                // non-negative.
                                var cx =  Math.Abs(e.RawX - _ma._ivLockIcon.Width / 2f - _ma._absoluteCoordinate[0]);
                                var cy = Math.Abs(e.RawY - _ma._ivLockIcon.Height / 2f - _ma._absoluteCoordinate[1]);

                                (_ma._ivLockIcon as View).Layout((int)cx, (int)cy,
                                    (int)cx + _ma._ivLockIcon.Width,
                                    (int)cy + _ma._ivLockIcon.Height);
                            }
                            // Focus is kept on every Move, even when no drag was started.
                            lockScreenHelper.ProcessLockViewTouching();
                            break;
                        case MotionEventActions.Up:
                            // The unlock distance in pixels comes from a dimension resource.
                            var threshold = (int)_ma.Resources.GetDimension(Resource.Dimension.table_height);

                            // This is the displacement from the original position. With original
                            // left 200 and the same numbers as above, curX = 500 - 50 - 40 - 200 =
                            // 210, which unlocks if it exceeds the threshold.
                            var curX = e.RawX - _ma._ivLockIcon.Width / 2f - _ma._absoluteCoordinate[0] - _ma._originalLockX;
                            var curY = e.RawY - _ma._ivLockIcon.Height / 2f - _ma._absoluteCoordinate[1] - _ma._originalLockY;

                            // Passing the threshold on either axis is enough to unlock. The icon
                            // is put back at its original spot before `LockScreen` is told the new
                            // blocked state (false).
                            if (Math.Abs(curX) > threshold || Math.Abs(curY) > threshold)
                            {
                                isLockCatched = false;
                                _ma.IsBlocked = false;
                                _ma._ivLockIcon.Layout(_ma._originalLockX, _ma._originalLockY,
                                    _ma._originalLockX + _ma._ivLockIcon.Width,
                                    _ma._originalLockY + _ma._ivLockIcon.Height);

                                //Code from GetBackFromLock(), because of Layout() making lockiconx and y wrong.
                                _ma.LockScreen(_ma.IsBlocked);
                            }
                            else
                            {
                                (_ma._ivLockIcon as View).Layout(_ma._originalLockX, _ma._originalLockY,
                                    _ma._originalLockX + _ma._ivLockIcon.Width,
                                    _ma._originalLockY + _ma._ivLockIcon.Height);
                                // A drag that is too short snaps the icon back and hides the
                                // circle, and the screen stays blocked.
                                _ma._circle.Visibility = ViewStates.Invisible;
                            }
                            lockScreenHelper.ProcessLockViewTouching();
                            break;
                    }
                }
            }


            /// <summary>
            /// Shows a list dialog of device names; the tapped name is handed to the activity's
            /// connect routine.
            /// </summary>
            private void ShowBLEDevicesPicker(List<string> deviceList)
            {

                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(_ma);
                builder.SetTitle("Select your BLE Scanner");
                var itemsArray = deviceList.ToArray();
                builder.SetItems(itemsArray, async (dialog, which) =>
                {

                    // `which.Which` is the tapped row's index into `itemsArray`, which keeps
                    // `deviceList`'s order.
                    string selectedItem = itemsArray[which.Which];
                    _ma.ConnectToBLEDeviceByTapASelectedItem(selectedItem);
                });

                var dialog = builder.Create();
                dialog.Show();

            }

            /// <summary>
            /// Delegates directly to the activity's `OpenUrl` with the same arguments.
            /// </summary>
            public void OpenUrl(string url, string title, string id = null, bool forceToExternalBrowser = false)
            {
                _ma.OpenUrl(url, title, id, forceToExternalBrowser);
            }

            public bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e)
            {
                // While blocked, Menu is consumed on both press and release, so the menu cannot
                // open.
                if (_ma.IsBlocked && keyCode == Keycode.Menu)
                {
                    return true;
                }
                // The menu activity is launched on key release, and its result comes back under
                // `RequestCodeForMenu`.
                if (e.Action == KeyEventActions.Up && keyCode == Keycode.Menu)
                {
                    var intent = new Intent(PreferenceClass.ApplicationContext, typeof(MenuActivity));

                    _ma.StartActivityForResult(intent, RequestCodeForMenu);
                    return true;
                }
                if (e.Action == KeyEventActions.Down)
                {
                    // Enter and Search act on key down; other keys fall through to return false.
                    switch (keyCode)
                    {
                        case Keycode.Enter:
                        case Keycode.Search:

                            // The multiple-results screen is closed first; the null-conditionals
                            // skip this if the activity or helper is absent.
                            _ma?.multiItemHelper?.TvCancelMultipleResultsScreen_Click(this, null);

                            _ma._btnGo.RequestFocus();

                            try
                            {
                                var needCalculatePrice = false;
                                //Hide keyboard for Normal
                                if (_ma.IsNormalKeyboardVisible)
                                {
                                    _ma.HideKeyBoard();
                                    _ma.IsNormalKeyboardVisible = false;
                                }

                                var barcode = _txtBarCode.Text.Trim();

                                // Passed by ref so the helper can rewrite the text. The result is
                                // written back so the field shows the normalized code.
                                StaticHolder.RemoveSingleLetterFrom13EaNor12UPC(ref barcode);

                                _txtBarCode.Text = barcode;

                                if (!StaticHolder.IsDigitsOnly(barcode))
                                {
                                    // `&&` binds tighter than `||`, so an ASIN alone qualifies.
                                    // Otherwise the text needs 10 characters, no spaces and a
                                    // passing `DoVerifyIsbn`, which may also rewrite `barcode`.
                                    // Codes that match skip the keyword path.
                                    if (barcode.Length == 10 && !barcode.Contains(" ") && Util.DoVerifyIsbn(ref barcode) || StaticHolder.IsASIN(barcode))
                                    {
                                        _ma.HideTitleSearchDetails();
                                        _ma.customKeyboardHelper.Hide();
                                    }
                                    else
                                    {
                                        // Any other non-numeric text is treated as a keyword
                                        // search.
                                        needCalculatePrice = true;// for KEYWORD , used to enlarge the price font size
                                    }
                                }
                                else
                                {
                                    // A digits-only entry is treated like an ISBN or ASIN: the
                                    // title search details and the custom keyboard are hidden.
                                    _ma.HideTitleSearchDetails();
                                    _ma.customKeyboardHelper.Hide();
                                }

                                _ma.CheckPrice(PreferenceClass.OperationMode, needCalculatePrice, MediaType2.Max);
                            }
                            catch (Exception exception)
                            {
                                // Failures are reported, and the key is still consumed.
                                StaticHolder.ReportCrash(nameof(OnKey), exception);
                            }
                            return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// The gesture callbacks only mark events as handled and trigger no actions themselves.
            /// </summary>
            public bool OnDoubleTap(MotionEvent e)
            {
                return true;
            }

            public bool OnDoubleTapEvent(MotionEvent e)
            {
                return true;
            }

            public bool OnSingleTapConfirmed(MotionEvent e)
            {
                return true;
            }

            public bool OnDown(MotionEvent e)
            {
                return true;
            }

            public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return true;
            }

            public void OnLongPress(MotionEvent e)
            {

            }

            public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                return true;
            }

            public void OnShowPress(MotionEvent e)
            {

            }

            public bool OnSingleTapUp(MotionEvent e)
            {

                return true;
            }

            /// <summary>
            /// Reopens the multiple-results view using the first result's ASIN and the number of
            /// results, and does nothing when there are none.
            /// </summary>
            private void GesturesCancelMultipleResultsScreen()
            {
                if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0)
                {
                    _ma?.ShowMultipleItems(StaticHolder.ReturnInfos[0].ASIN, StaticHolder.ReturnInfos.Length, "OnClick");
                }
            }

            /// <summary>
            /// The dialog's confirm button starts disconnecting the BLE device.
            /// </summary>
            private async void DialogCantAccessCameraView_ConfirmConnect(object sender, DialogClickEventArgs args)
            {

                _ma.DisconnectBLEDeviceAsync();
            }


        }
    }
}
