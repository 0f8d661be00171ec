using MFStorageWebApiProxy;
using MFStorageWebApiProxy.DiscoverService;
using Xunit;

namespace Tests.MFStorage
{
    [Collection("servers")]
    public class DiscoverServiceTests
    {
        private readonly ServerFixture _servers;

        public DiscoverServiceTests(ServerFixture servers) => _servers = servers;

        private DiscoverServiceSoapClient Client() => new DiscoverServiceSoapClient(
            DiscoverServiceSoapClient.EndpointConfiguration.DiscoverServiceSoap,
            _servers.BaseUrl + "/HostUrlService/DiscoverService.asmx");

        [Fact]
        public void Discovery_hands_out_this_servers_live_search_and_download_urls()
        {
            var client = Client();

            Assert.Equal(new[] { _servers.BaseUrl + "/LiveQuery.asmx" }, client.GetLiveSearchUrls());
            var download = client.GetDownloadDbUrlV125()[0];
            Assert.StartsWith(_servers.BaseUrl + "/", download.AmazonServiceUrl);
            Assert.EndsWith("/DownloadService.asmx", download.AmazonServiceUrl);
            Assert.Equal(_servers.BaseUrl + "/Data125/{0}/WebDownload/{1}", download.DownloadUrl);
        }

        [Fact]
        public void Host_urls_by_type_know_the_MF_storage_service_only()
        {
            var client = Client();

            Assert.Single(client.GetHostUrlsByType((int)HostTypeEnum.MFStorageManage));
            Assert.Empty(client.GetHostUrlsByType(1));
        }
    }
}
