/*
 * Lets the user pick a marketplace country, an operation mode and a profit trigger set, and writes
 * the choices to the shared PreferenceClass and ProfitTriggerSetManager only when Save is pressed.
 * The two groups of AppCompatRadioButtons are not in a RadioGroup, so each group is kept
 * single-choice by hand: a checked-change handler unchecks the whole group and re-checks the
 * sender. The current state is loaded into the views before those handlers are attached. Country
 * and mode are read back from the buttons on Save, and the trigger set comes from the last spinner
 * position reported to this screen. Cancel closes without writing anything.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Interface;
using Interface.Models;
using static Interface.StaticHolder;

namespace AmazonPriceChecker_mono
{
    [Activity]
    public class CountrySelectionActivity : BaseActivity
    {
        [Outlet]
        public AppCompatRadioButton rbUsa { get; set; }

        [Outlet]
        public AppCompatRadioButton rbCanada { get; set; }

        [Outlet]
        public AppCompatRadioButton rbUK { get; set; }

        [Outlet]
        public AppCompatRadioButton rbFrance { get; set; }

        [Outlet]
        public AppCompatRadioButton rbGermany { get; set; }

        [Outlet]
        public Spinner spinnerTriggerSet { get; set; }

        [Outlet]
        public AppCompatRadioButton chbDB { get; set; }

        [Outlet]
        public AppCompatRadioButton chbNF { get; set; }

        [Outlet]
        public AppCompatRadioButton chbMR { get; set; }

        [Outlet]
        public AppCompatRadioButton chbLV { get; set; }

        [Outlet]
        public Button btnSave { get; set; }

        [Outlet]
        public Button btnCancel { get; set; }

        /// <summary>
        /// The country button last made the selection; the country handler compares against it to
        /// ignore its own re-entrant events. It stays null if the stored country matches no button.
        /// </summary>
        private RadioButton prviousRb;
        /// <summary>
        /// Same role as prviousRb, for the operation-mode group.
        /// </summary>
        private RadioButton previousChb;
        /// <summary>
        /// Spinner position from the last ItemSelected event; -1 means none arrived, and Save then
        /// leaves the trigger set as it is.
        /// </summary>
        private int selectedSetPosition = -1;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_country_selection);


        }
        /// <summary>
        /// Every step dereferences the [Outlet] properties, so this relies on them being set before
        /// this override runs.
        /// </summary>
        protected override void OnOutletLocated()
        {
            base.OnOutletLocated();
            SetThemeColor();

            // SetCountry and SetOperationMode run before the handlers below are attached, so
            // checking the stored values does not run the exclusivity logic.
            SetCountry();

            LoadTriggerSet();

            SetOperationMode();

            rbCanada.CheckedChange += Country_checkedChange;
            rbFrance.CheckedChange += Country_checkedChange;
            rbGermany.CheckedChange += Country_checkedChange;
            rbUK.CheckedChange += Country_checkedChange;
            rbUsa.CheckedChange += Country_checkedChange;

            chbDB.CheckedChange += OperationMode_CheckedChange;
            chbLV.CheckedChange += OperationMode_CheckedChange;
            chbMR.CheckedChange += OperationMode_CheckedChange;
            chbNF.CheckedChange += OperationMode_CheckedChange;

            btnSave.Click += delegate
            {
                // United States is the fallback when no country button is checked, for example
                // when the stored country matched none of them.
                var selectedCountry = SupportedCountry.UnitedStates;
                if (rbCanada.Checked == true)
                    selectedCountry = SupportedCountry.Canada;
                else if (rbFrance.Checked)
                    selectedCountry = SupportedCountry.France;
                else if (rbGermany.Checked == true)
                    selectedCountry = SupportedCountry.Germany;
                else if (rbUK.Checked == true)
                    selectedCountry = SupportedCountry.UnitedKingdom;
                else if (rbUsa.Checked == true)
                    selectedCountry = SupportedCountry.UnitedStates;

                // HasCountryChanges is raised only on a real change, so saving the same country
                // does not flag MainActivity.
                if (PreferenceClass.CurrentCountry != selectedCountry)
                {
                    PreferenceClass.CurrentCountry = selectedCountry;
                    MainActivity.HasCountryChanges = true;
                }

                // DB is the fallback when no mode button is checked. Unlike the country, the mode
                // is written back on every save.
                OperationModeType operationType = OperationModeType.DB;
                if (chbDB.Checked == true)
                    operationType = OperationModeType.DB;
                else if (chbLV.Checked == true)
                    operationType = OperationModeType.LV;
                else if (chbMR.Checked == true)
                    operationType = OperationModeType.MR;
                else if (chbNF.Checked == true)
                    operationType = OperationModeType.NF;

                PreferenceClass.OperationMode = operationType;

                // Applies the set only if the spinner reported a selection while this screen was
                // open.
                if (selectedSetPosition > -1)
                    ApplyTriggerSet(selectedSetPosition);

                Finish();
            };

            btnCancel.Click += delegate { Finish(); };
        }
        /// <summary>
        /// Gives both buttons a background from the main theme color and tints all nine radio
        /// buttons with that color.
        /// </summary>
        void SetThemeColor()
        {
            var color = AmazonPriceChecker_mono.Utils.ThemeHelper.GetMainThemeColor();

            btnSave.SetBackground(AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRect(color));
            btnCancel.SetBackground(AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRect(color));
            rbCanada.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbFrance.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbGermany.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbUK.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            rbUsa.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            chbDB.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            chbLV.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            chbMR.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);
            chbNF.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);


        }
        /// <summary>
        /// Makes the country buttons act as one group. When the user checks France while USA is
        /// checked, prviousRb becomes France before UncheckCountry runs. Unchecking France
        /// re-enters here with sender == prviousRb and returns, and unchecking USA arrives with
        /// IsChecked false and does nothing. The final Checked = true on France also returns early.
        /// Setting prviousRb first is what stops this from recursing.
        /// </summary>
        private void Country_checkedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            var selectedRb = sender as RadioButton;
            // Also ignores a second event from the button that is already selected.
            if (prviousRb == selectedRb)
                return;
            if (e.IsChecked == true)
            {
                prviousRb = selectedRb;
                UncheckCountry();
                selectedRb.Checked = true;
            }
        }
        /// <summary>
        /// Same exclusivity pattern as Country_checkedChange, for the four operation-mode buttons
        /// and previousChb.
        /// </summary>
        private void OperationMode_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            var selectedRb = sender as RadioButton;
            if (previousChb == selectedRb)
                return;
            if (e.IsChecked == true)
            {
                previousChb = selectedRb;
                UncheckOperationMode();
                selectedRb.Checked = true;
            }
        }

        /// <summary>
        /// Shows the stored country and records its button as prviousRb. If the stored value
        /// matches no branch, every button stays unchecked.
        /// </summary>
        void SetCountry()
        {
            UncheckCountry();
            if (PreferenceClass.CurrentCountry == SupportedCountry.UnitedStates)
            {
                rbUsa.Checked = true;
                prviousRb = rbUsa;
            }
            else if (PreferenceClass.CurrentCountry == SupportedCountry.Canada)
            {
                rbCanada.Checked = true;
                prviousRb = rbCanada;
            }
            else if (PreferenceClass.CurrentCountry == SupportedCountry.UnitedKingdom)
            {
                rbUK.Checked = true;
                prviousRb = rbUK;
            }
            else if (PreferenceClass.CurrentCountry == SupportedCountry.Germany)
            {
                rbGermany.Checked = true;
                prviousRb = rbGermany;
            }
            else if (PreferenceClass.CurrentCountry == SupportedCountry.France)
            {
                rbFrance.Checked = true;
                prviousRb = rbFrance;
            }

        }
        /// <summary>
        /// Shows the stored operation mode. An unmatched value leaves all four unchecked and
        /// previousChb null.
        /// </summary>
        void SetOperationMode()
        {
            UncheckOperationMode();

            if (PreferenceClass.OperationMode == OperationModeType.DB)
            {
                chbDB.Checked = true;
                previousChb = chbDB;
            }
            else if (PreferenceClass.OperationMode == OperationModeType.LV)
            {
                chbLV.Checked = true;
                previousChb = chbLV;
            }
            else if (PreferenceClass.OperationMode == OperationModeType.MR)
            {
                chbMR.Checked = true;
                previousChb = chbMR;
            }
            else if (PreferenceClass.OperationMode == OperationModeType.NF)
            {
                chbNF.Checked = true;
                previousChb = chbNF;
            }
        }
        void UncheckOperationMode()
        {
            chbDB.Checked = false;
            chbLV.Checked = false;
            chbMR.Checked = false;
            chbNF.Checked = false;
        }
        void UncheckCountry()
        {
            rbCanada.Checked = false;
            rbFrance.Checked = false;
            rbGermany.Checked = false;
            rbUK.Checked = false;
            rbUsa.Checked = false;
        }
        /// <summary>
        /// Fills the spinner with set names in SetList order, so a spinner position is also an
        /// index into SetList. With a null or empty list no adapter is set, but the handler is
        /// still attached.
        /// </summary>
        void LoadTriggerSet()
        {
            var sets = ProfitTriggerSetManager.Instance.SetList;
            if (sets != null && sets.Count > 0)
            {
                var list = sets.Select(s => s.Name).ToList();
                ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Resource.Layout.spinner_row_light, list);
                adapter.SetDropDownViewResource(Resource.Layout.spinner_row_dropdown_light);
                spinnerTriggerSet.Adapter = adapter;

                // IndexOf returns the first set with that name. If the selected set's name is not
                // in the list, the spinner falls back to the first entry.
                int index = list.IndexOf(ProfitTriggerSetManager.Instance.SelectedSet.Name);
                if (index > -1)
                    spinnerTriggerSet.SetSelection(index);
                else
                    spinnerTriggerSet.SetSelection(0);
            }
            // Removing the handler before adding it keeps one subscription if this method runs
            // again.
            spinnerTriggerSet.ItemSelected -= TriggerSetSpinner_ItemSelected;
            spinnerTriggerSet.ItemSelected += TriggerSetSpinner_ItemSelected;
        }
        void TriggerSetSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            selectedSetPosition = e.Position;
        }
        /// <summary>
        /// position indexes SetList directly, which holds because the adapter was built from the
        /// same list in the same order.
        /// </summary>
        private void ApplyTriggerSet(int position)
        {
            ProfitTriggerSetManager.Instance.SelectedSet = ProfitTriggerSetManager.Instance.SetList[position];
            PreferenceClass.PurchaseCost = ProfitTriggerSetManager.Instance.SelectedSet.PurchaseCost;
            // A zero per-lb shipping cost is replaced with 0.14 on the set object itself, so the
            // set keeps 0.14 after this, and the preference gets the same value.
            if (ProfitTriggerSetManager.Instance.SelectedSet.ShippingCostPerLb == decimal.Zero)
                ProfitTriggerSetManager.Instance.SelectedSet.ShippingCostPerLb = 0.14M;
            PreferenceClass.ShippingToAmazon = ProfitTriggerSetManager.Instance.SelectedSet.ShippingCostPerLb;
        }
    }
}
