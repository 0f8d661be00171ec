using System.Threading.Tasks;
using Servers;
using Xunit;

namespace Tests
{
    /// <summary>The local servers, started once in-process on 127.0.0.1 for the tests that share it.</summary>
    public sealed class ServerFixture : IAsyncLifetime
    {
        public LocalServers Servers { get; private set; }

        public string BaseUrl => Servers.BaseUrl;

        public async Task InitializeAsync() => Servers = await LocalServers.StartAsync();

        /// <summary>The servers stay up until the test run ends, as the device's do while the app runs: a hub client the app left
        /// connected (its sign-in and its start may each make one, 009 MessagingService) reconnects without end once its server is
        /// gone, and would starve the tests that follow.</summary>
        public Task DisposeAsync() => Task.CompletedTask;
    }

    [CollectionDefinition("servers")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
