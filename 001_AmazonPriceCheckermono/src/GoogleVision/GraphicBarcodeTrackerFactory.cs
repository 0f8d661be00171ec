/*
 * Hands the multi-processor a fresh GraphicBarcodeTracker for each new item, wiring every tracker
 * to the single handler given at construction so all scans surface through one callback.
 */
using System;
using Android.Gms.Vision;
using Java.Lang;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class GraphicBarcodeTrackerFactory : Java.Lang.Object, MultiProcessor.IFactory
    {
        public event EventHandler<ScanResult<string>> OnScanResult;

        public GraphicBarcodeTrackerFactory(EventHandler<ScanResult<string>> onScanResult)
        {
            OnScanResult = onScanResult;
        }

        public Tracker Create(Java.Lang.Object item)
        {
            var t = new GraphicBarcodeTracker();
            t.OnScanResult += OnScanResult;
            return t;
        }
    }
}
