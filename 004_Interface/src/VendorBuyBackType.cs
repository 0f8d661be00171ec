using System;

namespace Interface
{
    /// <summary>
    /// One buyback vendor's quote for an item. The vendor is known by its code (VendorId), from
    /// which its type and name follow; an unknown code counts as BookScouter.
    /// </summary>
    public class VendorBuyBackType
    {
        public string ASIN { get; set; }

        public int VendorId { get; set; }

        public decimal BuyBackPrice { get; set; }

        /// <summary>True when the quote came from the downloaded database rather than a live query.</summary>
        public bool BuyBackFromDatabase { get; set; }

        /// <summary>Scan id of a SellBackYourBook bulk quote, needed to add the item to a shipment.</summary>
        public string SBYBBulkScanID { get; set; }

        public BsVendorEnum VendorType =>
            Enum.IsDefined(typeof(BsVendorEnum), VendorId) ? (BsVendorEnum)VendorId : BsVendorEnum.BookScouteR;

        public string VendorName => StaticHolder.DescriptionAttr(VendorType);
    }
}
