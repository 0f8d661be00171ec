/*
 * Yes/no confirmation screen that reports the choice only through its result code. `OnCreate`
 * attaches one shared listener to both buttons. The listener dispatches by view id to
 * `ExecuteDone` (`Result.Ok`) or `ExecuteNotDone` (`Result.Canceled`), and each then finishes the
 * activity. An optional `message` extra replaces the prompt text and relabels the buttons Yes and
 * No.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "Confirm", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfirmActivity : BaseActivity
    {
        /// <summary>
        /// Kept as a field so the single listener instance stays referenced while attached to both
        /// buttons.
        /// </summary>
        private ConfirmActivityOnClickListener _caocl;
        private Button _btnConfirmDone;
        private Button _btnConfirmCancel;
        private TextView _txtMessage;

        private void ExecuteDone()
        {
            // The intent carries no extras; the caller can rely only on the result code.
            Android.Content.Intent resultIntent = new Android.Content.Intent();
            SetResult(Android.App.Result.Ok, resultIntent);

            this.Finish();
        }

        private void ExecuteNotDone()
        {
            Android.Content.Intent resultIntent = new Android.Content.Intent();
            SetResult(Android.App.Result.Canceled, resultIntent);

            this.Finish();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ConfirmLayout);

            // Blurs whatever is displayed behind this window.
            Window.SetFlags(WindowManagerFlags.BlurBehind, WindowManagerFlags.BlurBehind);

            _btnConfirmDone = (Button)FindViewById(Resource.Id.btnConfirmDone);
            _btnConfirmCancel = (Button)FindViewById(Resource.Id.btnConfirmCancel);
            _txtMessage = (TextView)FindViewById(Resource.Id.txtConfirmMessage);

            // One listener serves both buttons and tells them apart by view id.
            _caocl = new ConfirmActivityOnClickListener(this);
            _btnConfirmCancel.SetOnClickListener(_caocl);
            _btnConfirmDone.SetOnClickListener(_caocl);

            // A null or empty message leaves the layout's own text and button labels unchanged.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("message")))
            {
                _txtMessage.Text = Intent.GetStringExtra("message");
                _btnConfirmDone.Text = "Yes";
                _btnConfirmCancel.Text = "No";
            }
        }

        /// <summary>
        /// Derives from `Java.Lang.Object` so it can implement the Java-side click interface.
        /// </summary>
        private class ConfirmActivityOnClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private readonly ConfirmActivity _ca;

            public ConfirmActivityOnClickListener(ConfirmActivity ca)
            {
                _ca = ca;
            }

            public void OnClick(View v)
            {
                // Clicks from any other view id match no case and do nothing.
                switch (v.Id)
                {
                    case Resource.Id.btnConfirmDone:
                        {
                            _ca.ExecuteDone();
                        }
                        break;
                    case Resource.Id.btnConfirmCancel:
                        {
                            _ca.ExecuteNotDone();
                        }
                        break;
                }
            }
        }
    }
}
