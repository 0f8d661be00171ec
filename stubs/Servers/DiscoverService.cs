// Stands in for the DiscoverService (HostUrlService/DiscoverService.asmx): hands out this same server's URLs.
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;

namespace Servers
{
    public static class DiscoverService
    {
        /// <summary>HostTypeEnum.MFStorageManage, the one host type served here.</summary>
        public const int MFStorageManageHostType = 54;

        public static void Map(WebApplication app)
        {
            Soap.Map(app, "DiscoverService.asmx", (ctx, operation, request) =>
            {
                var baseUrl = Soap.BaseUrl(ctx);
                if (operation.StartsWith("GetLiveSearchUrls"))
                    return Soap.Strings(new[] { baseUrl + "/LiveQuery.asmx" });
                if (operation.StartsWith("GetListingUrls"))
                    return Soap.Strings(new[] { baseUrl + "/Listing.asmx" });
                if (operation.StartsWith("GetDownloadDbUrl"))
                    return DownloadUrls(baseUrl);
                if (operation == "GetHostUrlsByType")
                    return Soap.Strings(int.Parse(Soap.Arg(request, "hostType")) == MFStorageManageHostType
                        ? new[] { baseUrl + "/mfstorageservice/manage" } : new string[0]);
                throw new InvalidOperationException("unknown operation " + operation);
            });
        }

        /// <summary>The download mirrors: this server's download service and its two data file paths.</summary>
        public static XElement[] DownloadUrls(string baseUrl) => PriceDatabase.MirrorPaths.Select((path, i) =>
            ServerUrl2(baseUrl + "/LocalDbServiceV125/DownloadService.asmx", baseUrl + path, "V12.5 local " + (i + 1))).ToArray();

        private static XElement ServerUrl2(string serviceUrl, string downloadUrl, string displayText) =>
            new XElement(Soap.Tempuri + "ServerUrl2",
                new XElement(Soap.Tempuri + "AmazonServiceUrl", serviceUrl),
                new XElement(Soap.Tempuri + "DownloadUrl", downloadUrl),
                new XElement(Soap.Tempuri + "DisplayText", displayText));
    }
}
