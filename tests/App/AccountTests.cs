using System;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using AmazonPriceChecker_mono.Activities;
using Android.App;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Interface;
using Xunit;

namespace Tests.App
{
    /// <summary>The menu's account and scanning screens: repeat scanning, account, achievements, Turbolister and the screens they start.</summary>
    [Collection("device")]
    public class AccountTests : PhoneTest
    {
        public AccountTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        public override void Dispose()
        {
            PreferenceClass.CustomScanActionData = "";
            base.Dispose();
        }

        [Fact]
        public void Repeat_scanning_set_to_open_a_link_on_the_third_scan_opens_it_when_the_same_barcode_is_scanned_a_third_time()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await MenuRowAsync(MenuType.RepeatScanning);
                await UntilAsync(() => ActivityHost.Current is RepeatScanActionActivity);
                // The rows ignore their controls' events for a moment after they are bound.
                await Task.Delay(600);
                var third = ((RecyclerView)View("rvRepeatScan")).ViewHolders[1].ItemView;
                ActivityHost.Tap(third.FindViewById(Resource.Id.switchScanEnbled));
                ActivityHost.Tap(third.FindViewById(Resource.Id.rbOpenUrl));
                ActivityHost.ClickItem(third.FindViewById<Spinner>(Resource.Id.spCustomUrls), 3);
                Assert.Equal("Action on the 3rd Scanning is Enabled", ((TextView)third.FindViewById(Resource.Id.tvScanLabel)).Text);
                ActivityHost.Tap(View("btnRepeatScanSave"));
                await UntilAsync(() => ActivityHost.Current is MenuActivity);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);

