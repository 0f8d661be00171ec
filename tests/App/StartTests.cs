using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using Android.App;
using Activity = Android.App.Activity;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The app started as the phone (stubs/Device) starts it: the local servers in-process with the server setting
    /// stored first, the device collection's phone storage (part 004 keeps its paths in static state) signed out,
    /// the [Application] class and the launcher on a pumped UI thread; the screen driven by view ids.
    /// </summary>
    [Collection("device")]
    public class StartTests : IClassFixture<ServerFixture>, IDisposable
    {
        private const string Book = "0306406152";
        private const string Toy = "042100005264";
        private readonly ServerFixture _servers;
        private readonly string _folder;
        private readonly List<Exception> _crashes = new List<Exception>();

        public StartTests(ServerFixture servers, DeviceFixture device)
        {
            _servers = servers;
            _folder = device.DataFolder;
            Application.DataFolder = _folder;
            PreferenceClass.ApplicationContext = Application.Context;
            PreferenceClass.IsLogIn = false;
            PreferenceClass.UserID = PreferenceClass.Password = "";
        }

        public void Dispose()
        {
            ActivityHost.Reset();
            Looper.UnhandledException = null;
            TriggerManager.Instance.CategoryList.Clear();
            PreferenceClass.ApplicationContext = Application.Context;
        }

        /// <summary>Runs the body on the phone's UI thread; a crash of the app's UI work fails the test.</summary>
        private void OnPhone(Func<Task> body)
        {
            UiThread.Run(body, 180000);
            Assert.Empty(_crashes);
        }

        /// <summary>Starts the app on this phone's storage (again, for a restart) and waits for its first screen.</summary>
        private async Task<Activity> LaunchAsync()
        {
            ActivityHost.Reset();
            Application.DataFolder = _folder;
            PreferenceClass.ApplicationContext = Application.Context;
            PreferenceClass.ServerUrl = _servers.BaseUrl;
            Looper.UnhandledException = _crashes.Add;
            ActivityHost.StartApp(typeof(MainApplication).Assembly);
            ActivityHost.StartLauncher();
            await UntilAsync(() => ActivityHost.Current != null && !(ActivityHost.Current is SplashActivity));
            return ActivityHost.Current;
        }

        private static async Task UntilAsync(Func<bool> done, int seconds = 60)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "the screen did not get there in time");
                await Task.Delay(20);
            }
        }

        /// <summary>The view with this id that the screen shows (a layout included twice holds an id twice), else the first.</summary>
        private static View View(string id)
        {
            var first = ActivityHost.FindView(id) ?? throw new Xunit.Sdk.XunitException("no view " + id);
            return Shown(ActivityHost.TopView, first.Id) ?? first;
        }

        private static View Shown(View view, int id)
        {
            if (view.Id == id && view.IsShown)
                return view;
            for (int i = 0; view is ViewGroup group && i < group.ChildCount; i++)
            {
                var found = Shown(group.GetChildAt(i), id);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static string Text(string id) => ((TextView)View(id)).Text;

        private static async Task<AlertDialog> AlertAsync()
        {
            await UntilAsync(() => ActivityHost.Dialogs.OfType<AlertDialog>().Any());
            return ActivityHost.Dialogs.OfType<AlertDialog>().Last();
        }

        private async Task SignInAsync()
        {
            Assert.IsType<LoginActivity>(await LaunchAsync());
            ActivityHost.TypeText(View("txtUser"), "seller@example.com");
            ActivityHost.TypeText(View("txtPassword"), "secret1");
            ActivityHost.Tap(View("btnLogin"));
            await UntilAsync(() => ActivityHost.Current is MainActivity);
        }

        private static string Decision() => Text("textView_Buy").Trim();

        private static int DecisionColour() => ((Android.Graphics.Drawables.ColorDrawable)View("layoutIsBuyable").Background).Color.ToArgb();

        /// <summary>The colour of the trigger that decided the item shown.</summary>
        private static int TriggerColour() => StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ItemResult.TriggerUsed.Color.ToArgb();

        [Fact]
        public void Sign_in_shows_the_codes_alert_for_no_user_the_servers_error_for_a_wrong_password_then_opens_the_main_screen()
        {
            OnPhone(async () =>
            {
                Assert.IsType<LoginActivity>(await LaunchAsync());

                ActivityHost.TypeText(View("txtUser"), " ");
                ActivityHost.TypeText(View("txtPassword"), "secret1");
                ActivityHost.Tap(View("btnLogin"));
                Assert.Equal("Please enter valid user name and password", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));

                ActivityHost.TypeText(View("txtUser"), "seller@example.com");
                ActivityHost.TypeText(View("txtPassword"), "wrong");
                ActivityHost.Tap(View("btnLogin"));
                var error = await AlertAsync();
                Assert.Equal("Login Error", error.Title);
                Assert.Equal(Servers.LiveQuery.InvalidAccountMessage, error.Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                Assert.IsType<LoginActivity>(ActivityHost.Current);
                Assert.True(View("btnLogin").Enabled);
                Assert.False(PreferenceClass.IsLogIn);

                // Not signed in: the app starts on the sign-in screen again.
                Assert.IsType<LoginActivity>(await LaunchAsync());
                ActivityHost.TypeText(View("txtPassword"), "secret1");
                ActivityHost.Tap(View("btnLogin"));
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                Assert.True(PreferenceClass.IsLogIn);
                Assert.Equal("seller@example.com", PreferenceClass.UserID);
            });
        }

        [Fact]
        public void A_signed_in_user_restarting_the_app_goes_straight_to_the_main_screen()
        {
            OnPhone(async () =>
            {
                await SignInAsync();

                var main = Assert.IsType<MainActivity>(await LaunchAsync());
                Assert.True(main.Intent.GetBooleanExtra(MainActivity.FromSplashScreenKey, false));
            });
        }

        [Fact]
        public void A_barcode_looked_up_with_Go_or_Enter_shows_the_item_its_offers_rank_profit_and_the_triggers_decision_and_lands_in_history()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                HistoryManager.Instance.ClearHistory();

                ActivityHost.TypeText(View("textbox"), Book);
                ActivityHost.Tap(View("btn_Go"));
                // The display is filled in steps: wait for its last parts.
                await UntilAsync(() => Text("txt_title").StartsWith("Field Guide to Sample Data") && Text("txt_saleRank") != "" && Text("tvBirdProfit") != "" && Decision() != "");
                Assert.Equal("4.98 (A)", ((TextView)((TableRow)((TableLayout)View("mainTableLayout")).GetChildAt(0)).GetChildAt(0)).Text);
                Assert.Equal("6.49", Text("txtUsedBuyBox"));
                Assert.Equal("85K/62K", Text("txt_saleRank"));
                Assert.Equal("-0.35", Text("tvBirdProfit"));
                Assert.Equal("Reject", Decision());
                Assert.Equal(AppColor.GetColor(AppColor.AppColorType.DarkRed).ToArgb(), DecisionColour());
                await UntilAsync(() => File.Exists(StaticHolder.HistoryFile) && File.ReadAllText(StaticHolder.HistoryFile).Contains($"ItemNumber=\"{Book}\""));

                ActivityHost.TypeText(View("textbox"), Toy);
                ActivityHost.Key(Keycode.Enter);
                await UntilAsync(() => Text("txt_title") == "Brand Name Wooden Puzzle Box" && Decision() == "Accept");
                Assert.Equal(TriggerColour(), DecisionColour());

                ActivityHost.TypeText(View("textbox"), "9780000000002");
                ActivityHost.Tap(View("btn_Go"));
                await UntilAsync(() => Decision() == "Not Found" && Text("txt_title") == "");

                ActivityHost.TypeText(View("textbox"), "");
                ActivityHost.Tap(View("btn_Go"));
                await Task.Delay(500);
                Assert.Equal("Not Found", Decision());
                Assert.IsType<MainActivity>(ActivityHost.Current);
            });
        }

        [Fact]
        public void A_wedge_scanners_key_events_look_the_barcode_up()
        {
            OnPhone(async () =>
            {
                await SignInAsync();

                ActivityHost.KeyText(Toy);
                await UntilAsync(() => Text("txt_title") == "Brand Name Wooden Puzzle Box" && Decision() == "Accept");
                Assert.Equal(Toy, Text("textbox"));
            });
        }
    }
}
