using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using MFStorageTypes.Request;
using MFStorageTypes.Request.Inv;
using MFStorageTypes.Request.Order;
using MFStorageTypes.Request.OrderReport;
using MFStorageTypes.Response;
using MFStorageTypes.Response.Inv;
using MFStorageTypes.Response.Order;
using MFStorageTypes.Response.OrderReport;
using MFStorageWebApiInterfaces;
using MFStorageWebApiProxy;
using MFStorageWebApiProxy.DiscoverService;
using Newtonsoft.Json;

namespace MFStorageRestServiceClient
{
    /// <summary>
    /// Calls the MF storage manage service over REST: each operation is a POST of the request as
    /// JSON to &lt;service&gt;/&lt;operation name&gt;, answered by the response as JSON. The service's
    /// address comes from the discover service (host type MFStorageManage); the user's id and
    /// password go as basic authentication, the SAS token and marketplace as headers.
    /// </summary>
    public class MFStorageRestCaller : IMFStorageManage
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

        private readonly string userId;
        private readonly string password;
        private readonly string sasToken;
        private readonly string marketplaceId;
        private string serviceUrl;

        public MFStorageRestCaller(string userId, string password, string sasToken, string marketplaceId)
        {
            this.userId = userId;
            this.password = password;
            this.sasToken = sasToken;
            this.marketplaceId = marketplaceId;
        }

        /// <summary>
        /// The first address the discover service gives for the manage service, asked once.
        /// </summary>
        private string ServiceUrl
        {
            get
            {
                if (serviceUrl != null)
                    return serviceUrl;
                var discover = new DiscoverServiceSoapClient(DiscoverServiceSoapClient.EndpointConfiguration.DiscoverServiceSoap,
                    Interface.PreferenceClass.WithServerUrl("http://localhost/HostUrlService/DiscoverService.asmx"));
                var urls = discover.GetHostUrlsByType((int)HostTypeEnum.MFStorageManage);
                if (urls == null || urls.Count == 0)
                    throw new InvalidOperationException("The discover service knows no MF storage manage service");
                return serviceUrl = urls[0].TrimEnd('/');
            }
        }

        private TResponse Post<TResponse>(string operation, object request)
        {
            using (var message = new HttpRequestMessage(HttpMethod.Post, ServiceUrl + "/" + operation))
            {
                message.Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
                message.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(userId + ":" + password)));
                if (!string.IsNullOrEmpty(sasToken))
                    message.Headers.Add("SasToken", sasToken);
                if (!string.IsNullOrEmpty(marketplaceId))
                    message.Headers.Add("MarketplaceId", marketplaceId);
                using (var response = Http.SendAsync(message).GetAwaiter().GetResult())
                {
                    var json = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                        throw new HttpRequestException($"{operation}: {(int)response.StatusCode} {response.ReasonPhrase} {json}");
                    return JsonConvert.DeserializeObject<TResponse>(json);
                }
            }
        }

        public SetupSkuMapResponse SetupSkuMaps(SetupSkuMapRequest request) => Post<SetupSkuMapResponse>(nameof(SetupSkuMaps), request);

        public SaveSkuLocationResponse SaveSkuLocation(SaveSkuLocationRequest request) => Post<SaveSkuLocationResponse>(nameof(SaveSkuLocation), request);

        public SaveSkuLocationResponse RemoveAllQtyFromSkuLocation(SaveSkuLocationRequest request) => Post<SaveSkuLocationResponse>(nameof(RemoveAllQtyFromSkuLocation), request);

        public GetOrderLocationResponse GetOrderLocation(GetOrderLocationRequest request) => Post<GetOrderLocationResponse>(nameof(GetOrderLocation), request);

        public GetSkuLocationsResponse GetSkuLocations(GetSkuLocationsRequest request) => Post<GetSkuLocationsResponse>(nameof(GetSkuLocations), request);

        public GetAllSkuLocationsResponse GetAllSkuLocations(GetAllSkuLocationsRequest request) => Post<GetAllSkuLocationsResponse>(nameof(GetAllSkuLocations), request);

        public UnshippedReportDownloadResponse UnshippedReportDownload(UnshippedReportDownloadRequest request) => Post<UnshippedReportDownloadResponse>(nameof(UnshippedReportDownload), request);

        public UnshippedReportSubmitResponse UnshippedReportSubmit(UnshippedReportSubmitRequest request) => Post<UnshippedReportSubmitResponse>(nameof(UnshippedReportSubmit), request);

        public UnshippedReportLastSavedResponse UnshippedReportGetLastSaved(UnshippedReportLastSavedRequest request) => Post<UnshippedReportLastSavedResponse>(nameof(UnshippedReportGetLastSaved), request);

        public AllOrdersReportDownloadResponse AllOrdersReportDownload(AllOrdersReportDownloadRequest request) => Post<AllOrdersReportDownloadResponse>(nameof(AllOrdersReportDownload), request);

        public AllOrdersReportSubmitResponse AllOrdersReportSubmit(AllOrdersReportSubmitRequest request) => Post<AllOrdersReportSubmitResponse>(nameof(AllOrdersReportSubmit), request);

        public AllOrdersReportLastSavedResponse AllOrdersReportGetLastSaved(AllOrdersReportLastSavedRequest request) => Post<AllOrdersReportLastSavedResponse>(nameof(AllOrdersReportGetLastSaved), request);

        public GetAllInvItems3Response GetAllInvItems3(GetAllInvItems3Request request) => Post<GetAllInvItems3Response>(nameof(GetAllInvItems3), request);

        public GetUnshippedOrdersResponse GetUnshippedOrders(GetUnshippedOrdersRequest request) => Post<GetUnshippedOrdersResponse>(nameof(GetUnshippedOrders), request);
    }
}
