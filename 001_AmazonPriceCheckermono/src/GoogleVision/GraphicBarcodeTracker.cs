/*
 * Receives barcodes from the Google Vision pipeline and raises OnScanResult with the raw value
 * tagged as a barcode result. Values that are empty or shorter than ten characters are dropped.
 * Only the first sighting of a tracked item is reported; updates, misses and completion are
 * ignored.
 */
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Runtime;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class GraphicBarcodeTracker : Tracker
    {
        public event System.EventHandler<ScanResult<string>> OnScanResult;

        public override void OnNewItem(int idValue , Java.Lang.Object item)
        {
            var barcode = item.JavaCast<Barcode>();

            string scanValue = barcode.RawValue;
            // Values under ten characters are dropped, so a 12-digit code passes while an
            // 8-character one never reaches subscribers.
            if(string.IsNullOrEmpty(scanValue) || scanValue.Length < 10)
            {
                return;
            }

            if(!string.IsNullOrEmpty(scanValue))
            {
                OnScanResult?.Invoke(null , new ScanResult<string>
                {
                    Result = scanValue ,
                    ResultType = ScanResultType.Barcode
                });
            }

           
        }

        public override void OnUpdate(Detector.Detections detections, Java.Lang.Object item)
        {
            
        }

        public override void OnMissing(Detector.Detections detections)
        {
            
        }

        public override void OnDone()
        {
            
        }
    }
}
