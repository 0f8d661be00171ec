using MFStorageTypes.Request;
using MFStorageTypes.Request.Inv;
using MFStorageTypes.Request.Order;
using MFStorageTypes.Request.OrderReport;
using MFStorageTypes.Response;
using MFStorageTypes.Response.Inv;
using MFStorageTypes.Response.Order;
using MFStorageTypes.Response.OrderReport;

namespace MFStorageWebApiInterfaces
{
    /// <summary>
    /// The MF storage manage service: one request in, one response out, per operation.
    /// </summary>
    public interface IMFStorageManage
    {
        SetupSkuMapResponse SetupSkuMaps(SetupSkuMapRequest request);

        SaveSkuLocationResponse SaveSkuLocation(SaveSkuLocationRequest request);

        SaveSkuLocationResponse RemoveAllQtyFromSkuLocation(SaveSkuLocationRequest request);

        GetOrderLocationResponse GetOrderLocation(GetOrderLocationRequest request);

        GetSkuLocationsResponse GetSkuLocations(GetSkuLocationsRequest request);

        GetAllSkuLocationsResponse GetAllSkuLocations(GetAllSkuLocationsRequest request);

        UnshippedReportDownloadResponse UnshippedReportDownload(UnshippedReportDownloadRequest request);

        UnshippedReportSubmitResponse UnshippedReportSubmit(UnshippedReportSubmitRequest request);

        UnshippedReportLastSavedResponse UnshippedReportGetLastSaved(UnshippedReportLastSavedRequest request);

        AllOrdersReportDownloadResponse AllOrdersReportDownload(AllOrdersReportDownloadRequest request);

        AllOrdersReportSubmitResponse AllOrdersReportSubmit(AllOrdersReportSubmitRequest request);

        AllOrdersReportLastSavedResponse AllOrdersReportGetLastSaved(AllOrdersReportLastSavedRequest request);

        GetAllInvItems3Response GetAllInvItems3(GetAllInvItems3Request request);

        GetUnshippedOrdersResponse GetUnshippedOrders(GetUnshippedOrdersRequest request);
    }
}
