using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using Android.App;
using Android.Views;
using Android.Widget;
using Interface;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The main screen's results: title search, several items for a barcode, offer taps, the purchase cost,
    /// the profit breakdown, the rank chart, buyback, the restriction check and the buy list.
    /// </summary>
    [Collection("device")]
    public class ResultsTests : PhoneTest
    {
        private const string Blocks = "036000291452";
        private const string Dvd = "012345678905";

        public ResultsTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        public override void Dispose()
        {
            PreferenceClass.PurchaseCost = 0;
            PreferenceClass.ShowHistoryChart = true;
            PreferenceClass.ShowBuyBack = false;
            PreferenceClass.UseSBYBBulkAPI = false;
            PreferenceClass.AutoAddToBuyList = true;
            base.Dispose();
        }

        private static bool Listed(int count) => ActivityHost.FindView("lvMultipleResults") is ListView list && list.IsShown && list.Count == count;

        private static TextView Cell(int row, int column) =>
            (TextView)((TableRow)((TableLayout)View("mainTableLayout")).GetChildAt(row)).GetChildAt(column);

        [Fact]
        public void Title_search_from_the_ABC_box_or_the_text_Search_lists_the_titles_and_a_pick_is_displayed()
        {
            OnPhone(async () =>
            {
                await SignInAsync();

                ActivityHost.Tap(View("btn_Abc"));
                await UntilAsync(() => ActivityHost.Current is MultilineSearchBoxActivity);
                ActivityHost.TypeText(View("txtMultilineSearch"), "Building Blocks");
                ActivityHost.Tap(View("btnMultilineSearch"));
                await UntilAsync(() => ActivityHost.Current is MainActivity && Listed(2));
                var rows = Rows("lvMultipleResults");
                Assert.Contains("Building Blocks Classic Set, 100 Pieces", rows[0]);
                Assert.Contains("Building Blocks Classic Set, 250 Pieces", rows[1]);

                ActivityHost.ClickItem((ListView)View("lvMultipleResults"), 1);
                await UntilAsync(() => Text("txt_title") == "Building Blocks Classic Set, 250 Pieces" && Decision() == "Accept");
                Assert.False(Listed(2));

                // A barcode looked up with Go after a title search lists the barcode's own items.
                ActivityHost.TypeText(View("textbox"), Blocks);
                ActivityHost.Tap(View("btn_Go"));
                await UntilAsync(() => Listed(2));
                ActivityHost.ClickItem((ListView)View("lvMultipleResults"), 0);
                await UntilAsync(() => Text("txt_title") == "Building Blocks Classic Set, 100 Pieces");

                // An empty text searches nothing; a title typed in the box is searched by the text Search.
                ActivityHost.TypeText(View("textbox"), "");
                ActivityHost.Tap(View("btn_search_txt"));
                await Task.Delay(500);
                Assert.Null(ActivityHost.FindView("lvMultipleResults"));
                ActivityHost.TypeText(View("textbox"), "Puzzle");
                ActivityHost.Tap(View("btn_search_txt"));
                await UntilAsync(() => Listed(1));
                Assert.Contains("Brand Name Wooden Puzzle Box", Rows("lvMultipleResults")[0]);
            });
        }

        [Fact]
        public void The_items_of_a_barcode_are_listed_and_the_second_picked_is_displayed_and_listed_again_from_its_icon()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                ActivityHost.TypeText(View("textbox"), Blocks);
                ActivityHost.Tap(View("btn_Go"));
                await UntilAsync(() => Listed(2));

                ActivityHost.ClickItem((ListView)View("lvMultipleResults"), 1);
                await UntilAsync(() => Text("txt_title") == "Building Blocks Classic Set, 250 Pieces" && Decision() != "");
                Assert.Equal("98K", Text("txt_saleRank"));
                Assert.Equal("Accept", Decision());
                Assert.Equal("44.00", Cell(0, 3).Text);

                ActivityHost.Tap(View("btn_multiple"));
                await UntilAsync(() => Listed(2));
            });
        }

        [Fact]
        public void A_tapped_price_cell_or_buy_box_is_the_price_the_profit_is_worked_out_at()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");

                // Each column prices its own offers: used, FBA used, (FBA new), new.
                ActivityHost.Tap(Cell(2, 0));
                Assert.EndsWith("6.49", Text("btn_profit"));
                Assert.Equal("-0.35", Text("tv_FBAProfit"));
                ActivityHost.Tap(Cell(0, 1));
                Assert.EndsWith("9.95", Text("btn_profit"));
                Assert.Equal(StaticHolder.GetProfit(ItemOfferType.FBA, 0, FBAItemOfferType.Used, out _, out _).FBAProfitDisplay, Text("tv_FBAProfit"));
                ActivityHost.Tap(Cell(0, 3));
                Assert.EndsWith("18.19", Text("btn_profit"));

                ActivityHost.Tap(View("txtNewBuyBox"));
                var profit = StaticHolder.GetProfit(ItemOfferType.NewBB, 0, FBAItemOfferType.FBA, out var price, out _);
                Assert.EndsWith(price.ToString(), Text("btn_profit"));
                Assert.Equal(profit.FBAProfitDisplay, Text("tv_FBAProfit"));
            });
        }

        [Fact]
        public void A_cost_preset_sets_the_purchase_cost_and_the_profit_is_worked_out_again()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");

                ActivityHost.Tap(View("cogs_view"));
                Assert.True(View("llPriceButtons").IsShown);
                Assert.Equal("1", Text("three"));
                ActivityHost.Tap(View("three"));
                await UntilAsync(() => Text("tv_FBAProfit") == "1.60");
                Assert.Equal(1m, PreferenceClass.PurchaseCost);
                Assert.False(View("llPriceButtons").IsShown);
                // Enter on the number pad under a cost that is no number leaves the cost as it was.
                ActivityHost.TypeText(View("txt_purchase"), ".");
                ((Android.InputMethodServices.KeyboardView)View("keyboardview")).PressKey((int)Keycode.Enter);
                Assert.Equal(1m, PreferenceClass.PurchaseCost);

                // The last button switches to the second set and back; Dismiss hides them.
                ActivityHost.Tap(View("cogs_view"));
                ActivityHost.Tap(View("e"));
                Assert.Equal("6", Text("zero"));
                ActivityHost.Tap(View("e"));
                Assert.Equal("0.25", Text("zero"));
                ActivityHost.Tap(View("btn_Dismiss"));
                Assert.False(View("llPriceButtons").IsShown);
            });
        }

        [Fact]
        public void Tapping_the_profit_opens_the_breakdown_of_the_price_fees_cost_and_the_profit_shown()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                var shown = Text("tv_FBAProfit");

                ActivityHost.Tap(View("tv_FBAProfit"));
                await UntilAsync(() => ActivityHost.Current is ProfitCalculationActivity);
                var details = Text("tvProfitCalcDetails");
                Assert.Contains("Price: 9.95", details);
                Assert.Contains("FBA fulfillment fee: 3.22", details);
                Assert.Contains("Storage fee: 0.45", details);
                Assert.Contains("Purchase cost: 0.00", details);
                Assert.Contains("FBA profit: " + shown, details);
                // The lines add up to the profit shown, but for the cent each line is rounded to.
                decimal Line(string name) => decimal.Parse(Regex.Match(details, name + @": \D*([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
                var left = Line("Price") - Line("Referral fee") - Line("Closing fee") - Line("FBA fulfillment fee") - Line("Storage fee") - Line("Shipping") - Line("Purchase cost");
                Assert.InRange(decimal.Parse(shown, CultureInfo.InvariantCulture) - left, -0.01m, 0.01m);
            });
        }

        [Fact]
        public void The_rank_history_fills_the_chart_which_opens_full_screen_and_closes_and_stays_away_when_turned_off()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                await UntilAsync(() => View("rlSalesRankChart").IsShown);
                var ranks = ((PlotView)View("salesRankchartView")).Model.Series.OfType<DataPointSeries>().First(s => s.YAxisKey == SalesRankGraphUtil.RankYAxisKey);
                Assert.Equal(new[] { 85000.0, 64000, 57000, 45000, 59000 }, ranks.Points.Select(p => p.Y));

                ActivityHost.Tap(View("plotOverlay"));
                await UntilAsync(() => ActivityHost.Current is SalesRankGraphActivity);
                Assert.Equal(5, ((PlotView)View("salesRankGraphView")).Model.Series.OfType<DataPointSeries>().First().Points.Count);
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MainActivity);
                ActivityHost.Tap(View("closeSalesChart"));
                Assert.False(View("rlSalesRankChart").IsShown);

                PreferenceClass.ShowHistoryChart = false;
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                await LookUpAsync(Book, "Field Guide to Sample Data");
                await Task.Delay(500);
                Assert.False(View("rlSalesRankChart").IsShown);
            });
        }

        [Fact]
        public void Buyback_quotes_come_from_the_live_service_BookScouter_and_SellBackYourBook_and_the_cart_checks_out_to_the_vendors_page()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                PreferenceClass.ShowBuyBack = true;
                BuyBackCart.Instance.RemoveItems(BuyBackCart.Instance.Items);

                await LookUpAsync(Book, "Field Guide to Sample Data");
                await UntilAsync(() => Text("tvBuyBackPrice3") != "");
                Assert.Equal(new[] { "SellBackYourBook", "2.1", "BooksRun", "1.75", "Ziffit", "1.2" },
                    new[] { "tvName1", "tvBuyBackPrice1", "tvName2", "tvBuyBackPrice2", "tvName3", "tvBuyBackPrice3" }.Select(Text));
                ActivityHost.Tap(View("tvBuyBackPrice1"));

                // The live service has no quotes of its own for this ISBN: they are read from BookScouter's page.
                await LookUpAsync("9781234567897", "Sample Statistics Workbook");
                await UntilAsync(() => Text("tvName1") == "BooksRun");
                Assert.Equal("3.40", Text("tvBuyBackPrice1"));
                Assert.Equal("SellBackYourBook", Text("tvName2"));

                // A code that is no ISBN is quoted by SellBackYourBook's quote service.
                await LookUpAsync(Dvd, "Sample Nature Documentary");
                await UntilAsync(() => Text("tvName3") == "SellBackYourBook");
                Assert.Equal("3.15", Text("tvBuyBackPrice3"));

                ActivityHost.StartActivity(nameof(BuybackCartActivity));
                await UntilAsync(() => ActivityHost.Current is BuybackCartActivity);
                Assert.Equal("1 items, " + StaticHolder.CurrencySymbol + "2.10", Text("tvBuybackCartTotal"));
                ActivityHost.Tap(View("btnBuybackCheckout"));
                await UntilAsync(() => Text("tvBuybackCartTotal").StartsWith("0 items") && ActivityHost.OutsideIntents.Any());
                Assert.Contains("allbookstores.php?isbn=" + Book, ActivityHost.OutsideIntents.Last().Data.ToString());
            });
        }

        [Fact]
        public void The_bulk_quote_puts_the_book_in_the_cart_and_its_checkout_adds_the_scan_to_the_sellers_shipment()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                PreferenceClass.UseSBYBBulkAPI = true;
                PreferenceClass.SBYBEmail = "seller@example.com";
                BuyBackCart.Instance.RemoveItems(BuyBackCart.Instance.Items);

                await LookUpAsync(Book, "Field Guide to Sample Data");
                Assert.Equal("SBYB Bulk", Decision());
                Assert.Equal("SellBackYourBook", Text("tvName3"));
                Assert.Equal("2.10", Text("tvBuyBackPrice3"));
                var scanId = Assert.Single(BuyBackCart.Instance.Items).SBYBBulkScanId;

                ActivityHost.StartActivity(nameof(BuybackCartActivity));
                await UntilAsync(() => ActivityHost.Current is BuybackCartActivity);
                ActivityHost.Tap(View("btnBuybackCheckout"));
                await UntilAsync(() => Text("tvBuybackCartTotal").StartsWith("0 items"));
                Assert.Contains(scanId, Servers.Buyback.Shipments["seller@example.com"]);
            });
        }

        [Fact]
        public void The_restriction_check_marks_an_allowed_item_and_takes_the_mark_away_from_a_restricted_one()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                await LookUpAsync(Book, "Field Guide to Sample Data");
                ActivityHost.Tap(View("btn_restriction"));
                await UntilAsync(() => Decision().EndsWith("✓"));

                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                ActivityHost.Tap(View("btn_restriction"));
                await UntilAsync(() => StaticHolder.ReturnInfos[0].RestrictedItem == RestrictionType.Restricted && !View("btn_restriction_bottom").IsShown);
                Assert.Equal("Accept", Decision());
            });
        }

        [Fact]
        public void An_accepted_item_goes_to_the_buy_list_on_lookup_else_the_Buy_button_adds_it_and_hides_for_the_item_just_added()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                BuyItemManager.Instance.SaveItems(new List<AmazonPriceChecker_mono.Models.Item>());

                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                await UntilAsync(() => BuyItemManager.Instance.GetLastAddedItem()?.Barcode == Toy);

                BuyItemManager.Instance.RemoveItem(Toy);
                PreferenceClass.AutoAddToBuyList = false;
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                await Task.Delay(500);
                Assert.DoesNotContain(BuyItemManager.Instance.LoadItems(), i => i.Barcode == Toy);

                Assert.True(View("btnBuyProductInfo").IsShown);
                ActivityHost.Tap(View("btnBuyProductInfo"));
                Assert.Equal(Toy, BuyItemManager.Instance.GetLastAddedItem()?.Barcode);
                await LookUpAsync(Toy, "Brand Name Wooden Puzzle Box");
                Assert.False(View("btnBuyProductInfo").IsShown);
            });
        }
    }
}
