/*
 * Connects an Android activity to the Socket Mobile Capture SDK so that it receives scanned
 * barcodes. StartCaptureService broadcasts an intent that starts the companion service.
 * StartCaptureClient then creates the CaptureHelper, attaches the arrival, removal and
 * decoded-data handlers, and opens it with retries. Each decoded barcode reaches the callback
 * given at construction on the UI thread, and toasts report every event. Capture stays null until
 * StartCaptureClient runs, so OpenCapture and Stop depend on that call coming first.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CyvaNix.DataType;
using SocketMobile.Capture;

namespace CyvaNix.SocketSPP
{
    class SocketSPP
    {
        /// <summary>
        /// Open result that the loop in StartCaptureClient treats as worth retrying.
        /// </summary>
        const long OpenFailed = -27;

        readonly Activity _parentActivy;
        readonly Action<string> _SocketSPPReceivingBarcodeCallback;

        public CaptureHelper Capture = null;

        public SocketSPP(Activity parentActivity, Action<string> SocketSPPReceivingBarcodeCallback) 
        {
            _parentActivy = parentActivity;
            _SocketSPPReceivingBarcodeCallback = SocketSPPReceivingBarcodeCallback;
        }

        public void StartCaptureService()
        {
            // start the service to enable the connection of the unpairedscanners
            // with the CaptureHelper or the CaptureHelperCancel
            var intent = new Intent("com.socketmobile.capture.START_SERVICE");
            // The explicit component sends the broadcast to the companion app's start receiver
            // rather than to any listener for the action.
            intent.SetComponent(new ComponentName("com.socketmobile.companion", "com.socketmobile.capture.StartService"));
            intent.AddFlags(ActivityFlags.NewTask);
            _parentActivy.SendBroadcast(intent);
        }

        public async Task<long> OpenCapture()
        {
            var appId = "YOUR_APP_ID";
            var developerId = "YOUR_DEVELOPER_ID";
            var appKey = "YOUR_APP_KEY";

            var result = await Capture.OpenAsync(appId, developerId, appKey);
            return result;
        }

       public async Task<long> StartCaptureClient()
        {
            int Retries = 0;
            // then create the CaptureHelper object
            // server mode to enable scanners paired via bluetooth classic with the
            // device
            Capture = new CaptureHelper();
            Capture.DoNotUseWebSocket = true;
            // Handlers are attached before the open, so events raised once it succeeds reach them.
            Capture.DeviceArrival += OnDeviceArrival;
            Capture.DeviceRemoval += OnDeviceRemoval;
            Capture.DecodedData += OnDecodedData;

            long result;
            // Retries only on OpenFailed; any other result ends the loop at once. If every attempt
            // fails, it stops after 60 opens and 59 half-second waits, about 29.5 seconds, and
            // returns OpenFailed.
            while ((result = await OpenCapture()) == OpenFailed)
            {
                Retries++;
                if (Retries == 60) { break; }
                await Task.Delay(500); 
            }

            Toast.MakeText(_parentActivy, "StartCaptureClient result is: " + result + " Retries: " + Retries, ToastLength.Short).Show();

            return result;
        }

        /// <summary>
        /// The battery query is awaited first, so the arrival toast appears only after it
        /// completes; the toast is posted to the UI thread because the handler may run elsewhere.
        /// </summary>
        public async void OnDeviceArrival(object sender, CaptureHelper.DeviceArgs arrivedDevice)
        {
            // information about the arrived device
            // like the friendly name, unique id, battery level etc...
            var FriendlyName = arrivedDevice.CaptureDevice.GetDeviceInfo().Name;
            var resultBattery = await arrivedDevice.CaptureDevice.GetBatteryLevelAsync();

            _parentActivy.RunOnUiThread(() =>
            {
                Toast.MakeText(_parentActivy, "Arrival:\n" + FriendlyName + "\nBattery: " + resultBattery.Percentage, ToastLength.Long).Show();
            });
        }

        public void OnDeviceRemoval(object sender, CaptureHelper.DeviceArgs removedDevice)
        {
            _parentActivy.RunOnUiThread(() =>
            {
                Toast.MakeText(_parentActivy, "Scanner removed.", ToastLength.Short).Show();
            });
        }

        /// <summary>
        /// Passes the decoded bytes as UTF-8 text to the callback and then shows them, both on the
        /// UI thread, so the callback can update views directly.
        /// </summary>
        public void OnDecodedData(object sender, CaptureHelper.DecodedDataArgs decodedData)
        {
            _parentActivy.RunOnUiThread(() =>
            {
                _SocketSPPReceivingBarcodeCallback(decodedData.DecodedData.DataToUTF8String);
                Toast.MakeText(_parentActivy, "Scanned data: " + decodedData.DecodedData.DataToUTF8String, ToastLength.Short).Show();
            });
        }

        /// <summary>
        /// Returns before the close finishes because the method is async void, and it neither
        /// detaches the handlers nor clears Capture.
        /// </summary>
        public async void Stop()
        {
            await Capture.CloseAsync();
        }
    }
}
