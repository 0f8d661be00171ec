using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using Android.App;
using Android.Widget;
using CyvaNix.PELNELIN;
using Interface;
using Tests.Download;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The price database on the phone: its download from the menu (which the download service refuses the unpaid account) and the lookups
    /// of the database mode, with the database files placed behind the licence check as DatabaseDownloadTests places them.
    /// </summary>
    [Collection("device")]
    public class DatabaseTests : PhoneTest
    {
        public DatabaseTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        public override void Dispose()
        {
            PreferenceClass.OperationMode = OperationModeType.LV;
            PreferenceClass.BookOtherMedia = PreferenceClass.NonMedia = true;
            Util.DeleteDirectory(StaticHolder.DataPath);
            Util.DeleteDirectory(StaticHolder.TmpDownloadPath);
            SearchModule.UseMemoryForSearch = PreferenceClass.NewDatabaseVersion;
            base.Dispose();
        }

        [Fact]
        public void Download_asks_for_the_ticked_kinds_and_ends_with_the_services_refusal_keeping_nothing()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                Util.DeleteDirectory(StaticHolder.TmpDownloadPath);
                await MenuRowAsync(MenuType.Download);
                await UntilAsync(() => ActivityHost.Current is DownloadActivity);
                Assert.True(((CheckBox)View("cbDownloadNonMedia")).Checked);
                ActivityHost.Tap(View("cbDownloadNonMedia"));

                // The phone's own key passes the licence check unasked; the download service refuses the unpaid account.
                ActivityHost.Tap(View("btnStartDownload"));
                Assert.True(View("btnStopDownload").Enabled);
                var alert = await AlertAsync();

                Assert.Equal("Download failed", alert.Title);
                Assert.Equal(Servers.DownloadService.NotSubscribed, alert.Message);
                Assert.Equal(Servers.DownloadService.NotSubscribed, Text("tvDownloadStatus"));
                Assert.False(View("btnStopDownload").Enabled);
                Assert.True(PreferenceClass.BookOtherMedia);
                Assert.False(PreferenceClass.NonMedia);
                Assert.False(Directory.Exists(StaticHolder.TmpDownloadPath) && Directory.EnumerateFiles(StaticHolder.TmpDownloadPath).Any());
            });
        }

        [Fact]
        public void The_database_mode_answers_from_the_database_files_and_not_found_without_them()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                var download = await DatabaseDownloadTests.DownloadAsync(_servers);
                var (ok, message) = await DatabaseDownloadTests.UnpackAsync(download.Files);
                Assert.True(ok, message);
                // The main screen's pause stores the last mirror used, after which the next download starts: this one leaves none.
                PreferenceClass.Lasturl = string.Empty;
                await MenuRowAsync(MenuType.Mode);
                Assert.True(ActivityHost.PressDialogItem((int)OperationModeType.DB));
                await UntilAsync(() => ActivityHost.Current is MainActivity && Text("btn_operation_mode") == "DB");

                // A scanned barcode is looked up in the mode chosen: the database's short title, its offers and rank.
                ActivityHost.KeyText(Book);
                await UntilAsync(() => Text("txt_title") == "Field gu" && Text("txt_saleRank") != "" && Decision() != "");
                Assert.Equal("85K/62K", Text("txt_saleRank"));
                Assert.Equal("Accept", Decision());

                Util.DeleteDirectory(StaticHolder.DataPath);
                ActivityHost.KeyText(Toy);
                await UntilAsync(() => Decision() == "Not Found" && Text("txt_title") == "");
            });
        }
    }
}
