/*
 * Fills a summary panel with trip totals, lifetime totals and the current level, all read from
 * PreferenceClass, and wires the reset and achievements controls. Views are found in the given
 * layout, or in the activity when the layout is null. Reset asks for confirmation, then zeroes the
 * trip counters, clears the trip's accepted barcodes, persists the values, records a new start
 * time and repaints through UpdateUIWithData.
 */
using System;
using AmazonPriceChecker_mono.Levels.Models;
using AmazonPriceChecker_mono.Levels.Theme;
using Android.App;
using Android.Views;
using Android.Widget;
using Interface;

namespace AmazonPriceChecker_mono.Utils
{
    public class SummaryUtils
    {
        private readonly View uiLayout;
        private readonly Activity activity;
        private ImageView imgBadge;

        public SummaryUtils(View uiLayout, Activity act)
        {
            this.uiLayout = uiLayout;
            this.activity = act;

            var btnResetTripSummary = this.FindViewById<ImageView>(Resource.Id.imageView1);
            btnResetTripSummary.Click += (s, e) =>
            {
                Extensions.ShowAlert(act, "Reset trip summary?", () =>
                {

                    PreferenceClass.TripItems = 0;
                    PreferenceClass.TripProfit = 0m;
                    PreferenceClass.TripBuy = 0;
                    PreferenceClass.AcceptBarcodesInThisTrip.Clear();
                    // StartTime is assigned after PersistValues. It is stored with
                    // DateTime.Now.ToString() in the current culture, and UpdateUIWithData parses
                    // it back.
                    PreferenceClass.PersistValues();

                    PreferenceClass.StartTime = DateTime.Now.ToString();

                    UpdateUIWithData();
                });
            };

            var tvAchievementTxt = this.FindViewById<TextView>(Resource.Id.tvAchievementsTxt);
            tvAchievementTxt.Click += (s, e) =>
            {
                activity.StartActivity(typeof(AchievementsActivity));
            };

        }

        public void UpdateUIWithData()
        {
            DateTime startTime;
            var startTimeString = PreferenceClass.StartTime;
            // An empty or unparsable start time falls back to the current time, so the panel
            // always shows some start.
            if(string.IsNullOrEmpty(startTimeString))
            {
                startTime = DateTime.Now;
            }
            else
            {
                try
                {
                    startTime = DateTime.Parse(PreferenceClass.StartTime);
                }
                catch(Exception)
                {
                    startTime = DateTime.Now;
                }
            }
            try
            {
                // Shows the English day name from DayOfWeek, then the abbreviated month, two-digit
                // day, year and 12-hour time with AM or PM. Any failure while setting this text is
                // ignored.
                this.FindViewById<TextView>(Resource.Id.tvTripStartTime).Text = $@"{DayOfWeek(startTime.DayOfWeek)}, {startTime:MMM dd, yyyy hh:mm tt}";
            }
            catch (Exception)
            {
            }

            this.FindViewById<TextView>(Resource.Id.textView9).Text = PreferenceClass.TripItems.ToString("N0");
            // Profit is cast to int, which truncates toward zero: 12.99 shows as 12 and -3.5 as
            // -3. N0 adds group separators.
            this.FindViewById<TextView>(Resource.Id.textView11).Text = StaticHolder.CurrencySymbol + ((int)PreferenceClass.TripProfit).ToString("N0");
            this.FindViewById<TextView>(Resource.Id.textView4).Text = PreferenceClass.TripBuy.ToString("N0");
            this.FindViewById<TextView>(Resource.Id.textView12).Text = PreferenceClass.GetTripBuyRate() + "%";
            this.FindViewById<TextView>(Resource.Id.textView14).Text = PreferenceClass.TotalItems.ToString("N0");
            this.FindViewById<TextView>(Resource.Id.textView15).Text = StaticHolder.CurrencySymbol + ((int)PreferenceClass.TotalProfit).ToString("N0");
            this.FindViewById<TextView>(Resource.Id.textView13).Text = PreferenceClass.TotalBuy.ToString("N0");
            this.FindViewById<TextView>(Resource.Id.textView16).Text = PreferenceClass.GetTotalBuyRate() + "%";

            //achievement
            var scan = PreferenceClass.TotalItems;
            // The level and badge depend on lifetime TotalItems, not on this trip's count.
            var badgeIndex = LevelConfiguration.GetBadgeIndexFromScan(scan);
            var badgeType = LevelConfiguration.GetLevelFromScan(scan);

            this.FindViewById<TextView>(Resource.Id.tvBadgeName).Text = string.Format("Level {0}", badgeIndex);
            this.FindViewById<TextView>(Resource.Id.tvAchievementName).Text = StaticHolder.DescriptionAttr(badgeType);
            this.FindViewById<ImageView>(Resource.Id.imgBadge).SetImageDrawable(BadgeStyle.GetBadgeImage(activity, badgeType));
        }

        private T FindViewById<T>(int resource) where T : View
        {
            if (uiLayout != null)
                return uiLayout.FindViewById<T>(resource);
            else
                return activity.FindViewById<T>(resource);
        }

        /// <summary>
        /// Returns English names whatever the culture; the default branch covers Saturday.
        /// </summary>
        public string DayOfWeek(DayOfWeek day)
        {
            switch (day)
            {
                case System.DayOfWeek.Sunday:
                    return "Sunday";
                case System.DayOfWeek.Monday:
                    return "Monday";
                case System.DayOfWeek.Tuesday:
                    return "Tuesday";
                case System.DayOfWeek.Wednesday:
                    return "Wednesday";
                case System.DayOfWeek.Thursday:
                    return "Thursday";
                case System.DayOfWeek.Friday:
                    return "Friday";
                default:
                    return "Saturday";
            }
        }
    }

}
