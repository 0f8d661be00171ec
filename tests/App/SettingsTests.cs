using System;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using AmazonPriceChecker_mono.Activities;
using Android.App;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Widget;
using Interface;
using Interface.Models;
using Xunit;

namespace Tests.App
{
    /// <summary>The settings screens the menu opens, each saved, shown again and read by the main screen.</summary>
    [Collection("device")]
    public class SettingsTests : PhoneTest
    {
        public SettingsTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        public override void Dispose()
        {
            PreferenceClass.DisplayRankColor = false;
            PreferenceClass.LargerPricingRow = false;
            PreferenceClass.IsThreeColumn = false;
            PreferenceClass.UseSBYBBulkAPI = false;
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            PricingColumnOrder.SaveChanges(new DisplaySetting { FirstColumnItemOfferType = 0, SecondColumnItemOfferType = 1, ThirdColumnItemOfferType = 2,
                FirstColumnCellTextColor = 19, SecondColumnCellTextColor = 19, ThirdColumnCellTextColor = 19, PriceFontSize = PreferenceClass.PriceFontSize,
                RejectColor = PreferenceClass.RejectColor, AppBackgroundColor = PreferenceClass.AppBackgroundColor });
            base.Dispose();
        }

        private static async Task OpenAsync<T>(MenuType row) where T : Activity
        {
            await OpenFromMenuAsync<T>(row);
            // Spinners report their first selection once laid out.
            await Task.Delay(200);
        }

        /// <summary>Back to the main screen from a screen the menu opened.</summary>
        private static async Task BackToMainAsync()
        {
            // What the screen posted (a spinner's selection) runs first.
            await Task.Delay(200);
            while (!(ActivityHost.Current is MainActivity))
            {
                ActivityHost.Back();
                await Task.Delay(50);
            }
        }

        private static bool Checked(string id) => ((CompoundButton)View(id)).Checked;

        private static int Background(string id) => ((ColorDrawable)View(id).Background).Color.ToArgb();

        [Fact]
        public void Settings_are_saved_shown_again_after_a_restart_and_Display_Sales_Rank_Color_colours_the_rank()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                Assert.Equal(0, Background("salesLayout"));

                await OpenAsync<SettingsActivity>(MenuType.Settings);
                Assert.False(Checked("s101_DisplaySalesRankColor"));
                ActivityHost.Tap(View("s101_DisplaySalesRankColor"));
                ActivityHost.Tap(View("s101_LargerPricingRow"));
                await BackToMainAsync();

