using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono.GoogleVision
{
    /// <summary>
    /// Type of scan mode
    /// </summary>
    public enum ScanType
    {
        /// <summary>
        /// Explicit values start at 1, so a zero value matches no scan mode.
        /// </summary>
        Barcode = 1,
        OCR = 2,
        TEXT = 3
    }
}
