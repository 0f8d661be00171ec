using System;
using System.Linq;
using System.Threading.Tasks;
using CyvaNix.Controller;
using Interface;
using Interface.Models;
using Xunit;

namespace Tests.CyvaNix
{
    /// <summary>
    /// The engine as the app holds it (StaticHolder.Engine = new DataLog()), signed in with a catalogue
    /// account and its server setting pointed at the local servers.
    /// </summary>
    [Collection("device")]
    public class DataLogTests : IClassFixture<ServerFixture>, IDisposable
    {
        private const string Book = "0306406152";
        private readonly DataLog _engine;

        public DataLogTests(ServerFixture servers)
        {
            PreferenceClass.ServerUrl = servers.BaseUrl;
            PreferenceClass.UserID = "seller@example.com";
            PreferenceClass.Password = "secret1";
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            PreferenceClass.UseProfitTrigger = true;
            PreferenceClass.DisplayAmazonFulfilled = true;
            PreferenceClass.ShippingToAmazon = 0m;
            PreferenceClass.PurchaseCost = 0m;
            _engine = new DataLog();
            StaticHolder.Engine = _engine;
        }

        /// <summary>The trigger categories the lookups loaded are left unloaded, as the next start finds them.</summary>
        public void Dispose() => TriggerManager.Instance.CategoryList.Clear();

        private async Task<ItemReturnInfo[]> LookupAsync(string barcode, OperationModeType mode = OperationModeType.LV)
        {
            var done = new TaskCompletionSource<ItemReturnInfo[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            DelegateClass.DelFinishLookUp handler = infos => done.TrySetResult(infos);
            _engine.EvtFinishLookUp += handler;
            try
            {
                StaticHolder.UpcInput = barcode;
                _engine.Lookup(barcode, mode);
                var finished = await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(60)));
                Assert.Same(done.Task, finished);
                return await done.Task;
            }
            finally
            {
                _engine.EvtFinishLookUp -= handler;
            }
        }

        [Fact]
        public async Task Live_lookup_answers_the_items_offers_rank_and_the_profit_trigger_decision()
        {
            var live = false;
            _engine.EvtPerformLive += _ => live = true;

            var info = Assert.Single(await LookupAsync(Book));

            Assert.True(live);
            Assert.True(info.Found);
            Assert.Equal(Book, info.InputBarcode);
            Assert.StartsWith("Field Guide to Sample Data", info.Title);
            Assert.Equal(85210ul, info.SalesRank);
            Assert.Equal(5, info.UsedOffers.Count);
            Assert.Equal(0.99m + 3.99m, info.UsedOffers[0].LandedPrice);
            // Rank 85,210 falls in the default book trigger for 50,000-125,000 (profit 2). Its target is the
            // lowest chosen offer: the last used one (9.95; its FBA position 4 and new position 2 are past
            // their lists), above the used buy box (6.49, taken only when higher); the FBA fee (3.22),
            // referral, closing fee, storage and shipping leave 2.60 of that.
            var trigger = Assert.IsType<ProfitTrigger>(info.ItemResult.TriggerUsed);
            Assert.Equal(50000ul, trigger.SaleRank);
            Assert.Equal(ProfitTriggerTargetOfferType.IsUsedOffer, info.ItemResult.TargetOffer.OfferType);
            Assert.Equal(9.95m, info.ItemResult.TargetOffer.Price);
            Assert.Equal(LookupReturnValue.AcceptLookupResult, info.Result);
        }

        [Fact]
        public void A_tapped_price_is_accepted_by_the_items_trigger_only_when_it_makes_the_triggers_profit()
        {
            var item = new ItemReturnInfo { Found = true, SalesRank = 85210, Category = "Books" };

            _engine.CheckProfitTriggerWithTargetProfit(item.MediaType, item, 9.95m, 2.5m, out var accepted);
            var acceptedResult = item.Result;
            _engine.CheckProfitTriggerWithTargetProfit(item.MediaType, item, 6.49m, 1.5m, out var refused);

            Assert.Equal(50000ul, Assert.IsType<ProfitTrigger>(accepted).SaleRank);
            Assert.Equal(LookupReturnValue.AcceptLookupResult, acceptedResult);
            Assert.Null(refused);
            Assert.Equal(LookupReturnValue.NotProfitable, item.Result);
        }

        [Fact]
        public async Task The_amazon_price_keeps_its_value_where_the_decimal_separator_is_a_comma()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var info = Assert.Single(await LookupAsync("012345678905"));

                Assert.Equal(19.49m, info.AmazonPriceNumber);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task A_barcode_not_in_the_catalogue_comes_back_not_found()
        {
            var info = Assert.Single(await LookupAsync("0140449116"));

            Assert.False(info.Found);
            Assert.Equal(LookupReturnValue.NotFound, info.Result);
        }