                Assert.IsType<MainActivity>(await LaunchAsync());
                await OpenAsync<SettingsActivity>(MenuType.Settings);
                Assert.True(Checked("s101_DisplaySalesRankColor"));
                Assert.True(Checked("s101_LargerPricingRow"));
                Assert.True(Checked("s101_VoiceSalesRank"));
                await BackToMainAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                Assert.Equal(AppColor.GetColor(AppColor.AppColorType.DarkGreen).ToArgb(), Background("salesLayout"));
            });
        }

        [Fact]
        public void Larger_Pricing_Row_sizes_the_offers_tables_prices_to_fit_nine_rows()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                // The stand-in lays nothing out: the table gets the size a phone's layout would give it, 1080 x 200 px.
                var table = (TableLayout)View("mainTableLayout");
                table.Layout(0, 0, 1080, 200);
                float PriceSize() => ((TextView)((TableRow)table.GetChildAt(0)).GetChildAt(0)).TextSize;
                // Unticked, the Pricing Column Order's size (dip, 3 px each); ticked, the size 9 rows fit: 1080 px over
                // 3 columns of 40 is 9, doubled 18, down to 13.
                await OpenAsync<SettingsActivity>(MenuType.Settings);
                await BackToMainAsync();
                Assert.Equal(PreferenceClass.PriceFontSize * 3f, PriceSize());
                await OpenAsync<SettingsActivity>(MenuType.Settings);
                ActivityHost.Tap(View("s101_LargerPricingRow"));
                await BackToMainAsync();
                Assert.Equal(13 * 3f, PriceSize());
            });
        }

        [Fact]
        public void The_scanner_picked_in_Settings_is_ticked_again_when_Settings_reopens()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                foreach (var scanner in new[] { "RBCamera", "cbUnableToUnderstand" })
                {
                    await OpenAsync<SettingsActivity>(MenuType.Settings);
                    ActivityHost.Tap(View(scanner));
                    await BackToMainAsync();
                    await OpenAsync<SettingsActivity>(MenuType.Settings);
                    Assert.True(Checked(scanner));
                    await BackToMainAsync();
                }
            });
        }

        [Fact]
        public void Picking_UK_sets_the_country_its_flag_and_the_site_the_eBay_link_opens()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                Assert.Equal(AmazonPriceChecker_mono.Resource.Drawable.us_flag, ((ImageView)View("imgFlag")).ImageResource);
                ActivityHost.Tap(View("imgFlag"));
                await UntilAsync(() => ActivityHost.Current is CountrySelectionActivity);
                Assert.True(Checked("rbUsa"));
                ActivityHost.Tap(View("rbUK"));
                ActivityHost.Tap(View("btnSave"));
                await UntilAsync(() => ActivityHost.Current is MainActivity);

                Assert.Equal(StaticHolder.SupportedCountry.UnitedKingdom, PreferenceClass.CurrentCountry);
                await UntilAsync(() => ((ImageView)View("imgFlag")).ImageResource == AmazonPriceChecker_mono.Resource.Drawable.uk_flag);
                await LookUpAsync(Book, "Field Guide to Sample Data");
                ActivityHost.Tap(View("btn_ebay"));
                await UntilAsync(() => ActivityHost.OutsideIntents.Any(i => i.DataString.StartsWith("https://m.ebay.co.uk/sch/i.html?_nkw=Field")));
            });
        }

        [Fact]
        public void The_sound_picked_for_a_reject_is_saved_and_played_on_a_reject()
        {
            var before = PreferenceClass.GetAssociatedAudioFileArray();
            try
            {
                OnPhone(async () =>
                {
                    await SignInAsync();
                    await OpenAsync<AudioConfigActivity>(MenuType.Audio);
                    var reject = (Spinner)View("spPSScan");
                    var cash = Enumerable.Range(0, reject.Count).First(i => reject.GetItemAtPosition(i).ToString() == "Cash");
                    Assert.True(ActivityHost.ClickItem(reject, cash));
                    await BackToMainAsync();

                    lock (MediaPlayer.Played)
                        MediaPlayer.Played.Clear();
                    await LookUpAsync(Workbook, "Sample Statistics Workbook");
                    Assert.Equal("Reject", Decision());
                    await UntilAsync(() => { lock (MediaPlayer.Played) return MediaPlayer.Played.Contains("cash"); });

                    await OpenAsync<AudioConfigActivity>(MenuType.Audio);
                    Assert.Equal(cash, ((Spinner)View("spPSScan")).SelectedItemPosition);
                });
            }
            finally
            {
                PreferenceClass.SetAudioSelectedIndexArray(before);
            }
        }

        [Fact]
        public void The_column_order_and_colours_are_saved_and_the_offers_table_and_its_headers_follow_them()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                await OpenAsync<SettingsActivity>(MenuType.Settings);
                ActivityHost.Tap(View("s101_IsThreeColumn"));
                await BackToMainAsync();

                await OpenAsync<PricingColumnOrder>(MenuType.PricingColumnOrder);
                Assert.True(ActivityHost.ClickItem((Spinner)View("cbxColumn1"), (int)ColumnType.New));
                Assert.True(ActivityHost.ClickItem((Spinner)View("cbxColumn2"), (int)ColumnType.FBA));
                Assert.True(ActivityHost.ClickItem((Spinner)View("cbxColumn3"), (int)ColumnType.Used));
                ActivityHost.Tap(View("btnFirstColumnColor"));
                Assert.True(ActivityHost.PressDialogItem(2));
                Assert.Equal(PricingColumnOrder.ColumnColorList[2], Text("tvColor1"));
                ActivityHost.Tap(View("btnSaveChanges"));
                await BackToMainAsync();

                // The result shown is laid out again at once, and so is the next one.
                for (int lookup = 0; lookup < 2; lookup++)
                {
                    var first = (TableRow)((TableLayout)View("mainTableLayout")).GetChildAt(0);
                    Assert.Equal(new[] { "18.19", "9.95 (VG)", "4.98 (A)" }, Enumerable.Range(0, 3).Select(i => ((TextView)first.GetChildAt(i)).Text));
                    Assert.Equal(PricingColumnOrder.UIColorList[2].ToArgb(), ((TextView)first.GetChildAt(0)).CurrentTextColor);
                    var titles = (LinearLayout)View("llTitles");
                    Assert.Equal(new[] { "txtNewHeader", "txtNewFBAHeader", "txtUsedHeader" }, Enumerable.Range(0, titles.ChildCount).Select(i => ActivityHost.IdName(((LinearLayout)titles.GetChildAt(i)).GetChildAt(0))));
                    await LookUpAsync(Book, "Field Guide to Sample Data");
                }
                Assert.Equal(AppColor.GetColor(AppColor.AppColorType.TitleProfitRow4).ToArgb(), Background("profitRankLayout"));

                // The DVD's fourth FBA offer has a row, though it has only three new and three used offers.
                await LookUpAsync("012345678905", "Sample Nature Documentary");
                var fourth = (TableRow)((TableLayout)View("mainTableLayout")).GetChildAt(3);
                Assert.Equal("19.49 (N)", ((TextView)fourth.GetChildAt(1)).Text);
            });
        }

        [Fact]
        public void A_types_colour_bands_are_saved_and_colour_the_rank()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await OpenAsync<SettingsActivity>(MenuType.Settings);
                ActivityHost.Tap(View("s101_DisplaySalesRankColor"));
                await BackToMainAsync();
                await OpenAsync<SalesRankTypesList>(MenuType.SalesRankColor);
                Assert.True(ActivityHost.ClickItem((ListView)View("lvSalesRankTypes"), 0));
                Assert.Equal("Book", (await AlertAsync()).Title);
                Assert.Equal("100000", Text("etSalesRank1"));
                ActivityHost.TypeText(View("etSalesRank1"), "50000");
                Assert.True(ActivityHost.PressDialogButton("Save"));
                await BackToMainAsync();

                // Rank 85K is past the first band now: the second band's colour.
                Assert.IsType<MainActivity>(await LaunchAsync());
                await LookUpAsync(Book, "Field Guide to Sample Data");
                Assert.Equal(AppColor.GetColor(AppColor.AppColorType.Blue).ToArgb(), Background("salesLayout"));

                await OpenAsync<SalesRankTypesList>(MenuType.SalesRankColor);
                Assert.True(ActivityHost.ClickItem((ListView)View("lvSalesRankTypes"), 0));
                Assert.Equal("50000", Text("etSalesRank1"));
                ActivityHost.TypeText(View("etSalesRank1"), "100000");
                Assert.True(ActivityHost.PressDialogButton("Save"));
            });
        }

        [Fact]
        public void Use_bulk_API_is_saved_shown_again_and_the_buyback_lookup_asks_the_bulk_quote()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await OpenAsync<SBYBSettingsActivity>(MenuType.SBYBBulkSettings);
                Assert.False(View("layout_sby_b_Options").IsShown);
                ActivityHost.Tap(View("cb_UseSBYBBulkAPI"));
                Assert.True(View("layout_sby_b_Options").IsShown);
                ActivityHost.TypeText(View("edt_SBYBEmail"), "seller@example.com");
                await BackToMainAsync();

                Assert.IsType<MainActivity>(await LaunchAsync());
                await OpenAsync<SBYBSettingsActivity>(MenuType.SBYBBulkSettings);
                Assert.True(Checked("cb_UseSBYBBulkAPI"));
                Assert.Equal("seller@example.com", Text("edt_SBYBEmail"));
                await BackToMainAsync();

                // The bulk path asks the bulk quote, which decides the book.
                await LookUpAsync(Book, "Field Guide to Sample Data");
                Assert.Equal("SBYB Bulk", Decision());
                PreferenceClass.UseSBYBBulkAPI = false;
            });
        }
    }
}
