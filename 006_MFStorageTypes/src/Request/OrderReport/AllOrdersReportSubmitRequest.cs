/*
 * Submit request; NumberOfDays is nullable, so leaving it null sends no day count.
 */
namespace MFStorageTypes.Request.OrderReport
{
    public class AllOrdersReportSubmitRequest : RequestBase
    {
        public int? NumberOfDays { get; set; }
    }
}
