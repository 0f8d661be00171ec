/*
 * Holds one descriptor in a mutable value type: file-name and size fields for key, title, value,
 * FBA, sales, average-price and market data, plus barcode type, category and flags.
 */
using CyvaNix.Controller;

namespace CyvaNix.PELNELIN
{
    /// <summary>
    /// Because this is a struct, assigning it copies every field, so changes made to a copy do not
    /// reach the original.
    /// </summary>
    struct DataFile
    {
        public string BWFileName;
        public BarcodeTypeEnum BarcodeType;
        public string KeyFileName;
        public short KeySize;
        public bool Reject;
        public string TitleFileName;
        public short TitleSize;
        public string ValFileName;
        public short ValSize;
        public string CategoryName;
        public decimal AmznShipCredit;
        public int CategoryID;
        public string FbaFileName;
        public short FbaSize;
        public string SalesFileName;
        public short SalesSize;
        public string AvgPriceFileName;
        public short AvgPriceSize;
        public string MarketFileName;
        public short Marketize;
        public bool IsPremium;
        public bool IsMediaWeight;

    }
}
