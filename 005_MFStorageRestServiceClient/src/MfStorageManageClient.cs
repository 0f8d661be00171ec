/*
 * Wraps each storage-management operation in a request object and passes it to an injected
 * IMFStorageManage caller. The operations cover SKU maps, SKU locations, order locations,
 * unshipped and all-orders reports, inventory items and unshipped orders. The constructor builds
 * one merchant setting, and every method attaches it to its request, so calls need no setup order
 * beyond construction. Each method sends exactly one request and returns the caller's response
 * unchanged, with no checks, retries or error handling of its own.
 */
using System.Collections.Generic;

using MFStorageTypes;
using MFStorageTypes.Request;

using MFStorageTypes.Request.Inv;
using MFStorageTypes.Response.Inv;

using MFStorageTypes.Request.OrderReport;
using MFStorageTypes.Response.OrderReport;

using MFStorageTypes.Response;
using MFStorageTypes.Request.Order;
using MFStorageTypes.Response.Order;

using MFStorageWebApiInterfaces;

namespace MFStorageRestServiceClient
{
    /// <summary>
    /// Download files for Mail Forwarding
    /// Upload sku locations
    /// 
    /// Call the mfstorageservoce/manage 
    /// 
    /// </summary>
    public class MfStorageManageClient
    {
        /// <summary>
        /// Every public method forwards to this caller. What happens on failure, null input or a
        /// network error depends entirely on the injected implementation.
        /// </summary>
        private IMFStorageManage RestCaller { get; }

        private PelnelinUserMerchantSetting UserSetting { get; }

        private string SecretKeyForSigning { get; }

        public MfStorageManageClient(IMFStorageManage restCaller , string pelnelinUserId, string password, string merchantId, string marketplaceId)
        {
            RestCaller = restCaller;
            // Built once from the constructor arguments and set on every request, so all calls
            // from one client act for the same user, merchant and marketplace. The constructor
            // does no validation, so null or empty values are sent as given.
            UserSetting = new PelnelinUserMerchantSetting
            {
                MarketplaceId = marketplaceId,
                MerchantId = merchantId,
                UserID = pelnelinUserId,
            };
            SecretKeyForSigning = password;
        }

        /// <summary>
        /// The list is placed in the request as given. An empty or null list is not rejected here
        /// and reaches the caller unchanged.
        /// </summary>
        public SetupSkuMapResponse SetMfTicketNumberToSkuMap(IList<SkuMap> skuMapList)
        {
            var arg = new SetupSkuMapRequest
            {
                SkuMapList = skuMapList,                
                UserSetting = UserSetting,
            };
            var response = RestCaller.SetupSkuMaps(arg);            
            return response;
        }

        /// <summary>
        /// This uses the same request type as RemoveAllQtyFromSkuLocation but calls SaveSkuLocation
        /// on the caller, so which endpoint runs decides what happens to the quantities.
        /// </summary>
        public SaveSkuLocationResponse SaveSkuLocation(IList<SkuLocationSave> skuLocationList)
        {
            var arg = new SaveSkuLocationRequest
            {
                SkuLocationList = skuLocationList,
                UserSetting = UserSetting,
            };
            var response = RestCaller.SaveSkuLocation(arg);
            return response;
        }

        /// <summary>
        /// Sets all Qty to Zero on the skuLocation.
        /// </summary>
        /// <param name="skuLocation"></param>
        /// <returns></returns>
        public SaveSkuLocationResponse RemoveAllQtyFromSkuLocation(SkuLocationSave skuLocation)
        {
            // The single location goes into a one-element list so that it fits the list-based
            // SaveSkuLocationRequest. For example, passing one location sends SkuLocationList with
            // Count 1.
            var arg = new SaveSkuLocationRequest
            {
                SkuLocationList = new List<SkuLocationSave> { skuLocation },
                UserSetting = UserSetting,
            };
            var response = RestCaller.RemoveAllQtyFromSkuLocation(arg);
            return response;
        }

        /// <summary>
        /// The orders are sent as SkuOrderList with no filtering or de-duplication, so duplicate
        /// orders reach the caller as duplicates.
        /// </summary>
        public GetOrderLocationResponse GetOrderLocation(IList<AmazonOrder> amazonOrders)
        {
            var arg = new GetOrderLocationRequest
            {
                SkuOrderList = amazonOrders,                
                UserSetting = UserSetting,
            };
            var response = RestCaller.GetOrderLocation(arg);
            return response;
        }

