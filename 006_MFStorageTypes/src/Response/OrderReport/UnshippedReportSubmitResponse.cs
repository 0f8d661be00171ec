/*
 * Submit result whose ReportRequestId is passed on in UnshippedReportDownloadRequest.
 */
namespace MFStorageTypes.Response.OrderReport
{
    public class UnshippedReportSubmitResponse : ResponseBase
    {
        public string ReportRequestId { get; set; }
    }
}
