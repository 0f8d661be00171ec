/*
 * Submit result whose ReportRequestId is passed on in AllOrdersReportDownloadRequest.
 */
namespace MFStorageTypes.Response.OrderReport
{
    public class AllOrdersReportSubmitResponse : ResponseBase
    {
        public string ReportRequestId { get; set; }
    }
}
