using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using System;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Downloads the price database for the account (books, non-media, titles as chosen) through
    /// the download engine, showing its progress and status; Stop ends it.
    /// </summary>
    [Activity(Label = "Download Database", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DownloadActivity : BaseActivity
    {
        private IDownloadEngine engine;
        private TextView tvStatus, tvProgress;
        private ProgressBar pbDownload;
        private CheckBox cbBook, cbNonMedia, cbTitle;
        private Button btnStart, btnStop;
        private bool downloading;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_download);
            tvStatus = FindViewById<TextView>(Resource.Id.tvDownloadStatus);
            tvProgress = FindViewById<TextView>(Resource.Id.tvDownloadProgress);
            pbDownload = FindViewById<ProgressBar>(Resource.Id.pbDownload);
            cbBook = FindViewById<CheckBox>(Resource.Id.cbDownloadBook);
            cbNonMedia = FindViewById<CheckBox>(Resource.Id.cbDownloadNonMedia);
            cbTitle = FindViewById<CheckBox>(Resource.Id.cbDownloadTitle);
            btnStart = FindViewById<Button>(Resource.Id.btnStartDownload);
            btnStop = FindViewById<Button>(Resource.Id.btnStopDownload);
            // The engine and its file list ask for the kinds stored in the preferences.
            cbBook.Checked = PreferenceClass.BookOtherMedia;
            cbNonMedia.Checked = PreferenceClass.NonMedia;

            engine = new Download.DownloadEngine();
            engine.EvtDownloadProgress += Engine_EvtDownloadProgress;
            engine.EvtDownloadStatus += msg => RunOnUiThread(() => tvStatus.Text = msg);
            engine.EvtDownloadComplete += Engine_EvtDownloadComplete;

            btnStart.Click += (s, e) => StartDownload();
            btnStop.Click += (s, e) =>
            {
                if (downloading)
                    engine.StopDownloading();
            };
            btnStop.Enabled = false;
        }

        private void StartDownload()
        {
            if (string.IsNullOrEmpty(PreferenceClass.UserID))
            {
                this.ShowAlert("Please sign in to your account first.", "Download");
                return;
            }
            downloading = true;
            btnStart.Enabled = false;
            btnStop.Enabled = true;
            pbDownload.Progress = 0;
            tvStatus.Text = "Starting download...";
            PreferenceClass.BookOtherMedia = cbBook.Checked;
            PreferenceClass.NonMedia = cbNonMedia.Checked;
            engine.DownloadFiles(PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                cbTitle.Checked, cbBook.Checked, cbNonMedia.Checked);
        }

        private void Engine_EvtDownloadProgress(long current, long total, string filename, int kbps, long remainingMinutes, int remainingSeconds)
        {
            RunOnUiThread(() =>
            {
                pbDownload.Progress = total > 0 ? (int)(current * 100 / total) : 0;
                tvProgress.Text = $"{filename}: {current / 1024:N0} of {total / 1024:N0} KB, {kbps} KB/s, {remainingMinutes}:{remainingSeconds:00} left";
            });
        }

        private void Engine_EvtDownloadComplete(bool success, string output)
        {
            RunOnUiThread(() =>
            {
                downloading = false;
                btnStart.Enabled = true;
                btnStop.Enabled = false;
                if (!string.IsNullOrEmpty(output))
                    tvStatus.Text = output;
                if (success)
                {
                    pbDownload.Progress = 100;
                    SetResult(Result.Ok);
                }
                this.ShowAlert(output, success ? "Download complete" : "Download failed");
            });
        }

        protected override void OnDestroy()
        {
            if (downloading)
                engine.StopDownloading();
            base.OnDestroy();
        }
    }
}
