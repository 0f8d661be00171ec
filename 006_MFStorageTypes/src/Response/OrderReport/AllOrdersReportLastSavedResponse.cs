/*
 * Last saved report text with the DateTime it was saved; LastSavedDate is not nullable.
 */
using System;

namespace MFStorageTypes.Response.OrderReport
{
    public class AllOrdersReportLastSavedResponse : ResponseBase
    {
        public string LastSavedReportContent { get; set; }

        public DateTime LastSavedDate { get; set; }
    }
}
