/*
 * Launcher-style dashboard of tiles, each a `LinearLayout` paired with an overlay that shows while
 * the tile is pressed. `OnOutletLocated` stores each overlay in its tile's `Tag` and attaches a
 * touch handler. Each handler runs through `DisplayPressedState`: the overlay appears on touch
 * down, and on release it is hidden and the tile's action runs. Actions open other screens, the
 * Download and Profit Trigger tiles only after a storage permission check. The "don't show again"
 * checkbox writes its state to preferences, and destroying the activity raises the static `Closed`
 * event.
 */
using System;

using Android.App;
using Android.OS;

using Android.Widget;
using Android.Views;
using Android.Content.PM;
using Android.Content;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Ask user which app they want to open - Scout or Profit Trigger
    /// This activity is only opened if the user presses the apps icon (no intent) and does not want to see the Dashboard
    /// if they enable a checkbox that will bypass this Activity
    /// </summary>
    [Activity(Label = "Dashboard", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DashboardActivity : BaseActivity
    {
        /// <summary>
        /// Static, so it is raised for whichever instance is destroyed, always with a null sender
        /// and empty args.
        /// </summary>
        public static event EventHandler Closed;

        [Outlet]
        public LinearLayout btnDownload { get; set; }
        [Outlet]
        public LinearLayout downloadOverlay { get; set; }

        [Outlet]
        public LinearLayout btnProfitTrigger { get; set; }
        [Outlet]
        public LinearLayout profitOverlay { get; set; }

        [Outlet]
        public LinearLayout btnScout { get; set; }
        [Outlet]
        public LinearLayout scoutOverlay { get; set; }

        [Outlet]
        public LinearLayout btnMenu { get; set; }
        [Outlet]
        public LinearLayout menuOverlay { get; set; }

        [Outlet]
        public LinearLayout btnSettings { get; set; }
        [Outlet]
        public LinearLayout settingsOverlay { get; set; }

        [Outlet]
        public LinearLayout btnAccount { get; set; }
        [Outlet]
        public LinearLayout accountOverlay { get; set; }

        [Outlet]
        public CheckBox cbNotShowAgain { get; set; }

        [Outlet]
        public LinearLayout btnListing { get; set; }
        [Outlet]
        public LinearLayout listingOverlay { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.DashboardView);

            //for some reason this gets hit up prior, but there are instances I cannot pinpoint as to why hasn't been set yet
            if (Interface.PreferenceClass.ApplicationContext == null)
            {
                Interface.PreferenceClass.ApplicationContext = this;
            }
        }

        protected override void OnDestroy()  //the activity is destroyed when moving on
        {
            base.OnDestroy();

            Closed?.Invoke(null, EventArgs.Empty);
        }

        protected override void OnOutletLocated()
        {
            // `DisplayPressedState` casts the touched view's `Tag` to `LinearLayout`, so every
            // tile given a touch handler below must first get its overlay here; all seven do.
            btnDownload.Tag = downloadOverlay;

            btnAccount.Tag = accountOverlay;
            btnMenu.Tag = menuOverlay;
            btnProfitTrigger.Tag = profitOverlay;
            btnScout.Tag = scoutOverlay;
            btnSettings.Tag = settingsOverlay;
            btnListing.Tag = listingOverlay;

            btnDownload.Touch += (s, e) =>
            {
                DisplayPressedState(s, e, async () =>
                {
                    // If the permission check returns false, nothing is opened and the press has
                    // no further effect.
                    if (await CheckStoragePermission() == false)
                        return;

                    OpenMenuItem(typeof(DownloadActivity));
                });
            };

            btnAccount.Touch += (s, e) =>
            {
                DisplayPressedState(s, e, () =>
                {
                    Intent intent = new Intent(this, typeof(AccountActivity));
                    // Passes the engine's last application update to the account screen under the
                    // `LastUpdate` key.
                    intent.PutExtra(Interface.StaticHolder.LastUpdate, Interface.StaticHolder.Engine.LastApplicationUpdate);
                    intent.PutExtra(SIMPLE_BACK_TITLE_KEY, true);
                    StartActivity(intent);
                });
            };

            btnMenu.Touch += (s, e) =>
            {
                DisplayPressedState(s, e, () =>
                {
                    Intent intent = new Intent(this, typeof(MenuActivity));
                    // Forwards whether the dashboard was reached from the splash screen.
                    intent.PutExtra(FromSplashScreenKey, FromSplashScreen);
                    StartActivity(intent);
                });
            };

            btnProfitTrigger.Touch += (s, e) =>
            {
                DisplayPressedState(s, e, async () =>
                {
                    if (await CheckStoragePermission() == false)
                        return;

                    OpenMenuItem(typeof(ProfitTriggerFeature.ProfitTriggerTypeActivity));
                });
            };

            btnListing.Touch += (s, e) =>
            {
                DisplayPressedState(s, e, () =>
                {
                    OpenMenuItem(typeof(Activities.TurbolisterActivity));
                });
            };

            btnScout.Touch += (s, e) =>
            {
                DisplayPressedState(s, e, () =>
                {
                    // When reached from the splash screen, `MainActivity` starts as a new task
                    // that clears the existing one. Otherwise the dashboard returns `Canceled` to
                    // the activity that started it and closes.
                    if (FromSplashScreen)
                    {
                        Intent intent = new Intent(this, typeof(MainActivity));
                        intent.PutExtra(FromSplashScreenKey, FromSplashScreen);
                        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

                        StartActivity(intent);
                    }
                    else
                    {
                        SetResult(Android.App.Result.Canceled);
                        this.Finish();
                    }
                });
            };

            btnSettings.Touch += (s, e) =>
            {
                DisplayPressedState(s, e, () =>
                {
                    OpenMenuItem(typeof(SettingsActivity));
                });
            };

            // The stored value is applied before the handler is attached, so setting it does not
            // write the preference back.
            cbNotShowAgain.Checked = Interface.PreferenceClass.HideDashboardNextTime;
            cbNotShowAgain.CheckedChange += (s, e) =>
            {
                Interface.PreferenceClass.HideDashboardNextTime = e.IsChecked;
            };
        }

        /// <summary>
        /// Only Down and Up are handled; other touch actions are ignored. The action runs only on
        /// Up, after the overlay has been hidden. For example, pressing and releasing Settings
        /// shows the settings overlay, hides it, then opens `SettingsActivity`.
        /// </summary>
        private void DisplayPressedState(object sender, View.TouchEventArgs e, Action doAction)
        {
            RunOnUiThread(async () =>
            {
                LinearLayout rl = (LinearLayout)sender;
                // Relies on the pairing set in `OnOutletLocated`; a tile without an overlay in its
                // `Tag` fails this cast.
                LinearLayout overlay = (LinearLayout)rl.Tag;

                switch (e.Event.Action)
                {
                    case Android.Views.MotionEventActions.Down:
                        {
                            overlay.Visibility = ViewStates.Visible;
                        }
                        break;
                    case Android.Views.MotionEventActions.Up:
                        {
                            // Hides the overlay and starts the action in the same queued UI step.
                            RunOnUiThread(() =>
                            {
                                overlay.Visibility = ViewStates.Gone;

                                doAction?.Invoke();
                            });
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Used by the Download, Profit Trigger, Listing and Settings tiles; the Account and Menu
        /// tiles build their own intents.
        /// </summary>
        private void OpenMenuItem(Type screenType)
        {
            Intent intent = CreateIntentForMenuItem(screenType);

            StartActivity(intent);
        }

        private Intent CreateIntentForMenuItem(Type screenType)
        {
            Intent intent = new Intent(this, screenType);
            // Every menu item opened this way gets the simple back title flag set to true.
            intent.PutExtra(SIMPLE_BACK_TITLE_KEY, true);

            return intent;
        }
    }
}
