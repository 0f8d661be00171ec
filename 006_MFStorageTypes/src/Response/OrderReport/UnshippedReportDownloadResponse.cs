/*
 * Download result: ReportContent with IsReportDownloaded, plus IsNoData_StopClientLooping, a
 * separate flag for ending client polling.
 */
namespace MFStorageTypes.Response.OrderReport
{
    public class UnshippedReportDownloadResponse : ResponseBase
    {
        public bool IsReportDownloaded { get; set; }

        public bool IsNoData_StopClientLooping { get; set; }

        public string ReportContent { get; set; }
    }
}
