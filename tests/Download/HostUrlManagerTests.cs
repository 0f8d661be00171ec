using HostUrlClientSample;
using Interface;
using Xunit;

namespace Tests.Download
{
    [Collection("device")]
    public class HostUrlManagerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _servers;

        public HostUrlManagerTests(ServerFixture servers) => _servers = servers;

        [Fact]
        public void Live_search_urls_come_from_the_discover_service_the_server_setting_points_at()
        {
            PreferenceClass.ServerUrl = _servers.BaseUrl;

            var urls = HostUrlManager.GetAllLiveUrls();

            Assert.Equal(new[] { _servers.BaseUrl + "/LiveQuery.asmx" }, urls);
        }
    }
}
