using System.Threading.Tasks;
using Interface;
using WebApiLib;
using WebApiLib.SignalRClient;
using Xunit;

namespace Tests.WebApi
{
    [Collection("device")]
    public class AccountManagerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _servers;

        public AccountManagerTests(ServerFixture servers) => _servers = servers;

        [Fact]
        public async Task A_parent_account_signs_in_and_is_shown_unhidden()
        {
            PortalSession.SignIn(_servers, PortalSession.Parent, PortalSession.ParentPassword);
            PreferenceClass.HiddenMode = true;

            var update = await PortalSession.Wait<AccountDataUpdateEventArgs>(
                h => ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated += h,
                h => ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated -= h,
                e => true,
                () => AccountManager.Instance.IdentifyUser());

            Assert.False(update.HiddenMode);
            Assert.False(update.IsChildAccount);
            Assert.False(PreferenceClass.HiddenMode);
            MessagingService.Instance.Dispose();
        }

        [Fact]
        public async Task A_child_account_signs_in_and_gets_its_parents_hidden_mode_from_the_server()
        {
            PortalSession.SignIn(_servers, PortalSession.Child, PortalSession.ChildPassword);

            var update = await PortalSession.Wait<AccountDataUpdateEventArgs>(
                h => ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated += h,
                h => ProfitTriggerSyncManager.Instance.RemoteUserMemberUpdated -= h,
                e => e.IsChildAccount,
                () => AccountManager.Instance.IdentifyUser());

            Assert.True(update.HiddenMode);
            Assert.Equal(0.35m, update.InboundShipping);
            MessagingService.Instance.Dispose();
        }

        [Fact]
        public async Task A_wrong_password_raises_the_incorrect_user_alert()
        {
            PortalSession.SignIn(_servers, PortalSession.Parent, "wrong");

            var alert = await PortalSession.Wait<MessageAppearEventArgs>(
                h => MessageCenter.AlertAppear += h,
                h => MessageCenter.AlertAppear -= h,
                e => true,
                () => AccountManager.Instance.IdentifyUser());

            Assert.Equal(Constants.IncorrectUserID, alert.Message);
            MessagingService.Instance.Dispose();
        }
    }
}
