using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CyvaNix.Controller;
using CyvaNix.PELNELIN;
using Interface;
using Tests.Download;
using Xunit;

namespace Tests.CyvaNix
{
    /// <summary>
    /// Lookups in the downloaded database (002 LocalSearch over the files Config.xml describes), checked against
    /// what the live service answers for the same item. Each test downloads and unpacks the database first.
    /// The version-14 database is searched from memory by default (SearchModule.UseMemoryForSearch follows
    /// NewDatabaseVersion), a path that does not read the licence files (the search from disk, which does,
    /// is in DataLogDatabaseTests).
    /// </summary>
    [Collection("device")]
    public class LocalSearchTests : IClassFixture<ServerFixture>, IDisposable
    {
        private const string Book = "0306406152";
        private readonly ServerFixture _servers;

        public LocalSearchTests(ServerFixture servers)
        {
            _servers = servers;
            PreferenceClass.ServerUrl = servers.BaseUrl;
            PreferenceClass.UserID = "seller@example.com";
            PreferenceClass.Password = "secret1";
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            PreferenceClass.NewDatabaseVersion = true;
            PreferenceClass.BackgroundDownload = false;
        }

        /// <summary>The device is left without a database, searched as it starts (from memory for version 14).</summary>
        public void Dispose()
        {
            Util.DeleteDirectory(StaticHolder.DataPath);
            SearchModule.UseMemoryForSearch = PreferenceClass.NewDatabaseVersion;
        }

        private async Task<LocalSearch> DownloadedDatabaseAsync()
        {
            var download = await DatabaseDownloadTests.DownloadAsync(_servers);
            var (ok, message) = await DatabaseDownloadTests.UnpackAsync(download.Files);
            Assert.True(ok, message);
            SearchModule.UseMemoryForSearch = true;
            var search = new LocalSearch(StaticHolder.DataPath);
            search.ResetCounter();
            return search;
        }

        private ItemReturnInfo Live(string barcode)
        {
            new ServerTransaction().LookUp(new BackgroundWorker(), PreferenceClass.UserID, PreferenceClass.Password, "device-1",
                barcode, barcode, out var info);
            return Assert.Single(info);
        }

        [Theory]
        [InlineData(Book)]
        [InlineData("9780306406157")]
        [InlineData("012345678905")]
        public async Task A_catalogue_item_has_the_live_services_title_prices_and_rank(string barcode)
        {
            var search = await DownloadedDatabaseAsync();

            var local = search.Search(barcode);
            var live = Live(barcode);

            Assert.True(local.Found);
            // A title record keeps the first eight characters.
            Assert.Equal(live.Title.Substring(0, 8), local.Title, ignoreCase: true);
            Assert.Equal(live.UsedOffers.Select(o => o.LandedPrice).OrderBy(p => p).Take(5),
                local.UsedOfferPrices.Where(p => p > 0));
            // New prices are kept to the dime, ranks to three figures.
            Assert.Equal(live.NewOffers.Select(o => decimal.Floor(o.LandedPrice * 10) / 10).OrderBy(p => p).Take(3),
                local.NewOfferPrices.Where(p => p > 0));
            Assert.InRange((double)local.Rank, live.SalesRank * 0.99, live.SalesRank);
            Assert.Equal(live.UsedOffers.Count, local.UsedCount);
        }

        [Fact]
        public async Task A_barcode_not_in_the_files_is_not_found()
        {
            var search = await DownloadedDatabaseAsync();

            var result = search.Search("0262033844");

            Assert.False(result.Found);
            Assert.Equal(LookupReturnValue.NotFound, result.Result);
        }

        [Fact]
        public async Task An_item_on_the_restricted_list_is_marked_restricted()
        {
            var search = await DownloadedDatabaseAsync();

            Assert.True(search.Search("042100005264").RestrictedItem);
            Assert.False(search.Search("012345678905").RestrictedItem);
        }

        [Fact]
        public async Task A_title_search_finds_the_items_whose_titles_begin_with_the_words()
        {
            var search = await DownloadedDatabaseAsync();

            var found = search.SearchTitle("building blocks");

            Assert.Equal(new[] { "Building Blocks Classic Set, 100 Pieces", "Building Blocks Classic Set, 250 Pieces" },
                found.Select(f => f.m_title).OrderBy(t => t));
            var set = found.Single(f => f.m_title.EndsWith("250 Pieces"));
            // The title files keep prices and rank on a log scale: close to the live figures.
            Assert.InRange(set.m_new_price[0], 43.0f, 45.0f);
            Assert.InRange(set.m_used_price[0], 38.0f, 39.5f);
            Assert.InRange(set.m_sales_rank, 96000u, 101000u);
            Assert.Empty(search.SearchTitle("zebra"));
        }
    }
}
