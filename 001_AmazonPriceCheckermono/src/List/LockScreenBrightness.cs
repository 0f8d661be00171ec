/*
 * Darkens the main activity with an overlay view while it is blocked, and lights it again on
 * touch. A one-shot 15-second timer shows the dark overlay if the activity is still blocked when
 * it fires. Each touch while blocked restarts that countdown and hides the overlay if it is dark,
 * so the screen stays lit until 15 seconds pass with no touch. When the ScreenOnInLockMode
 * preference is set, touch handling and StopAutoDark do nothing.
 */
using System.Timers;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono.List
{
    public class LockScreenBrightness
    {
        private MainActivity _ma;

        private Timer t;

        bool IsScreenDark { get; set; }

        public LockScreenBrightness(MainActivity ma)
        {
            _ma = ma;
            t = new Timer();
            // 15000 milliseconds, which is 15 seconds.
            t.Interval = 15000;
            t.Elapsed += (s, e) =>
            {
                var tmp = s as Timer;
                // Stopping inside the handler makes the timer fire once per Start instead of
                // repeating.
                tmp.Stop();
                if (_ma.IsBlocked)
                {
                    // Elapsed is raised on a thread-pool thread, so the view changes are posted to
                    // the UI thread.
                    _ma.RunOnUiThread(() =>
                    {
                        var dark = _ma.FindViewById(Resource.Id.brightness);
                        dark.SetBackgroundColor(_ma.Resources.GetColor(Resource.Color.blacktrans));
                        dark.Visibility = Android.Views.ViewStates.Visible;
                    });
                }
            };
        }

        /// <summary>
        /// true shows the translucent black overlay, and false makes it transparent and removes it
        /// from layout.
        /// </summary>
        public void SetBrightness(bool val)
        {
            var dark = _ma.FindViewById(Resource.Id.brightness);
            if (val)
            {
                dark.SetBackgroundColor(_ma.Resources.GetColor(Resource.Color.blacktrans));
                dark.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                dark.SetBackgroundColor(Color.Transparent);
                dark.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        public void ProcessLockViewTouching()
        {
            if (PreferenceClass.ScreenOnInLockMode)
                return;

            View dark = _ma.FindViewById(Resource.Id.brightness);
            if (_ma.IsBlocked)
            {
                Color colorTrans = _ma.Resources.GetColor(Resource.Color.blacktrans);
                
                var darkBackground = dark.Background as ColorDrawable;
                Color currentColor = darkBackground.Color;
                // Stop followed by Start restarts the 15-second countdown from this touch.
                t.Stop();
                t.Start();
                // Only an overlay that currently has the dark color is hidden; any other color is
                // left alone.
                if (Data.IsColorEqual(currentColor, colorTrans))
                {
                    dark.SetBackgroundColor(Color.Transparent);
                    dark.Visibility = Android.Views.ViewStates.Gone;                    
                }

                return;
            }
        }

        public void StopAutoDark()
        {
            if (PreferenceClass.ScreenOnInLockMode)
                return;
            t.Stop();
        }
    }
}
