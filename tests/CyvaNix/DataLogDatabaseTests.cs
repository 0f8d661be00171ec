using System;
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
    /// The engine's lookups in database mode over a downloaded and unpacked database (the live service is not asked).
    /// </summary>
    [Collection("device")]
    public class DataLogDatabaseTests : IClassFixture<ServerFixture>, IDisposable
    {
        private const string Book = "0306406152";
        private readonly ServerFixture _servers;
        private readonly DataLog _engine;

        public DataLogDatabaseTests(ServerFixture servers)
        {
            _servers = servers;
            PreferenceClass.ServerUrl = servers.BaseUrl;
            PreferenceClass.UserID = "seller@example.com";
            PreferenceClass.Password = "secret1";
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            PreferenceClass.NewDatabaseVersion = true;
            PreferenceClass.BackgroundDownload = false;
            _engine = new DataLog();
        }

        public void Dispose()
        {
            Util.DeleteDirectory(StaticHolder.DataPath);
            SearchModule.UseMemoryForSearch = PreferenceClass.NewDatabaseVersion;
        }

        private async Task UnpackedDatabaseAsync()
        {
            var download = await DatabaseDownloadTests.DownloadAsync(_servers);
            var (ok, message) = await DatabaseDownloadTests.UnpackAsync(download.Files);
            Assert.True(ok, message);
        }

        private async Task<ItemReturnInfo> LookupAsync(string barcode)
        {
            var done = new TaskCompletionSource<ItemReturnInfo[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            var live = false;
            _engine.EvtFinishLookUp += infos => done.TrySetResult(infos);
            _engine.EvtPerformLive += _ => live = true;

            StaticHolder.UpcInput = barcode;
            _engine.Lookup(barcode, OperationModeType.DB);

            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(60))));
            Assert.False(live);
            return Assert.Single(await done.Task);
        }

        [Fact]
        public async Task Database_mode_answers_from_the_downloaded_files_kept_in_memory()
        {
            await UnpackedDatabaseAsync();
            _engine.SetupDatabaseMode(false);

            var info = await LookupAsync(Book);

            Assert.True(info.Found);
            Assert.Equal(OperateModeType.Local, info.LiveOrLocalSearch);
            Assert.Equal("Field gu", info.ItemResult.Title);
            Assert.Equal(new[] { 4.98m, 5.44m, 6.49m, 8.74m, 9.95m }, info.ItemResult.UsedOfferPrices.Where(p => p > 0));
            Assert.Equal(85000ul, info.ItemResult.Rank);
        }

        /// <summary>
        /// From disk the search first compares the licence files with this device's key. The app writes them
        /// itself (IEngine.WriteLicenseFiles), but no caller of the first commit does, so here they are not this device's.
        /// </summary>
        [Fact]
        public async Task Database_mode_on_disk_refuses_licence_files_not_made_for_this_device()
        {
            await UnpackedDatabaseAsync();
            foreach (var key in Directory.GetFiles(StaticHolder.DataPath, "*.key"))
                File.WriteAllBytes(Path.ChangeExtension(key, ".lic"), new byte[16]);
            _engine.SetupDatabaseMode(true);

            var info = await LookupAsync(Book);

            Assert.False(info.Found);
            Assert.Equal(LookupReturnValue.InvalidLicense, info.Result);
        }
    }
}
