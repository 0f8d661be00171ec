/*
 * Runs on-device text recognition on frames supplied through VisionProcessorBase and looks for an
 * ISBN or UPC in the recognized lines. Each successful result clears the overlay, collects the
 * text of every line of every block and passes it to Util.GetCorrectISBNorUPCText. In continuous
 * mode a found code is raised through OnScanResult on every frame. Otherwise only the first code
 * is raised, because ResultAccepted is never reset here.
 */
using System;
using System.Collections.Generic;
using Android.Gms.Tasks;
using Android.Graphics;
using Android.Util;
using Firebase.ML.Vision;
using Firebase.ML.Vision.Text;
using Firebase.ML.Vision.Common;
using System.Linq;
using Xamarin.Essentials;
using Interface;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class TextRecognitionProcessor : VisionProcessorBase<FirebaseVisionText>
    {
        private const string TAG = "TextRecProc";
        readonly FirebaseVisionTextRecognizer detector;
        /// <summary>
        /// Latches after the first raised result in single-scan mode, so codes found in later
        /// frames are ignored.
        /// </summary>
        bool ResultAccepted;
        public event EventHandler<string> OnScanResult;
        readonly bool continusScan;
        string lastScannedBarcode = string.Empty;

        public TextRecognitionProcessor(bool continusScan)
        {
            detector = FirebaseVision.Instance.OnDeviceTextRecognizer;
            this.continusScan = continusScan;
        }

        /// <summary>
        /// Closes the recognizer; an IOException during close is only logged.
        /// </summary>
        public override void stop()
        {
            try
            {
                this.detector.Close();
            }
            catch (Java.IO.IOException e)
            {
                Android.Util.Log.Error(TAG, "Exception thrown while trying to close Text Detector: " + e);
            }
        }

        protected override Task DetectInImage(FirebaseVisionImage image)
        {
            return detector.ProcessImage(image);
        }

        protected override void OnFailure(Java.Lang.Exception e)
        {
            StaticHolder.ReportCrash("OnFailure: 57", e);
        }

        /// <summary>
        /// Results arrive here through the success listener that VisionProcessorBase registers; the
        /// sender passed to OnScanResult is always null.
        /// </summary>
        protected async override void OnSuccess(Bitmap originalCameraImage, FirebaseVisionText results, FrameMetadata frameMetadata, GraphicOverlay graphicOverlay)
        {
            graphicOverlay.Clear();

            var titleList = new List<string>();
            foreach (var item in results.TextBlocks)
            {
                titleList.AddRange(item.Lines.Select(t => t.Text));
            }

            var ocrResult = Util.GetCorrectISBNorUPCText(titleList);

            if (!string.IsNullOrEmpty(ocrResult)){
                if(continusScan) {
                        // Stores the latest code before raising it.
                        lastScannedBarcode = ocrResult;
                        OnScanResult?.Invoke(null, ocrResult);
                    
                } else if(!ResultAccepted) {
                     ResultAccepted = true;
                     OnScanResult?.Invoke(null, ocrResult);
                }
            }
        }
    }
}
