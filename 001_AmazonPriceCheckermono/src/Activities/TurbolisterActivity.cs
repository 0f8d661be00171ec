using Android.App;
using Android.OS;
using Android.Widget;
using System;
using WebApiLib.SignalRClient;

namespace AmazonPriceChecker_mono.Activities
{
    /// <summary>
    /// Sends scanned barcodes to the Turbolister listing tool on the user's computer over the
    /// messaging service, and shows whether the tool is running.
    /// </summary>
    [Activity(Label = "Turbolister", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TurbolisterActivity : BaseActivity
    {
        private TextView tvStatus;
        private EditText txtBarcode;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_turbolister);
            tvStatus = FindViewById<TextView>(Resource.Id.tvTurbolisterStatus);
            txtBarcode = FindViewById<EditText>(Resource.Id.txtTurbolisterBarcode);

            FindViewById<Button>(Resource.Id.btnTurbolisterSend).Click += (s, e) => SendBarcode();
            FindViewById<Button>(Resource.Id.btnTurbolisterClose).Click += (s, e) =>
            {
                SetResult(Result.Ok);
                Finish();
            };
            txtBarcode.EditorAction += (s, e) => SendBarcode();

            MessagingService.Instance.TurbolisterRun += Instance_TurbolisterChanged;
            MessagingService.Instance.TurbolisterClose += Instance_TurbolisterChanged;
            ShowStatus();
        }

        private void Instance_TurbolisterChanged(object sender, EventArgs e) => RunOnUiThread(ShowStatus);

        private void ShowStatus()
        {
            tvStatus.Text = MessagingService.Instance.IsTurbolisterRun
                ? "Turbolister is running. Scanned barcodes are sent to it."
                : "Turbolister is not running. Please start Turbolister on your computer.";
        }

        private void SendBarcode()
        {
            var barcode = txtBarcode.Text?.Trim();
            if (string.IsNullOrEmpty(barcode)) return;
            if (!MessagingService.Instance.IsTurbolisterRun)
            {
                this.ShowAlert("Turbolister is not running. Please start Turbolister on your computer.", "Turbolister");
                return;
            }
            MessagingService.Instance.SendMessageBarcode(barcode);
            Toast.MakeText(this, $"{barcode} is sent to Turbolister", ToastLength.Short).Show();
            txtBarcode.Text = string.Empty;
        }

        protected override void OnDestroy()
        {
            MessagingService.Instance.TurbolisterRun -= Instance_TurbolisterChanged;
            MessagingService.Instance.TurbolisterClose -= Instance_TurbolisterChanged;
            base.OnDestroy();
        }
    }
}
