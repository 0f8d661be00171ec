using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Interface
{
    /// <summary>
    /// Marketplace selling fees used by the profit calculation: the referral percentage and the
    /// closing fees. The defaults hold until ReadConfigFile finds other values in Config.xml in
    /// the data folder (elements named after the fields below, read with the invariant culture);
    /// the same read sets StaticHolder.ConvertPoundToKg.
    /// </summary>
    public static class FBAFee
    {
        /// <summary>Referral fee in percent of the sale price.</summary>
        public static int ReferalPercent = 15;

        /// <summary>UK referral fee in percent for media items.</summary>
        public static int UkMediaReferalPercent = 15;

        /// <summary>Variable closing fee of a media item.</summary>
        public static decimal ClosingFee = 1.80m;

        /// <summary>Variable closing fee of a book sold in the UK.</summary>
        public static decimal UKBookClosingFee = 0.50m;

        /// <summary>A non-media item's closing fee is this plus NonMediaClosingFeePerPound per whole pound.</summary>
        public static decimal NonMediaClosingFeeStarting = 0.45m;

        public static decimal NonMediaClosingFeePerPound = 0.05m;

        /// <summary>
        /// The UK referral percentage: UkMediaReferalPercent for media, ReferalPercent otherwise.
        /// </summary>
        public static int UkReferalPercentage(decimal totalPrice, MediaType mediaType)
        {
            return ItemReturnInfo.IsMedia(mediaType) ? UkMediaReferalPercent : ReferalPercent;
        }

        /// <summary>
        /// Reads the fees and ConvertPoundToKg from Config.xml in the data folder. A missing file
        /// leaves every value as it is; a missing element keeps that fee, and a missing
        /// ConvertPoundToKg means false.
        /// </summary>
        public static void ReadConfigFile()
        {
            try
            {
                string filePath = Path.Combine(StaticHolder.DataPath, "Config.xml");
                if (!File.Exists(filePath))
                {
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                var root = xmlDoc.DocumentElement;
                ReferalPercent = ReadInt(root, nameof(ReferalPercent), ReferalPercent);
                UkMediaReferalPercent = ReadInt(root, nameof(UkMediaReferalPercent), UkMediaReferalPercent);
                ClosingFee = ReadDecimal(root, nameof(ClosingFee), ClosingFee);
                UKBookClosingFee = ReadDecimal(root, nameof(UKBookClosingFee), UKBookClosingFee);
                NonMediaClosingFeeStarting = ReadDecimal(root, nameof(NonMediaClosingFeeStarting), NonMediaClosingFeeStarting);
                NonMediaClosingFeePerPound = ReadDecimal(root, nameof(NonMediaClosingFeePerPound), NonMediaClosingFeePerPound);

                var node = root.SelectSingleNode("ConvertPoundToKg");
                // Only the value 1 enables conversion.
                StaticHolder.ConvertPoundToKg = node != null && Convert.ToInt32(node.InnerText, CultureInfo.InvariantCulture) == 1;
            }
            catch (Exception x)
            {
                StaticHolder.ReportCrash(nameof(ReadConfigFile), x);
            }
        }

        private static int ReadInt(XmlElement root, string name, int current)
        {
            var node = root.SelectSingleNode(name);
            return node == null ? current : Convert.ToInt32(node.InnerText, CultureInfo.InvariantCulture);
        }

        private static decimal ReadDecimal(XmlElement root, string name, decimal current)
        {
            var node = root.SelectSingleNode(name);
            return node == null ? current : Convert.ToDecimal(node.InnerText, CultureInfo.InvariantCulture);
        }
    }
}
