using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using AmazonPriceChecker_mono.Utils;
using Android.App;
using Android.Gms.Vision;
using Android.Gms.Wearable;
using Android.Hardware;
using Android.Speech;
using Android.Speech.Tts;
using Android.Views;
using Android.Widget;
using Interface;
using WearHelperLib;
using Xunit;

namespace Tests.App
{
    /// <summary>The main screen's other inputs: voice, spoken results, camera, BLE scanner, shake, lock, hidden mode, watch, start-up popups.</summary>
    [Collection("device")]
    public class InputsTests : PhoneTest
    {
        private const string Blocks = "036000291452";

        public InputsTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        public override void Dispose()
        {
            // The phone's storage is shared by the device collection: what these tests set goes back to its default.
            PreferenceClass.VoiceOnly = false;
            PreferenceClass.VoiceSalesRank = true;
            PreferenceClass.CameraByShake = false;
            PreferenceClass.HiddenMode = false;
            PreferenceClass.CurrentCommonLinkIndex = MainActivity.RequestCodeForBasicTrigger;
            // 009 keeps the portal token of the account it last synced (the child's here), and the next test class has
            // servers of its own: the parent's service is made anew, to sign in where it is next used.
            PreferenceClass.UserID = "seller@example.com";
            PreferenceClass.Password = "secret1";
            _ = WebApiLib.ProfitTriggerSyncManager.Instance.ProfitTriggerWebService;
            base.Dispose();
        }

        [Fact]
        public void Voice_looks_a_spoken_barcode_up_searches_spoken_words_as_a_title_and_its_buttons_clear_and_cancel()
        {
            OnPhone(async () =>
            {
                await SignInAsync();

                ActivityHost.Tap(View("btn_google_voice"));
                Assert.True(View("voiceRecognitionView").IsShown);
                Assert.True(SpeechRecognizer.Say("0-306-40615-2"));
                await UntilAsync(() => Text("vr_VoiceRecognitionResults") == Book);
                ActivityHost.Tap(View("vr_ClearTextVoiceRecognition"));
                Assert.Equal("", Text("vr_VoiceRecognitionResults"));
                Assert.Equal("", Text("textbox"));
                // An empty result searches nothing and leaves the voice view open.
                ActivityHost.Tap(View("vr_SearchFromVoiceRecognition"));
                Assert.True(View("voiceRecognitionView").IsShown);

                Assert.True(SpeechRecognizer.Say(Book));
                await UntilAsync(() => Text("vr_VoiceRecognitionResults") == Book);
                ActivityHost.Tap(View("vr_SearchFromVoiceRecognition"));
                await UntilAsync(() => Text("txt_title").StartsWith("Field Guide to Sample Data") && Decision() != "");
                Assert.False(View("voiceRecognitionView").IsShown);

                ActivityHost.Tap(View("btn_google_voice"));
                ActivityHost.Tap(View("rbAll"));
                Assert.True(SpeechRecognizer.Say("building blocks"));
                await UntilAsync(() => Text("vr_VoiceRecognitionResults").Trim() == "building blocks");
                ActivityHost.Tap(View("vr_SearchFromVoiceRecognition"));
                await UntilAsync(() => ActivityHost.FindView("lvMultipleResults") is ListView list && list.Count == 2);

                ActivityHost.Tap(View("btn_google_voice"));
                ActivityHost.Tap(View("vr_CancelVoiceRecognition"));
                Assert.False(View("voiceRecognitionView").IsShown);
            });
        }

        [Fact]
        public void A_spoken_voice_command_opens_the_link_it_names()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");

