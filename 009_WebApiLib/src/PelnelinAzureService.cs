/*
 * Reads and saves MF location settings through a remote HTTP API. Each public method builds a
 * resource path and hands it to GetData or PostData. Those create a fresh client and append the
 * resource to the API root. They send the request and turn the JSON response body into the
 * requested type. Instances keep no state between calls.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Interface;
using Newtonsoft.Json;

using WebApiLib.Requests;
using WebApiLib.Response;

namespace WebApiLib
{
    public class PelnelinAzureService
    {
        public const string BaseUrl = "https://messaging-server.example/";
        /// <summary>
        /// Evaluated on each access, so every request uses whatever PreferenceClass.WithServerUrl
        /// returns at that moment.
        /// </summary>
        private static string AzureAPIUrlUrl => PreferenceClass.WithServerUrl(BaseUrl + "api/");
        private const string AddMfLocationResource = "mf/SaveMfLocations";
        private const string GetMfLocationResource = "Messaging/GetMfLocationList";

        public async Task<ListResponse<MfLocationSettig>> GetMfLocations(string userName)
        {
            // The userName is placed into the query string exactly as given.
            var resource = $"{GetMfLocationResource}?userName={userName}";
            return await GetData<ListResponse<MfLocationSettig>>(resource);
        }

        public async Task<ResponseBase> AddMfLocations(AddMfLocationRequest request)
        {
            return await PostData<ResponseBase>(AddMfLocationResource, request);
        }

        private async Task<T> PostData<T>(string resource, object data)
        {
            var client = CreateClient();
            var json = JsonConvert.SerializeObject(data);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var url = AzureAPIUrlUrl + resource;
            // The status code is never checked, so an error response body is also read as T.
            // Newtonsoft returns null for an empty body.
            var response = await client.PostAsync(url, content);
            var responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(responseContent);
        }

        private async Task<T> GetData<T>(string resource)
        {
            var client = CreateClient();
            var url = AzureAPIUrlUrl + resource;
            var response = await client.GetAsync(url);
            var responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(responseContent);
        }

        private HttpClient CreateClient()
        {
            // A 300-second timeout, longer than the HttpClient default of 100 seconds.
            var client = new HttpClient() { Timeout = TimeSpan.FromSeconds(300) };

            // The client sends Basic authentication: the ASCII bytes of a user:password pair,
            // Base64-encoded.
            var authenticationBytes = Encoding.ASCII.GetBytes("<username>:<password>");
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authenticationBytes));
            return client;
        }
    }
}
