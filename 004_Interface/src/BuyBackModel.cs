/*
 * Carries buyback data. BuybackItem holds one item's stored buyback result, and BuyBackModel holds
 * one vendor quote whose price text and numeric vendor code are turned into a decimal and a
 * BsVendorEnum when read.
 */
using System;
using System.Globalization;

namespace Interface
{
    public class IgnoreAttribute : Attribute { };

    public class BuybackItem
    {
        public string Barcode { get; set; }
        public decimal BuybackPrice { get; set; }
        public string ImageURL { get; set; }
        public string Title { get; set; }
        public bool StillEligibleForBuyback { get; set; }
        public DateTime Date { get; set; }
        public BsVendorEnum VendorType { get; set; }
        public string SBYBBulkScanId { get; set; }
        public string Reason { get; set; }
    }

    public class BuyBackModel
    {
        public string ASIN { get; set; }
        public string VendorName { get; set; }
        public string Link { get; set; }
        public string PriceRaw { get; set; }
        public string SBYBBulkScanID;
        public int VendorCode;
        public decimal Price
        {
            get
            {
                // Strips every "$" and parses with the invariant culture, so "$12.50" gives 12.50;
                // a null PriceRaw, or text that is not a number, throws on each read.
                return decimal.Parse(PriceRaw.Replace("$", string.Empty), CultureInfo.InvariantCulture);
            }
        }
        private BsVendorEnum? _vendorType;
        public BsVendorEnum VendorType
        {
            get
            {
                // The resolved vendor is cached, so an unknown code is reported only once per
                // object; setting VendorType overrides the code entirely.
                if (_vendorType.HasValue)
                    return _vendorType.Value;

                if (Enum.IsDefined(typeof(Interface.BsVendorEnum), VendorCode))
                {
                    _vendorType = (Interface.BsVendorEnum)VendorCode;
                }
                else
                {
                    // An unknown VendorCode falls back to BookScouteR and is sent to crash
                    // reporting with the vendor's name and code.
                    _vendorType = BsVendorEnum.BookScouteR;
                    StaticHolder.ReportCrash(string.Format("Name={0} Code={1}", VendorName, VendorCode), new ApplicationException("New buyback vendor"));
                }
                return _vendorType.Value;
            }
            set { _vendorType = value; }
        }

        public bool BuyBackFromDatabase;

        /// <summary>
        /// The vendor's name as the buyback blocks label it: the vendor list's name for the vendor
        /// set on the quote or a known VendorCode, else the name the quote came with.
        /// </summary>
        public string ShortVendorName =>
            _vendorType.HasValue || Enum.IsDefined(typeof(BsVendorEnum), VendorCode) ? StaticHolder.DescriptionAttr(VendorType) : VendorName;
    }
}
