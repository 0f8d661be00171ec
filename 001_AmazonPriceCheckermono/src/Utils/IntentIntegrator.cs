using Android.App;
using Android.Content;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// Reads a barcode scan result handed back by a scanner screen: the code in the "SCAN_RESULT"
    /// extra and its format in "SCAN_RESULT_FORMAT".
    /// </summary>
    public static class IntentIntegrator
    {
        public const string ScanResultExtra = "SCAN_RESULT";
        public const string ScanResultFormatExtra = "SCAN_RESULT_FORMAT";

        /// <summary>
        /// Null unless the result is Ok and carries a scan result, whatever the request code.
        /// </summary>
        public static IntentResult parseActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            if (resultCode != Result.Ok || intent == null || !intent.HasExtra(ScanResultExtra))
                return null;
            return new IntentResult(intent.GetStringExtra(ScanResultExtra), intent.GetStringExtra(ScanResultFormatExtra));
        }
    }

    public class IntentResult
    {
        private readonly string contents;
        private readonly string formatName;

        public IntentResult(string contents, string formatName)
        {
            this.contents = contents;
            this.formatName = formatName;
        }

        public string getContents() => contents;

        public string getFormatName() => formatName;
    }
}
