/*
 * Supplies fixed strings for a listing flow: a start code and an end code, plus messages for the
 * user about scanning those codes and about listings starting and finishing. Each property returns
 * a constant literal, so the values cannot change at run time.
 */
using System.Resources;

namespace CyvaNix.Controller
{
    public static class ListingConstantString
    {
        public static string MsgListingStartBarcode
        {
            get
            {
                return "Scan listing Barcode First!";
            }
        }

        public static string ListingStartCode
        {
            get
            {
                return "SPSTA";
            }
        }

        public static string StartListing
        {
            get
            {
                return "Start listing: ";
            }
        }

        public static string ListingEndCode
        {
            get
            {
                return "SPEND";
            }
        }

        public static string MsgFinishListing
        {
            get
            {
                return "End Listing: ";
            }
        }

        public static string MsgInputCorrectEndListingCode
        {
            get
            {
                return "Scan Correct End listing!";
            }
        }
    }
}
