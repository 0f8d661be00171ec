using System;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using AmazonPriceChecker_mono.Activities;
using AmazonPriceChecker_mono.ProfitTriggerFeature;
using Android.App;
using Android.Widget;
using Interface;
using Xunit;

namespace Tests.App
{
    /// <summary>The menu's rows, the dashboard's tiles, the mode picker and log out, from the main screen.</summary>
    [Collection("device")]
    public class MenuTests : PhoneTest
    {
        public MenuTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        public override void Dispose()
        {
            PreferenceClass.OperationMode = OperationModeType.LV;
            PreferenceClass.HiddenMode = false;
            // The child account's portal session (messages, the sync manager's signed-in service) ends with the test's servers.
            WebApiLib.SignalRClient.MessagingService.Instance.Dispose();
            PreferenceClass.UserID = PreferenceClass.Password = "";
            _ = WebApiLib.ProfitTriggerSyncManager.Instance.ProfitTriggerWebService;
            base.Dispose();
        }

        private static ListView Menu() => (ListView)View("list");

        /// <summary>Opens the menu from the main screen (unless it is open) and taps row n.</summary>
        private static async Task<T> OpensAsync<T>() where T : Activity
        {
            await UntilAsync(() => ActivityHost.Current is T);
            return (T)ActivityHost.Current;
        }

        [Fact]
        public void Each_menu_row_opens_its_screen_or_choice_and_Back_returns_to_the_main_screen()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                var screens = new (MenuType Row, Type Screen)[]
                {
                    (MenuType.Download, typeof(DownloadActivity)), (MenuType.History, typeof(HistoryAndFavorites)),
                    (MenuType.BuyItemsList, typeof(BuyItemsActivity)), (MenuType.RepeatScanning, typeof(RepeatScanActionActivity)),
                    (MenuType.Settings, typeof(SettingsActivity)), (MenuType.ProfitTriggers, typeof(ProfitTriggerTypeActivity)),
                    (MenuType.PricingColumnOrder, typeof(PricingColumnOrder)), (MenuType.SalesRankColor, typeof(SalesRankTypesList)),
                    (MenuType.Account, typeof(AccountActivity)), (MenuType.Audio, typeof(AudioConfigActivity)),
                    (MenuType.SBYBBulkSettings, typeof(SBYBSettingsActivity)), (MenuType.ZiffitBuyBackCart, typeof(BuybackCartActivity)),
                    (MenuType.Listing, typeof(ListingActivity)), (MenuType.Turbolister, typeof(TurbolisterActivity)),
                };
                foreach (var (row, screen) in screens)
                {
                    await MenuRowAsync(row);
                    await UntilAsync(() => screen.IsInstanceOfType(ActivityHost.Current));
                    ActivityHost.Back();
                    await UntilAsync(() => ActivityHost.Current is MenuActivity || ActivityHost.Current is MainActivity);
                }
                // Back from Turbolister (cancelled) closes the menu too.
                await OpensAsync<MainActivity>();

                await MenuRowAsync(MenuType.Purchase);
                await UntilAsync(() => ActivityHost.OutsideIntents.Any(i => i.DataString == "https://www.vendor.example/pricing.html"));

                await MenuRowAsync(MenuType.Manual);
                Assert.Equal(new[] { "Online Manual", "Feedback", "Reset Tutorial", "What's new" }, (await AlertAsync()).ItemTexts.Take(4));
                Assert.True(ActivityHost.PressDialogItem(1));
                await OpensAsync<InputEmailActivity>();
                ActivityHost.Back();
                await MenuRowAsync(MenuType.Manual);
                Assert.True(ActivityHost.PressDialogItem(3));
                await OpensAsync<WhatsNewActivity>();
                Assert.StartsWith("What is new in version", Text("dialogTitle"));
                ActivityHost.Back();
                await OpensAsync<MenuActivity>();

