/*
 * Holds the controls of one repeat-scan row and writes the user's changes back to the
 * RepeatScanItem in the shared Items list; each control's Tag holds that item's index as text. The
 * constructor finds the views, fills the URL spinner from RepeatScanAdapter.LinkList and tints the
 * buttons. SetClickListener must then be called to attach the handlers. Every handler returns
 * early while IgnoreChanges is true, so Checked states can be set during binding without touching
 * the model. The three action buttons are kept mutually exclusive by the handlers themselves, and
 * the five country buttons by SetCountry.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AmazonPriceChecker_mono.Utils;
using Interface;
using static Interface.StaticHolder;

namespace AmazonPriceChecker_mono.Adapters
{
    public class CustomViewHolder : RecyclerView.ViewHolder
    {
        public SwitchCompat switchScanEnbled { get; set; }

        public AppCompatRadioButton rbPlayVoice { get; set; }

        public AppCompatRadioButton rbPerformScan { get; set; }

        public AppCompatRadioButton rbUsa { get; set; }

        public AppCompatRadioButton rbUK { get; set; }

        public AppCompatRadioButton rbCanada { get; set; }

        public AppCompatRadioButton rbGermany { get; set; }

        public AppCompatRadioButton rbFrance { get; set; }

        public AppCompatRadioButton rbOpenUrl { get; set; }

        public Spinner spCustomUrls { get; set; }

        public TextView tvScanLabel { get; set; }

        public LinearLayout spinnerOverlay { get; set; }

        public LinearLayout countryOverlay { get; set; }

        public LinearLayout itemOverlay { get; set; }

        /// <summary>
        /// This is the caller's list held by reference. Every Tag value parsed by the handlers must
        /// be a valid index into it.
        /// </summary>
        public List<RepeatScanItem> Items { get; }

        /// <summary>
        /// This class never resets the flag. Whoever sets it to true must clear it before user
        /// input should reach Items again.
        /// </summary>
        public bool IgnoreChanges { get; set; }

        public CustomViewHolder(Android.Views.View v, List<RepeatScanItem> items) : base(v)
        {
            Items = items;
            switchScanEnbled = v.FindViewById<SwitchCompat>(Resource.Id.switchScanEnbled);
            rbPlayVoice = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbPlayVoice);
            rbPerformScan = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbPerformScan);
            rbUsa = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbUsa);
            rbUK = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbUk);
            rbCanada = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbCanada);
            rbGermany = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbGermany);
            rbFrance = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbFrance);
            rbOpenUrl = v.FindViewById<AppCompatRadioButton>(Resource.Id.rbOpenUrl);
            spCustomUrls = v.FindViewById<Spinner>(Resource.Id.spCustomUrls);
            tvScanLabel = v.FindViewById<TextView>(Resource.Id.tvScanLabel);
            spinnerOverlay = v.FindViewById<LinearLayout>(Resource.Id.spinnerOverlay);
            countryOverlay = v.FindViewById<LinearLayout>(Resource.Id.countryOverlay);
            itemOverlay = v.FindViewById<LinearLayout>(Resource.Id.itemOverlay);

            // Both calls must come after the FindViewById assignments, because they use the fields
            // assigned there.
            LoadLinkList(v.Context);
            SetThemeColor();
        }

        /// <summary>
        /// Handlers are added with += and never removed, so a second call would make each change
        /// run its handler twice.
        /// </summary>
        public void SetClickListener()
        {
            switchScanEnbled.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                SwitchCompat swt = s as SwitchCompat;
                // Tag holds the row index as an object. ToString followed by int.Parse throws if
                // the Tag is null or not a whole number.
                int tag = int.Parse(swt.Tag.ToString());
                Items[tag].IsScanEnabled = e.IsChecked;
                // Switching scanning on or off also enables or disables the two action buttons,
                // then selects live scanning. If rbPerformScan was not already checked, that
                // assignment fires its handler, which clears the other two actions and enables the
                // country buttons.
                SetActivity(e.IsChecked);
                rbPerformScan.Checked = true;
            };

            rbPlayVoice.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                AppCompatRadioButton rb = s as AppCompatRadioButton;
                int tag = int.Parse(rb.Tag.ToString());
                Items[tag].PlayVoice = e.IsChecked;
                if (e.IsChecked)
                {
                    // Unchecking these fires their handlers with IsChecked false, but only if they
                    // were checked. Those handlers clear OpenCustomUrl or PerformLiveScan and
                    // disable the URL spinner or the country buttons. The chain stops there
                    // because the handlers uncheck other buttons only when IsChecked is true.
                    rbOpenUrl.Checked = false;
                    rbPerformScan.Checked = false;
                }
            };

            rbPerformScan.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                AppCompatRadioButton rb = s as AppCompatRadioButton;
                int tag = int.Parse(rb.Tag.ToString());
                Items[tag].PerformLiveScan = e.IsChecked;

                // The country buttons are usable only while live scanning is the chosen action.
                SetCoutrySelectionActivty(e.IsChecked);

                if (e.IsChecked)
                {
                    rbOpenUrl.Checked = false;
                    rbPlayVoice.Checked = false;
                }
            };

            rbOpenUrl.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                AppCompatRadioButton rb = s as AppCompatRadioButton;
                int tag = int.Parse(rb.Tag.ToString());
                Items[tag].OpenCustomUrl = e.IsChecked;
                // The URL spinner is likewise usable only while the open-URL action is chosen.
                SetUrlActivty(e.IsChecked);

                if (e.IsChecked)
                {
                    rbPerformScan.Checked = false;
                    rbPlayVoice.Checked = false;
                }
            };

            rbCanada.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                SetCountry(Interface.StaticHolder.SupportedCountry.Canada, s, e);
            };

            rbFrance.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                SetCountry(Interface.StaticHolder.SupportedCountry.France, s, e);
            };

            rbGermany.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                SetCountry(Interface.StaticHolder.SupportedCountry.Germany, s, e);
            };

            rbUK.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                SetCountry(Interface.StaticHolder.SupportedCountry.UnitedKingdom, s, e);
            };

            rbUsa.CheckedChange += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                SetCountry(Interface.StaticHolder.SupportedCountry.UnitedStates, s, e);
            };

            spCustomUrls.ItemSelected += (s, e) =>
            {
                if (IgnoreChanges)
                {
                    return;
                }

                Spinner spinner = s as Spinner;
                int tag = int.Parse(spinner.Tag.ToString());
                // The stored position indexes RepeatScanAdapter.LinkList, because the spinner's
                // adapter is built straight from that list.
                Items[tag].CustomUrlIndex = e.Position;
            };
        }

        /// <summary>
        /// Country button whose check is being handled; a repeat event from the same button is
        /// ignored meanwhile, which stops the recursion from rb.Checked = true below.
        /// </summary>
        private RadioButton prviousRb;

        /// <summary>
        /// Makes the five country buttons behave as one group. Example: with USA checked, tapping
        /// Canada calls this with IsChecked true. prviousRb becomes Canada, and UncheckCountry
        /// unchecks all five buttons. USA's handler then runs with false and does nothing, and
        /// Canada's handler is dropped by the prviousRb check. Canada is then rechecked, and that
        /// event is also dropped. Only after this is SelectedCountry written.
        /// </summary>
        private void SetCountry(StaticHolder.SupportedCountry country, object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            AppCompatRadioButton rb = sender as AppCompatRadioButton;
            int tag = int.Parse(rb.Tag.ToString());

            if (rb == prviousRb)
            {
                return;
            }

            if (e.IsChecked)
            {
                prviousRb = rb;
                UncheckCountry();
                rb.Checked = true;
                Items[tag].SelectedCountry = country;
                // Clearing the field lets the next event from this same button be handled again.
                prviousRb = null;
            }
        }

        private void UncheckCountry()
        {
            rbCanada.Checked = false;
            rbFrance.Checked = false;
            rbGermany.Checked = false;
            rbUK.Checked = false;
            rbUsa.Checked = false;
        }

        private void LoadLinkList(Context context)
        {
            // Spinner positions follow LinkList's order, so stored CustomUrlIndex values match
            // their URLs only while that order stays the same.
            ArrayAdapter<string> linkAdapter = new ArrayAdapter<string>(context, Resource.Layout.custom_spinner_list, RepeatScanAdapter.LinkList);
            linkAdapter.SetDropDownViewResource(Resource.Layout.custom_spinner_dropdown_list);
            spCustomUrls.Adapter = linkAdapter;
        }

        private void SetThemeColor()
        {
            var color = AmazonPriceChecker_mono.Utils.ThemeHelper.GetMainThemeColor();
            rbPlayVoice.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbOpenUrl.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbPerformScan.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbCanada.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbFrance.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbGermany.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbUK.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbUsa.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            
            spCustomUrls.BackgroundTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredSpinnerButton(color);
        }

        public void SetCoutrySelectionActivty(bool isEnabled)
        {
            // The overlay is shown exactly while the buttons are disabled and hidden while they
            // are enabled.
            rbUsa.Enabled = rbUK.Enabled = rbGermany.Enabled = rbFrance.Enabled = rbCanada.Enabled = isEnabled;

            if (isEnabled)
            {
                countryOverlay.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                countryOverlay.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        public void SetUrlActivty(bool isEnabled)
        {
            spCustomUrls.Enabled = isEnabled;
            if (isEnabled)
            {
                spinnerOverlay.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                spinnerOverlay.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        public void SetActivity(bool isEnabled)
        {
            // Only the scan and open-URL actions are toggled here; rbPlayVoice keeps its enabled
            // state.
            rbPerformScan.Enabled = rbOpenUrl.Enabled = isEnabled;
           
            if (isEnabled)
            {
                // The label changes by replacing one word, so it must already contain "Disabled"
                // or "Enabled"; otherwise its text stays as it is.
                tvScanLabel.Text = tvScanLabel.Text.Replace("Disabled", "Enabled");
                itemOverlay.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                itemOverlay.Visibility = Android.Views.ViewStates.Visible;
                tvScanLabel.Text = tvScanLabel.Text.Replace("Enabled", "Disabled");
            }
        }
    }
}
