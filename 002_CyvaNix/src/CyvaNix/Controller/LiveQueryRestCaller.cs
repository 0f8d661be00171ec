/*
 * Sends GET requests to a web API's LiveQuery endpoints and turns the JSON reply into a
 * LivePriceQueryResult5. Each public method builds a fresh RestClient on the given base URL plus
 * "Api/" and stores it in the shared property. It then adds its values as query-string parameters,
 * executes the request synchronously and deserializes the body. Because every method replaces the
 * client first, the methods can be called in any order.
 */
using CyvaNix.com.syvovia3.www;
using Newtonsoft.Json;
using RestSharp;
using System;

namespace CyvaNix.Controller
{
    public class LiveQueryRestCaller
    {

        /// <summary>
        /// Overwritten at the start of every call, so it only holds the client of the most recent
        /// call, and calls on one instance share it.
        /// </summary>
        private RestClient WebApiClient { get; set; }

        public LivePriceQueryResult5 CallLiveQueryJson5(String webApiUrl, String userId, String inputBarcode)
        {
            WebApiClient = new RestClient(webApiUrl + "Api/");

            var request = new RestRequest("LiveQuery/LiveQueryJson5", Method.GET);
            request.AddParameter("userId", userId, ParameterType.QueryString);
            request.AddParameter("inputBarcode", inputBarcode, ParameterType.QueryString);

            var response = WebApiClient.Execute(request);
            var json = response.Content;
            var data = JsonConvert.DeserializeObject<LivePriceQueryResult5>(json);

            // The request is sent a second time here, and the returned value comes from this call,
            // deserialized by RestSharp itself rather than Json.NET.
            var response2 = WebApiClient.Execute<LivePriceQueryResult5>(request);
            var retVal = response2.Data;
            // Yields the full request address including the query string, for example ending in
            // "?userId=...&inputBarcode=...".
            var url = WebApiClient.BuildUri(request);

            return retVal;
        }

        public LivePriceQueryResult5 CallLivePriceQuery5Rest(String webApiUrl, String marketCode, String userId, String password, String fbascanDevice, Byte programTypeId, String inputBarcode)
        {
            WebApiClient = new RestClient(webApiUrl + "Api/");

            var request = new RestRequest("LiveQuery/LivePriceQuery5Rest", Method.GET);
            request.AddParameter("marketCode", marketCode, ParameterType.QueryString);
            request.AddParameter("userId", userId, ParameterType.QueryString);
            request.AddParameter("password", password, ParameterType.QueryString);
            request.AddParameter("fbascanDevice", fbascanDevice, ParameterType.QueryString);
            request.AddParameter("inputBarcode", inputBarcode, ParameterType.QueryString);

            var response = WebApiClient.Execute(request);
            var json = response.Content;
            // The body is deserialized directly, whatever HTTP status code the reply carried.
            var data = JsonConvert.DeserializeObject<LivePriceQueryResult5>(json);

            var url = WebApiClient.BuildUri(request);

            return data;
        }

        /// <summary>
        /// Same request shape as the method above; only the endpoint path differs.
        /// </summary>
        public LivePriceQueryResult5 CallQuery_AllApiCalls_OneOffer(String webApiUrl, String marketCode, String userId, String password, String fbascanDevice, Byte programTypeId, String inputBarcode)
        {
            WebApiClient = new RestClient(webApiUrl + "Api/");

            var request = new RestRequest("LiveQuery/Query_AllApiCalls_OneOffer", Method.GET);
            request.AddParameter("marketCode", marketCode, ParameterType.QueryString);
            request.AddParameter("userId", userId, ParameterType.QueryString);
            request.AddParameter("password", password, ParameterType.QueryString);
            request.AddParameter("fbascanDevice", fbascanDevice, ParameterType.QueryString);
            request.AddParameter("inputBarcode", inputBarcode, ParameterType.QueryString);

            var response = WebApiClient.Execute(request);
            var json = response.Content;
            var data = JsonConvert.DeserializeObject<LivePriceQueryResult5>(json);

            var url = WebApiClient.BuildUri(request);

            return data;
        }
    }
}