        [Fact]
        public async Task Barcodes_not_found_are_kept_and_sent_to_the_service_at_the_next_start()
        {
            var notFoundFile = System.IO.Path.Combine(StaticHolder.ApplicationPath, "isbn.txt");
            // An upload an earlier start began (an app test's) ends first: until it does, its file is the one sent.
            var uploading = System.IO.Path.Combine(StaticHolder.ApplicationPath, "tempupload.txt");
            for (var i = 0; i < 100 && System.IO.File.Exists(uploading); i++) await Task.Delay(100);
            await LookupAsync("0679720200");
            for (var i = 0; i < 50 && !System.IO.File.Exists(notFoundFile); i++) await Task.Delay(100);

            _engine.Init(null);

            for (var i = 0; i < 100 && !Servers.LiveQuery.NotFound.Contains("0679720200"); i++) await Task.Delay(100);
            Assert.Contains("0679720200", Servers.LiveQuery.NotFound);
        }

        [Fact]
        public async Task A_malformed_barcode_is_refused_without_a_lookup()
        {
            var live = false;
            _engine.EvtPerformLive += _ => live = true;

            var info = Assert.Single(await LookupAsync("12345"));

            Assert.False(live);
            Assert.Equal(LookupReturnValue.InvalidBarcode, info.Result);
        }

        [Fact]
        public async Task A_barcode_of_two_products_returns_both()
        {
            var infos = await LookupAsync("036000291452");

            Assert.Equal(new[] { "B00LOCAL02", "B00LOCAL03" }, infos.Select(i => i.ASIN).OrderBy(a => a));
            Assert.All(infos, i => Assert.NotNull(i.ItemResult.TriggerUsed));
        }

        [Fact]
        public void Title_search_returns_the_matching_titles_and_refuses_an_empty_title()
        {
            Assert.True(_engine.TitleSearch("building blocks", MediaType2.Toy, out var results, out _));
            Assert.Equal(new[] { "B00LOCAL02", "B00LOCAL03" }, results.Select(r => r.ASIN).OrderBy(a => a));

            Assert.False(_engine.TitleSearch(string.Empty, MediaType2.Books, out _, out var error));
            Assert.Contains("Enter a title to search.", error);
        }

        [Fact]
        public async Task Restriction_check_marks_the_restricted_item_and_clears_the_allowed_one()
        {
            var restricted = new ItemReturnInfo { ASIN = "B00LOCAL04", Category = "Toys" };
            var allowed = new ItemReturnInfo { ASIN = "B00LOCAL02", Category = "Toys" };

            var (success, errorCode, _) = await _engine.CheckRestriction(restricted, "US", PreferenceClass.UserID,
                PreferenceClass.Password, PreferenceClass.DeviceKey);
            var second = await _engine.CheckRestriction(allowed, "US", PreferenceClass.UserID, PreferenceClass.Password,
                PreferenceClass.DeviceKey);

            Assert.True(success, errorCode);
            Assert.True(second.success);
            Assert.Equal(RestrictionType.Restricted, restricted.RestrictedItem);
            Assert.Equal(RestrictionType.Allow, allowed.RestrictedItem);
        }

        [Fact]
        public async Task Sign_in_takes_the_right_password_and_refuses_a_wrong_one()
        {
            var good = await _engine.UserLogin("seller@example.com", "secret1", PreferenceClass.DeviceKey);
            var wrong = await _engine.UserLogin("seller@example.com", "wrong", PreferenceClass.DeviceKey);

            Assert.True(good.status, good.message);
            Assert.False(wrong.status);
            Assert.Equal("Invalid user ID or password.", wrong.message);
        }

        [Fact]
        public void The_account_check_signs_in_and_reports_the_plans_unpaid()
        {
            var ok = _engine.ExistingUserChecking("seller@example.com", "secret1", PreferenceClass.DeviceKey,
                out _, out var hasException, out var pro, out var lite);

            Assert.True(ok);
            Assert.False(hasException);
            Assert.False(pro);
            Assert.False(lite);
        }

        [Fact]
        public void Buyback_options_are_the_catalogue_vendor_quotes_best_first()
        {
            var processed = false;

            var quotes = _engine.ShowBuyBackOption(Book, ref processed);

            Assert.True(processed);
            Assert.Equal(new[] { 2.1m, 1.75m, 1.2m, 0.6m }, quotes.Select(q => q.BuyBackPrice));
            Assert.Equal(new[] { 25, 809, 836, 2 }, quotes.Select(q => q.VendorId));
        }

        [Fact]
        public async Task The_update_check_reports_the_servers_newer_version()
        {
            var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            _engine.EvtCheckVersion += (version, _) => done.TrySetResult(version);

            _engine.CheckForUpdate("3.4.1");

            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.Equal("3.5.0", await done.Task);
        }
    }
}
