/*
 * Carries the ReportRequestId that AllOrdersReportSubmitResponse returns, naming which report to
 * fetch.
 */
namespace MFStorageTypes.Request.OrderReport
{
    public class AllOrdersReportDownloadRequest : RequestBase
    {
        public string ReportRequestId { get; set; }
    }
}
