using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono;
using Android.App;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;
using WebApiLib;
using WebApiLib.Requests;
using WebApiLib.Response;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// The profit trigger sets between the phone and the portal: Upload and Download, what Download refuses, and
    /// the sync at start and through the messaging hub (a child account follows its parent's triggers).
    /// </summary>
    [Collection("device")]
    public class TriggersSyncTests : TriggerTest
    {
        public TriggersSyncTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        [Fact]
        public void Uploaded_sets_are_kept_by_the_portal_and_a_download_brings_them_back_over_a_reset()
        {
            OnPhone(async () =>
            {
                await SignInFreshAsync();
                await OpenProfitTriggersAsync();
                Assert.Equal("Finish downloading profit triggers", await TransferAsync());
                await EditBookTriggerAsync(0, "-1.5");
                var version = BookTrigger(0).Attribute("RecordVersion").Value;
                Assert.Equal("Finish uploading profit triggers", await TransferAsync("btnUpload"));
                // The portal tells the account's phones through the hub; this one takes the trigger's new version.
                await UntilAsync(() => BookTrigger(0)?.Attribute("RecordVersion").Value is string v && v != version);

                ActivityHost.ClickItem((ListView)View("android:list"), 0);
                await UntilAsync(() => ActivityHost.Current is ProfitTriggerActivity2);
                ActivityHost.Tap(View("btnReset"));
                await AlertAsync();
                Assert.True(ActivityHost.PressDialogButton("OK"));
                await BackToMainAsync();
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Reject", Decision());

                await OpenProfitTriggersAsync();
                Assert.Equal("Finish downloading profit triggers", await TransferAsync());
                Assert.Equal(-1.5m, SavedProfit(0));
                await BackToMainAsync();
                await LookUpAsync(Workbook, "Sample Statistics");
                Assert.Equal("Accept", Decision());
            });
        }

        [Fact]
        public void Download_shows_the_portals_error_for_a_wrong_password_and_refuses_a_category_without_20_triggers()
        {
            OnPhone(async () =>
            {
                await SignInFreshAsync();
                await OpenProfitTriggersAsync();
                PreferenceClass.Password = "wrong";
                Assert.Equal(Servers.Portal.IncorrectPasswordText, await TransferAsync());
                PreferenceClass.Password = "secret1";

                var sets = await PortalSetsAsync();
                var book = sets[0].CategoryList.Single(c => c.MediaID == (int)MediaType.Book).ProfitTriggerList;
                var last = book[19];
                book.RemoveAt(19);
                await SaveOnPortalAsync(sets);
                var message = await TransferAsync();
                Assert.StartsWith("Download Profit trigger set fail.", message);
                Assert.Contains("Triggers=19", message);
                Assert.Equal(1, ((Spinner)View("spinnerTriggerSet")).Count);
                Assert.NotNull(BookTrigger(19));

                book.Add(last);
                await SaveOnPortalAsync(sets);
            });
        }

        [Fact]
        public void A_child_account_gets_its_parents_triggers_and_hidden_mode_at_start_then_portal_changes_through_the_hub()
        {
            OnPhone(async () =>
            {
                PreferenceClass.ServerUrl = _servers.BaseUrl;
                var sets = await PortalSetsAsync();
                BookRule(sets).Profit = -1m;
                await SaveOnPortalAsync(sets);

                await SignInFreshAsync("helper@example.com", "secret2");
                // The start from the splash identifies the account and asks the portal for its triggers' status.
                await LaunchAsync();
                await UntilAsync(() => PreferenceClass.HiddenMode && SavedProfit(1) == -1m);

                BookRule(sets).Profit = 5m;
                await SaveOnPortalAsync(sets);
                await UntilAsync(() => SavedProfit(1) == 5m);

                // The portal makes the second set the default: the phone downloads the sets and uses it.
                sets[0].IsDefault = false;
                sets[1].IsDefault = true;
                await SaveOnPortalAsync(sets);
                await UntilAsync(() => PreferenceClass.SelectedTriggerSet == 1);
                sets[0].IsDefault = true;
                sets[1].IsDefault = false;
                await SaveOnPortalAsync(sets);
            });
        }

        private static ProfitTrigger BookRule(List<TriggerSetResponse> sets) =>
            sets[0].CategoryList.Single(c => c.MediaID == (int)MediaType.Book).ProfitTriggerList.Single(t => t.TriggerIndex == 1);

        /// <summary>The parent account's sets as the web portal (another client of the account) reads them.</summary>
        private static Task<List<TriggerSetResponse>> PortalSetsAsync() =>
            Task.Run(async () => (await new ProfitTriggerWebService("seller@example.com", "secret1").DownloadProfitTriggers()).ListResult);

        private static async Task SaveOnPortalAsync(List<TriggerSetResponse> sets)
        {
            var request = new ListRequest<TriggerSetRequest>
            {
                List = sets.Select(s => new TriggerSetRequest
                {
                    ProfitTriggerSetID = s.ProfitTriggerSetID,
                    IsDefault = s.IsDefault,
                    CategoryList = s.CategoryList.Select(c => new ProfitTriggerRequest { MediaID = c.MediaID, ProfitTriggerList = c.ProfitTriggerList }).ToList(),
                }).ToList(),
            };
            Assert.True((await Task.Run(() => new ProfitTriggerWebService("seller@example.com", "secret1").SaveData(request))).Success);
        }
    }
}
