using System.Linq;
using System.Threading.Tasks;
using Interface;
using Interface.Models;
using WebApiLib;
using WebApiLib.Requests;
using WebApiLib.SignalR;
using WebApiLib.SignalRClient;
using Xunit;

namespace Tests.WebApi
{
    [Collection("device")]
    public class ProfitTriggerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _servers;

        public ProfitTriggerTests(ServerFixture servers) => _servers = servers;

        private static ProfitTrigger BookTrigger(int index) =>
            ProfitTriggerSetManager.Instance.SelectedSet.CategoryList.Single(c => c.CategoryID == (int)MediaType.Book).ProfitTriggerList[index];

        [Fact]
        public async Task Trigger_sets_uploaded_come_back_on_download()
        {
            PortalSession.SignIn(_servers, PortalSession.Parent, PortalSession.ParentPassword);
            BookTrigger(3).Profit = 7.5m;
            BookTrigger(3).Color = Data.Colors["Red"];

            Assert.Null(await ProfitTriggerDownloader.Instance.UploadToServer());
            ProfitTriggerSetManager.Instance.SetList = null;
            Assert.Equal(string.Empty, await ProfitTriggerDownloader.Instance.DownloadFromServer());

            var set = Assert.Single(ProfitTriggerSetManager.Instance.SetList);
            Assert.True(set.IsDefault);
            Assert.Equal(7, set.CategoryList.Count);
            Assert.All(set.CategoryList, c => Assert.Equal(20, c.ProfitTriggerList.Count));
            Assert.Equal(7.5m, BookTrigger(3).Profit);
            Assert.Equal("Red", BookTrigger(3).ColorName);
            Assert.Equal(2m, BookTrigger(0).Profit);
        }

        [Fact]
        public async Task A_new_default_set_on_the_server_is_downloaded_and_reported()
        {
            PortalSession.SignIn(_servers, PortalSession.Child, PortalSession.ChildPassword);
            ProfitTriggerSetManager.Instance.SelectedSet.ID = 999;

            var details = await PortalSession.Wait<DefaultTriggerChangeDetails>(
                h => ProfitTriggerSyncManager.Instance.RemoteDefaultTriggerSetUpdated += h,
                h => ProfitTriggerSyncManager.Instance.RemoteDefaultTriggerSetUpdated -= h,
                e => true,
                () => ProfitTriggerSyncManager.Instance.HandleAccountType(new UserIdentityResult { AccountType = UserIdentity.ChildUser }));

            Assert.Equal(0.35m, details.InboundShipping);
            Assert.NotEqual(999, ProfitTriggerSetManager.Instance.SelectedSet.ID);
            Assert.Equal(0.35m, PreferenceClass.ShippingToAmazon);
            MessagingService.Instance.Dispose();
        }

        [Fact]
        public async Task A_trigger_changed_on_the_portal_reaches_the_phone_through_the_hub()
        {
            PortalSession.SignIn(_servers, PortalSession.Parent, PortalSession.ParentPassword);
            Assert.Equal(string.Empty, await ProfitTriggerDownloader.Instance.DownloadFromServer());
            await ProfitTriggerSyncManager.Instance.HandleAccountType(new UserIdentityResult { AccountType = UserIdentity.ParentUser });

            // The portal (another client of the same account) saves the set with one trigger changed.
            var portal = new ProfitTriggerWebService(PortalSession.Parent, PortalSession.ParentPassword);
            var remote = (await portal.DownloadProfitTriggers()).ListResult;
            remote[0].CategoryList.Single(c => c.MediaID == (int)MediaType.Book).ProfitTriggerList[5].Profit = 9.25m;
            var request = new ListRequest<TriggerSetRequest>
            {
                List = remote.Select(s => new TriggerSetRequest
                {
                    ProfitTriggerSetID = s.ProfitTriggerSetID,
                    IsDefault = s.IsDefault,
                    CategoryList = s.CategoryList.Select(c => new ProfitTriggerRequest { MediaID = c.MediaID, ProfitTriggerList = c.ProfitTriggerList }).ToList(),
                }).ToList(),
            };

            var update = await PortalSession.Wait<AccountDataUpdateEventArgs>(
                h => ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated += h,
                h => ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated -= h,
                e => e.InboundShipping != 0,
                async () => Assert.True((await portal.SaveData(request)).Success));

            Assert.False(update.IsChildAccount);
            await PortalSession.Until(() => BookTrigger(5).Profit == 9.25m);
            Assert.Equal(9.25m, BookTrigger(5).Profit);
            Assert.Equal(2, BookTrigger(5).RecordVersion);
            MessagingService.Instance.Dispose();
        }
    }
}
