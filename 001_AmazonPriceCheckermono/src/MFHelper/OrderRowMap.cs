/*
 * Defines the pick-list row built from orders, its inventory details, and a CsvHelper map binding
 * order-report column headers to row properties. Location, SKU prefix and suffix, barcode image,
 * row number and footnote are not mapped, so CSV reading leaves them at their defaults.
 * MFOrderHelper fills the location fields from its own lookup.
 */
using System;
using CsvHelper.Configuration;

namespace AmazonPriceChecker_mono.MFHelper
{
    public class OrderItemRow
    {
        public string OrderItemId { get; set; }
        public string OrderId { get; set; }
        public DateTime PurchaseDate { get; set; }
        public string SKU { get; set; }
        public string ProductName { get; set; }
        public int QtyPurchased { get; set; }
        public string ShipServiceLevel { get; set; }
        public string ShipCity { get; set; }
        public string ShipState { get; set; }
        public string ShipPostalCode { get; set; }
        public string ShipCountry { get; set; }
        /// <summary>
        /// Nullable so an empty purchase-order-number cell can map to null.
        /// </summary>
        public int? PurchaseOrderNum { get; set; }
        public string PriceDesignation { get; set; }
        public string ASIN { get; set; }
        public InventoryDetails InvetoryInfo { get; set; }

        /// <summary>
        /// Plain field, not a property, and not part of the CSV map.
        /// </summary>
        public Android.Graphics.Bitmap BarcodeImage;
        public int RowNumber { get; set; }
        /// <summary>
        /// True when any one of the four location parts is non-empty; MFOrderHelper uses it to
        /// split located rows from unlocated ones.
        /// </summary>
        public bool HasLocation => !string.IsNullOrEmpty(Zone) || !string.IsNullOrEmpty(Aisle) || !string.IsNullOrEmpty(Bay) || !string.IsNullOrEmpty(Shelf);
        public string Zone { get; set; }
        public string Aisle { get; set; }
        public string Bay { get; set; }
        public string Shelf { get; set; }
        public string SkuPrefix { get; set; }
        public string SkuSuffix { get; set; }
        /// <summary>
        /// Yields SkuSuffix only when both SkuPrefix and SkuSuffix are non-empty, otherwise null.
        /// </summary>
        public string PrefixSuffix
        {
            get
            {
                if(!string.IsNullOrEmpty(SkuPrefix) && !string.IsNullOrEmpty(SkuSuffix))
                {
                    return SkuSuffix ?? "";
                }
                return null;
            }
        }

        /// <summary>
        /// Joins city, state and postal code with spaces, appending the country unless it is
        /// exactly "US"; e.g. C, S, P with country CA gives "C S P CA". Null parts become empty
        /// strings, which leaves extra spaces.
        /// </summary>
        public string AddressCountryDetails
        {
            get
            {
                if ( ShipCountry == "US" )
                {
                    return ShipCity + " " + ShipState + " " + ShipPostalCode;
                }
                return ShipCity + " " + ShipState + " " + ShipPostalCode + " " + ShipCountry;
            }
        }
        public string Footnote { get; set; }
    }

    public class InventoryDetails
    {
        public string Weight { get; set; }
        public string ImageUrl { get; set; }
        public string WeightUnit { get; set; }
    }

    public class OrderRowMap : ClassMap<OrderItemRow>
    {    
        /// <summary>
        /// Each Name is the header text of the CSV column read into that property, so columns are
        /// matched by header name, not by position.
        /// </summary>
        public OrderRowMap ()
        {       
            Map(m => m.OrderId).Name("amazon-order-id");
            Map(m => m.OrderItemId).Name("order-item-id");
            Map(m => m.PurchaseDate).Name("purchase-date");
            Map(m => m.ASIN).Name("asin");
            Map(m => m.SKU).Name("sku");       
            Map(m => m.ProductName).Name("product-name");   
            Map(m => m.QtyPurchased).Name("quantity");           
            Map(m => m.ShipServiceLevel).Name("ship-service-level");
            Map(m => m.ShipCity).Name("ship-city");           
            Map(m => m.ShipState).Name("ship-state");          
            Map(m => m.ShipPostalCode).Name("ship-postal-code");
            Map(m => m.ShipCountry).Name("ship-country");              
            Map(m => m.PurchaseOrderNum).Name("purchase-order-number");
            Map(m => m.PriceDesignation).Name("price-designation");
        }

        //NOTE We need to exclude the following three columns since the values in those columns has <CR> characters in the text
        //which gets flattend out and mess up the data. Specially display the barcode for the 
        //recipient address doesn't really get the job done.  
        //1.) recipient-name
        //2.) shipping-address-one
        //3.) buyers-note
    }
}
