/*
 * Submit request with no fields; its response carries the ReportRequestId used for download.
 */
namespace MFStorageTypes.Request.OrderReport
{
    public class UnshippedReportSubmitRequest : RequestBase
    {
        
    }
}