                ActivityHost.Tap(View("layoutBack"));
                await OpensAsync<MainActivity>();
                await MenuRowAsync(MenuType.Manual);
                Assert.True(ActivityHost.PressDialogItem(2));
                await OpensAsync<Intro>();
            });
        }

        [Fact]
        public void The_child_account_in_hidden_mode_gets_only_the_rows_hidden_mode_allows()
        {
            OnPhone(async () =>
            {
                Assert.IsType<LoginActivity>(await LaunchAsync());
                ActivityHost.TypeText(View("txtUser"), "helper@example.com");
                ActivityHost.TypeText(View("txtPassword"), "secret2");
                ActivityHost.Tap(View("btnLogin"));
                await OpensAsync<MainActivity>();
                // The server's answer (hidden) reaches the main screen when it starts from the launcher.
                Assert.IsType<MainActivity>(await LaunchAsync());
                await UntilAsync(() => PreferenceClass.HiddenMode);

                ActivityHost.Tap(View("ivMenu"));
                await OpensAsync<MenuActivity>();
                var adapter = (IListAdapter)Menu().Adapter;
                var allowed = new[] { MenuType.LockScreen, MenuType.History, MenuType.BuyItemsList, MenuType.RepeatScanning, MenuType.Account, MenuType.LogOut };
                foreach (MenuType row in Enum.GetValues(typeof(MenuType)))
                    Assert.Equal(allowed.Contains(row), adapter.IsEnabled((int)row));
                Assert.False(ActivityHost.ClickItem(Menu(), (int)MenuType.Settings));
                await Task.Delay(300);
                Assert.IsType<MenuActivity>(ActivityHost.Current);
                await MenuRowAsync(MenuType.Account);
                await OpensAsync<AccountActivity>();
            });
        }

        [Fact]
        public void Each_dashboard_tile_opens_its_screen_and_Scout_returns_to_the_main_screen()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                var tiles = new (string Tile, Type Screen)[]
                {
                    ("btnSettings", typeof(SettingsActivity)), ("btnMenu", typeof(MenuActivity)), ("btnAccount", typeof(AccountActivity)),
                    ("btnListing", typeof(TurbolisterActivity)), ("btnProfitTrigger", typeof(ProfitTriggerTypeActivity)), ("btnDownload", typeof(DownloadActivity)),
                };
                ActivityHost.Tap(View("btn_dashboard"));
                await OpensAsync<DashboardActivity>();
                foreach (var (tile, screen) in tiles)
                {
                    ActivityHost.Tap(View(tile));
                    await UntilAsync(() => screen.IsInstanceOfType(ActivityHost.Current));
                    ActivityHost.Back();
                    await OpensAsync<DashboardActivity>();
                }
                ActivityHost.Tap(View("btnScout"));
                await OpensAsync<MainActivity>();
            });
        }

        [Fact]
        public void The_mode_picked_in_the_menu_is_shown_kept_across_a_restart_and_scans_look_up_in_it()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await MenuRowAsync(MenuType.Mode);
                var picker = await AlertAsync();
                Assert.Equal("Select Mode", picker.Title);
                Assert.Equal("DB (Database Only)", picker.ItemTexts[0]);
                Assert.True(ActivityHost.PressDialogItem(0));
                await OpensAsync<MainActivity>();
                await UntilAsync(() => Text("btn_operation_mode") == "DB");

                Assert.IsType<MainActivity>(await LaunchAsync());
                Assert.Equal("DB", Text("btn_operation_mode"));
                // Go always looks up live; a scan looks up in the mode, and this phone has no database.
                await LookUpAsync(Book, "Field Guide to Sample Data");
                ActivityHost.KeyText(Toy);
                await UntilAsync(() => Decision() == "Not Found" && Text("txt_title") == "");
            });
        }

        [Fact]
        public void Log_out_asks_to_confirm_signs_out_and_the_next_start_opens_sign_in()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await MenuRowAsync(MenuType.LogOut);
                var confirm = await AlertAsync();
                Assert.Equal("Please confirm that you want to log out?", confirm.Message);
                Assert.True(ActivityHost.PressDialogButton("OK"));
                await OpensAsync<LoginActivity>();
                Assert.False(PreferenceClass.IsLogIn);

                Assert.IsType<LoginActivity>(await LaunchAsync());
            });
        }
    }
}
