/*
 * Settings screen for the SBYB options stored in Interface.PreferenceClass. OnResume copies the
 * saved values into the checkboxes and text fields, and OnPause writes them back, so edits are
 * saved whenever the screen leaves the foreground. The bulk-API checkbox shows or hides the
 * options layout, both when values are loaded and whenever the user toggles it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace AmazonPriceChecker_mono.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class SBYBSettingsActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.sby_b_settings);
            var checkBox = FindViewById<AppCompatCheckBox>(Resource.Id.cb_UseSBYBBulkAPI);
            if (checkBox is not null)
            {
                checkBox.CheckedChange += (_, _) => { EnableSBYBEmailAndAutoRuleUI(checkBox); };
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            var cbxUseSBYBBulkAPI = FindViewById<AppCompatCheckBox>(Resource.Id.cb_UseSBYBBulkAPI);
            var cbxSBYBAutoRule = FindViewById<AppCompatCheckBox>(Resource.Id.cb_SBYBAutoRule);
            var edtSBYBEmail = FindViewById<EditText>(Resource.Id.edt_SBYBEmail);
            var edtSBYBBulkPercentage = FindViewById<EditText>(Resource.Id.edt_SBYBBulkPercentage);

            // If any of the four views is missing, nothing is loaded and the fields keep their
            // layout defaults.
            if (cbxUseSBYBBulkAPI is null
                || cbxSBYBAutoRule is null
                || edtSBYBEmail is null
                || edtSBYBBulkPercentage is null)
            {
                return;
            }

            cbxUseSBYBBulkAPI.Checked = Interface.PreferenceClass.UseSBYBBulkAPI;
            // Setting Checked raises CheckedChange only when the state actually changes, so
            // visibility is applied directly here as well.
            EnableSBYBEmailAndAutoRuleUI(cbxUseSBYBBulkAPI);
            edtSBYBEmail.Text = Interface.PreferenceClass.SBYBEmail;
            cbxSBYBAutoRule.Checked = Interface.PreferenceClass.SBYBAutoRule;
            // Concatenating with an empty string turns the stored percentage into text for the
            // field.
            edtSBYBBulkPercentage.Text = "" + Interface.PreferenceClass.SBYBBulkPercentage;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Unlike in OnResume, the checkbox lookups are used without null checks. The text
            // fields use ?. instead.
            Interface.PreferenceClass.UseSBYBBulkAPI =
                FindViewById<AppCompatCheckBox>(Resource.Id.cb_UseSBYBBulkAPI).Checked;
            Interface.PreferenceClass.SBYBEmail = FindViewById<EditText>(Resource.Id.edt_SBYBEmail)?.Text;
            Interface.PreferenceClass.SBYBAutoRule =
                FindViewById<AppCompatCheckBox>(Resource.Id.cb_SBYBAutoRule).Checked;
            // Convert.ToInt32 returns 0 for null text but throws on empty, non-numeric or
            // out-of-range text. The empty catch swallows that, so the saved percentage stays as
            // it was.
            try
            {
                Interface.PreferenceClass.SBYBBulkPercentage =
                    Convert.ToInt32(FindViewById<EditText>(Resource.Id.edt_SBYBBulkPercentage)?.Text);
            }
            catch (Exception)
            {
            }
        }

        private void EnableSBYBEmailAndAutoRuleUI(AppCompatCheckBox checkBox)
        {
            var layout_sby_b_Options = FindViewById<LinearLayout>(Resource.Id.layout_sby_b_Options);
            if (layout_sby_b_Options is not null)
            {
                // Gone, rather than Invisible, also removes the options from the layout, so the
                // views below move up.
                layout_sby_b_Options.Visibility = checkBox.Checked ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
