/*
 * Runs the settings screen: about three dozen boolean preferences shown as checkboxes, plus a
 * scanner choice in a radio group, all read from and written back to PreferenceClass. OnCreate
 * puts each checkbox into a fixed slot of an array, applies the theme and fonts, fills the boxes
 * from storage through GetSettingFromStorage, attaches change handlers, and greys everything out
 * in hidden mode. Edits stay in the views and in _scannerType until the back action calls Save.
 * Save builds a SettingData from the checkboxes and passes it to the static SaveSettings, which
 * ends in PersistValues. The static load and save pair maps between PreferenceClass and
 * SettingData and needs no instance.
 */
using Android.OS;
using Android.App;
using System;
using Android.Widget;
using AmazonPriceChecker_mono.BackupRestore;
using Interface;
using Android.Views;
using AmazonPriceChecker_mono.Utils;
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using System.Collections.Generic;
using Android.Content;
using AmazonPriceChecker_mono.BackupRestore.Modules;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "Settings", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SettingsActivity : BaseMenuActivity
    {
        /// <summary>
        /// Each checkbox has a fixed slot, and the same slot numbers are used in LoadSettings and
        /// GetSettingFromUI. Slots 0, 7 to 12, 26 and 32 are never filled, so loops over the whole
        /// array must skip nulls.
        /// </summary>
        readonly AppCompatCheckBox[] _cbSettings;
        private RadioGroup _scanner;
        /// <summary>
        /// Holds the scanner choice while the user edits. OnCreate seeds it from PreferenceClass,
        /// HandleCheckedChange updates it, and it is stored only when Save runs.
        /// </summary>
        private ScannerTypeEnum _scannerType;
        public static bool IsAutoOpenFBAPageChanged { get; set; }
        RestrictedItemHelper restrictedItemHelper;
        bool changedInCode;

        public SettingsActivity()
        {
            // The length is 44 so that slot 43, the highest one used, is a valid index. The array
            // is created here so that it already exists when OnCreate fills it.
            _cbSettings = new AppCompatCheckBox[44];
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Any exception during setup is reported and swallowed. The activity then stays open
            // with whatever views and handlers were set up before the failure.
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.settings);

                // A context is supplied only when none has been set yet, so an existing one is
                // never replaced.
                if (PreferenceClass.ApplicationContext == null)
                {
                    PreferenceClass.ApplicationContext = this;
                }

                _cbSettings[1] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_VoiceSalesRank);
                _cbSettings[2] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_VoiceLowestPrice);
                _cbSettings[3] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_VoiceLowestNewPrice);
                _cbSettings[4] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_VoiceBookTitle);                 
                _cbSettings[5] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_UseListPrice);
                _cbSettings[6] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_VoiceOnly);
                _cbSettings[13] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_AutoSubmitISBN);
                _cbSettings[14] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_NetColumnDisplay);
                _cbSettings[15] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_DisableSoundOnClick);
                _cbSettings[16] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_LargerPricingRow);
                _cbSettings[17] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_DisplaySalesRankColor);
                _cbSettings[18] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_CameraByShake);
                _cbSettings[19] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_VibrationOnTarget);
                _cbSettings[20] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_InternalBrowser);
                _cbSettings[21] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_AutoStartSMG);
                _cbSettings[22] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_DisplayRestrictionOnAccept);
                _cbSettings[23] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_DisplayAvgRank);
                _cbSettings[24] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_VoiceLowestFBAPrice);
                _cbSettings[25] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_ScreenOnInLockMode);
                _cbSettings[27] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_UseRestrictedFeature);                
                // The box stays in the array even though it is hidden. It is still loaded and
                // saved, so its stored value round-trips unchanged.
                _cbSettings[27].Visibility = ViewStates.Gone;
                _cbSettings[28] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_ShowRestrictedToast);
                _cbSettings[29] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_LoadBalance);
                _cbSettings[30] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_EnableAutoAddBuyList);
                _cbSettings[31] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_UseCamera);
                _cbSettings[33] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_CheckRestrictionForISBN);
                // Like slot 27, this hidden box still takes part in loading and saving.
                _cbSettings[33].Visibility = ViewStates.Gone;
                _cbSettings[34] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_DisplayFBAVsMFProfit);
                _cbSettings[35] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_2DBarCodeFormat);
                _cbSettings[36] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_BackGroundDownload);
                _cbSettings[37] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_IsThreeColumn);
                _cbSettings[38] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_UseProfitTrigger);                
                _cbSettings[39] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_NewDatabaseVersion);
                _cbSettings[40] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_DisplayTitleOnTop);
                _cbSettings[41] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_ShowBuyBackInDB);
                _cbSettings[42] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_ManualShowSalesRankChart);
                _cbSettings[43] = FindViewById<AppCompatCheckBox>(Resource.Id.s101_ManualShowBuyBack);
                
                _scanner = FindViewById<RadioGroup>(Resource.Id.GroupScanner);
                // Theming and fonts loop over the array, so both must run after every lookup
                // above. Otherwise later slots would still be null and would be skipped.
                SetAppTheme();
                SetFonts();

                // This must be read before LoadSettings, whose switch selects the radio button
                // from this field.
                _scannerType = PreferenceClass.ScannerType;
                LoadSettings();
                // Runs after LoadSettings so that hidden mode disables boxes that already show
                // their stored values.
                ChangeAppCompatCheckBox();
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("OnCreate", ex, 102, "OnCreate");
            }
        }

        void SetAppTheme()
        {
            Color mainColor = ThemeHelper.GetMainThemeColor();
            // Empty slots are skipped. Every filled box gets the same tint list built from the
            // theme's main color.
            foreach (AppCompatCheckBox acb in _cbSettings)
            {
                if (acb != null)
                {
                    acb.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
                }
            }
        }

        public override bool OnBackMenuPressed()
        {
            // The settings are persisted here, on the back action, rather than on each checkbox
            // change.
            Save();
            return true;
        }

        void LoadSettings()
        {
            // The boxes are filled before any CheckedChange handler is attached below. Setting
            // Checked from storage therefore shows no alerts and does not touch
            // MainActivity.ColumnDisplayCountChanged.
            SettingData st = GetSettingFromStorage();
            // Slot 5 is not loaded here, so it starts in whatever state the layout gives it.
            _cbSettings[1].Checked = st.VoiceSalesRank;
            _cbSettings[2].Checked = st.VoiceLowest;
            _cbSettings[3].Checked = st.VoiceLowestNew;
            _cbSettings[4].Checked = st.VoiceTitle;
            _cbSettings[6].Checked = st.VoiceOnly;
            _cbSettings[13].Checked = st.AutoSubmitISBN;
            _cbSettings[14].Checked = st.DisplayNetColumn;
            _cbSettings[15].Checked = st.DisableSound;
            _cbSettings[16].Checked = st.LargerPricingRow;
            _cbSettings[17].Checked = st.DisplayRankColor;
            _cbSettings[18].Checked = st.CameraByShake;
            _cbSettings[19].Checked = st.Vibration;
            _cbSettings[20].Checked = st.InternalBrowser;
            _cbSettings[21].Checked = st.AutoStartSMG;
            _cbSettings[22].Checked = st.CheckRestrictionOnAccept;
            _cbSettings[23].Checked = st.DisplayAvgRank;
            _cbSettings[24].Checked = st.VoiceLowestFBA;
            _cbSettings[25].Checked = st.ScreenOnInLockMode;
            _cbSettings[27].Checked = st.UseRestrictedFeature;
            _cbSettings[28].Checked = st.ShowIndication;
            _cbSettings[29].Checked = st.LoadBalance;
            _cbSettings[30].Checked = st.AutoAddToBuyList;
            _cbSettings[31].Checked = st.UseCamera;
            _cbSettings[33].Checked = st.CheckRestrictionForISBN;
            _cbSettings[34].Checked = st.DisplayFBAVsMFProfit;
            _cbSettings[35].Checked = st.TwoDBarcodeForPickList;
            _cbSettings[36].Checked = st.BackGroundDownload;
            _cbSettings[37].Checked = st.IsThreeColumn;
            _cbSettings[38].Checked = st.UseProfitTrigger;
            _cbSettings[39].Checked = st.NewDatabaseVersion;
            _cbSettings[40].Checked = st.DisplayTitleOnTop;
            _cbSettings[41].Checked = st.ShowBuybackInDB;
            _cbSettings[42].Checked = st.ShowSalesRankChart;
            _cbSettings[43].Checked = st.ShowBuyBack;

            ArrayAdapter modeAdapter = new ArrayAdapter(
               this,
               Android.Resource.Layout.SimpleListItemChecked,
               Enum.GetNames(typeof(OperationModeType)) as System.Collections.IList);
            modeAdapter.SetDropDownViewResource(Resource.Layout.spinner_item);



            ArrayAdapter modeAdapter9 = new ArrayAdapter(
             this,
             Android.Resource.Layout.SimpleListItemChecked,
             ItemOfferTypeExtension.ItemOfferTypeArray as System.Collections.IList);
            modeAdapter9.SetDropDownViewResource(Resource.Layout.spinner_item);

            // scanner
            switch (_scannerType)
            {
                case ScannerTypeEnum.UnAbile:
                    _scanner.Check(Resource.Id.cbUnableToUnderstand);
                    break;

                case ScannerTypeEnum.Zxing:
                    _scanner.Check(Resource.Id.RBCamera);
                    break;
            }

            // The handler is attached after the initial Check call, so restoring the saved choice
            // does not run HandleCheckedChange.
            _scanner.CheckedChange += HandleCheckedChange;

            // Only checking the box triggers the alert. Its Cancel callback unchecks the box,
            // which fires this handler again with IsChecked false. That second call shows nothing,
            // so it cannot loop.
            _cbSettings[5].CheckedChange += (s, e) =>
            {
                if (e.IsChecked)
                {
                    this.ShowAlert("You are enabling List price display that is only available in live search.  Amazon now allows seller to set his own shipping rate, so the list price alone will NOT give you the full picture without adding its shipping rate.", "Use List Price", () =>
                    {

                    }, true, () =>
                    {
                        _cbSettings[5].Checked = false;
                    }, null, null, "OK", "Cancel");

                }
            };

            _cbSettings[27].CheckedChange += (s, e) =>
            {
            };

            // The flag records whether the box now differs from the stored value. For example, if
            // the stored value is false, checking sets the flag to true and unchecking sets it
            // back to false. The flag is set at once, before Save persists anything.
            _cbSettings[37].CheckedChange += (s, e) =>
            {
                if (PreferenceClass.IsThreeColumn != e.IsChecked)
                {
                    MainActivity.ColumnDisplayCountChanged = true;
                }
                else
                {
                    MainActivity.ColumnDisplayCountChanged = false;
                }
            };

            // The alert appears in both directions, because either switch requires a database
            // download. The checkbox change itself is kept either way.
            _cbSettings[39].CheckedChange += (s, e) =>
            {
                if (_cbSettings[39].Checked)
                {
                    this.ShowAlert("You are enabling the new database version.  This will require you to download the new database version.", "Use New Database Version");
                }
                else
                {
                    this.ShowAlert("You are disabling the new database version and will use the original database version..  This will require you to download the original database.", "Use Original Database Version");
                }
            };
        }

        void ChangeAppCompatCheckBox()
        {
            try
            {
                // Hidden mode makes every present checkbox read-only and shows it in a light grey.
                // Otherwise the boxes are re-enabled with the darker text color. The scanner radio
                // group is not affected.
                if (PreferenceClass.HiddenMode)
                {
                    for (int i = 0; i < _cbSettings.Length; i++)
                    {
                        if (_cbSettings[i] != null)
                        {
                            _cbSettings[i].Enabled = false;
                            _cbSettings[i].SetTextColor(Color.ParseColor("#FFCBCBCB"));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _cbSettings.Length; i++)
                    {
                        if (_cbSettings[i] != null)
                        {
                            _cbSettings[i].Enabled = true;
                            _cbSettings[i].SetTextColor(Color.ParseColor("#FF595959"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("ChangeAppCompatCheckBox", ex, 373, "ChangeAppCompatCheckBox");
            }
        }

        void GoError(string msg)
        {
            this.ShowAlert(msg);
        }

        void MarkSignedIn()
        {
        }

        /// <summary>
        /// Two heading views get fixed fonts, then every filled checkbox gets the regular font.
        /// Null slots are skipped because the lookups leave gaps.
        /// </summary>
        void SetFonts()
        {
            Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.tvSS101HighestSalesRank), "fonts/Roboto-Regular.ttf");
            Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.tv9Title_ScannerOption), "fonts/Roboto-Medium.ttf");
            for (int i = 0; i < _cbSettings.Length; i++)
            {
                if (_cbSettings[i] != null)
                {
                    Helper.SetCustomFont(_cbSettings[i], "fonts/Roboto-Regular.ttf");
                }
            }
        }

        /// <summary>
        /// Maps the selected radio button id to a scanner type. Any other id leaves _scannerType
        /// unchanged. Nothing is stored here, so the choice takes effect only when Save runs.
        /// </summary>
        void HandleCheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            int nChecked = e.CheckedId;
            switch (nChecked)
            {
                case Resource.Id.RBCamera:
                    _scannerType = ScannerTypeEnum.Zxing;
                    break;

                case Resource.Id.cbUnableToUnderstand:
                    _scannerType = ScannerTypeEnum.UnAbile;
                    break;
            }
        }

        /// <summary>
        /// Builds the data from the current checkbox states and writes it through the same path
        /// used by other callers of SaveSettings; the scanner choice is kept too.
        /// </summary>
        public void Save()
        {
            // The scanner type is assigned before SaveSettings so that it is already set when
            // PersistValues runs at the end.
            PreferenceClass.ScannerType = _scannerType;
            SettingData st = GetSettingFromUI();
            SaveSettings(st);
        }

        /// <summary>
        /// Copies each SettingData field into the matching PreferenceClass property. A few names
        /// differ between the two: ShowSalesRankChart goes to ShowHistoryChart, BackGroundDownload
        /// goes to BackgroundDownload, and ShowBuybackInDB goes to ShowBuyBackInDB.
        /// AdvAndBasicTriggers, LetterForCondition and CalculateProfitonFBA are not written. Their
        /// stored values therefore survive even when the data comes from GetSettingFromUI, which
        /// never sets them.
        /// </summary>
        public static void SaveSettings(SettingData data)
        {
            PreferenceClass.VoiceSalesRank = data.VoiceSalesRank;
            PreferenceClass.VoiceLowest = data.VoiceLowest;
            PreferenceClass.VoiceLowestNew = data.VoiceLowestNew;
            PreferenceClass.VoiceTitle = data.VoiceTitle;
            PreferenceClass.VoiceOnly = data.VoiceOnly;
            PreferenceClass.AutoSubmitISBN = data.AutoSubmitISBN;
            PreferenceClass.DisplayNetColumn = data.DisplayNetColumn;
            PreferenceClass.DisableSound = data.DisableSound;
            PreferenceClass.LargerPricingRow = data.LargerPricingRow;
            PreferenceClass.DisplayRankColor = data.DisplayRankColor;
            PreferenceClass.CameraByShake = data.CameraByShake;
            PreferenceClass.Vibration = data.Vibration;
            PreferenceClass.InternalBrowser = data.InternalBrowser;
            PreferenceClass.AutoStartSMG = data.AutoStartSMG;
            PreferenceClass.CheckRestrictionOnAccept = data.CheckRestrictionOnAccept;
            PreferenceClass.DisplayAvgRank = data.DisplayAvgRank;
            PreferenceClass.VoiceLowestFBA = data.VoiceLowestFBA;
            PreferenceClass.ScreenOnInLockMode = data.ScreenOnInLockMode;
            PreferenceClass.UseRestrictedFeature = data.UseRestrictedFeature;
            PreferenceClass.ShowIndication = data.ShowIndication;
            PreferenceClass.LoadBalance = data.LoadBalance;
            PreferenceClass.AutoAddToBuyList = data.AutoAddToBuyList;
            PreferenceClass.UseCamera = data.UseCamera;
            PreferenceClass.CheckRestrictionForISBN = data.CheckRestrictionForISBN;
            PreferenceClass.DisplayFBAVsMFProfit = data.DisplayFBAVsMFProfit;
            PreferenceClass.TwoDBarcodeForPickList = data.TwoDBarcodeForPickList;
            PreferenceClass.BackgroundDownload = data.BackGroundDownload;
            PreferenceClass.IsThreeColumn = data.IsThreeColumn;
            PreferenceClass.UseProfitTrigger = data.UseProfitTrigger;
            PreferenceClass.DisplayTitleOnTop = data.DisplayTitleOnTop;
            PreferenceClass.NewDatabaseVersion = data.NewDatabaseVersion;
            PreferenceClass.ShowHistoryChart = data.ShowSalesRankChart;
            PreferenceClass.ShowBuyBack = data.ShowBuyBack;
            PreferenceClass.ShowBuyBackInDB = data.ShowBuybackInDB;

            // PersistValues comes last so that every assignment above is in place before the
            // values are written out.
            PreferenceClass.PersistValues();
        }

        /// <summary>
        /// Builds a fresh SettingData from the current preference values, using the reverse of the
        /// name mapping in SaveSettings. It also copies AdvAndBasicTriggers, LetterForCondition and
        /// CalculateProfitonFBA, which have no checkbox on this screen and are not written back by
        /// SaveSettings.
        /// </summary>
        public static SettingData GetSettingFromStorage()
        {
            SettingData data = new SettingData();
            data.VoiceSalesRank = PreferenceClass.VoiceSalesRank;
            data.VoiceLowest = PreferenceClass.VoiceLowest;
            data.VoiceLowestNew = PreferenceClass.VoiceLowestNew;
            data.VoiceTitle = PreferenceClass.VoiceTitle;
            data.VoiceOnly = PreferenceClass.VoiceOnly;
            data.AutoSubmitISBN = PreferenceClass.AutoSubmitISBN;
            data.DisplayNetColumn = PreferenceClass.DisplayNetColumn;
            data.DisableSound = PreferenceClass.DisableSound;
            data.LargerPricingRow = PreferenceClass.LargerPricingRow;
            data.DisplayRankColor = PreferenceClass.DisplayRankColor;
            data.CameraByShake = PreferenceClass.CameraByShake;
            data.InternalBrowser = PreferenceClass.InternalBrowser;
            data.AutoStartSMG = PreferenceClass.AutoStartSMG;
            data.DisplayAvgRank = PreferenceClass.DisplayAvgRank;
            data.VoiceLowestFBA = PreferenceClass.VoiceLowestFBA;
            data.ScreenOnInLockMode = PreferenceClass.ScreenOnInLockMode;
            data.UseRestrictedFeature = PreferenceClass.UseRestrictedFeature;
            data.ShowIndication = PreferenceClass.ShowIndication;
            data.AdvAndBasicTriggers = PreferenceClass.AdvAndBasicTriggers;
            data.AutoAddToBuyList = PreferenceClass.AutoAddToBuyList;
            data.UseCamera = PreferenceClass.UseCamera;
            data.CheckRestrictionForISBN = PreferenceClass.CheckRestrictionForISBN;
            data.LetterForCondition = PreferenceClass.LetterForCondition;
            data.CalculateProfitonFBA = PreferenceClass.CalculateProfitonFBA;
            data.BackGroundDownload = PreferenceClass.BackgroundDownload;
            data.IsThreeColumn = PreferenceClass.IsThreeColumn;
            data.UseProfitTrigger = PreferenceClass.UseProfitTrigger;
            data.NewDatabaseVersion = PreferenceClass.NewDatabaseVersion;
            data.DisplayTitleOnTop = PreferenceClass.DisplayTitleOnTop;
            data.Vibration = PreferenceClass.Vibration;
            data.CheckRestrictionOnAccept = PreferenceClass.CheckRestrictionOnAccept;
            data.DisplayFBAVsMFProfit = PreferenceClass.DisplayFBAVsMFProfit;
            data.TwoDBarcodeForPickList = PreferenceClass.TwoDBarcodeForPickList;
            data.ShowSalesRankChart = PreferenceClass.ShowHistoryChart;
            data.ShowBuyBack = PreferenceClass.ShowBuyBack;
            data.ShowBuybackInDB = PreferenceClass.ShowBuyBackInDB;
            data.LoadBalance = PreferenceClass.LoadBalance;
            return data;
        }

        /// <summary>
        /// Reads the boxes by the same slot numbers used in LoadSettings. It therefore depends on
        /// OnCreate having found every one of these views; a missing one throws
        /// NullReferenceException here. Fields with no checkbox keep the defaults SettingData gives
        /// them.
        /// </summary>
        SettingData GetSettingFromUI()
        {
            SettingData data = new SettingData();
            data.VoiceSalesRank = _cbSettings[1].Checked;
            data.VoiceLowest = _cbSettings[2].Checked;
            data.VoiceLowestNew = _cbSettings[3].Checked;
            data.VoiceTitle = _cbSettings[4].Checked;
            data.VoiceOnly = _cbSettings[6].Checked;
            data.AutoSubmitISBN = _cbSettings[13].Checked;
            data.DisplayNetColumn = _cbSettings[14].Checked;
            data.DisableSound = _cbSettings[15].Checked;
            data.LargerPricingRow = _cbSettings[16].Checked;
            data.DisplayRankColor = _cbSettings[17].Checked;
            data.CameraByShake = _cbSettings[18].Checked;
            data.Vibration = _cbSettings[19].Checked;
            data.InternalBrowser = _cbSettings[20].Checked;
            data.AutoStartSMG = _cbSettings[21].Checked;
            data.CheckRestrictionOnAccept = _cbSettings[22].Checked;
            data.DisplayAvgRank = _cbSettings[23].Checked;
            data.VoiceLowestFBA = _cbSettings[24].Checked;
            data.ScreenOnInLockMode = _cbSettings[25].Checked;
            data.UseRestrictedFeature = _cbSettings[27].Checked;
            data.ShowIndication = _cbSettings[28].Checked;
            data.LoadBalance = _cbSettings[29].Checked;
            data.AutoAddToBuyList = _cbSettings[30].Checked;
            data.UseCamera = _cbSettings[31].Checked;
            data.CheckRestrictionForISBN = _cbSettings[33].Checked;
            data.DisplayFBAVsMFProfit = _cbSettings[34].Checked;
            data.TwoDBarcodeForPickList = _cbSettings[35].Checked;
            data.BackGroundDownload = _cbSettings[36].Checked;
            data.IsThreeColumn = _cbSettings[37].Checked;
            data.UseProfitTrigger = _cbSettings[38].Checked;
            data.NewDatabaseVersion = _cbSettings[39].Checked;
            data.DisplayTitleOnTop = _cbSettings[40].Checked;
            data.ShowBuybackInDB = _cbSettings[41].Checked;
            data.ShowSalesRankChart = _cbSettings[42].Checked;
            data.ShowBuyBack = _cbSettings[43].Checked;
            return data;
        }


        /// <summary>
        /// Prepares a login prompt with two checkboxes from the restrictedDialog layout, each set
        /// from its preference and drawn in white.
        /// </summary>
        void te()
        {
            View v = View.Inflate(this, Resource.Layout.restrictedDialog, null);
            
            AppCompatCheckBox chbNotDisplayAgain = v.FindViewById<AppCompatCheckBox>(Resource.Id.cbForceScan);
            AppCompatCheckBox chbSaveCookie = v.FindViewById<AppCompatCheckBox>(Resource.Id.cbScanAfterTakePicture);
            chbNotDisplayAgain.Checked = PreferenceClass.HideRestrictedNotificationMethod;
            chbSaveCookie.Checked = PreferenceClass.SaverestrictedItemCookie;
            chbNotDisplayAgain.SetTextColor(Color.White);
            chbSaveCookie.SetTextColor(Color.White);
            // If either helper reports a cookie, no dialog is shown. The method calls MarkSignedIn
            // and returns, leaving both checkbox preferences as they were.
            if (restrictedItemHelper.HasCookie() || MainActivity.restrictedItemHelper.IsCookieValid)
            {
                MarkSignedIn();
                return;
            }
            // The two buttons store both checkbox states. Only OK goes on to call CheckSignIn;
            // Cancel stores the states and stops.
            this.ShowAlert("Login to your Amazon account so program can notify you if an item is restricted on your account.\nYou can enable or disable this feature in Menu->Settings->Show Restricted", "Restricted Item Notification", () =>
            {
                PreferenceClass.HideRestrictedNotificationMethod = chbNotDisplayAgain.Checked;
                PreferenceClass.SaverestrictedItemCookie = chbSaveCookie.Checked;
                restrictedItemHelper.CheckSignIn();
            }, true, () =>
            {
                PreferenceClass.HideRestrictedNotificationMethod = chbNotDisplayAgain.Checked;
                PreferenceClass.SaverestrictedItemCookie = chbSaveCookie.Checked;
            }, null, v, "OK", "Cancel");
        }
    }
}