                ActivityHost.Tap(View("btn_link"));
                await UntilAsync(() => ActivityHost.Current is LinkListActivity);
                Assert.True(ActivityHost.ClickItem((ListView)View("listView"), CustomLinksHelper.Link_List.IndexOf(CustomLinksHelper.VOICE_COMMAND_ITEM)));
                await UntilAsync(() => ActivityHost.Current is VoiceCommandActivity);
                Assert.True(SpeechRecognizer.Say("eBay sold"));
                await UntilAsync(() => ActivityHost.Current is MainActivity && ActivityHost.OutsideIntents.Any(i => i.DataString?.Contains("LH_Sold=1") == true));
                Assert.Contains(ActivityHost.OutsideIntents, i => i.DataString.Contains("_nkw=" + Book));
            });
        }

        [Fact]
        public void After_a_lookup_the_app_speaks_what_the_voice_settings_select()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                PreferenceClass.VoiceOnly = true;
                lock (TextToSpeech.Spoken)
                    TextToSpeech.Spoken.Clear();

                await LookUpAsync(Book, "Field Guide to Sample Data");
                await UntilAsync(() => TextToSpeech.Spoken.Count == 1);
                Assert.StartsWith("Accept. Rank 85", TextToSpeech.Spoken[0]);
                Assert.EndsWith("Lowest price 4.98.", TextToSpeech.Spoken[0]);

                PreferenceClass.VoiceSalesRank = false;
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                await UntilAsync(() => TextToSpeech.Spoken.Count == 2);
                Assert.DoesNotContain("Rank", TextToSpeech.Spoken[1]);
                Assert.Contains("Lowest price", TextToSpeech.Spoken[1]);
            });
        }

        [Fact]
        public void The_camera_scanner_looks_up_an_ISBN_read_twice_and_one_barcode_after_another_and_hands_the_last_result_to_the_main_screen()
        {
            OnPhone(async () =>
            {
                await SignInAsync();

                ActivityHost.Tap(View("btnCapture"));
                // Printed text, once the camera runs: the ISBN is taken once two frames read the same number.
                await UntilAsync(() => ActivityHost.Current is ScannerActivity && CameraSource.SupplyFrameText("Field Guide\nISBN 0-306-40615-2"));
                await Task.Delay(300);
                Assert.Equal("", Text("tvTitle"));
                CameraSource.SupplyFrameText("Field Guide\nISBN 0-306-40615-2");
                await UntilAsync(() => Text("tvTitle").StartsWith("Field Guide to Sample Data"));

                CameraSource.SupplyFrameText(Toy);
                await UntilAsync(() => Text("tvTitle") == "Brand Name Wooden Puzzle Box" && Text("tvHuntInDayal") != "");
                // A second code straight after the first (an ISBN, which the text reader alone takes only when read twice).
                CameraSource.SupplyFrameText("9781234567897");
                await UntilAsync(() => Text("tvTitle").StartsWith("Sample Statistics Workbook") && Text("tvHuntInDayal") != "");
                ActivityHost.Tap(View("btnScannerDone"));
                await UntilAsync(() => ActivityHost.Current is MainActivity && Text("textbox") == "9781234567897"
                                       && Text("txt_title").StartsWith("Sample Statistics Workbook") && Decision() != "");

                // Again, with another code first: the main screen shows the workbook's own two offer rows, none of the book's.
                ActivityHost.Tap(View("btnCapture"));
                await UntilAsync(() => ActivityHost.Current is ScannerActivity && CameraSource.SupplyFrameText(Book));
                await UntilAsync(() => Text("tvTitle").StartsWith("Field Guide to Sample Data"));
                CameraSource.SupplyFrameText("9781234567897");
                await UntilAsync(() => Text("tvTitle").StartsWith("Sample Statistics Workbook"));
                ActivityHost.Tap(View("btnScannerDone"));
                await UntilAsync(() => ActivityHost.Current is MainActivity && Text("txt_title").StartsWith("Sample Statistics Workbook"));
                var rows = (TableLayout)View("mainTableLayout");
                Assert.Equal(2, Enumerable.Range(0, rows.ChildCount).Select(i => (TableRow)rows.GetChildAt(i))
                    .Count(row => Enumerable.Range(0, row.ChildCount).Any(j => ((TextView)row.GetChildAt(j)).Text != "")));
            });
        }

        [Fact]
        public void The_camera_scanner_hands_printed_titles_to_the_main_screen_which_lists_them_and_searches_the_one_picked()
        {
            OnPhone(async () =>
            {
                await SignInAsync();

                ActivityHost.Tap(View("btnCapture"));
                // A printed title and no code: Done hands back the titles read, and the main screen searches the first as a book.
                await UntilAsync(() => ActivityHost.Current is ScannerActivity && CameraSource.SupplyFrameText("Building Blocks Classic Set"));
                await Task.Delay(300);
                ActivityHost.Tap(View("btnScannerDone"));
                await UntilAsync(() => ActivityHost.Current is MainActivity && Text("textbox") == "Building Blocks Classic Set"
                                       && ActivityHost.FindView("tvMultipleResultsTitle") is TextView found && found.Text == "0 Result Found");
                // Dismissed, the search gives way to the titles read; the one picked is searched in every kind.
                ActivityHost.Tap(View("tvCancelMultipleResultsScreen"));
                await UntilAsync(() => Rows("lvMultipleResults").SequenceEqual(new[] { "Building Blocks Classic Set" }));
                Assert.True(ActivityHost.ClickItem((ListView)View("lvMultipleResults"), 0));
                await UntilAsync(() => ActivityHost.FindView("lvMultipleResults") is ListView list && list.Count == 2);
                Assert.True(ActivityHost.ClickItem((ListView)View("lvMultipleResults"), 1));
                await UntilAsync(() => Text("txt_title") == "Building Blocks Classic Set, 250 Pieces");
            });
        }

        [Fact]
        public void The_BLE_link_finds_no_scanner_then_connects_to_one_in_range_looks_its_codes_up_and_asks_before_disconnecting()
        {
            OnPhone(async () =>
            {
                PreferenceClass.CurrentCommonLinkIndex = MainActivity.RequestCodeForBasicTrigger;
                await SignInAsync();
                var adapter = (Plugin.BLE.Adapter)Plugin.BLE.CrossBluetoothLE.Current.Adapter;
                var characteristic = new Plugin.BLE.Characteristic();
                var scanner = new Plugin.BLE.Device("Scanner-7", new Plugin.BLE.Service(characteristic));
                try
                {
                    ActivityHost.Tap(View("ivSelectedLink"));
                    Assert.Equal("Can not find any BLE scanner.", (await AlertAsync()).Message);
                    Assert.True(ActivityHost.PressDialogButton("OK"));

                    adapter.DevicesInRange.Add(scanner);
                    ActivityHost.Tap(View("ivSelectedLink"));
                    await UntilAsync(() => ActivityHost.Dialogs.OfType<AlertDialog>().Any(d => d.Title == "Select your BLE Scanner"));
                    Assert.Equal(new[] { "Scanner-7" }, ActivityHost.Dialogs.OfType<AlertDialog>().Last().ItemTexts);
                    Assert.True(ActivityHost.PressDialogItem(0));
                    await UntilAsync(() => adapter.ConnectedDevices.Contains(scanner));

                    characteristic.Update(Encoding.ASCII.GetBytes(Toy + "\r"));
                    await UntilAsync(() => Text("txt_title") == "Brand Name Wooden Puzzle Box" && Decision() == "Accept");

                    ActivityHost.Tap(View("ivSelectedLink"));
                    var ask = await AlertAsync();
                    Assert.Equal("Disconnect from Scanner-7?", ask.Title);
                    Assert.True(ActivityHost.PressDialogButton("Yes"));
                    await UntilAsync(() => !adapter.ConnectedDevices.Contains(scanner));
                }
                finally
                {
                    adapter.DevicesInRange.Remove(scanner);
                }
            });
        }

        [Fact]
        public void A_shake_opens_the_camera_scanner_only_when_Camera_By_Shake_is_set()
        {
            OnPhone(async () =>
            {
                await SignInAsync();

                SensorManager.Shake();
                await Task.Delay(300);
                Assert.IsType<MainActivity>(ActivityHost.Current);

                PreferenceClass.CameraByShake = true;
                SensorManager.Shake();
                await UntilAsync(() => ActivityHost.Current is ScannerActivity);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);
            });
        }

        [Fact]
        public void Lock_Screen_locks_the_main_screen_against_shakes_and_dims_it_until_the_lock_icon_is_dragged_away()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                PreferenceClass.CameraByShake = true;
                PreferenceClass.ScreenOnInLockMode = false;

                ActivityHost.Tap(View("ivMenu"));
                await UntilAsync(() => ActivityHost.Current is MenuActivity);
                Assert.True(ActivityHost.ClickItem((ListView)View("list"), (int)MenuType.LockScreen));
                await UntilAsync(() => ActivityHost.Current is MainActivity && View("ivLockIcon").IsShown);
                Assert.True(View("ivLockOverlay").IsShown);
                Assert.True(View("brightness").IsShown);

                SensorManager.Shake();
                await Task.Delay(300);
                Assert.IsType<MainActivity>(ActivityHost.Current);

                // A short drag only lights the screen up; a drag past the threshold unlocks it.
                Drag(View("ivLockIcon"), 50);
                Assert.False(View("brightness").IsShown);
                Assert.True(View("ivLockIcon").IsShown);
                Drag(View("ivLockIcon"), 2000);
                Assert.False(View("ivLockIcon").IsShown);
                Assert.False(View("ivLockOverlay").IsShown);

                SensorManager.Shake();
                await UntilAsync(() => ActivityHost.Current is ScannerActivity);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);
            });
        }

        private static void Drag(View view, float dx)
        {
            var now = Environment.TickCount;
            view.DispatchTouchEvent(MotionEvent.Obtain(now, now, MotionEventActions.Down, 0, 0, 0));
            view.DispatchTouchEvent(MotionEvent.Obtain(now, now + 50, MotionEventActions.Move, dx, 0, 0));
            view.DispatchTouchEvent(MotionEvent.Obtain(now, now + 100, MotionEventActions.Up, dx, 0, 0));
        }

        [Fact]
        public void A_child_account_in_hidden_mode_sees_only_the_decision_icon_and_the_menu_rows_it_may_use()
        {
            OnPhone(async () =>
            {
                await SignInAsync("helper@example.com", "secret2");
                await UntilAsync(() => View("layout_hidden").IsShown);
                Assert.False(View("textbox").IsShown);
                Assert.False(View("btn_link").IsShown);

                ActivityHost.KeyText(Toy);
                await UntilAsync(() => View("xicon_hidden").IsShown);
                Assert.False(View("txt_title").IsShown);
                // A trigger's reject shows the other icon.
                ActivityHost.KeyText(Workbook);
                await UntilAsync(() => View("icon_hidden").IsShown && !View("xicon_hidden").IsShown);

                ActivityHost.Tap(View("ivMenu"));
                await UntilAsync(() => ActivityHost.Current is MenuActivity);
                var menu = (ListView)View("list");
                Assert.False(ActivityHost.ClickItem(menu, (int)MenuType.Settings));
                Assert.IsType<MenuActivity>(ActivityHost.Current);
                Assert.True(ActivityHost.ClickItem(menu, (int)MenuType.History));
            });
        }

        [Fact]
        public void The_watch_hears_the_phone_start_and_each_result_and_picks_one_of_several()
        {
            OnPhone(async () =>
            {
                var sent = PairedWatch.Messages.Count;
                Msg Message(int i) => Encoding.ASCII.GetString(PairedWatch.Messages[i].Value).Deserialize<Msg>();
                await SignInAsync();
                await UntilAsync(() => Enumerable.Range(sent, PairedWatch.Messages.Count - sent).Any(i => Message(i).Key == WearManager.Phone_Running));

                sent = PairedWatch.Messages.Count;
                await LookUpAsync(Book, "Field Guide to Sample Data");
                await UntilAsync(() => PairedWatch.Messages.Count > sent);
                var data = Message(PairedWatch.Messages.Count - 1).Message.Deserialize<WearIncomingMessage>();
                Assert.Equal((int)IncomingMessageType.ProductData, data.Code);
                Assert.StartsWith("Field Guide to Sample Data", data.Data.Deserialize<ProductData>().Title);

                ActivityHost.TypeText(View("textbox"), Blocks);
                ActivityHost.Tap(View("btn_Go"));
                await UntilAsync(() => ActivityHost.FindView("lvMultipleResults") is ListView list && list.Count == 2);
                var pick = new Msg { Key = WearManager.SELECTED_RESULT, Message = "1:" };
                PairedWatch.SendMessage("MsgKey", Encoding.ASCII.GetBytes(pick.Serialize()));
                await UntilAsync(() => Text("txt_title") == "Building Blocks Classic Set, 250 Pieces");

                // A title pick past the list, from a watch still showing an earlier one, is ignored.
                ActivityHost.Tap(View("btn_Abc"));
                await UntilAsync(() => ActivityHost.Current is MultilineSearchBoxActivity);
                ActivityHost.TypeText(View("txtMultilineSearch"), "Building Blocks");
                ActivityHost.Tap(View("btnMultilineSearch"));
                await UntilAsync(() => ActivityHost.Current is MainActivity && ActivityHost.FindView("lvMultipleResults") is ListView titles && titles.Count == 2);
                foreach (var index in new[] { "9:", "0:" })
                {
                    var titlePick = new Msg { Key = "selected_title_result", Message = index };
                    PairedWatch.SendMessage("MsgKey", Encoding.ASCII.GetBytes(titlePick.Serialize()));
                }
                await UntilAsync(() => Text("txt_title") == "Building Blocks Classic Set, 100 Pieces");
            });
        }

        [Fact]
        public void The_first_start_of_a_version_shows_Whats_New_then_the_update_prompt_and_the_update_button_opens_the_store()
        {
            SeenStartUpScreens = false;
            OnPhone(async () =>
            {
                PreferenceClass.DontDisplayIntro = true;
                PreferenceClass.WhatisNewVersion = "";
                PreferenceClass.LastCheckedDays = 0;
                Assert.IsType<LoginActivity>(await LaunchAsync());
                ActivityHost.TypeText(View("txtUser"), "seller@example.com");
                ActivityHost.TypeText(View("txtPassword"), "secret1");
                ActivityHost.Tap(View("btnLogin"));

                await UntilAsync(() => ActivityHost.Current is WhatsNewActivity);
                Assert.StartsWith("What is new in version", Text("dialogTitle"));
                ActivityHost.Tap(View("buttonOne"));
                var update = await AlertAsync();
                Assert.Equal("3.5.0 is available. Do you want to upgrade ?", update.Title);
                Assert.True(ActivityHost.PressDialogButton("Cancel"));
                await UntilAsync(() => ActivityHost.Current is MainActivity && View("btn_update").IsShown);
                ActivityHost.Tap(View("btn_update"));
                await UntilAsync(() => ActivityHost.OutsideIntents.Any(i => i.DataString.StartsWith("market://details?id=")));
                Assert.False(View("btn_update").IsShown);

                // The next start shows neither again.
                Assert.IsType<MainActivity>(await LaunchAsync());
                await Task.Delay(1000);
                Assert.IsType<MainActivity>(ActivityHost.Current);
                Assert.Empty(ActivityHost.Dialogs);
            });
        }
    }
}
