using System.Threading.Tasks;
using WebApiLib.SignalR;
using Xunit;

namespace Tests.WebApi
{
    [Collection("device")]
    public class HubClientTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _servers;

        public HubClientTests(ServerFixture servers) => _servers = servers;

        [Fact]
        public async Task A_message_sent_by_one_connection_reaches_the_other_connection_of_the_user()
        {
            PortalSession.SignIn(_servers, PortalSession.Parent, PortalSession.ParentPassword);
            var phone = new HubClient();
            var desktop = new HubClient();
            var received = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            desktop.OnNewMessage = received.SetResult;
            await phone.Initialize(PortalSession.Parent);
            await desktop.Initialize(PortalSession.Parent);
            Assert.True(phone.IsConnected);
            Assert.True(desktop.IsConnected);

            phone.SendMessage("{\"MessageType\":1}");

            Assert.Same(received.Task, await Task.WhenAny(received.Task, Task.Delay(10000)));
            Assert.Equal("{\"MessageType\":1}", await received.Task);
            phone.CloseConnection();
            desktop.CloseConnection();
        }
    }
}
