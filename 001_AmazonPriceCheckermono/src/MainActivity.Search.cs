/*
 * Turns input from scanners, voice recognition, typed text, hardware key events and returning
 * child activities into price lookups, and manages the screen state around each lookup. Most paths
 * write the query into _txtBarCode and call CheckPrice. CheckPrice normalizes the input with
 * StaticHolder.CheckInput and turns away title and scancode searches in OperationModeType.DB. It
 * runs the repeat-scan actions from repeatScanList through PerformCustomAction, clears the
 * previous result and then calls StaticHolder.Engine.Lookup. State is shared across calls: the key
 * buffer barcode, ScanningSameBarcodeTimes with _lastBarcode, the PreferenceClass.CurrentCountry
 * and OriginalCountry pair, and the dimTimer and wake lock that keep the screen on. Load-test
 * helpers read codes from an asset and time successive searches.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Speech.Tts;
using Android.Util;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Adapters;
using AmazonPriceChecker_mono.Utils;
using AndroidX.AppCompat.App;
using Interface;
using Interface.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Locale = Java.Util.Locale;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AppCompatActivity, ISensorEventListener,ISpeechListenerHandler
    {
        /// <summary>
        /// Dispatches results of child activities by request code. The scanner flag reset and the
        /// generic scan-result check run for every request code before the early returns. The
        /// link-list icon update runs before the result-code test, so it applies to any result
        /// code. All remaining work happens only for Result.Ok, and any exception is shown in the
        /// title view.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // When the parsed result is non-null and has contents, a search starts here
                // whatever the request code, before the request-specific branches below also run.
                var scanResult = IntentIntegrator.parseActivityResult(requestCode, resultCode, data);
                // The flag is cleared for every result code, including Canceled.
                if (requestCode == RequestCodeForBarcodeScanner)
                {
                    scannerIsRunning = false;//Trying to fix issue: when the phone will shut down while in a scanning session, need to release the flag.
                }
                if (scanResult != null)
                {
                    var result = scanResult.getContents();
                    if (!string.IsNullOrEmpty(result))
                    {
                        StartSearch(result, true, false);
                    }
                }
                // The profit-box screen needs nothing beyond the generic scan check above.
                if (requestCode == RequestCodeForProfitBox)
                {
                    return;
                }
                // After the do-not-disturb settings screen, the grant is checked again and the
                // ringer is silenced only if access is now granted.
                if (requestCode == DO_NOT_DISTURB_CALLBACK_CODE)
                {
                    RequestForDoNotDisturbPermission(null,false);
                    return;
                }
                // Starts at -1 so a crash report made before the extra is read shows -1.
                var selectedLink = -1;
                try
                {
                    if (requestCode == CustomLinksHelper.OPEN_LINK_LIST_REQUEST)
                    {
                        if (data != null)
                        {
                            // A missing extra gives -10. Only indices of zero or more change the
                            // icon, so the empty-icon case (-1) of SetSelectedLinkIcon is never
                            // reached from here.
                            selectedLink = data.GetIntExtra("DEFAULT_ICON_INDEX", -10);
                            if (selectedLink >= 0)
                            {
                                SetSelectedLinkIcon(selectedLink, false);
                            }
                        }
                        else if (resultCode != Result.Canceled)
                        {
                            // Null data with a Canceled result is normal and is not reported. Any
                            // other result code with null data is reported, and processing
                            // continues.
                            StaticHolder.ReportCrash($"OnActivityResult code={requestCode} result={resultCode} {selectedLink}", new System.NullReferenceException("data is null"), 3631);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    StaticHolder.ReportCrash($"OnActivityResult2 code={requestCode} result={resultCode} {selectedLink}", ex, 3640);
                }
                if (resultCode == Result.Ok)
                {
                    if (requestCode == CustomLinksHelper.OPEN_LINK_LIST_REQUEST)
                    {
                        // A live-search command always runs OperationModeType.LV across all media
                        // types (MediaType2.Max), whatever PreferenceClass.OperationMode is set
                        // to.
                        var isLiveSearch = data.GetBooleanExtra("LIVE_SEARCH_COMMAND", false);
                        if (isLiveSearch)
                        {
                            var operation = OperationModeType.LV;
                            CheckPrice(operation, false, MediaType2.Max, false);
                        }
                        else
                        {
                            // Otherwise the chosen link index goes to customLink, together with
                            // whether it was picked by voice command.
                            var selectedLink2 = data.GetIntExtra("selectedLink", 0);
                            var customLinkFromVoice = data.GetBooleanExtra("LINK_FROM_VOICE_COMMAND", false);
                            customLink.OnActivityResult(selectedLink2, customLinkFromVoice);
                            
                        }
                    }
                    else if (requestCode == RequestCodeForBarcodeScanner)
                    {
                        // Three possible extras are checked in order: a ready-made result
                        // (returnInfo) first, then a text-scan result, then a plain barcode.
                        var barcode = data.GetStringExtra("barcode");
                        var returnInfo = data.GetStringExtra("returnInfo");
                        var scannedTextResult = data.GetStringExtra("selected_text_result");
                        if (!string.IsNullOrEmpty(returnInfo))
                        {
                            // A ready-made result is displayed directly without a lookup, so the
                            // old result, pricing table and image are cleared first.
                            ClearResult();
                            ClearPricingTable();
                            ClearImage();

                            var res0 = JsonConvert.DeserializeObject<ItemReturnInfo>(returnInfo);

                            // When the typed deserialization yields a TriggerUsed, it is replaced
                            // by the ItemResult.TriggerUsed node of the raw JSON converted with
                            // ToObject<ProfitTrigger>.
                            if (res0?.ItemResult?.TriggerUsed != null)
                            {
                                var jsonObj = JObject.Parse(returnInfo);
                                JToken itemResultNode = jsonObj["ItemResult"];
                                JToken jtokenTriggerUsed = itemResultNode["TriggerUsed"];
                                var triggerInfo = jtokenTriggerUsed.ToObject<ProfitTrigger>();
                                res0.ItemResult.TriggerUsed = triggerInfo;
                            }
                            HideTitleSearchDetails();
                            // Passing true also removes any highlighted price cell, unlike the
                            // default used by CheckPrice.
                            PrepareForPriceResult(true);

                            _txtBarCode.Text = barcode;
                           
                            var singleSearchString = barcode;
                            var asinSearch = false;
                            StaticHolder.CheckInput(ref singleSearchString, ref asinSearch, out var scancodeSearch);
                            _txtBuy.Visibility = ViewStates.Visible;
                            _viewTriggerLayout.Visibility = ViewStates.Invisible;

                            // The result is shown as read from the scanner screen's JSON.
                            DoDisplayResult(res0, true);
                        }
                        else if (!string.IsNullOrEmpty(scannedTextResult))
                        {

                            // text_list is a JSON array of strings; the adapter built from it is
                            // kept in scannedTextAdapter.
                            var jsonTextList = data.GetStringExtra("text_list");
                            var textList = JsonConvert.DeserializeObject<List<string>>(jsonTextList);
                            scannedTextAdapter = new MultipleTextResultAdapter(this, textList);

                            _txtBarCode.Text = scannedTextResult;
                            var mode = MediaType2.Books;

                            // This runs as a book title search marked as coming from a scan, so
                            // unless the mode is OperationModeType.DB it goes to
                            // ShowTitleSearchResult, not to the engine lookup.
                            CheckPrice(PreferenceClass.OperationMode, true, mode, true);
                        }
                        else if (!string.IsNullOrEmpty(barcode))
                        {
                            // A bare barcode with no other extras takes the normal StartSearch
                            // path.
                            HideTitleSearchDetails();
                            StartSearch(barcode, true, false);
                        }

                    }
                    else if (requestCode == RequestCodeForMultilineSearch)
                    {
                        // The text typed in the search box is looked up: a code as a code, other
                        // text as a title search.
                        var text = data?.GetStringExtra("text");
                        if (!string.IsNullOrEmpty(text))
                        {
                            _txtBarCode.Text = text;
                            // CheckInput may still change this title flag inside CheckPrice.
                            CheckPrice(PreferenceClass.OperationMode, !StaticHolder.IsDigitsOnly(text) && !StaticHolder.IsASIN(text));
                        }
                    }
                    else if (requestCode == 5)
                    {
                        // Request code 5 builds the text-to-speech engine used by the voice-prompt
                        // custom action, with _onClickTouchListener as its init listener. A
                        // failure to set the default locale is ignored.
                        _mts = new TextToSpeech(this, _onClickTouchListener);
                        try
                        {
                            _mts.SetLanguage(Locale.Default);
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    else if (requestCode == RequestCodeForDisplayingMultipleItems)
                    {
                        // On return from the multiple-item list, the hidden icons are shown again
                        // and the chosen entry of StaticHolder.ReturnInfos is displayed; a missing
                        // index gives entry 0.
                        _ivMulti.Visibility = ViewStates.Visible;
                        _ivSelectedLinkIcon.Visibility = ViewStates.Visible;
                        _ivLink.Visibility = ViewStates.Visible;

                        StaticHolder.SelectedWhichResultToDisplay = data.GetIntExtra("SELECTED_MEDIA_INDEX", 0);
                        DoDisplayResult(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay], false);
                            
                    }
                    else if (requestCode == RequestCodeForMenu || requestCode == RequestForDashboard)
                    {
                        
                        // The menu and dashboard close this activity only when they return
                        // shouldExit as true. ShouldExit is set before Finish.
                        if (data == null)
                        {
                            return;
                        }
                    
                        var shouldExit = data.GetBooleanExtra("shouldExit", false);
                        
                        if (!shouldExit)
                        {
                            return;
                        }
                        ShouldExit = shouldExit;
                        Finish();
                    }
                    else if (requestCode == GoogleVoiceRecognition.VoiceRecognitionRequestCode)
                    {
                        var speechRecogResult = googleVoiceFeature.GetVoiceResult(data);
                        var partOfSpeak = speechRecogResult.Trim();
                        Console.WriteLine("voice recog result:" + partOfSpeak);
                        // Dashes and plus signs are removed for the digit test. For example,
                        // 978-0-13-110362-7 becomes 9780131103627, and if IsDigitsOnly accepts
                        // that string it replaces the spoken text.
                        var noDashNoMinusNosSpeak = partOfSpeak.Replace("-", string.Empty).Replace("+", string.Empty);
                        if (StaticHolder.IsDigitsOnly(noDashNoMinusNosSpeak))
                        {
                            partOfSpeak = noDashNoMinusNosSpeak;
                        }
                        var titleSearch = false;
                        if (!StaticHolder.IsDigitsOnly(partOfSpeak))
                        {
                            // Non-digit input is treated as a code, not a title, when it is either
                            // an ASIN or a space-free string of length 10 that passes ISBN
                            // verification.
                            // DoVerifyIsbn may rewrite partOfSpeak through ref before it is shown.
                            var digitiCheckFlag = partOfSpeak.Length == 10 && !partOfSpeak.Contains(" ") && Util.DoVerifyIsbn(ref partOfSpeak) || StaticHolder.IsASIN(partOfSpeak);
                            titleSearch = !digitiCheckFlag;
                        }
                        // Both the voice panel and the entry box get the text. Without
                        // VoiceInstantSearch, no search starts here and the panel stays open.
                        _voiceRecogResult.Text = partOfSpeak;
                        _txtBarCode.Text = partOfSpeak;
                        if (PreferenceClass.VoiceInstantSearch)
                        {
                            MediaType2 mode = voiceSearchCategry;
                            CheckPrice(PreferenceClass.OperationMode, titleSearch, mode);
                            // The panel is open at this point, so the toggle closes it after the
                            // search starts.
                            ToggleVoiceRecogView();
                        }
                    }
                    else if (requestCode == RequestCodeForOCRScanner)
                    {
                        // The OCR screen's barcode extra is read as an untyped object and
                        // converted with ToString.
                        var scanedBarcode = data.Extras.Get("barcode");
                        if (scanedBarcode != null && !string.IsNullOrEmpty(scanedBarcode.ToString()))
                        {
                            _txtBarCode.Text = scanedBarcode.ToString();
                            CheckPrice(PreferenceClass.OperationMode);
                        }
                    }
                    else if (requestCode == RequestCodeForMultilineSearch)
                    {
                        var requestText = data.Extras.GetString("search_text");
                        if (!string.IsNullOrEmpty(requestText))
                        {
                            Console.WriteLine(requestText);
                            _txtBarCode.Text = requestText;
                            if (!string.IsNullOrEmpty(_txtBarCode.Text))
                            {
                                CheckPrice(PreferenceClass.OperationMode, true);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in the handler is shown as the exception message in the title at
                // 11sp and reported.
                _txtTitle.SetTextSize(ComplexUnitType.Sp, 11);
                _txtTitle.Text = ex.Message;
                StaticHolder.ReportCrash("OnActivityResult", ex, 3864);
            }
        }
        /// <summary>
        /// Records the gap between successive load-test searches as the numeric difference of two
        /// MMddHHmmssffff stamps. Within the same second, the difference counts ten-thousandths of
        /// a second: a stamp ending 051200 followed by one ending 053400 gives 2200, or 0.22 s. The
        /// first call only stores the stamp.
        /// </summary>
        public void PerformSearchAndRecordTimeSpent(string number)//Only for load testing
        {
            var timeNow = DateTime.Now.ToString("MMddHHmmssffff");
            if (!string.IsNullOrEmpty(preTimeStamp))
            {
                var timeSpent = Int64.Parse(timeNow) - Int64.Parse(preTimeStamp);
                timeSpentArray.Add(timeSpent);
                originTimeSpentArray.Add(timeSpent);
            }
            preTimeStamp = timeNow;
            StaticHolder.Engine.RefreshCounter();
            _txtBarCode.Text = number;
            CheckPrice(PreferenceClass.DataTestMode);
        }
        /// <summary>
        /// Load test: reads lines of the asset Barcode_LoadTest.txt and searches each non-empty
        /// one. When StaticHolder.TestCount is above 1, it waits 6 s between searches in
        /// OperationModeType.LV and 1 s otherwise. The inner loop and the outer condition both
        /// increment count. With TestCount 3, the inner loop reads three lines and leaves count at
        /// 4, and the outer test then ends the loop.
        /// </summary>
        public async void ReadTestData()//Load testing
        {
            timeSpentArray = new ArrayList();
            originTimeSpentArray = new ArrayList();
            numbersArray = new ArrayList();
            string line = "";
            preTimeStamp = "";
            var count = 0;

            var assets = Assets;

            do
            {
                using (var sr = new StreamReader(assets.Open("Barcode_LoadTest.txt")))
                {
                    while (line != null && count++ < StaticHolder.TestCount)
                    {
                        line = sr.ReadLine();
                        Console.WriteLine("read line:" + line);
                        // Every line read is added, including empty ones and the final null.
                        numbersArray.Add(line);
                        if (!string.IsNullOrEmpty(line))
                        {
                            PerformSearchAndRecordTimeSpent(line);
                            if (StaticHolder.TestCount > 1)
                            {
                                if (PreferenceClass.OperationMode == OperationModeType.LV)
                                {
                                    await Task.Delay(6000);
                                }
                                else
                                {
                                    await Task.Delay(1000);
                                }
                            }
                        }
                    }
                }
            } while (count++ < StaticHolder.TestCount);

            if (StaticHolder.TestCount > 1)
            {
                AnayticsTimeArray();
                count = 0;
            }

        }
        /// <summary>
        /// Sorts the recorded gaps, takes the first and last as minimum and maximum, finds them in
        /// the unsorted originTimeSpentArray and uses those positions to look up the matching codes
        /// in numbersArray. If no gaps were recorded, the Int64 division by the count throws, and
        /// the exception is reported through ReportCrash.
        /// </summary>
        public void AnayticsTimeArray()
        {
            try
            {
                Int64 total = 0;
                Int64 avg = 0;
                for (var i = 0; i < timeSpentArray.Count; i++)
                {
                    total += Convert.ToInt64(i);
                }
                avg = total / timeSpentArray.Count;
                timeSpentArray.Sort();
                var minTime = Convert.ToInt64(timeSpentArray[0]);
                var maxTime = Convert.ToInt64(timeSpentArray[timeSpentArray.Count - 1]);

                // Sorts the shared live-search timing list in place.
                StaticHolder.LiveSearchTimeSpentList.Sort();

                var i1 = originTimeSpentArray.IndexOf(minTime);
                var i2 = originTimeSpentArray.IndexOf(maxTime);

                var minTimeNum = numbersArray[i1].ToString();
                var maxTimeNum = numbersArray[i2].ToString();
            }
            catch (System.Exception ex)
            {
                StaticHolder.ReportCrash("AnayticsTimeArray", ex, 3999);
            }
        }
        
        #region Voice recognition
        /// <summary>
        /// Opens or closes the voice panel. Without notification-policy access it asks for that
        /// permission and returns without toggling. Opening only sets the session flag, shows the
        /// panel and syncs the instant-search box; recognition is not started here. Closing stops
        /// the timer and recognition. The recognized text is cleared either way.
        /// </summary>
        void ToggleVoiceRecogView()
        {
            if (!PermissionHelper.HasPermissionFor(this, Manifest.Permission.AccessNotificationPolicy))
            {
                PermissionHelper.AskPermissionFor(this, Manifest.Permission.AccessNotificationPolicy, DO_NOT_DISTURB_CALLBACK_FOR_RINGER);
                return;
            }

            if (_voiceRecogView.Visibility == ViewStates.Visible)
            {
                if (speechRecTimer != null)
                {
                    speechRecTimer.Stop();
                    speechRecTimer = null;
                }

                // The flag is cleared before recognition stops, so results arriving afterwards are
                // dropped by the check in OnHandleResults.
                googleVoiceFeature.IsRecognitionSessionActive = false;
                _voiceRecogView.Visibility = ViewStates.Invisible;
                googleVoiceFeature.StopVoiceRecognition();
            }
            else
            {

                googleVoiceFeature.IsRecognitionSessionActive = true;
                _voiceRecogView.Visibility = ViewStates.Visible;
                _voiceInstantSearch.Checked = PreferenceClass.VoiceInstantSearch;
            }
            _voiceRecogResult.Text = string.Empty;
        }
        /// <summary>
        /// Below Android 6 (API 23) the ringer is set directly.
        /// From that level on, do-not-disturb access is needed, so the path goes through the policy
        /// check instead. A SecurityException from the ringer change is ignored.
        /// </summary>
        void SetRingerModeToSilent(AudioManager audioManager = null)
        {
            // Callers may pass an AudioManager they already hold; otherwise the system service is
            // fetched.
            if (audioManager == null)
            {
                audioManager = (AudioManager)GetSystemService(Context.AudioService);
            }

            try
            {
                
                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    audioManager.RingerMode = RingerMode.Silent;
                }
                else
                {
                    // From API 23 on, the ringer is changed only through the policy-access path.
                    RequestForDoNotDisturbPermission(null, true);
                }
            }
            catch (Java.Lang.SecurityException)
            {
            }
        }

        /// <summary>
        /// Silences the ringer only when notification-policy access is already granted. Without
        /// access, nothing happens here.
        /// </summary>
        void RequestForDoNotDisturbPermission(AudioManager audioManager = null, bool openSettings = true)
        { 
            var notificationManager = (Android.App.NotificationManager)ApplicationContext.GetSystemService(Context.NotificationService);

            if (notificationManager.IsNotificationPolicyAccessGranted)
            {
                if (audioManager == null)
                {
                    audioManager = (AudioManager)GetSystemService(Context.AudioService);
                }
                audioManager.RingerMode = RingerMode.Silent;
            }
        }
        #endregion
        /// <summary>
        /// Connects the six category radio buttons to voiceSearchCategry through RadioButtonHelper.
        /// Each selection is saved to PreferenceClass.VoiceSearchCategory. The button for the
        /// current category is then checked; any category other than the five specific ones,
        /// MediaType2.Max included, checks rbAll.
        /// </summary>
        public void InitCategoryForVoice()
        {
            var rbSetter = new List<RadioButton>();
            rbSetter.Add(rbAll);
            rbSetter.Add(rbBooks);
            rbSetter.Add(rbVideo);

            rbSetter.Add(rbGame);
            rbSetter.Add(rbCD);
            rbSetter.Add(rbToy);

            var rbHelper = new RadioButtonHelper(rbSetter);
            rbHelper.RadioButtonChecked += (s, rbID) =>
            {
                if (rbID == Resource.Id.rbAll)
                {
                    voiceSearchCategry = MediaType2.Max;
                }
                else if (rbID == Resource.Id.rbBooks)
                {
                    voiceSearchCategry = MediaType2.Books;
                }
                else if (rbID == Resource.Id.rbVideo)
                {
                    voiceSearchCategry = MediaType2.DVD;
                }
                else if (rbID == Resource.Id.rbGame)
                {
                    voiceSearchCategry = MediaType2.VideoGames;
                }
                else if (rbID == Resource.Id.rbCD)
                {
                    voiceSearchCategry = MediaType2.CD;
                }
                else if (rbID == Resource.Id.rbToy)
                {
                    voiceSearchCategry = MediaType2.Toy;
                }
                // An id matching none of the six buttons leaves the category unchanged, but it is
                // still saved.
                PreferenceClass.VoiceSearchCategory = voiceSearchCategry;
            };

            if (voiceSearchCategry == MediaType2.Books)
            {
                rbBooks.Checked = true;
            }
            else if (voiceSearchCategry == MediaType2.VideoGames)
            {
                rbGame.Checked = true;
            }
            else if (voiceSearchCategry == MediaType2.DVD)
            {
                rbVideo.Checked = true;
            }
            else if (voiceSearchCategry == MediaType2.CD)
            {
                rbCD.Checked = true;
            }
            else if (voiceSearchCategry == MediaType2.Toy)
            {
                rbToy.Checked = true;
            }
            else
            {
                rbAll.Checked = true;
            }
        }
        /// <summary>
        /// On a touch-down inside a band from 15% to about half the screen height, the custom
        /// keyboard and the price buttons are hidden. For example, with screenHeight 1930, Top is
        /// 290 and Bottom is 1930/20*10 = 96*10 = 960 by integer division. The event is always
        /// passed on, and an exception returns false.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            try
            {
                var outRect = new Rect
                {
                    Left = 0,
                    Top = (int)Math.Round(screenHeight * 0.15),
                    Right = screenWidth,
                    Bottom = screenHeight / 20 * 10
                };

                var eventX = (int)ev.GetX();
                var eventY = (int)ev.GetY();

                switch (ev.Action)
                {
                    case MotionEventActions.Down:
                    {
                        if (outRect.Contains(eventX, eventY))
                        {
                            customKeyboardHelper.Hide();
                            _mPriceButtons.Visibility = ViewStates.Gone;
                        }

                        break;
                    }
                    case MotionEventActions.Up:
                        break;
                }

                return base.DispatchTouchEvent(ev);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds barcode from hardware key-down events, for example from a scanner that types into
        /// the device, until Enter. On Enter, only the first run of digits is searched: the buffer
        /// ab123-45 gives 123. Enter with an empty buffer is passed through unchanged. After a
        /// search the event still reaches the base class.
        /// </summary>
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down)
            {
                if (e.KeyCode == Keycode.Enter)
                {
                    if (string.IsNullOrEmpty(barcode))
                    {
                        return base.DispatchKeyEvent(e);
                    }
                    FocusBarcodeEntry();
                    _txtBarCode.Text = Regex.Match(barcode, @"\d+").Value.Trim();
                    barcode = string.Empty;
                    CheckPrice(PreferenceClass.OperationMode);
                }
                else
                {
                    FocusBarcodeEntry();
                    // Every other key-down is appended as its Unicode character; keys without one
                    // add a zero character, which the digit match later skips.
                    barcode += ((char)e.UnicodeChar).ToString();
                }
            }
            return base.DispatchKeyEvent(e);
        }

        /// <summary>
        /// Calls OnResume directly, between two performance-log entries.
        /// </summary>
        private void WorkAroundForDispatchKeyEventBUGS()
        {
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start WorkAroundForDispatchKeyEventBUGS ");
            OnResume();
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End WorkAroundForDispatchKeyEventBUGS ");
        }

        /// <summary>
        /// An index of -1 shows the empty link icon. Index 11 (the BLE scanner's link) selects the
        /// Bluetooth icon, which reflects whether the scanner is connected. Any other
        /// index loads the drawable named link_&lt;index&gt;, and an unmatched name gives resource
        /// id 0.
        /// </summary>
        public void SetSelectedLinkIcon(int iconIndex, bool donotupdateicon = false)
        {
            // A missing icon view is reported and the method returns, before donotupdateicon is
            // even checked.
            if (_ivSelectedLinkIcon == null)
            {
                StaticHolder.ReportCrash("SetSelectedLinkIcon", new System.NullReferenceException("_ivSelectedLinkIcon is null"), 4321);
                return;
            }

            if (donotupdateicon)
            {
                return;
            }

            if (iconIndex == -1)
            {
                _ivSelectedLinkIcon.SetImageResource(Resource.Drawable.link_empty);
                return;
            }
            int resId;
            if (iconIndex == 11)
            {
                // Index 11 picks between two drawables by connection state; both are looked up by
                // name.
                resId = BlEScannerIsConnected ? Resources.GetIdentifier("link_ble_enable", "drawable", PackageName) : Resources.GetIdentifier("link_ble", "drawable", PackageName);
            }
            else
            {
                resId = Resources.GetIdentifier($"link_{iconIndex}", "drawable", PackageName);
            }

            _ivSelectedLinkIcon.SetImageResource(resId);
        }
        /// <summary>
        /// Speech listener callback. It stops the recognition timer and ignores results unless a
        /// session is active. The first candidate is appended after a space to text already in the
        /// voice panel, so phrases spoken in pieces build up, for example 978 0 followed by 13
        /// 110362 7.
        /// </summary>
        public void OnHandleResults(Bundle results)
        {
            if (speechRecTimer != null)
            {
                speechRecTimer.Stop();
                speechRecTimer = null;
            }

            if (googleVoiceFeature.IsRecognitionSessionActive)
            {
                var data = results.GetStringArrayList(SpeechRecognizer.ResultsRecognition);
                var result = string.Empty;
                if (data != null && data.Count > 0)
                {
                    result = data.FirstOrDefault();
                }
                // When the panel is empty, this leaves a leading space, which the no-space copy
                // below drops.
                result = _voiceRecogResult.Text  + " " + result;

                Console.WriteLine("voice recog result:::" + result);

                var noDashResult = result.Replace("-", string.Empty).Replace("+", string.Empty).Replace(" ", string.Empty);
                var titleSearch = true;
                // Input is treated as a code rather than a title when it is all digits after
                // dropping dashes, plus signs and spaces, or when it has length 10, nine leading
                // digits and a final X.
                if (StaticHolder.IsDigitsOnly(noDashResult) || (noDashResult.Length == 10 && noDashResult.ToUpper().EndsWith("X") && StaticHolder.IsDigitsOnly(noDashResult.Substring(0, 9))))
                {
                    result = noDashResult;
                    titleSearch = false;
                }
                _voiceRecogResult.Text = result;
                _txtBarCode.Text = result;
                // The beep plays for every handled result, before the code-or-title decision is
                // used.
                StaticHolder.SoundEngine.PlaySound(AudioFilesType.Beep);
                if (!string.IsNullOrEmpty(result))
                {
                    // The session ends on any non-empty result. Without instant search the text
                    // stays in the entry box for a manual search.
                    googleVoiceFeature.IsRecognitionSessionActive = false;
                    googleVoiceFeature.StopVoiceRecognition();
                    if (PreferenceClass.VoiceInstantSearch)
                    {
                        GoCheckPrice(titleSearch);
                        
                    }
                }
                else
                {
                    // An empty result starts recognition again within the same session.
                    googleVoiceFeature.StartVoiceRecognitionActivity();
                }
            }

            
        }
        /// <summary>
        /// Every recognizer error restarts recognition; the session flag is left as it is.
        /// </summary>
        public void OnHandleError(SpeechRecognizerError error)
        {
            Console.WriteLine("speech error" + error.ToString());
            googleVoiceFeature.StartVoiceRecognitionActivity();
        }
        /// <summary>
        /// A voice search uses the category picked on the voice panel, then the toggle closes the
        /// panel.
        /// </summary>
        void GoCheckPrice(bool titleSearch)
        {
            CheckPrice(PreferenceClass.OperationMode, titleSearch, voiceSearchCategry);
            ToggleVoiceRecogView();
        }

        /// <summary>
        /// Connects on a thread-pool task and returns the icon change to the UI thread. Only
        /// success changes the icon; a failure leaves it as it is.
        /// </summary>
        public void ConnectToBLEDeviceByTapASelectedItem(string selectedItem)
        {
            Task.Run( async () => 
            {
                var (connected, msg) = await _bluetoothService.ConnectToDeviceAsync(selectedItem);
                RunOnUiThread(() => {
                    if (connected)
                    {
                        _ivSelectedLinkIcon.SetImageResource(Resource.Drawable.link_ble_enable); 
                    }
                });
            });
        }

        /// <summary>
        /// Central lookup. It prepares the screen, normalizes the text in _txtBarCode, routes title
        /// searches to the title-search screen and turns away searches the current mode cannot run.
        /// It handles repeated scans of the same code, restores the country and clears the old
        /// result before calling the engine.
        /// </summary>
        void CheckPrice(OperationModeType operationMode, bool titleSearch = false, MediaType2 mediaType = MediaType2.Max, bool fromScan = false)
        {
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start CheckPrice ");
            // This preparation runs even when the entry is empty.
            PrepareForPriceResult();
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End PrepareForPriceResult ");
            if (string.IsNullOrEmpty(_txtBarCode.Text))
            {
                HideKeyBoard();
                _lastBarcode = string.Empty;//fixing Bug 4-009: for protect from someone input barcode then clear it then trigger by scanner.
                
                return;
            }
            var singleSearchString = _txtBarCode.Text;

            // CheckInput may rewrite the search string and the title flag, and reports through
            // scancodeSearch whether the input is a scancode (ASIN) search.
            StaticHolder.CheckInput(ref singleSearchString, ref titleSearch, out var scancodeSearch);
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End CheckInput ");
            Console.WriteLine("asin search: {0} title search: {1}", scancodeSearch, titleSearch);
            if (titleSearch)
            {
                // Title searches never reach the engine lookup here. In OperationModeType.DB they
                // end with an alert, and otherwise they go to ShowTitleSearchResult on the UI
                // thread.
                if (operationMode == OperationModeType.DB)
                {
                    this.ShowAlert("", "Title search requires NF mode: Menu -> Operating Mode -> NF", () => { });
                    return;
                }
                RunOnUiThread(() =>
                {
                    ShowTitleSearchResult(true, fromScan, mediaType);//Loading local results then start searching from amazon
                });
                return;
            }
            else if (scancodeSearch && operationMode == OperationModeType.DB)
            {
                this.ShowAlert(string.Empty, "Amazon ASIN search requires NF mode: Please change at Menu -> Operating Mode -> NF (Live on Not Foound)", () => { });
                return;
            }

            try
            {
                // A repeat scan of the same non-"0" code, with a result on screen and the first
                // list entry enabled, runs the next repeat-scan action. Example with entries [A
                // on, B on, C off]: the 2nd scan runs A and the 3rd runs B. The 4th hits the
                // disabled C, so the counter resets and a normal lookup follows, and the 5th runs
                // A again. With only [A, B], the 4th scan fails the Count check and resets too.
                if (singleSearchString.Trim().Equals(_lastBarcode) && !singleSearchString.Trim().Equals("0") && _itemReturnInfo != null && repeatScanList[0].IsScanEnabled == true && repeatScanList.Count> ScanningSameBarcodeTimes)
                {
                    ScanningSameBarcodeTimes++;

                    if (repeatScanList[ScanningSameBarcodeTimes-1].IsScanEnabled == false)
                    {
                        //End of the array
                        ScanningSameBarcodeTimes = 0;
                    }
                    else
                    {
                        PerformCustomAction(repeatScanList[ScanningSameBarcodeTimes - 1]);

                        if (PreferenceClass.PerformCustomLiveSearch)
                        {
                            // Only a live-scan action leaves PerformCustomLiveSearch set, so only
                            // that action goes on to a lookup, forced to OperationModeType.LV.
                            // Other actions return without a lookup.
                            operationMode = OperationModeType.LV;//2-028
                                                                                        //searching all countries 

                        }
                        else
                            return;
                    }
                }
                else
                {
                    ScanningSameBarcodeTimes = 0;
                }

                if (operationMode == OperationModeType.LV)
                {
                    StartLiveSearchButtonFlashing();
                }

                _txtBuy.Visibility = ViewStates.Visible;
                _viewTriggerLayout.Visibility = ViewStates.Invisible;

                var checkedScannerInput = StaticHolder.UpcInput;

                // The live-scan flag is used once. It is cleared so the country picked by the
                // action stays for this lookup. On any other search, a country saved in
                // OriginalCountry is restored and cleared. Example: the action switches from
                // country A to B and saves A, and the next normal scan returns to A.
                if (PreferenceClass.PerformCustomLiveSearch)
                {
                    PreferenceClass.PerformCustomLiveSearch = false; //will not change country from OriginalCountry.
                }
                else
                {
                    if (PreferenceClass.OriginalCountry != StaticHolder.SupportedCountry.None && PreferenceClass.OriginalCountry != PreferenceClass.CurrentCountry)//Offline Search will trigger it also, which is waste of time.
                    {
                        PreferenceClass.CurrentCountry = PreferenceClass.OriginalCountry;
                        PreferenceClass.OriginalCountry = StaticHolder.SupportedCountry.None;
                        UpdateCountryFlag(false);//run with background, no need to adjust segment.
                    }
                }

                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start ClearResult ");
                ClearResult();
                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End ClearResult ");
                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start ClearPricingTable ");
                ClearPricingTable();
                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End ClearPricingTable ");

                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start StaticHolder.Engine.Lookup ");

                ClearImage();
                CloseChart();
                
                // Resets the selected multiple-result index and closes that screen if the helper
                // exists.
                StaticHolder.SelectedWhichResultToDisplay = 0;
                multiItemHelper?.TvCancelMultipleResultsScreen_Click(this, null);

                // The engine reads StaticHolder.UpcInput, not the local singleSearchString.
                StaticHolder.Engine.Lookup(StaticHolder.UpcInput, operationMode);

                Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End StaticHolder.Engine.Lookup ");
            }
            catch (System.Exception ex)
            {
                // Errors are shown and reported on the UI thread, and the live-search flashing is
                // stopped.
                RunOnUiThread(() =>
                {
                    _txtTitle.SetTextSize(ComplexUnitType.Sp, 11);
                    _txtTitle.Text = ex.Message;
                    StaticHolder.ReportCrash("CheckPrice", ex, 5625);
                    StopLiveSearchButtonFlashing();
                });
            }
        }
        /// <summary>
        /// Replaces the shared repeat-scan list from the JSON in preferences. CheckPrice reads
        /// repeatScanList[0], so this list must be loaded before repeat scans are checked.
        /// </summary>
        private static void LoadCustomActionList()
        {
            var str = PreferenceClass.CustomScanActionData;
            repeatScanList = JsonConvert.DeserializeObject<List<RepeatScanItem>>(str);
        }
        /// <summary>
        /// Runs one enabled repeat-scan action. Only the first set option applies, checked in this
        /// order: live scan, custom URL, voice prompt.
        /// </summary>
        void PerformCustomAction(RepeatScanItem customAction)
        {
            if (customAction.IsScanEnabled)
            {
                if (customAction.PerformLiveScan)
                {
                    PreferenceClass.PerformCustomLiveSearch = true;
                    if (PreferenceClass.CurrentCountry != customAction.SelectedCountry)
                    {
                        // The original country is saved only when none is held, so chained
                        // live-scan actions still return to the first country.
                        if (PreferenceClass.OriginalCountry == StaticHolder.SupportedCountry.None)//Fixing a Bug in 1-119 where PerformCustomLiveSearch will lose originalCountry setting
                        {
                            PreferenceClass.OriginalCountry = PreferenceClass.CurrentCountry;
                        }

                        PreferenceClass.CurrentCountry = customAction.SelectedCountry;
                        //trigger country change
                        UpdateCountryFlag(false);
                    }
                    return;
                }
                else if (customAction.OpenCustomUrl)
                {
                    // A custom-URL action first restores any saved original country, then opens
                    // the link at CustomUrlIndex.
                    if (PreferenceClass.OriginalCountry != StaticHolder.SupportedCountry.None && PreferenceClass.OriginalCountry != PreferenceClass.CurrentCountry)//Offline Search will trigger it also, which is waste of time.
                    {
                        PreferenceClass.CurrentCountry = PreferenceClass.OriginalCountry;
                        PreferenceClass.OriginalCountry = StaticHolder.SupportedCountry.None;
                        UpdateCountryFlag(false);//run with background, no need to adjust segment.
                    }

                    var forSearchWholeDb = true;
                    customLink.OnActivityResult(customAction.CustomUrlIndex, forSearchWholeDb);

                }
                else if (customAction.PlayVoice)
                {
                    // The prompt is spoken on a background task, and QueueMode.Flush drops earlier
                    // speech. Any exception, such as _mts not yet built by request code 5, is
                    // ignored.
                    Task.Run(() =>
                    {
                        try
                        {
                            _mts.Speak((StaticHolder.Engine.StartVoicePrompt(_itemReturnInfo)),
                            QueueMode.Flush, new Dictionary<string, string>());
                        }
                        catch (System.Exception) { }
                    });
                }
            }
        }
        /// <summary>
        /// Restores the saved background and text color of the highlighted price label and forgets
        /// it, so a second call does nothing.
        /// </summary>
        public void RemoveHighlight()
        {
            if (LastSelectedPriceLabel != null)
            {
                SetBkgDrawable(LastSelectedPriceLabel, LastSelectedPriceBackground, LastSelectedPriceColor);
                LastSelectedPriceLabel = null;
            }
        }
        /// <summary>
        /// Hides previous result panels and keeps the screen awake for five minutes on the UI
        /// thread. Highlight removal is optional because some callers keep the selected price cell.
        /// </summary>
        private void PrepareForPriceResult(bool forceToClearHighlightPriceCell = false)
        {
            layoutBuyBack.Visibility = ViewStates.Gone;
            // The profit-price layout is looked up by id on every call, not held in a field.
            FindViewById<LinearLayout>(Resource.Id.layoutProfitPrice).Visibility = ViewStates.Gone;
            goBackLayout.Visibility = ViewStates.Gone;
            _tipTextView.Visibility = ViewStates.Gone;
            if (forceToClearHighlightPriceCell)
            {
                RemoveHighlight();
            }
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start KeepScreenOnFor ");
            // The screen-on timer is started on the UI thread, and its exceptions are ignored.
            RunOnUiThread(() =>
            {
                try
                {
                    KeepScreenOnFor(5);
                }
                catch (System.Exception) { }
            });
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start HideCheckingRestrictionMSG ");
            HideCheckingRestrictionMSG();
            _ivMulti.Visibility = ViewStates.Gone;
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start SavePreviousButtonsState ");
            SavePreviousButtonsState();
            StaticHolder.SelectedWhichResultToDisplay = 0;
            var flag = _txtBarCode.Enabled;
        }

        /// <summary>
        /// Keeps the screen on for min minutes with the view flag, the window flag and the wake
        /// lock. Any running timer is stopped first, so each new search restarts the countdown.
        /// When the timer fires, it undoes all three and clears dimTimer.
        /// </summary>
        private void KeepScreenOnFor(int min)
        {
            var root = FindViewById(Resource.Id.priceCheckerRoot);
            root.KeepScreenOn = true;
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            wakeLock.Acquire();
            if (dimTimer != null)
            {
                dimTimer.Stop();
            }
            dimTimer = this.InvokeAfterMin(min, () =>
           {
               try
               {
                   root.KeepScreenOn = false;
                   wakeLock.Release();
                   this.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                   dimTimer = null;
               }
               catch (System.Exception ex)
               {
                   StaticHolder.ReportCrash("KeepScreenOnFor:", ex, 5790);
               }
           }, true);
        }
        /// <summary>
        /// Shows the restriction-check message for the given ASIN. PrepareForPriceResult hides it
        /// through HideCheckingRestrictionMSG at the start of the next lookup.
        /// </summary>
        public void ShowCheckingRestrictionMSG(string asin)
        {
            var layoutChecking = this.FindViewById<LinearLayout>(Resource.Id.layoutCheckingRestriction);
            var tvMessage = this.FindViewById<TextView>(Resource.Id.tvHoldOnMessage);
            tvMessage.Text = $"Checking if {asin} is restricted...";
            layoutChecking.Visibility = ViewStates.Visible;
        }
    }

};
