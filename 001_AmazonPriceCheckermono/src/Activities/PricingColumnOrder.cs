/*
 * Lets the user choose which pricing offer (FBA, Used or New) fills each of three price columns.
 * It also sets each column's text color, a reject color, an app background color and a price font
 * size, and stores them all in PreferenceClass. While the screen is open the choices live in
 * fields: offers as spinner positions and column colors as list indexes. A single shared color
 * dialog applies each pick to whichever target CurrentEditedColor names. Validate requires three
 * different offers; settings are saved by the Save button and on pause through the static
 * SaveChanges, and GetDisplaySetting reads the same preferences back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AmazonPriceChecker_mono.Adapters;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono.Activities
{
    #region Enums

    /// <summary>
    /// Names the three offer kinds in the same order as ColumnList.
    /// </summary>
    public enum ColumnType
    {
        FBA,
        Used,
        New
    }

    /// <summary>
    /// Selects which target the shared color dialog updates; each color button sets it just before
    /// showing the dialog.
    /// </summary>
    public enum EditedColor
    {
        FirstColumn,
        SecondColumn,
        ThirdColumn,
        RejectField,
        BackgroundField
    }

    #endregion

    /// <summary>
    /// Fixed to portrait; the class is its own spinner listener, so all three offer spinners report
    /// to OnItemSelected.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PricingColumnOrder : BaseActivity, AdapterView.IOnItemSelectedListener
    {
        #region Layouts
        Button btnColor1;
        Button btnColor2;
        Button btnColor3;
        Button btnRejectColor;
        Button btnBackgroundColor;
        Button btnSaveChanges;

        View colorBox1;
        View colorBox2;
        View colorBox3;
        View ivRejectColor;
        View ivBackgroundColor;

        private TextView lblColor1;
        private TextView lblColor2;
        private TextView lblColor3;
        private TextView tvRejectColor;
        private TextView tvBackgroundColor;
        private TextView lblFontSize;

        private Spinner cbxOffer1;
        private Spinner cbxOffer2;
        private Spinner cbxOffer3;
        private NumberPicker fontSizePicker;
        #endregion
        #region Class variables

        /// <summary>
        /// Offer chosen for each column, held as the spinner position in ColumnList; Validate and
        /// Save read these.
        /// </summary>
        private int _currentOffer1;
        private int _currentOffer2;
        private int _currentOffer3;

        /// <summary>
        /// Text color of each column as an index into ColumnColorList and UIColorList, which share
        /// their indexes.
        /// </summary>
        private int _currentColor1;
        private int _currentColor2;
        private int _currentColor3;

        /// <summary>
        /// Reject and background colors are kept as color names rather than indexes, and are parsed
        /// back to AppColorType when the screen opens.
        /// </summary>
        private string rejectColorName;
        private string backgroundColorName;

        /// <summary>
        /// Order matters: a position in this list is stored as the offer type value and later cast
        /// to ItemOfferType in SetOfferTypePosition.
        /// </summary>
        public static List<string> ColumnList = new List<string> { "FBA", "Used", "New" };
        private EditedColor CurrentEditedColor { get; set; }
        private AndroidX.AppCompat.App.AlertDialog colorPicker;
        /// <summary>
        /// Static caches filled lazily by ColumnColorList and UIColorList, so each is built once
        /// per process and shared by every instance.
        /// </summary>
        private static List<string> _columnColorList;
        private static List<Android.Graphics.Color> _uiColorList;
        #endregion
        #region Constructor and preparators

        /// <summary>
        /// Called the very first time when you launch the activity.
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.PricingRowOrder);

            // Must run before the Init methods, which read and wire the views it finds.
            FindControls();

            InitOfferPickers();
            InitColorPickers();
            InitFontPicker();

            // With duplicate offers the Save button does nothing and shows no alert; the alert
            // appears only on back navigation.
            btnSaveChanges.Click += (s, e) =>
            {
                if (Validate())
                {
                    Save();
                    this.Finish();
                }
            };
        }

        /// <summary>
        /// Always called when the activity is Paused
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            // Any valid state is written when the activity pauses, so leaving the screen saves
            // changes even without pressing Save. An invalid state is dropped without a message.
            // After the Save button's Finish, this runs again and writes the same values a second
            // time.
            if (Validate())
            {
                Toast.MakeText(this.ApplicationContext, "You may need to restart the Scoutly app to see the new display.", ToastLength.Long).Show();
                Save();
            }
        }

        public override void OnBackPressed()
        {
            // Back navigation is blocked until the three columns hold different offers.
            if (Validate())
            {
                base.OnBackPressed();
            }
            else
            {
                this.ShowAlert("A pricing offer type can only be assigned to one column.", "Error");
            }
        }

        /// <summary>
        /// Returns true only when the offers are distinct; otherwise shows the same alert as
        /// OnBackPressed and returns false.
        /// </summary>
        public override bool OnBackMenuPressed()
        {
            if (Validate())
            {
                return true;
            }
            else
            {
                this.ShowAlert("A pricing offer type can only be assigned to one column.", "Error");
                return false;
            }
        }

        #endregion
        /// <summary>
        /// True only when all three offer positions differ. For example, 0, 2, 2 gives two distinct
        /// values, so the result is false, while 2, 0, 1 gives true.
        /// </summary>
        private bool Validate()
        {
            List<int> vars = new List<int> { _currentOffer1, _currentOffer2, _currentOffer3 };
            var distinctVars = vars.Distinct();
            return distinctVars.Count() == 3 ? true : false;
        }

        #region Methods

        /// <summary>
        /// Save changes to the pricing display page.
        /// </summary>
        public void Save()
        {
            // Gathers the in-memory selections; the font size is read straight from the picker
            // rather than from a field.
            DisplaySetting setting = new DisplaySetting
            {
                FirstColumnItemOfferType = this._currentOffer1,
                SecondColumnItemOfferType = this._currentOffer2,
                ThirdColumnItemOfferType = this._currentOffer3,
                FirstColumnCellTextColor = this._currentColor1,
                SecondColumnCellTextColor = this._currentColor2,
                ThirdColumnCellTextColor = this._currentColor3,
                PriceFontSize = this.fontSizePicker.Value,
                RejectColor = this.rejectColorName,
                AppBackgroundColor = this.backgroundColorName
            };

            SaveChanges(setting);
        }

        /// <summary>
        /// Writes a DisplaySetting into PreferenceClass and does no validation of its own. With
        /// duplicate offers, the later column's SetOfferTypePosition call overwrites the earlier
        /// one, and one offer keeps its previous position.
        /// </summary>
        public static void SaveChanges(DisplaySetting displaySetting)
        {
            PreferenceClass.FirstColumnItemOfferType = displaySetting.FirstColumnItemOfferType;
            PreferenceClass.SecondColumnItemOfferType = displaySetting.SecondColumnItemOfferType;
            PreferenceClass.ThirdColumnItemOfferType = displaySetting.ThirdColumnItemOfferType;

            PreferenceClass.FirstColumnCellTextColor = displaySetting.FirstColumnCellTextColor;
            PreferenceClass.SecondColumnCellTextColor = displaySetting.SecondColumnCellTextColor;
            PreferenceClass.ThirdColumnCellTextColor = displaySetting.ThirdColumnCellTextColor;

            // Inverts the column-to-offer mapping into offer-to-column positions. For example,
            // offer values 2, 0, 1 give offer 2 position 0, offer 0 position 1 and offer 1
            // position 2.
            SetOfferTypePosition(displaySetting.FirstColumnItemOfferType, 0);
            SetOfferTypePosition(displaySetting.SecondColumnItemOfferType, 1);
            SetOfferTypePosition(displaySetting.ThirdColumnItemOfferType, 2);

            // UseColumnDefaultOrder becomes true only for offers 0, 1, 2 in that order with all
            // three column colors Gold; any other combination clears it.
            if ((PreferenceClass.FirstColumnItemOfferType == 0) &&
                (PreferenceClass.SecondColumnItemOfferType == 1) &&
                (PreferenceClass.ThirdColumnItemOfferType == 2) &&
                (PreferenceClass.FirstColumnCellTextColor == (int)Interface.Models.AppColor.AppColorType.Gold) &&
                (PreferenceClass.SecondColumnCellTextColor == (int)Interface.Models.AppColor.AppColorType.Gold) &&
                (PreferenceClass.ThirdColumnCellTextColor == (int)Interface.Models.AppColor.AppColorType.Gold))
            {
                PreferenceClass.UseColumnDefaultOrder = true;
            }
            else
            {
                PreferenceClass.UseColumnDefaultOrder = false;
            }

            //Font size
            PreferenceClass.PriceFontSize = displaySetting.PriceFontSize;
            PreferenceClass.RejectColor = displaySetting.RejectColor;
            PreferenceClass.AppBackgroundColor = displaySetting.AppBackgroundColor;

            // Raised on every save, whether or not any value actually changed.
            MainActivity.ColumnOrderChanged = true;
        }

        /// <summary>
        /// Mirrors SaveChanges by reading the same preferences into a new DisplaySetting; the
        /// derived column positions and UseColumnDefaultOrder are not included.
        /// </summary>
        public static DisplaySetting GetDisplaySetting()
        {
            DisplaySetting displaySetting = new DisplaySetting
            {
                FirstColumnItemOfferType = PreferenceClass.FirstColumnItemOfferType,
                SecondColumnItemOfferType = PreferenceClass.SecondColumnItemOfferType,
                ThirdColumnItemOfferType = PreferenceClass.ThirdColumnItemOfferType,

                FirstColumnCellTextColor = PreferenceClass.FirstColumnCellTextColor,
                SecondColumnCellTextColor = PreferenceClass.SecondColumnCellTextColor,
                ThirdColumnCellTextColor = PreferenceClass.ThirdColumnCellTextColor,

                PriceFontSize = PreferenceClass.PriceFontSize,
                RejectColor = PreferenceClass.RejectColor,
                AppBackgroundColor = PreferenceClass.AppBackgroundColor
            };

            return displaySetting;
        }
        #endregion
        #region Initializers

        private void InitOfferPickers()
        {
            // One adapter over ColumnList backs all three spinners, so each offers the same three
            // choices in the same order.
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, ColumnList);
            adapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);

            cbxOffer1.Adapter = adapter;
            cbxOffer2.Adapter = adapter;
            cbxOffer3.Adapter = adapter;

            _currentOffer1 = PreferenceClass.FirstColumnItemOfferType;
            _currentOffer2 = PreferenceClass.SecondColumnItemOfferType;
            _currentOffer3 = PreferenceClass.ThirdColumnItemOfferType;

            // Stored selections are restored before the listener is attached below.
            cbxOffer1.SetSelection(_currentOffer1);
            cbxOffer2.SetSelection(_currentOffer2);
            cbxOffer3.SetSelection(_currentOffer3);

            cbxOffer1.OnItemSelectedListener = this;
            cbxOffer2.OnItemSelectedListener = this;
            cbxOffer3.OnItemSelectedListener = this;
        }

        private void InitColorPickers()
        {
            // Each button records its target in CurrentEditedColor and opens the one shared
            // dialog; the pick handler further down branches on that value.
            btnColor1.Click += (s, e) =>
            {
                CurrentEditedColor = EditedColor.FirstColumn;
                colorPicker.Show();
            };

            btnColor2.Click += (s, e) =>
            {
                CurrentEditedColor = EditedColor.SecondColumn;
                colorPicker.Show();
            };

            btnColor3.Click += (s, e) =>
            {
                CurrentEditedColor = EditedColor.ThirdColumn;
                colorPicker.Show();
            };

            btnRejectColor.Click += (s, e) =>
            {
                CurrentEditedColor = EditedColor.RejectField;
                colorPicker.Show();
            };

            btnBackgroundColor.Click += (s, e) =>
            {
                CurrentEditedColor = EditedColor.BackgroundField;
                colorPicker.Show();
            };

            _currentColor1 = PreferenceClass.FirstColumnCellTextColor;
            _currentColor2 = PreferenceClass.SecondColumnCellTextColor;
            _currentColor3 = PreferenceClass.ThirdColumnCellTextColor;
            // An empty or missing reject color falls back to DarkRed; the background name has no
            // such fallback.
            rejectColorName = (!string.IsNullOrEmpty(PreferenceClass.RejectColor)) ? PreferenceClass.RejectColor : "DarkRed";
            backgroundColorName = PreferenceClass.AppBackgroundColor;
            // Enum.Parse is case-insensitive here and throws if a name is not an AppColorType
            // member, so both stored names must parse.
            Interface.Models.AppColor.AppColorType rejectColorType = (Interface.Models.AppColor.AppColorType)Enum.Parse(typeof(Interface.Models.AppColor.AppColorType), this.rejectColorName, true);
            Interface.Models.AppColor.AppColorType backgroundColorType = (Interface.Models.AppColor.AppColorType)Enum.Parse(typeof(Interface.Models.AppColor.AppColorType), this.backgroundColorName, true);

            tvRejectColor.Text = this.rejectColorName;
            tvBackgroundColor.Text = this.backgroundColorName;

            // The stored column color indexes must lie within ColumnColorList and UIColorList, or
            // these lookups throw.
            lblColor1.Text = ColumnColorList[_currentColor1];
            lblColor2.Text = ColumnColorList[_currentColor2];
            lblColor3.Text = ColumnColorList[_currentColor3];

            colorBox1.SetBackgroundColor(UIColorList[_currentColor1]);
            colorBox2.SetBackgroundColor(UIColorList[_currentColor2]);
            colorBox3.SetBackgroundColor(UIColorList[_currentColor3]);

            ivRejectColor.SetBackgroundColor(Interface.Models.AppColor.GetColor(rejectColorType));
            ivBackgroundColor.SetBackgroundColor(Interface.Models.AppColor.GetColor(backgroundColorType));

            AndroidX.AppCompat.App.AlertDialog.Builder dialogBuilder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            dialogBuilder.SetTitle("Choose Color");
            // The handler refers to colorPicker, which is assigned only at the end of this method;
            // it runs later, once the dialog exists.
            dialogBuilder.SetNegativeButton("Close", (s, e) =>
            {
                colorPicker.Dismiss();
                return;
            });

            // e.Which is the tapped row of ColorAdapter and is used as an index into both
            // ColumnColorList and UIColorList. Column targets store that index, while the reject
            // and background targets store the color name.
            dialogBuilder.SetAdapter(new ColorAdapter(this), (sender, e) =>
            {
                if (CurrentEditedColor == EditedColor.FirstColumn)
                {
                    lblColor1.Text = ColumnColorList[e.Which];
                    _currentColor1 = e.Which;
                    colorBox1.SetBackgroundColor(UIColorList[e.Which]);
                }
                else if (CurrentEditedColor == EditedColor.SecondColumn)
                {
                    lblColor2.Text = ColumnColorList[e.Which];
                    _currentColor2 = e.Which;
                    colorBox2.SetBackgroundColor(UIColorList[e.Which]);
                }
                else if (CurrentEditedColor == EditedColor.ThirdColumn)
                {
                    lblColor3.Text = ColumnColorList[e.Which];
                    _currentColor3 = e.Which;
                    colorBox3.SetBackgroundColor(UIColorList[e.Which]);
                }
                else if (CurrentEditedColor == EditedColor.RejectField)
                {
                    tvRejectColor.Text = ColumnColorList[e.Which];
                    this.rejectColorName = ColumnColorList[e.Which];
                    ivRejectColor.SetBackgroundColor(UIColorList[e.Which]);
                }
                else if (CurrentEditedColor == EditedColor.BackgroundField)
                {
                    // A background pick is previewed at once on the header and on the status and
                    // navigation bars, before anything is saved.
                    tvBackgroundColor.Text = ColumnColorList[e.Which];
                    this.backgroundColorName = ColumnColorList[e.Which];
                    Android.Graphics.Color selectedColor = UIColorList[e.Which];
                    ivBackgroundColor.SetBackgroundColor(selectedColor);
                    headerLayout.SetBackgroundColor(selectedColor);
                    BaseActivity.SetStatusBarAndNavigationColor(this, selectedColor);
                }
            });

            colorPicker = dialogBuilder.Create();
        }

        private void InitFontPicker()
        {
            fontSizePicker.MinValue = 5;
            fontSizePicker.MaxValue = 45;
            fontSizePicker.WrapSelectorWheel = true;
            fontSizePicker.Value = PreferenceClass.PriceFontSize;

            //Set NumberPickers width half
            fontSizePicker.ScaleX = 0.65f;
            fontSizePicker.ScaleY = 0.65f;
            // BlockDescendants keeps focus off the picker's inner text field, so the value changes
            // by scrolling rather than typing.
            fontSizePicker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            // The label previews the size in dip, first from the stored value and then on every
            // picker change.
            lblFontSize.SetTextSize(Android.Util.ComplexUnitType.Dip, PreferenceClass.PriceFontSize);
            this.fontSizePicker.ValueChanged += (s, e) =>
            {
                lblFontSize.SetTextSize(Android.Util.ComplexUnitType.Dip, e.NewVal);
            };
        }
        #endregion
        #region Helper methods

        /// <summary>
        /// Records which column an offer occupies; values outside ItemOfferType's three cases fall
        /// to default and are ignored.
        /// </summary>
        private static void SetOfferTypePosition(int offer, int colPosition)
        {
            switch ((ItemOfferType)offer)
            {
                case ItemOfferType.FBA:
                    PreferenceClass.FBAColumnPosition = colPosition;
                    break;
                case ItemOfferType.Used:
                    PreferenceClass.USEDColumnPosition = colPosition;
                    break;
                case ItemOfferType.New:
                    PreferenceClass.NEWColumnPosition = colPosition;
                    break;
                default:
                    break;
            }
        }

        private void FindControls()
        {
            btnColor1 = FindViewById<Button>(Resource.Id.btnFirstColumnColor);
            btnColor2 = FindViewById<Button>(Resource.Id.btnSecondColumnColor);
            btnColor3 = FindViewById<Button>(Resource.Id.btnThirdColumnColor);
            btnRejectColor = FindViewById<Button>(Resource.Id.btnRejectColor);
            btnBackgroundColor = FindViewById<Button>(Resource.Id.btnBackgroundColor);

            colorBox1 = FindViewById<View>(Resource.Id.ivColor1);
            colorBox2 = FindViewById<View>(Resource.Id.ivColor2);
            colorBox3 = FindViewById<View>(Resource.Id.ivColor3);
            ivRejectColor = FindViewById<View>(Resource.Id.ivRejectColor);
            ivBackgroundColor = FindViewById<View>(Resource.Id.ivBackground);

            lblColor1 = FindViewById<TextView>(Resource.Id.tvColor1);
            lblColor2 = FindViewById<TextView>(Resource.Id.tvColor2);
            lblColor3 = FindViewById<TextView>(Resource.Id.tvColor3);
            tvRejectColor = FindViewById<TextView>(Resource.Id.tvColor4);
            tvBackgroundColor = FindViewById<TextView>(Resource.Id.tvColor5);

            lblFontSize = FindViewById<TextView>(Resource.Id.lblDefaultFontSize);

            cbxOffer1 = FindViewById<Spinner>(Resource.Id.cbxColumn1);
            cbxOffer2 = FindViewById<Spinner>(Resource.Id.cbxColumn2);
            cbxOffer3 = FindViewById<Spinner>(Resource.Id.cbxColumn3);

            btnSaveChanges = FindViewById<Button>(Resource.Id.btnSaveChanges);
            fontSizePicker = FindViewById<NumberPicker>(Resource.Id.fontSizePicker);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Color names from Data.Colors with Yellow left out, built on first access and cached. A
        /// name's position here is the index stored for a column color.
        /// </summary>
        public static List<string> ColumnColorList
        {
            get
            {
                if (_columnColorList == null)
                {
                    _columnColorList = Data.Colors.Where(s => s.Key != "Yellow").Select(c => c.Key).ToList();
                }
                return _columnColorList;
            }
        }

        /// <summary>
        /// Built from the same filtered Data.Colors, so its indexes line up with ColumnColorList.
        /// </summary>
        public static List<Android.Graphics.Color> UIColorList
        {
            get
            {
                if (_uiColorList == null)
                {
                    List<Android.Graphics.Color> colorList = Interface.Models.Data.Colors
                        .Where(s => s.Key != "Yellow")
                        .Select(c => c.Value)
                        .ToList();

                    // Replaces the entry at index 3 with DarkRed from AppColor without changing
                    // the length, so indexes still match ColumnColorList. The filtered list needs
                    // at least four entries, or RemoveAt throws.
                    colorList.RemoveAt(3);
                    colorList.Insert(3, Interface.Models.AppColor.GetColor(Interface.Models.AppColor.AppColorType.DarkRed));

                    _uiColorList = colorList;
                }

                return _uiColorList;
            }
        }
        #endregion
        #region Events

        /// <summary>
        /// Routes by spinner identity, and position is the index in ColumnList. Any parent that is
        /// neither cbxOffer1 nor cbxOffer2 sets the third offer.
        /// </summary>
        public void OnItemSelected(AdapterView parent, View view, int position, long id)
        {
            if (this.cbxOffer1 == parent)
            {
                _currentOffer1 = position;
            }
            else if (this.cbxOffer2 == parent)
            {
                _currentOffer2 = position;
            }
            else
            {
                _currentOffer3 = position;
            }
        }

        public void OnNothingSelected(AdapterView parent) { }

        #endregion
    }

    #region Display types

    /// <summary>
    /// Carries all display preferences between this screen, SaveChanges and GetDisplaySetting.
    /// Offer and column color fields are indexes, while the reject and background colors are names.
    /// </summary>
    public class DisplaySetting
    {
        public int FirstColumnItemOfferType { get; set; }
        public int SecondColumnItemOfferType { get; set; }
        public int ThirdColumnItemOfferType { get; set; }
        public int FirstColumnCellTextColor { get; set; }
        public int SecondColumnCellTextColor { get; set; }
        public int ThirdColumnCellTextColor { get; set; }
        public int PriceFontSize { get; set; }
        public string RejectColor { get; set; }
        public string AppBackgroundColor { get; set; }
    }
    #endregion
}
