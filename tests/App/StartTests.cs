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
    /// <summary>The start: sign-in, the restart, a barcode's lookup by Go, Enter and a wedge scanner.</summary>
    [Collection("device")]
    public class StartTests : PhoneTest
    {
        public StartTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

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
        public void A_signed_in_user_restarting_the_app_gets_the_Dashboard_whose_Scout_opens_the_main_screen_until_Do_not_show_again_is_ticked()
        {
            OnPhone(async () =>
            {
                PreferenceClass.HideDashboardNextTime = false;
                await SignInAsync();

                Assert.IsType<DashboardActivity>(await LaunchAsync());
                Assert.False(((CheckBox)View("cbNotShowAgain")).Checked);
                ActivityHost.Tap(View("btnScout"));
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                Assert.True(ActivityHost.Current.Intent.GetBooleanExtra(MainActivity.FromSplashScreenKey, false));

                // The menu's Lock Screen, opened from that Dashboard, also starts the main screen as the only one.
                Assert.IsType<DashboardActivity>(await LaunchAsync());
                ActivityHost.Tap(View("btnMenu"));
                await UntilAsync(() => ActivityHost.Current is MenuActivity);
                await MenuRowAsync(MenuType.LockScreen);
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                Assert.Equal(new[] { typeof(MainActivity) }, ActivityHost.Stack.Select(a => a.GetType()));

                Assert.IsType<DashboardActivity>(await LaunchAsync());
                ActivityHost.Tap(View("cbNotShowAgain"));
                var main = Assert.IsType<MainActivity>(await LaunchAsync());
                Assert.True(main.Intent.GetBooleanExtra(MainActivity.FromSplashScreenKey, false));

                // The main screens that the restarts closed no longer answer the account alert: it shows once.
                MessageCenter.SendAlert("Incorrect user ID or password");
                await AlertAsync();
                await Task.Delay(200);
                Assert.Single(ActivityHost.Dialogs.OfType<AlertDialog>());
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
                Assert.Equal("2.60", Text("tvBirdProfit"));
                Assert.Equal("Accept", Decision());
                Assert.Equal(TriggerColour(), DecisionColour());
                await UntilAsync(() => File.Exists(StaticHolder.HistoryFile) && File.ReadAllText(StaticHolder.HistoryFile).Contains($"ItemNumber=\"{Book}\""));

                ActivityHost.TypeText(View("textbox"), Workbook);
                ActivityHost.Key(Keycode.Enter);
                await UntilAsync(() => Text("txt_title").StartsWith("Sample Statistics Workbook") && Text("tvBirdProfit") == "0.77" && Decision() == "Reject");
                Assert.Equal(AppColor.GetColor(AppColor.AppColorType.DarkRed).ToArgb(), DecisionColour());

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
