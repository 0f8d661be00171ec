using System;

namespace MFStorageTypes.Inv
{
    /// <summary>
    /// Property names are kept to one or two letters, so each one is documented where it is
    /// declared.
    /// </summary>
    public class Inv3
    {
        #region Amazon Mandatory

        /// <summary>
        /// SKU
        /// </summary>
        public string S { get; set; }

        /// <summary>
        /// ASIN (Amazon Standard Identification Number)
        /// </summary>
        public string A { get; set; }

        /// <summary>
        /// Condition
        /// </summary>
        public ConditionType C { get; set; }

        /// <summary>
        /// Quantity
        /// </summary>
        public int Q { get; set; }

        /// <summary>
        /// Price
        /// </summary>
        public decimal? P { get; set; }

        /// <summary>
        /// Kept in the mandatory group with SKU, ASIN, condition, quantity and price.
        /// </summary>
        public bool F { get; set; }

        #endregion
        #region Amazon Optional

        /// <summary>
        /// OpenDateAndTime
        /// </summary>
        public DateTime? OD { get; set; }

        /// <summary>
        /// AmazonSalesRank
        /// </summary>
        public int? ASR { get; set; }

        #endregion

        #region Product Title

        /// <summary>
        /// Grouped with the title fields, which may be left empty when the request asks to exclude
        /// titles.
        /// </summary>
        public int? SC { get; set; }

        /// <summary>
        /// IngramContentTitle
        /// </summary>
        public string IN { get; set; }

        /// <summary>
        /// FinalTitle
        /// </summary>
        public string FN { get; set; }
        #endregion
    }
}
