/*
 * Shows the text passed in the "data" intent extra under a title carrying the installed app's
 * version name, with the body scrollable. Without that extra it finishes immediately. Closing it
 * in any way raises the static WhatsClosed event.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;


namespace AmazonPriceChecker_mono
{
    [Activity ( ScreenOrientation = ScreenOrientation.Portrait,
               Exported = true)]

    public class WhatsNewActivity : BaseActivity
    {
        /// <summary>
        /// The new modifier hides a base member with the same name.
        /// </summary>
        public new const string ExtraData = "data";
        private TextView _new;
        private Button _ok;


        /// <summary>
        /// A static event, so subscribers stay referenced after the activity is gone until they
        /// unsubscribe.
        /// </summary>
        public static event EventHandler WhatsClosed;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.whats_new_layout);

            FindViews();

            // Devices below API level 14 get a white background on the main layout.
            if (Double.Parse(Android.OS.Build.VERSION.Sdk) < 14)
            {
                FindViewById<LinearLayout>(Resource.Id.principallinear).SetBackgroundColor(Color.White);
            }

            _ok.Click += HandleClick;

            _new.MovementMethod = new ScrollingMovementMethod();

            
            if (Intent.HasExtra(ExtraData))
            {
                FindViewById<TextView>(Resource.Id.dialogTitle).Text = "What is new in version " + CurrentVersion();
                _new.Text = Intent.Extras.GetString(ExtraData);
            }
            else
                Finish();
        }
        protected override void OnDestroy()
        {

            base.OnDestroy();

            // Raised on every destroy, with a null sender and null arguments.
            if (WhatsClosed != null)
                WhatsClosed(null, null);
        }
        private void HandleClick(object sender, EventArgs e)
        {
            Finish();
        }
        void FindViews()
        {
            _new = FindViewById<TextView>(Resource.Id.dialogMessage);
            _ok = FindViewById<Button>(Resource.Id.buttonOne);
        }
        /// <summary>
        /// Returns the version name of this package, or an empty string when no package info is
        /// returned.
        /// </summary>
        private string CurrentVersion()
        {
            var pi = PackageManager.GetPackageInfo(PackageName, 0);
            if (pi == null) return string.Empty;

            return pi.VersionName;
        }
    }
}
