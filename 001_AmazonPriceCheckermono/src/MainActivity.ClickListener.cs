/*
 * Routes taps on the main screen's views to actions, chosen by view id: search and barcode-box
 * editing, voice-recognition controls, the profit details screen, Bluetooth LE scanner connection,
 * external lookups, camera capture and the update prompt. OnClick works in two passes. The first
 * switch always runs. If the activity then reports IsBlocked, it stops; otherwise the second
 * switch handles navigation and the actions that depend on results. Results and the selected
 * result index are read from StaticHolder, and settings from PreferenceClass, while work is
 * delegated back to the activity through _ma. The preset purchase-cost buttons have their own
 * listener, which updates the cost, recomputes profit and reruns the price check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using AmazonPriceChecker_mono.Utils;
using Android.OS;
using Android.Content;
using Android.Gms.Common;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Widget;
using Android.Content.PM;
using AmazonPriceChecker_mono.GoogleVision;
using Android.Hardware;
using Android.Speech;

using Android.Speech.Tts;
using AmazonPriceChecker_mono;
using Android.Views.InputMethods;
using Android.Media;
using Android.Graphics;
using Android.Provider;
using Interface;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.App;
using TextView = Android.Widget.TextView;
using Android.Webkit;
using Android.Content.Res;
using AndroidX.ViewPager.Widget;
using Java.Lang;



namespace AmazonPriceChecker_mono
{
    public partial class MainActivity
    {
        private partial class MyOnClickOnTouchListener: Java.Lang.Object, View.IOnClickListener, View.IOnTouchListener, View.IOnKeyListener, Android.Text.ITextWatcher, Android.Speech.Tts.TextToSpeech.IOnInitListener, GestureDetector.IOnGestureListener, GestureDetector.IOnDoubleTapListener
        {
            /// <summary>
            /// OnClick is async void, so Android gets control back at the first await, and no
            /// caller can observe completion. Exceptions raised before or after an await still
            /// reach the outer catch, because that catch is inside this method.
            /// </summary>
            public async void OnClick(View v)
            {
                try
                {
                    // First pass. None of these ids appear in the second switch, so after one of
                    // them runs only the IsBlocked check follows. A view id found in neither
                    // switch does nothing.
                    switch (v.Id)
                    {
                        case Resource.Id.btn_Dismiss:
                            // The Dismiss button under the preset purchase-cost buttons hides them.
                            _mPriceButtons.Visibility = ViewStates.Gone;
                            break;
                        case Resource.Id.btn_search_txt:
                            // The text search's Search closes any title search detail, toggles the
                            // numpad and runs the price check of the box's text (a text that is no
                            // code is a title search) in the current operation mode. A
                            // failure here is reported and swallowed so the outer handler is not
                            // reached.
                            _ma.HideTitleSearchDetails();
                            _ma.ToggleNumPadVisibility(true);

                            try
                            {

                                _ma.CheckPrice(PreferenceClass.OperationMode);
                            }
                            catch (System.Exception ex)
                            {
                                StaticHolder.ReportCrash("OnClick: line 3034", ex);


                            }

                            break;
                        case AmazonPriceChecker_mono.Resource.Id.btn_Abc:
                            // Moving to the full keyboard clears an entry made only of digits, so
                            // a numeric code is not carried into a text query. An entry that
                            // already holds text is kept.
                            if (StaticHolder.IsDigitsOnly(_txtBarCode.Text))
                                _txtBarCode.Text = string.Empty;

                            _ma.ToggleNumPadVisibility(true);
                            _ma.IsNormalKeyboardVisible = true;
                            _ma.NavigateToMultilineSearchBox();

                            break;
                        case AmazonPriceChecker_mono.Resource.Id.btnClearBarcode:
                            _txtBarCode.Text = string.Empty;
                            break;
                        case AmazonPriceChecker_mono.Resource.Id.btnClearBarcode2:
                            // Works as a backspace. For example, "9781" becomes "978" and a single
                            // character becomes empty. An empty text has length 0, matches no
                            // branch and is left unchanged.
                            if (_txtBarCode.Text is null)
                            {
                                _txtBarCode.Text = string.Empty;
                            }
                            else if (_txtBarCode.Text.Length > 1)
                            {
                                _txtBarCode.Text = _txtBarCode.Text.Substring(0, _txtBarCode.Text.Length - 1);
                            }
                            else if (_txtBarCode.Text.Length == 1)
                            {
                                _txtBarCode.Text = string.Empty;
                            }
                            break;
                        case AmazonPriceChecker_mono.Resource.Id.btn978:
                            // Replaces the whole box with the prefix rather than appending it, so
                            // earlier input is lost.
                            _txtBarCode.Text = "978";
                            break;
                        case AmazonPriceChecker_mono.Resource.Id.btn_cancel_txt:
                            _ma.ToggleNumPadVisibility(true);
                            break;
                        case AmazonPriceChecker_mono.Resource.Id.vr_CancelVoiceRecognition:
                            _ma.ToggleVoiceRecogView();
                            break;
                        case AmazonPriceChecker_mono.Resource.Id.vr_ClearTextVoiceRecognition:
                            // Clears both the recognised text and the barcode box, marks the
                            // session active again and restarts recognition, so the user can speak
                            // a new phrase at once.
                            _ma._voiceRecogResult.Text = string.Empty;
                            _txtBarCode.Text = string.Empty;
                            _ma.googleVoiceFeature.IsRecognitionSessionActive = true;
                            _ma.googleVoiceFeature.StartVoiceRecognitionActivity();
                            break;
                        case AmazonPriceChecker_mono.Resource.Id.vr_EditTextFromVoiceRecognition:
                            {
                                var textForSearchBox = _ma._voiceRecogResult.Text;
                                // Dashes, plus signs and spaces are removed only to test for a
                                // code. For example, "0-306-40615-X" becomes "030640615X": ten
                                // characters, nine digits, then X, so the stripped form is used.
                                // "red shoes" becomes "redshoes", which is not a code, so the
                                // spoken text keeps its spaces.
                                var simpleText = textForSearchBox.Replace("-", string.Empty).Replace("+", string.Empty).Replace(" ", string.Empty);
                                // Substring(0, 9) is evaluated only after the length is confirmed
                                // as 10, so it cannot go out of range. ToUpper lets a lowercase x
                                // pass too.
                                if (StaticHolder.IsDigitsOnly(simpleText) || (simpleText.Length == 10 && simpleText.ToUpper().EndsWith("X") && StaticHolder.IsDigitsOnly(simpleText.Substring(0, 9))))
                                {
                                    textForSearchBox = simpleText;

                                }

                                _ma.NavigateToMultilineSearchBox(textForSearchBox);
                                _ma.ToggleVoiceRecogView();

                            }
                            break;
                        case AmazonPriceChecker_mono.Resource.Id.vr_SearchFromVoiceRecognition:

                            // An empty recognition result does nothing here, and the voice view
                            // stays open.
                            if (!string.IsNullOrEmpty(_ma._voiceRecogResult.Text))
                            {
                                var text = _ma._voiceRecogResult.Text;

                                var simpleText = text.Replace("-", string.Empty).Replace("+", string.Empty).Replace(" ", string.Empty);

                                // Voice text counts as a title search unless it normalises to a
                                // code, using the same rule as the edit action above. A code is
                                // sent in its stripped form.
                                var isSearchTitle = true;
                                if (StaticHolder.IsDigitsOnly(simpleText) || (simpleText.Length == 10 && simpleText.ToUpper().EndsWith("X")
                                                                                                   && StaticHolder.IsDigitsOnly(simpleText.Substring(0, 9))))
                                {
                                    text = simpleText;
                                    isSearchTitle = false;
                                }
                                _txtBarCode.Text = text;


                                // The category picked for voice search goes in as a third
                                // argument, alongside the global operation mode and the title
                                // flag.
                                var opMode = _ma.voiceSearchCategry;
                                _ma.CheckPrice(PreferenceClass.OperationMode, isSearchTitle, opMode);

                                _ma.ToggleVoiceRecogView();

                            }

                            break;
                        default:
                            break;
                    }

                    // While the activity is blocked, every second-pass action is skipped;
                    // first-pass actions have already run.
                    if (_ma.IsBlocked) return;

                    var cmd = v.Id;

                    switch (cmd)
                    {
                        case Resource.Id.tv_Profit:
                        case Resource.Id.tv_FBAProfit:
                        case Resource.Id.tv_MfProfit:
                        case Resource.Id.topProfitlayout:
                        case Resource.Id.topFbaProfitlayout:
                        case Resource.Id.topMfProfitlayout:
                        case Resource.Id.tvLowestNewPrice:
                        case Resource.Id.tvSellerBoughtIt:
                        case Resource.Id.tvSellerBoughtItTitle:
                        {
                            // The profit screen opens only when results exist and the FBA profit
                            // label holds text. Otherwise the tap is ignored.
                            if (StaticHolder.ReturnInfos == null || StaticHolder.ReturnInfos.Length == 0 || string.IsNullOrWhiteSpace(_ma.tvFBAProfit.Text))
                                break;

                            // Clamps the selected index into 0..Length-1 before the profit screen
                            // opens. For example, with 3 results an index of 5 becomes 2 and -1
                            // becomes 0.
                            if (StaticHolder.SelectedWhichResultToDisplay < 0)
                                StaticHolder.SelectedWhichResultToDisplay = 0;
                            else if (StaticHolder.SelectedWhichResultToDisplay >= StaticHolder.ReturnInfos.Length)
                                StaticHolder.SelectedWhichResultToDisplay = StaticHolder.ReturnInfos.Length - 1;

                            _ma.StartActivityForResult(new Intent(_ma, typeof(ProfitCalculationActivity)), RequestCodeForProfitBox);
                            break;
                        }
                        case Resource.Id.ivLockIcon:
                            // Vibrates as feedback and then awaits the peripheral search. Any
                            // outcome other than true shows the returned message and ends the
                            // click; success shows the picker with the devices found.
                            _ma.Vibrate();
                            //Strat looking for BarCoCanner
                            var (isSuccessful, returnMessage, myDeviceStringArrayList) = await _ma.SearchBLEPeripheral();

                            if (isSuccessful != true)
                            {
                                _ma.ShowToast(returnMessage);
                                return;
                            }

                            ShowBLEDevicesPicker(myDeviceStringArrayList);

                            break;
                        case Resource.Id.ivMenu:

                            _ma.StartActivityForResult(new Intent(_ma, typeof(MenuActivity)), RequestCodeForMenu);
                            break;
                        case Resource.Id.btnRefreshBarCode:
                        case Resource.Id.btnRefreshBarCode2:
                            _ma.StartScanning();
                            break;
                        case Resource.Id.btn_Go:

                            // An empty or whitespace-only entry does nothing.
                            if (!string.IsNullOrEmpty(_txtBarCode.Text.Trim()))
                            {
                                _ma.HideKeyBoard();

                                _ma._lastBarcode = string.Empty;
                                try
                                {
                                    var thisText = _txtBarCode.Text.Trim();
                                    // The helper may change thisText through ref. The result is
                                    // written back so the box shows what is searched.
                                    StaticHolder.RemoveSingleLetterFrom13EaNor12UPC(ref thisText);
                                    _txtBarCode.Text = thisText;

                                    // A string of digits only is a code. Any other text is also a
                                    // code if it is a 10-character string without spaces that
                                    // DoVerifyIsbn accepts, or if IsASIN accepts it; anything
                                    // else, such as "blue mug", is a title search. DoVerifyIsbn
                                    // takes the text by ref, but the box was already written above
                                    // and is not updated again.
                                    var isTitle = false;
                                    if (!StaticHolder.IsDigitsOnly(thisText))
                                    {
                                        if (!(thisText.Length == 10 && !thisText.Contains(" ") && Util.DoVerifyIsbn(ref thisText)) && !StaticHolder.IsASIN(thisText))
                                            isTitle = true;
                                    }
                                    if (!isTitle)
                                        _ma.HideTitleSearchDetails();
                                    // Always runs in OperationModeType.LV, unlike the text-search
                                    // button, which uses the preferred mode. Title-search details
                                    // are hidden only for code searches.
                                    _ma?.CheckPrice(OperationModeType.LV, isTitle);

                                }
                                catch (System.Exception ex)
                                {
                                    StaticHolder.ReportCrash("btnRefresh", ex);

                                }
                            }
                            break;
                        case Resource.Id.btnBuyProductInfo:
                            _ma.BuyItem(_ma._itemReturnInfo);
                            break;
                        case Resource.Id.btn_multiple:
                        {
                            // The check of ReturnInfos sits inside the posted action, so it reads
                            // the results as they are when the action runs on the UI thread. It
                            // passes the first result's ASIN and the result count.
                            var globalTheme = _ma;
                            if (globalTheme is null)
                            {
                                break;
                            }
                            globalTheme.RunOnUiThread(() =>
                            {
                                if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0)
                                    _ma?.ShowMultipleItems(StaticHolder.ReturnInfos[0].ASIN, StaticHolder.ReturnInfos.Length, "OnClick");
                            });
                            break;
                        }
                        case Resource.Id.btn_dashboard:
                        _ma.StartActivityForResult(typeof(DashboardActivity), RequestForDashboard);
                        break;
                        case Resource.Id.llPriceInfo:
                            var ll = _ma.FindViewById<LinearLayout>(Resource.Id.llProductInfoParent);
                            var fl = _ma.FindViewById<FrameLayout>(Resource.Id.flSeekbar);
                            var llBtnBuySell = _ma.FindViewById<LinearLayout>(Resource.Id.llBtnBuySell);
                            var llVendor = _ma.FindViewById<LinearLayout>(Resource.Id.llVendor);
                            var tvProductTitle = _ma.FindViewById<TextView>(Resource.Id.tvListItemTitle);
                            var tvLowestPricesTitle = _ma.FindViewById<TextView>(Resource.Id.tvLowestNewPriceTitle);

                            // Toggles isViewCollapsed. Expanded gives match-parent panels and
                            // three-line titles; collapsed gives wrap-content panels and one-line
                            // titles. Only llVendor is null-checked; the other views are used as
                            // found.
                            if (isViewCollapsed)
                            {
                                isViewCollapsed = false;
                                llBtnBuySell.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                                if (llVendor != null)
                                {
                                    llVendor.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                                }
                                tvProductTitle.SetMaxLines(3);
                                tvProductTitle.SetMinLines(3);
                                tvLowestPricesTitle.SetMinLines(3);
                            }
                            else
                            {
                                isViewCollapsed = true;
                                llBtnBuySell.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                                if (llVendor != null)
                                {
                                    llVendor.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                                }

                                tvProductTitle.SetMaxLines(1);
                                tvProductTitle.SetMinLines(1);
                                tvLowestPricesTitle.SetMinLines(1);
                            }
                            break;

                        case Resource.Id.btn_keepa:

                            // Needs results, a non-empty ASIN at the selected index and a current
                            // item. The ASIN is handed to KeepaActivity as the "data" extra;
                            // otherwise the user is asked for a live search.
                            if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0 && !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN) && _ma._itemReturnInfo != null)
                            {
                                var url = StaticHolder.Keepa[(int)PreferenceClass.CurrentCountry] + StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN;
                                System.Console.WriteLine("keepaUrl:" + StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN);

                                Intent intent = new Intent(_ma, typeof(KeepaActivity));
                                intent.PutExtra("data", StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN);
                                _ma.StartActivity(intent);
                            }
                            else
                            {
                                Toast.MakeText(_ma, "Please do a live search to get ASIN", ToastLength.Short).Show();
                            }

                            break;
                        case Resource.Id.btn_ebay:

                            // Checks in two steps: with no current item the user is asked for a
                            // number; with an item but no ASIN result, for a live search. The
                            // query is the URL-encoded product title appended to the per-country
                            // site base, indexed by the CurrentCountry enum value.
                            if (_ma._itemReturnInfo != null)
                            {

                                if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0 && !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN) && _ma._itemReturnInfo != null)
                                {
                                    var title = System.Net.WebUtility.UrlEncode(_ma.GetProductTitle());
                                    var url = StaticHolder.EBaySites[(int)PreferenceClass.CurrentCountry] + "sch/i.html?_nkw=" + title;
                                    OpenUrl(url, "Ebay");
                                }
                                else
                                {
                                    Toast.MakeText(_ma, "Please do a live search to get title", ToastLength.Short).Show();
                                }
                            }
                            else
                            {
                                Toast.MakeText(_ma, "Please enter a number first", ToastLength.Short).Show();
                            }
                            break;
                        case Resource.Id.btn_bookScouter:

                            if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length != 0 && !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN) && _ma._itemReturnInfo != null)
                            {
                                // The selected result's ASIN goes into the path, with a query
                                // asking for the sell view; the same guards as the price-history
                                // button apply.
                                string url = "https://bookscouter.com/book/" + StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN + "?type=sell";

                                OpenUrl(url, "BookScouter");
                            }
                            else
                            {
                                Toast.MakeText(_ma, "Please enter a number first", ToastLength.Short).Show();
                            }
                            break;

                        case Resource.Id.btnCapture:
                        case Resource.Id.btn_capture:

                            // With the camera permission missing, it is requested under
                            // REQUEST_CAMERA_PERMISSION_FOR_OCR and this click ends without
                            // launching the scanner.
                            const string permission = Android.Manifest.Permission.Camera;

                            if (!PermissionHelper.HasPermissionFor(_ma, permission))
                            {
                                PermissionHelper.AskPermissionFor(_ma, permission, MainActivity.REQUEST_CAMERA_PERMISSION_FOR_OCR);
                                break;
                            }

                            // As the other ways in: the main screen leaves the scanner's lookups to it.
                            _ma.LaunchScanner();
                            break;
                        case Resource.Id.ivSelectedLink:

                            // When the current common-link slot is 11 (the BLE scanner's link),
                            // this button works as the Bluetooth scanner connect/disconnect toggle
                            // instead of opening a link.
                            if (PreferenceClass.CurrentCommonLinkIndex == 11)
                            {
                                // When connected, a confirmation dialog is shown. "Yes" starts the
                                // disconnect without awaiting it; "No" only closes the dialog.
                                if (_ma.BlEScannerIsConnected)
                                {
                                    var alert = new AlertDialog.Builder(_ma);
                                    alert.SetTitle("Disconnect from " + _ma.BLEScanner() + "?");
                                    alert.SetMessage("Are you sure you want to disconnect from " + _ma.BLEScanner() + "?");
                                    alert.SetPositiveButton("Yes", async (senderAlert, args) =>
                                    {
                                        _ma.DisconnectBLEDeviceAsync();


                                    });
                                    alert.SetNegativeButton("No", (senderAlert, args) =>
                                    {

                                    });
                                    alert.Show();
                                }
                                else
                                {
                                    // The result is read as follows. A non-null isConnected means an
                                    // outcome with a message: false shows a blocking alert, true
                                    // shows a short toast. A null isConnected with devices found
                                    // opens the picker. With no devices and no message, a help
                                    // alert is shown. With no devices but a message, nothing is
                                    // shown.
                                    var (isConnected, errorMessage, listBLE) = await _ma.HandleBtnBLEClickAsync();

                                    if (isConnected.HasValue)
                                    {
                                        if (isConnected == false)
                                        {
                                            Extensions.ShowAlert(_ma, errorMessage);
                                        }
                                        else
                                        {
                                            Toast.MakeText(_ma, errorMessage ?? string.Empty, ToastLength.Short).Show();
                                        }


                                    }
                                    else
                                    {
                                        if (listBLE != null && listBLE.Count > 0)
                                        {
                                            ShowBLEDevicesPicker(listBLE);
                                        }
                                        else if (string.IsNullOrEmpty(errorMessage))
                                        {
                                            Extensions.ShowAlert(_ma, "Can not find any BLE scanner. Check scanner user manual and scan Bluetooth BLE Mode barcode if your scanner supports it. ");
                                        }

                                    }
                                }
                                // Returning here keeps slot 11 from ever opening a custom link.
                                return;
                            }

                            // Every other slot opens the current custom link, filled with the
                            // barcode and product title.
                            _ma.customLink.OpenCurrentLinkUrl(_ma.Barcode, _ma.GetProductTitle());

                            break;
                        case Resource.Id.btn_update:
                            var appPackageName = _ma.PackageName;
                            try
                            {
                                // The update icon is hidden before navigating. If no app can
                                // handle the store link, ActivityNotFoundException sends the user
                                // to the web store page for the same package id instead.
                                _ma._ivUpdate.Visibility = ViewStates.Gone;
                                _ma.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + appPackageName)));
                            }
                            catch (ActivityNotFoundException)
                            {
                                _ma.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName)));
                            }
                            break;
                        case Resource.Id.btn_link:
                        {
                            // Both a missing item and an empty barcode from the static GetBarcode
                            // show the same toast and end the click.
                            if (_ma._itemReturnInfo == null)
                            {
                                Toast.MakeText(_ma, "Please enter a number first", ToastLength.Short).Show();
                                return;
                            }

                            var value = MainActivity.GetBarcode();
                            if (string.IsNullOrEmpty(value))
                            {
                                Toast.MakeText(_ma, "Please enter a number first", ToastLength.Short).Show();
                                return;
                            }
                            _ma.customLink.ShowLinkList(value, _ma.GetProductTitle());
                            break;
                        }
                        case Resource.Id.btnRefresh:
                            Go();
                            break;
                        case Resource.Id.productImageView:
                            // The product page opens only with a current item that has an ASIN;
                            // otherwise the tap is silently ignored.
                            if (_ma._itemReturnInfo != null && !string.IsNullOrEmpty(_ma._itemReturnInfo.ASIN))
                                OpenUrl(StaticHolder.GetAmazonProductPage(_ma._itemReturnInfo.ASIN), "Product Page");
                            break;
                        case Resource.Id.btn_google_voice:
                            // Unavailability only warns. The flow still goes on to the permission
                            // check and may start recognition.
                            if (!_ma.googleVoiceFeature.IsAvailable)
                            {
                                Toast.MakeText(_ma, "Voice Recognition might not be supported on this device.", ToastLength.Long).Show();
                            }

                            const string recordAudioPermission = Android.Manifest.Permission.RecordAudio;

                            // Without record-audio permission, it is requested under
                            // REQUEST_AUDIO_RECORD_PERMISSION and recognition is not started in
                            // this click.
                            if (!PermissionHelper.HasPermissionFor(_ma, recordAudioPermission))
                            {
                                PermissionHelper.AskPermissionFor(_ma, recordAudioPermission, MainActivity.REQUEST_AUDIO_RECORD_PERMISSION);
                            }
                            else
                            {
                                _ma.StartVoiceRecog();
                            }
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure in either switch is reported with the view id and the current
                    // common-link index, then swallowed, so the click never crashes the activity.
                    StaticHolder.ReportCrash($"OnClick: line 3428 v.Id= {v.Id} {PreferenceClass.CurrentCommonLinkIndex}", ex);
                }
            }
        }
        /// <summary>
        /// Returns true for every event. Under Android's listener contract this marks each touch as
        /// consumed, so the view's own touch handling does not run.
        /// </summary>
        private class ViewPagerOnTouchListener : Java.Lang.Object, View.IOnTouchListener
        {
            public bool OnTouch(View v, MotionEvent e)
            {
                return true;
            }
        }
        private class CogsBtnClickListener : Java.Lang.Object, View.IOnClickListener
        {
            /// <summary>
            /// Only the activity is held here. _txtPurchase, _mPriceButtons, firstPriceView,
            /// profitValue and the selection values are reached without an instance, so they are
            /// static state shared with MainActivity.
            /// </summary>
            private readonly MainActivity _ma;
            public CogsBtnClickListener(MainActivity ma)
            {
                _ma = ma;
            }
            /// <summary>
            /// Handles the purchase-cost buttons. The last button (e) switches between the two sets of
            /// preset prices. Any other button is treated as a price preset whose label is the
            /// amount.
            /// </summary>
            public async void OnClick(View v)
            {
                switch (v.Id)
                {

                    // The last button switches between the two preset sets and returns, so the
                    // panel stays open and no cost, profit or price check changes.
                    case Resource.Id.e:
                        if (firstPriceView)
                        {
                            ChangeToSecondPriceView();
                        }
                        else
                        {
                            ChangeToFirstPriceView();
                        }
                        return;
                    default:
                        {

                            // The label is parsed as the amount, for example "2.5" becomes "2.50".
                            // A label that does not parse leaves the box as it was, but the panel
                            // still hides and the rest below runs.
                            if (decimal.TryParse(((Button)v).Text, out var price))
                            {
                                _txtPurchase.Text = price.ToString("0.00");
                            }

                            _mPriceButtons.Visibility = ViewStates.Gone;


                            // The box is parsed again, so a cost typed earlier is also applied and
                            // saved to PurchaseCost. When the box does not parse, nothing is saved
                            // or spoken.
                            if (!string.IsNullOrEmpty(_txtPurchase.Text) && decimal.TryParse(_txtPurchase.Text, out var sellPrice))
                            {
                                _txtPurchase.Text = sellPrice.ToString();

                                PreferenceClass.PurchaseCost = sellPrice;
                                if (PreferenceClass.PlayCogsChangeVoice && !PreferenceClass.DisableSound)
                                {
                                    string textVoice;


                                    // Amounts under 1 are spoken in cents, truncated by the int
                                    // cast: 0.75 gives 75 and 0.999 gives 99. Otherwise the box
                                    // text follows a dollar sign, such as "$2.50".
                                    if (PreferenceClass.PurchaseCost < 1M)
                                    {
                                        var cents = (int)(PreferenceClass.PurchaseCost * 100);

                                        textVoice = $"You changed cost of goods to {cents} cents";


                                    }
                                    else
                                        textVoice = "You changed cost of goods to $" + _txtPurchase.Text;


                                    // Speak runs on a worker thread and is awaited.
                                    // QueueMode.Flush drops any speech still queued, so only the
                                    // latest cost is heard.
                                    await Task.Run(() =>
                                    {
                                        return _ma._mts.Speak(textVoice,
                                            QueueMode.Flush,
                                            new Dictionary<string, string>());
                                    });
                                }
                            }

                            // Profit is recomputed from the shared selection (item type,
                            // highlighted cell, FBA type). A highlighted price of 0 blanks its
                            // label; any other value is shown after the currency symbol.
                            profitValue = StaticHolder.GetProfit(LastSelectedItemType, SelectedCellIndexToHighlight, LastSelectedFbaType, out var highlightedPrice,out _,true);

                            _ma.DisplayProfit(profitValue);

                            _ma._tvHighlightPrice.Text = highlightedPrice == 0 ? string.Empty : $"{StaticHolder.CurrencySymbol}{highlightedPrice}";
                            // _lastBarcode is cleared and the price check reruns in the preferred
                            // operation mode, as the text-search button does.
                            _ma._lastBarcode = string.Empty;
                            _ma.CheckPrice(PreferenceClass.OperationMode);
                            break;
                        }
                }
            }
        }
    }
}
