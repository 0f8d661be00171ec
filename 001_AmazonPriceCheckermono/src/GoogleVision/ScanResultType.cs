using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono.GoogleVision
{
    /// <summary>
    /// Type of possible scan result
    /// </summary>
    public enum ScanResultType
    {
        /// <summary>
        /// Values start at 0, so they are not interchangeable with ScanType.
        /// </summary>
        Barcode,
        OCR,
        Text
    }
}