        /// <summary>
        /// Get the sku/location/qty's from SkuLocation, for the mfticket
        /// </summary>
        /// <param name="ticketNumber"></param>
        /// <returns></returns>
        public GetSkuLocationsResponse GetSkuLocations(string ticketNumber)
        {
            // A single ticket number is wrapped in a one-element MfTicketNumberList, even though
            // the request type can carry several.
            var arg = new GetSkuLocationsRequest
            {
                MfTicketNumberList = new List<string> { ticketNumber },
                UserSetting = UserSetting,
            };
            var response = RestCaller.GetSkuLocations(arg);
            return response;
        }

        public GetAllSkuLocationsResponse GetAllSkuLocations()
        {
            // The only thing in this request is the merchant setting, so no ticket or SKU filter
            // is applied.
            var arg = new GetAllSkuLocationsRequest
            {                
                UserSetting = UserSetting,
            };
            var response = RestCaller.GetAllSkuLocations(arg);
            return response;
        }

        /// <summary>
        /// The client keeps no report request id between calls, so the caller must pass in the id
        /// it got elsewhere, such as from a submit response.
        /// </summary>
        public UnshippedReportDownloadResponse UnshippedReportDownload(string reportRequestId)
        {
            var arg = new UnshippedReportDownloadRequest
            {                
                UserSetting = UserSetting,
                ReportRequestId = reportRequestId,
            };
            var response = RestCaller.UnshippedReportDownload(arg);
            return response;
        }

        public UnshippedReportSubmitResponse UnshippedReportSubmit()
        {
            // Only the user setting is sent. Any identifier in the response has to be kept by the
            // caller for a later UnshippedReportDownload.
            var arg = new UnshippedReportSubmitRequest
            {
                UserSetting = UserSetting,
            };
            var response = RestCaller.UnshippedReportSubmit(arg);
            return response;
        }
        public UnshippedReportLastSavedResponse UnshippedReportGetLastSaved()
        {
            var arg = new UnshippedReportLastSavedRequest
            {
                UserSetting = UserSetting,
            };
            var response = RestCaller.UnshippedReportGetLastSaved(arg);
            return response;
        }

        /// <summary>
        /// As with the unshipped report, the reportRequestId is forwarded without any check.
        /// </summary>
        public AllOrdersReportDownloadResponse AllOrdersReportDownload(string reportRequestId)
        {
            var arg = new AllOrdersReportDownloadRequest
            {
                UserSetting = UserSetting,
                ReportRequestId = reportRequestId,
            };
            var response = RestCaller.AllOrdersReportDownload(arg);
            return response;
        }

        public AllOrdersReportSubmitResponse AllOrdersReportSubmit(int numberOfDays)
        {
            // numberOfDays is sent unchecked, so zero or negative values reach the caller as
            // given. For example, 7 sets NumberOfDays to 7.
            var arg = new AllOrdersReportSubmitRequest
            {
                UserSetting = UserSetting,
                NumberOfDays = numberOfDays,
            };
            var response = RestCaller.AllOrdersReportSubmit(arg);
            return response;
        }
        public AllOrdersReportLastSavedResponse AllOrdersReportGetLastSaved()
        {
            var arg = new AllOrdersReportLastSavedRequest
            {
                UserSetting = UserSetting,
            };
            var response = RestCaller.AllOrdersReportGetLastSaved(arg);
            return response;
        }

        public GetAllInvItems3Response GetAllInvItems3(GetInvItems3ReturnOption returnOption)
        {
            // returnOption is passed through, so the shape of the returned items depends on how
            // the caller handles it.
            var arg = new GetAllInvItems3Request
            {
                UserSetting = UserSetting,
                ReturnOption = returnOption,
            };
            var response = RestCaller.GetAllInvItems3(arg);
            return response;
        }

       public GetUnshippedOrdersResponse GetUnshippedOrders()
       {
            // Like the other report-free calls, this request carries only the shared merchant
            // setting.
            var arg = new GetUnshippedOrdersRequest
            {                
                UserSetting = UserSetting,                
            };
            var response = RestCaller.GetUnshippedOrders(arg);
            return response;
        }

    }
}