                for (int scan = 1; scan <= 3; scan++)
                {
                    ActivityHost.KeyText(Toy);
                    await UntilAsync(() => Text("txt_title") == "Brand Name Wooden Puzzle Box");
                    await Task.Delay(300);
                    Assert.Equal(scan == 3, ActivityHost.OutsideIntents.Any(i => i.DataString == "https://www.google.com/search?q=" + Toy));
                }
            });
        }
        [Fact]
        public void Account_check_shows_the_servers_unpaid_plan_and_a_restore_puts_the_backed_up_settings_back()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await MenuRowAsync(MenuType.Account);
                await UntilAsync(() => ActivityHost.Current is AccountActivity);
                Assert.Equal("seller@example.com", Text("userid_et"));
                Assert.Equal(PreferenceClass.DeviceKey, Text("license_tv"));
                Assert.True(((CompoundButton)View("rbUs")).Checked);

                ActivityHost.Tap(View("check_btn"));
                Assert.Equal("Success", Text("status_tv"));
                Assert.Equal(Servers.LiveQuery.UnpaidPlanMessage, Text("error_tv"));

                ActivityHost.Tap(View("btnBackup"));
                Assert.Equal("Backup completed.", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                ActivityHost.Tap(View("rbUk"));
                Assert.Equal(StaticHolder.SupportedCountry.UnitedKingdom, PreferenceClass.CurrentCountry);

                ActivityHost.Tap(View("btnRestore"));
                Assert.Equal("Restore completed.", (await AlertAsync()).Message);
                Assert.Equal(StaticHolder.SupportedCountry.UnitedStates, PreferenceClass.CurrentCountry);
            });
        }

        [Fact]
        public void Registration_from_the_account_screen_makes_the_account_on_the_server_and_fills_in_its_password()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await MenuRowAsync(MenuType.Account);
                await UntilAsync(() => ActivityHost.Current is AccountActivity);
                ActivityHost.Tap(View("register_btn"));
                await UntilAsync(() => ActivityHost.Current is RegistrationActivity);

                var user = "new" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
                ActivityHost.TypeText(View("txtRegisterUserId"), user);
                ActivityHost.TypeText(View("txtRegisterEmail"), user);
                ActivityHost.Tap(View("btnRegister"));
                Assert.Equal("Account created.", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                await UntilAsync(() => ActivityHost.Current is AccountActivity && Text("userid_et") == user);
                Assert.Equal((string)Servers.Catalog.FindUser(user)["password"], Text("password_et"));
            });
        }
        [Fact]
        public void The_trip_summary_counts_looked_up_items_and_accepted_buys_and_its_tap_opens_the_levels()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                ActivityHost.Tap(View("imageView1"));
                Assert.Equal("Reset trip summary?", (await AlertAsync()).Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                Assert.Equal("0", Text("textView9"));
                var total = PreferenceClass.TotalItems;

                await LookUpAsync(Workbook, "Sample Statistics Workbook");
                await UntilAsync(() => Text("textView9") == "1");
                Assert.Equal("0", Text("textView4"));
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                await UntilAsync(() => Text("textView4") == "1");
                Assert.Equal("2", Text("textView9"));
                Assert.Equal("50%", Text("textView12"));
                Assert.Equal((total + 2).ToString("N0"), Text("textView14"));
                // A seller past the top threshold has the top level.
                PreferenceClass.TotalItems = 99999;
                await LookUpAsync(Book, "Field Guide to Sample Data");
                await UntilAsync(() => Text("tvBadgeName") == "Level 7");

                ActivityHost.Tap(View("tvAchievementsTxt"));
                await UntilAsync(() => ActivityHost.Current is AchievementsActivity);
                var badges = (ListView)View("listView");
                badges.EnsureItemViews();
                Assert.Equal(8, badges.Count);
                Assert.Equal("Rookie", ((TextView)badges.GetChildAt(0).FindViewById(Resource.Id.tvName)).Text);
                Assert.Equal("LEVEL 1", ((TextView)badges.GetChildAt(1).FindViewById(Resource.Id.tvLevel)).Text);
            });
        }

        [Fact]
        public void Turbolister_says_not_running_until_the_computer_pings_then_sends_a_barcode_to_it_over_the_hub()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await MenuRowAsync(MenuType.Turbolister);
                await UntilAsync(() => ActivityHost.Current is TurbolisterActivity);
                Assert.StartsWith("Turbolister is not running", Text("tvTurbolisterStatus"));

                var computer = new WebApiLib.SignalR.HubClient();
                var got = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                computer.OnNewMessage = m => got.TrySetResult(m);
                await computer.Initialize("seller@example.com");
                string Ping(int message) => "{\"MessageType\":1,\"TurbolisterMobileMessages\":{\"PingMessage\":" + message + ",\"MsgType\":1}}";
                // The phone's own hub connection is made after sign-in: ping until it hears.
                for (int i = 0; i < 50 && !Text("tvTurbolisterStatus").StartsWith("Turbolister is running"); i++)
                {
                    computer.SendMessage(Ping(1));
                    await Task.Delay(200);
                }
                Assert.StartsWith("Turbolister is running", Text("tvTurbolisterStatus"));

                ActivityHost.TypeText(View("txtTurbolisterBarcode"), Book);
                ActivityHost.Tap(View("btnTurbolisterSend"));
                Assert.Same(got.Task, await Task.WhenAny(got.Task, Task.Delay(10000)));
                Assert.Contains("\"Barcode\":\"" + Book + "\"", got.Task.Result);

                computer.SendMessage(Ping(2));
                await UntilAsync(() => Text("tvTurbolisterStatus").StartsWith("Turbolister is not running"));
                computer.CloseConnection();
            });
        }

        [Fact]
        public void The_manuals_choices_open_the_tutorial_the_email_input_whose_OK_has_the_live_service_mail_the_manual_and_whats_new_and_listing_opens_its_screen()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await MenuRowAsync(MenuType.Listing);
                await UntilAsync(() => ActivityHost.Current is ListingActivity);
                ActivityHost.Back();

                async Task ManualAsync(int choice)
                {
                    await UntilAsync(() => ActivityHost.Current is MenuActivity || ActivityHost.Current is MainActivity);
                    if (ActivityHost.Current is MainActivity)
                        await MenuRowAsync(MenuType.Manual);
                    else
                        Assert.True(ActivityHost.ClickItem((ListView)View("list"), 18));
                    await AlertAsync();
                    Assert.True(ActivityHost.PressDialogItem(choice));
                }

                await ManualAsync(2);
                await UntilAsync(() => ActivityHost.Current is Intro);
                ActivityHost.Tap(View("btnIntroClose"));

                // The engine reports the live service's answer; an account the service does not know is refused.
                foreach (var (password, answer) in new[] { ("wrong", (false, Servers.LiveQuery.InvalidAccountMessage)), ("secret1", (true, "The manual was sent to manual@example.com.")) })
                {
                    PreferenceClass.Password = password;
                    (bool, string)? reported = null;
                    DelegateClass.DelReportStatus report = (ok, status) => reported = (ok, status);
                    StaticHolder.Engine.EvtFinishSendingEmail += report;
                    await ManualAsync(1);
                    await UntilAsync(() => ActivityHost.Current is InputEmailActivity);
                    ActivityHost.TypeText(View("txtInputEmail"), "manual@example.com");
                    ActivityHost.Tap(View("btnInputEmailOk"));
                    await UntilAsync(() => reported != null && ActivityHost.Current is MenuActivity);
                    StaticHolder.Engine.EvtFinishSendingEmail -= report;
                    Assert.Equal(answer, reported);
                    Assert.Equal("manual@example.com", PreferenceClass.UserEmail);
                }

                await ManualAsync(3);
                await UntilAsync(() => ActivityHost.Current is WhatsNewActivity);
                Assert.StartsWith("  1. " + StaticHolder.WhatisNew()[0], Text("dialogMessage"));
            });
        }

        [Fact]
        public void Confirm_answers_yes_to_its_message_and_the_tutorials_end_keeps_do_not_show_again()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                ActivityHost.StartActivity("ConfirmActivity", new System.Collections.Generic.Dictionary<string, string> { ["message"] = "Delete the list?" });
                await UntilAsync(() => ActivityHost.Current is ConfirmActivity);
                Assert.Equal("Delete the list?", Text("txtConfirmMessage"));
                Assert.Equal("Yes", Text("btnConfirmDone"));
                ActivityHost.Tap(View("btnConfirmDone"));
                await UntilAsync(() => ActivityHost.Current is MainActivity);

                PreferenceClass.DontDisplayIntro = false;
                ActivityHost.StartActivity("IntroEnd");
                await UntilAsync(() => ActivityHost.Current is IntroEnd);
                ActivityHost.Tap(View("introCheckBox"));
                Assert.True(PreferenceClass.DontDisplayIntro);
                ActivityHost.Tap(View("finalCloseButton"));
                await UntilAsync(() => ActivityHost.Current is MainActivity);
            });
        }

    }
}
