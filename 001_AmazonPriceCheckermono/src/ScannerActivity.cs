using Android.App;
using Android.Content;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Gms.Vision.Texts;
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono.GoogleVision;
using AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget;
using Interface;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Scans with the camera: a barcode, or an ISBN/UPC read from printed text, is looked up at
    /// once and its prices are shown under the preview. Done hands the code and the result (or
    /// the texts read, for a title search) back to the main screen.
    /// </summary>
    [Activity(Label = "Scanner", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ScannerActivity : BaseActivity
    {
        public CameraSourcePreview mPreview;

        /// <summary>
        /// True once a result is shown under the preview; the viewfinder then keeps its place
        /// on screen instead of being centred.
        /// </summary>
        public bool IsPriceDisplayed { get; private set; }

        private CameraSource cameraSource;
        private PriceLookupHelper priceLookupHelper;
        private OcrProcessor ocrProcessor;
        private string lastBarcode;
        private ItemReturnInfo lastResult;
        private List<string> lastTexts;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_scanner);
            ViewFinderInfo.activity = this;
            mPreview = FindViewById<CameraSourcePreview>(Resource.Id.scannerPreview);

            priceLookupHelper = new PriceLookupHelper(this, FindViewById<LinearLayout>(Resource.Id.scannerPriceWidget));
            priceLookupHelper.SubscribeToEvents();
            priceLookupHelper.OnResult += (s, result) =>
            {
                // A result that comes in after another code was scanned is not that code's.
                if (result?.InputBarcode == lastBarcode)
                    lastResult = result;
                IsPriceDisplayed = true;
            };

            FindViewById<Button>(Resource.Id.btnScannerDone).Click += (s, e) => ReturnResult();

            var barcodeDetector = new BarcodeDetector.Builder(this).Build();
            barcodeDetector.SetProcessor(new MultiProcessor.Builder(new GraphicBarcodeTrackerFactory(OnScanResult)).Build());
            ocrProcessor = new OcrProcessor(true);
            ocrProcessor.OnScanResult += OnScanResult;
            var textRecognizer = new TextRecognizer.Builder(this).Build();
            textRecognizer.SetProcessor(ocrProcessor);
            // The same frames read in the title mode: the candidate titles for a title search.
            var titleProcessor = new OcrProcessor(false);
            titleProcessor.OnTextResult += (s, e) => lastTexts = e.Result?.ToList();
            var titleRecognizer = new TextRecognizer.Builder(this).Build();
            titleRecognizer.SetProcessor(titleProcessor);
            var detector = new MultiDetector.Builder().Add(barcodeDetector).Add(textRecognizer).Add(titleRecognizer).Build();
            cameraSource = new CameraSource.Builder(this, detector)
                .SetFacing(CameraFacing.Back)
                .SetAutoFocusEnabled(true)
                .Build();
        }

        protected override void OnResume()
        {
            base.OnResume();
            mPreview.Start(cameraSource);
        }

        protected override void OnPause()
        {
            mPreview.Stop();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            mPreview.Release(true);
            priceLookupHelper.Dispose();
            if (ViewFinderInfo.activity == this)
                ViewFinderInfo.activity = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Called on the detector's thread; a code already being shown is not looked up again.
        /// </summary>
        private void OnScanResult(object sender, ScanResult<string> scan)
        {
            var code = scan?.Result?.Trim();
            if (string.IsNullOrEmpty(code) || code == lastBarcode) return;
            RunOnUiThread(() =>
            {
                lastBarcode = code;
                lastResult = null;
                priceLookupHelper.CheckPrice(code, PreferenceClass.OperationMode);
            });
        }

        private void ReturnResult()
        {
            var data = new Intent();
            if (!string.IsNullOrEmpty(lastBarcode))
            {
                data.PutExtra("barcode", lastBarcode);
                if (lastResult != null)
                    data.PutExtra("returnInfo", JsonConvert.SerializeObject(lastResult));
            }
            else if (lastTexts != null && lastTexts.Count > 0)
            {
                data.PutExtra("selected_text_result", lastTexts[0]);
                data.PutExtra("text_list", JsonConvert.SerializeObject(lastTexts));
            }
            SetResult(Result.Ok, data);
            Finish();
        }
    }
}
