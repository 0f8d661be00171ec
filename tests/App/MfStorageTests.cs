using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AmazonPriceChecker_mono.Activities;
using AmazonPriceChecker_mono.DataGrid.MfLocation;
using Android.App;
using Android.Views;
using Android.Widget;
using Interface;
using MFStorageRestServiceClient;
using MFStorageTypes;
using Newtonsoft.Json;
using Xunit;

namespace Tests.App
{
    /// <summary>The MF storage screens the host starts: the ticket's shelf locations on the service, and the review of scanned locations.</summary>
    [Collection("device")]
    public class MfStorageTests : PhoneTest
    {
        public MfStorageTests(ServerFixture servers, DeviceFixture device) : base(servers, device)
        {
        }

        private static async Task<Activity> StartAsync(string activity)
        {
            ActivityHost.StartActivity(activity);
            await UntilAsync(() => ActivityHost.Current?.GetType().Name == activity);
            return ActivityHost.Current;
        }

        /// <summary>Taps the delete icon of the list's first row and confirms.</summary>
        private static void DeleteFirstRow()
        {
            var list = (ListView)View("lv_shipping_list");
            list.EnsureItemViews();
            ActivityHost.Tap(list.GetChildAt(0).FindViewById(AmazonPriceChecker_mono.Resource.Id.imgDelete));
            Assert.True(ActivityHost.PressDialogButton("OK"));
        }

        private static async Task LookUpTicketAsync(string ticket)
        {
            ActivityHost.TypeText(View("txtTicket"), ticket);
            ActivityHost.Key(Keycode.Enter);
            await ServiceAnsweredAsync();
        }

        /// <summary>Waits for the screen's progress dialog to close: the service has answered.</summary>
        private static Task ServiceAnsweredAsync() => UntilAsync(() => !ActivityHost.Dialogs.OfType<ProgressDialog>().Any());

        private static string FailedReason() => ((TextView)ActivityHost.FindView("lblItemReason")).Text;

        [Fact]
        public void Lookup_shows_a_tickets_shelf_locations_on_the_service_and_clears_them_there()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                var client = new MfStorageManageClient(new MFStorageRestCaller(PreferenceClass.UserID, PreferenceClass.Password, "", ""), PreferenceClass.UserID, PreferenceClass.Password, "", "");
                Assert.True(client.SaveSkuLocation(new List<SkuLocationSave>
                {
                    new SkuLocationSave { MfTicketNumber = "T-L1", Zone = "A", Aisle = "1", Bay = "2", Shelf = "3", Qty = 2 },
                    new SkuLocationSave { MfTicketNumber = "T-L1", Zone = "B", Aisle = "4", Bay = "5", Shelf = "6", Qty = 1 },
                }).IsAllItemsProcessed);
                await StartAsync(nameof(MfLocationLookupActivity));

                await LookUpTicketAsync("T-L1");
                Assert.Equal(new[] { "A 1 2 3", "B 4 5 6" }, Rows("lv_shipping_list"));

                DeleteFirstRow();
                await ServiceAnsweredAsync();
                Assert.Equal(new[] { "B 4 5 6" }, Rows("lv_shipping_list"));
                await LookUpTicketAsync("T-L1");
                Assert.Equal(new[] { "B 4 5 6" }, Rows("lv_shipping_list"));

                await LookUpTicketAsync("T-UNKNOWN");
                Assert.Equal("Error", (await AlertAsync()).Title);
                Assert.Equal("MfTicketNumberNotFound\nTicket T-UNKNOWN was not found.", FailedReason());
            });
        }

        [Fact]
        public void Review_removes_restores_and_submits_the_scanned_locations_and_saves_both_lists()
        {
            OnPhone(async () =>
            {
                await SignInAsync();
                // The scanned locations waiting for upload, as the manager keeps them.
                var manager = MFLocationDataManager.Instance;
                manager.DeletedLocationList.Clear();
                manager.LocationList.Clear();
                manager.LocationList.Add(new MfLocationReviewItem { MfTicket = "T-R1", Zone = "A", Aisle = "1", Bay = "1", Shelf = "1" });
                manager.LocationList.Add(new MfLocationReviewItem { MfTicket = "T-R2", Zone = "B", Aisle = "2", Bay = "2", Shelf = "2" });
                await StartAsync(nameof(MfLocationReviewActivity));
                Assert.Equal(new[] { "T-R1 A 1 1 1", "T-R2 B 2 2 2" }, Rows("lv_shipping_list"));

                DeleteFirstRow();
                Assert.Equal(new[] { "T-R2 B 2 2 2" }, Rows("lv_shipping_list"));
                Assert.Equal("T-R1", Text("tvTicketDeleted"));
                Assert.Equal(new[] { "T-R1" }, Saved("mflocations_deleted.json"));
                ActivityHost.Tap(View("btnRestore"));
                Assert.Equal(new[] { "T-R2 B 2 2 2", "T-R1 A 1 1 1" }, Rows("lv_shipping_list"));
                Assert.Equal(new[] { "T-R2", "T-R1" }, Saved("mflocations.json"));

                // A row deleted from a ticket search leaves the pending list too.
                ActivityHost.TypeText(View("txtTicket"), "T-R2");
                ActivityHost.Key(Keycode.Enter);
                Assert.Equal(new[] { "T-R2 B 2 2 2" }, Rows("lv_shipping_list"));
                DeleteFirstRow();
                Assert.Equal(new[] { "T-R1" }, Saved("mflocations.json"));
                ActivityHost.Tap(View("btnReviewDeleted"));
                await UntilAsync(() => ActivityHost.Current is MfLocationDelletedActivity);
                Assert.Equal(new[] { "T-R2  B-2-2-2" }, Rows("lvDeletedLocations"));
                ActivityHost.ClickItem((ListView)View("lvDeletedLocations"), 0);
                Assert.Equal("0 deleted", Text("tvDeletedCount"));
                ActivityHost.Back();
                await UntilAsync(() => ActivityHost.Current is MfLocationReviewActivity && Rows("lv_shipping_list").Count == 2);

                ActivityHost.Tap(View("btnSubmit"));
                await ServiceAnsweredAsync();
                var result = await AlertAsync();
                Assert.Equal("Upload location result", result.Title);
                Assert.Equal("Processed: 2.\nSuccessful: 2.\nFailed: 0\n", result.Message.Replace("\r", ""));
                Assert.Empty(Rows("lv_shipping_list"));
                Assert.Empty(Saved("mflocations.json"));
                // The service holds them now.
                await StartAsync(nameof(MfLocationLookupActivity));
                await LookUpTicketAsync("T-R2");
                Assert.Equal(new[] { "B 2 2 2" }, Rows("lv_shipping_list"));
            });
        }

        /// <summary>The tickets of a list saved in the app's folder, which a restart reads back.</summary>
        private static IEnumerable<string> Saved(string file) =>
            JsonConvert.DeserializeObject<List<MfLocationReviewItem>>(File.ReadAllText(Path.Combine(StaticHolder.ApplicationPath, file))).Select(i => i.MfTicket);
    }
}
