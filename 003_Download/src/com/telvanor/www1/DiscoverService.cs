// The discover service web reference as 003 calls it (HostUrlManager.cs): a thin front of 007's
// generated DiscoverServiceSoapClient with a settable Url and plain array results.
using System;
using System.Linq;
using System.Threading.Tasks;
using MFStorageWebApiProxy.DiscoverService;

namespace Download.com.telvanor.www1
{
    /// <summary>A download mirror: its DownloadService address, file URL template and display text.</summary>
    public class ServerUrl2 : MFStorageWebApiProxy.DiscoverService.ServerUrl2
    {
    }

    public class DiscoverService
    {
        /// <summary>The address of the DiscoverService.asmx to call.</summary>
        public string Url { get; set; }

        public string[] GetLiveSearchUrls() => Call(c => c.GetLiveSearchUrls()?.ToArray());

        public ServerUrl2[] GetDownloadDbUrlV12() => Call(c => Copy(c.GetDownloadDbUrlV12()));

        public ServerUrl2[] GetDownloadDbUrlV13() => Call(c => Copy(c.GetDownloadDbUrlV13()));

        public ServerUrl2[] GetDownloadDbUrlV125CA() => Call(c => Copy(c.GetDownloadDbUrlV125CA()));

        public ServerUrl2[] GetDownloadDbUrlV125UK() => Call(c => Copy(c.GetDownloadDbUrlV125UK()));

        public ServerUrl2[] GetDownloadDbUrlGeneric_USA(byte dbVersion, bool isLoadBalance) =>
            Call(c => Copy(c.GetDownloadDbUrlGeneric_USA(dbVersion, isLoadBalance)));

        private T Call<T>(Func<DiscoverServiceSoapClient, T> call)
        {
            var client = new DiscoverServiceSoapClient(DiscoverServiceSoapClient.EndpointConfiguration.DiscoverServiceSoap, Url);
            try
            {
                // Off the calling thread's context: WCF's blocking call waits on continuations that a
                // UI thread's context would queue behind the wait itself.
                var result = Task.Run(() => call(client)).GetAwaiter().GetResult();
                client.Close();
                return result;
            }
            catch
            {
                client.Abort();
                throw;
            }
        }

        private static ServerUrl2[] Copy(MFStorageWebApiProxy.DiscoverService.ServerUrl2[] urls) =>
            urls?.Select(u => new ServerUrl2
            {
                AmazonServiceUrl = u.AmazonServiceUrl,
                DownloadUrl = u.DownloadUrl,
                DisplayText = u.DisplayText,
            }).ToArray();
    }
}
