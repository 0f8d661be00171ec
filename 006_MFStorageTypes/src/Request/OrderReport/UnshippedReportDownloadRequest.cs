/*
 * Carries the ReportRequestId that UnshippedReportSubmitResponse returns, naming which report to
 * fetch.
 */
namespace MFStorageTypes.Request.OrderReport
{
    public class UnshippedReportDownloadRequest : RequestBase
    {
        public string ReportRequestId { get; set; }
    }
}
