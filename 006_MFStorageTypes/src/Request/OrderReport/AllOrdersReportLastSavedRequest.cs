/*
 * Request with no fields beyond the user setting; its response returns saved content and date.
 */
namespace MFStorageTypes.Request.OrderReport
{
    public class AllOrdersReportLastSavedRequest : RequestBase
    {

    }
}
