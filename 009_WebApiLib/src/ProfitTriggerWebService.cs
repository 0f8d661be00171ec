/*
 * Calls a set of trigger endpoints on a web API through a WebApiService and turns each JSON reply
 * into a typed response object. Each public method sends one request to its resource path, either
 * a GET with no body or a POST of the given request. It deserializes the returned string with
 * Newtonsoft.Json and turns any exception into a response whose Success is false and whose
 * ErrorMessage holds the exception message, so callers check Success rather than catching.
 */
using Newtonsoft.Json;
using WebApiLib.Requests;
using WebApiLib.Response;
using System;
using System.Threading.Tasks;

namespace WebApiLib
{
    public class ProfitTriggerWebService
    {
        /// <summary>
        /// Resource paths are relative and passed to WebApiService as they stand; each public
        /// method uses exactly one of them.
        /// </summary>
        private const string GetProfitTriggersResource = "ProfitTriggerAPI/GetProfitTriggers";
        private const string SaveLocalChangesResource = "ProfitTriggerAPI/SaveProfitTriggersData";
        private const string CheckProfitTriggerStatusResource = "ProfitTriggerAPI/CheckProfitTriggerStatus";
        private const string SendDataToWndClientResource = "ProfitTriggerAPI/SendDataToWndClient";
        /// <summary>
        /// Setting UserID or Password after construction does not change the credentials WebService
        /// already holds, because WebService is built only in the constructor.
        /// </summary>
        public string UserID { get; set; }
        public string Password { get; set; }

        public ProfitTriggerWebService(string userId, string password)
        {
            WebService = new WebApiService(userId, password);
            UserID = userId;
            Password = password;
        }

        private WebApiService WebService { get; set; }

        public async Task<ListResponse<TriggerSetResponse>> DownloadProfitTriggers()
        {
            try
            {
                string resultString = await WebService.GetObject(GetProfitTriggersResource);
                return JsonConvert.DeserializeObject<ListResponse<TriggerSetResponse>>(resultString);
            }
            catch (Exception ex)
            {
                // Exceptions from the request and from deserialization both end here, so a
                // malformed reply looks the same to callers as a failed request.
                return new ListResponse<TriggerSetResponse>() { Success = false, ErrorMessage = ex.Message };
            }
        }

        public async Task<ResponseBase> SaveData(ListRequest<TriggerSetRequest> request)
        {
            try
            {
                string resultString = await WebService.PostObject(SaveLocalChangesResource, request);
                return JsonConvert.DeserializeObject<ResponseBase>(resultString);
            }
            catch (Exception ex)
            {
                return new ListResponse<ResponseBase>() { Success = false, ErrorMessage = ex.Message };
            }
        }

        public async Task<ServerTriggerStatusResponse> CheckProfitTriggerStatus(DeviceTriggerStatusRequest request)
        {
            try
            {
                string resultString = await WebService.PostObject(CheckProfitTriggerStatusResource, request);
                return JsonConvert.DeserializeObject<ServerTriggerStatusResponse>(resultString);
            }
            catch (Exception ex)
            {
                return new ServerTriggerStatusResponse() { Success = false, ErrorMessage = ex.Message };
            }
        }

        public async Task<ResponseBase> SendIsbnToWindowClient(MessageRequest messageRequest)
        {
            try
            {
                string resultString = await WebService.PostObject(SendDataToWndClientResource, messageRequest);
                return JsonConvert.DeserializeObject<ResponseBase>(resultString);
            }
            catch (Exception ex)
            {
                return new ResponseBase() { Success = false, ErrorMessage = ex.Message };
            }
        }
    }

    public static class ExtensionMethods
    {
        /// <summary>
        /// Can be used to mark a task as not needing to be awaited on
        /// Will get rid of any compiler warnings
        /// </summary>
        public static void DoNotAwait(this Task task) { }
    }
}
