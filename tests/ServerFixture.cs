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

        public async Task DisposeAsync() => await Servers.DisposeAsync();
    }

    [CollectionDefinition("servers")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
