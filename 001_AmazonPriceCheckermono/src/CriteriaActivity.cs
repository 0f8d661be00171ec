/*
 * Edits the basic trigger criteria for the media type of the current category. The screen has
 * eight rows, each pairing a price spinner, a sales-rank spinner and an enable checkbox, plus a
 * pricing-trigger spinner, three offer and rank checkboxes and a no-rank price field. Values come
 * from the shared CriteriaGroup held by StaticHolder.Engine, whose PriceRankCrit array is indexed
 * by the media type as an int. OnCreate finds the checkboxes, runs Init, fills the row lists,
 * binds adapters and then loads the rows through TapMediaRadioButton. Edits go back into the
 * group, and on to SaveBasicTriggerToPreference, only on OK.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Interface;
using Interface.Models;
using Android.Views;
using System.Collections.Generic;
using System.Drawing;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "Criteria", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Exported = true)]
    public class CriteriaActivity : BaseActivity
    {
        #region Fields
        /// <summary>
        /// Media type whose criteria the widgets currently show; SaveChangesForMedia writes to this
        /// slot.
        /// </summary>
        private MediaType _currentMedia;
        List<Spinner> _spinnerPrices;
        List<Spinner> _spinnerSalesRanks;
        List<CheckBox> triggerCheckboxes;

        Spinner _spinnerTriggerPricing;
        CheckBox _cbIgnoreFBAOffers;
        CheckBox _cbAverageSalesRank;
        CheckBox _cbIgnoreNewFBAOffer;
        CheckBox _cbNoRankTriggerPrice;
        EditText _txtNoRankTriggerPrice;

        /// <summary>
        /// Same object as StaticHolder.Engine.CriteriaGroup at the time Init runs. All reads and
        /// writes on this screen go through it.
        /// </summary>
        CriteriaGroupsClass _criteriaGroups;
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Must run after the checkboxes and text field are found, because it writes their state.
        /// It must also run before the row binding, because it creates the three lists that binding
        /// fills. A missing group is created here.
        /// </summary>
        private void Init(MediaType inputMedia)
        {
            _currentMedia = inputMedia;

            if (StaticHolder.Engine.CriteriaGroup == null)
            {
                StaticHolder.Engine.CriteriaGroup = new CriteriaGroupsClass();
            }
            _criteriaGroups = StaticHolder.Engine.CriteriaGroup;

            // NoRankPrice is shown in the current culture; SaveChangesForMedia later parses it
            // back with Convert.ToInt32.
            _txtNoRankTriggerPrice.Text = _criteriaGroups.PriceRankCrit[(int)_currentMedia].NoRankPrice.ToString(System.Globalization.CultureInfo.CurrentCulture);

            _spinnerPrices = new List<Spinner>();
            _spinnerSalesRanks = new List<Spinner>();
            triggerCheckboxes = new List<CheckBox>();
            _cbIgnoreFBAOffers.Checked = _criteriaGroups.PriceRankCrit[(int)_currentMedia].IgnoreFBAOffer;
            _cbAverageSalesRank.Checked = _criteriaGroups.PriceRankCrit[(int)_currentMedia].UseAverageSalesRank;

            _cbNoRankTriggerPrice.Checked = _criteriaGroups.PriceRankCrit[(int)_currentMedia].EnableNoRank;
            _cbIgnoreNewFBAOffer.Checked = _criteriaGroups.PriceRankCrit[(int)_currentMedia].IgnoreNewFBAOffer;
        }
        #endregion

        #region Override Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.criteria);
            FixHeaderForSmallScreen();

            _cbAverageSalesRank = (CheckBox)FindViewById(Resource.Id.cb_average_sales_rank);
            _cbNoRankTriggerPrice = (CheckBox)FindViewById(Resource.Id.cb_no_rank_trigger_price);
            _cbIgnoreFBAOffers = (CheckBox)FindViewById(Resource.Id.cb_ignore_fba);
            _cbIgnoreNewFBAOffer = (CheckBox)FindViewById(Resource.Id.cb_ignore_new_fba);
            _txtNoRankTriggerPrice = (EditText)FindViewById(Resource.Id.txt_specific_price);
            _txtNoRankTriggerPrice.SetNewInputType();

            Button btnOK = FindViewById<Button>(Resource.Id.button1);
            Button btnCancel = FindViewById<Button>(Resource.Id.button2);

            // OK stores the edits for the shown media and hands the whole criteria array to
            // SaveBasicTriggerToPreference. It then replaces the shared group with a new instance
            // before closing.
            btnOK.Click += (s, e) =>
            {
                SaveChanges();
                StaticHolder.Engine.CriteriaGroup = new CriteriaGroupsClass();
                Finish();
            };

            // Cancel closes without calling SaveChanges, so the spinner and checkbox edits are
            // neither copied into the group nor persisted.
            btnCancel.Click += (s, e) =>
            {
                Finish();
            };

            // Without a current category, Init cannot run, so the screen closes before the
            // binding below.
            if (TriggerManager.Current != null)
            {
                var txtTitle = FindViewById<TextView>(Resource.Id.activity_title);
                txtTitle.Text = TriggerManager.Current.Name;

                var mediaType = (MediaType)Enum.ToObject(typeof(MediaType), TriggerManager.Current.MediaTypeId);
                Init(mediaType);
            }
            else
            {
                Finish();
                return;
            }

            //Array Binding
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_one));
            // The eight price, rank and checkbox entries must stay in the same order, because
            // LoadSpinnerData and SaveChangesForMedia pair them by index.
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_two));
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_three));
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_four));
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_five));
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_six));
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_seven));
            _spinnerPrices.Add((Spinner)FindViewById(Resource.Id.spinner_price_eight));

            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_one));
            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_two));
            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_three));
            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_four));
            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_five));
            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_six));
            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_seven));
            _spinnerSalesRanks.Add((Spinner)FindViewById(Resource.Id.spinner_sales_rank_eight));

            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_one));
            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_two));
            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_three));
            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_four));
            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_five));
            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_six));
            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_seven));
            triggerCheckboxes.Add((CheckBox)FindViewById(Resource.Id.ch_trigger_eight));

            _spinnerTriggerPricing = (Spinner)FindViewById(Resource.Id.spinner_trigger_pricing);

            //Array Adapter
            var priceAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, _criteriaGroups.PriceArray);
            // One adapter is shared by all eight price spinners, so each spinner position is an
            // index into PriceArray.
            priceAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            foreach (var spinner in _spinnerPrices)
            {
                spinner.Adapter = priceAdapter;
            }

            // Rank strings are reformatted for display only. The stored value is the selected
            // position, not the text.
            var rankAdapter = new ArrayAdapter(
                this, 
                Android.Resource.Layout.SimpleSpinnerItem, 
                ConvertRankToCurrentCulture(_criteriaGroups.RankArray));

            rankAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            foreach (var spinner in _spinnerSalesRanks)
            {
                spinner.Adapter = rankAdapter;
            }

            var pricingTriggers = new ArrayAdapter(this, Resource.Layout.item_trigger, Interface.PricingTriggerTypeExtension.PricingArray as System.Collections.IList);
            pricingTriggers.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            _spinnerTriggerPricing.Adapter = pricingTriggers;

            // save is false here because nothing has been edited yet, so this call only loads the
            // stored rows into the widgets.
            TapMediaRadioButton(_currentMedia, false);

            //only to avoid default foucs on EditText
            Window.SetSoftInputMode(SoftInput.StateHidden);
            _spinnerPrices[0].Focusable = true;
            _spinnerPrices[0].RequestFocus();
            _txtNoRankTriggerPrice.ClearFocus();
        }

        /// <summary>
        /// Parses each entry with the invariant culture and rewrites it with thousands separators
        /// in the current culture: "1000000" becomes "1,000,000" under en-US and "1.000.000" under
        /// de-DE. Null, empty and zero entries all come out as an empty string. A non-numeric entry
        /// makes double.Parse throw.
        /// </summary>
        string[] ConvertRankToCurrentCulture(string[] array)
        {
            var newArray = array.Select(s =>
            string.IsNullOrEmpty(s) ? 0 : double.Parse(s, System.Globalization.CultureInfo.InvariantCulture));

            var newArray1 = newArray.Select(s => s == 0 ? string.Empty : s.ToString("#,0", System.Globalization.CultureInfo.CurrentCulture));
            return newArray1.ToArray();
        }

        /// <summary>
        /// Screens at most 480 pixels wide get the three column headers shrunk to 16sp. For
        /// example, a 480x800 display qualifies and a 720x1280 one does not.
        /// </summary>
        private void FixHeaderForSmallScreen()
        {
            var display = this.WindowManager.DefaultDisplay;
            var size = new Android.Graphics.Point();
            display.GetSize(size);

            if (size.X <= 480)
            {
                this.FindViewById<TextView>(Resource.Id.eightAndOver).SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
                this.FindViewById<TextView>(Resource.Id.sixAndOver).SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
                this.FindViewById<TextView>(Resource.Id.fourAndOver).SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            var appRootView = FindViewById<LinearLayout>(Resource.Id.rootView);
            appRootView.RequestFocus();
        }
        #endregion

        #region OnClick Events
        /// <summary>
        /// With save set, the widgets' state is stored under the old media before the new media's
        /// rows are loaded. _currentMedia is updated last, so the save still targets the previous
        /// slot.
        /// </summary>
        void TapMediaRadioButton(MediaType media, bool save)
        {
            if (save)
            {
                SaveChangesForMedia(_currentMedia);
            }

            LoadSpinnerData(media);

            _currentMedia = media;
        }
        #endregion

        #region Private Methods2
        /// <summary>
        /// Assumes CritPriceIndex, CritRankIndex and IsTriggerEnabled each hold at least as many
        /// entries as there are rows, here eight. TriggerType is used directly as the pricing
        /// spinner's position.
        /// </summary>
        void LoadSpinnerData(MediaType media)
        {
            for (int i = 0; i < _spinnerPrices.Count; i++)
            {
                _spinnerPrices[i].SetSelection(_criteriaGroups.PriceRankCrit[(int)media].CritPriceIndex[i]);
                _spinnerSalesRanks[i].SetSelection(_criteriaGroups.PriceRankCrit[(int)media].CritRankIndex[i]);
                triggerCheckboxes[i].Checked = _criteriaGroups.PriceRankCrit[(int)media].IsTriggerEnabled[i];
            }

            _spinnerTriggerPricing.SetSelection((int)_criteriaGroups.PriceRankCrit[(int)media].TriggerType);
        }

        /// <summary>
        /// Hands the whole PriceRankCrit array, with the slots for all media types, to
        /// SaveBasicTriggerToPreference.
        /// </summary>
        void SaveChanges()
        {
            SaveChangesForMedia(_currentMedia);
            _criteriaGroups.SaveBasicTriggerToPreference(_criteriaGroups.PriceRankCrit);
        }

        /// <summary>
        /// Reverse of LoadSpinnerData: each row's selected positions and checkbox state go back
        /// into the slot for the given media.
        /// </summary>
        void SaveChangesForMedia(MediaType media)
        {
            for (int i = 0; i < _spinnerPrices.Count; i++)
            {
                _criteriaGroups.PriceRankCrit[(int)media].CritPriceIndex[i] = _spinnerPrices[i].SelectedItemPosition;
                _criteriaGroups.PriceRankCrit[(int)media].CritRankIndex[i] = _spinnerSalesRanks[i].SelectedItemPosition;
                _criteriaGroups.PriceRankCrit[(int)media].IsTriggerEnabled[i] = triggerCheckboxes[i].Checked;
            }

            // An ArrayAdapter reports an item's position as its id, so this maps the spinner
            // position straight back to PricingTriggerType, just as LoadSpinnerData maps it
            // forward.
            _criteriaGroups.PriceRankCrit[(int)media].TriggerType = (Interface.PricingTriggerType)_spinnerTriggerPricing.SelectedItemId;
            _criteriaGroups.PriceRankCrit[(int)media].IgnoreFBAOffer = _cbIgnoreFBAOffers.Checked;
            _criteriaGroups.PriceRankCrit[(int)media].IgnoreNewFBAOffer = _cbIgnoreNewFBAOffer.Checked;
            _criteriaGroups.PriceRankCrit[(int)media].UseAverageSalesRank = _cbAverageSalesRank.Checked;

            _criteriaGroups.PriceRankCrit[(int)media].EnableNoRank = _cbNoRankTriggerPrice.Checked;
            _criteriaGroups.PriceRankCrit[(int)media].IgnoreNewFBAOffer = _cbIgnoreNewFBAOffer.Checked;

            // Text that is not a whole number, such as an empty field or "12.5", makes
            // Convert.ToInt32 throw, and 100 is stored instead.
            try
            {
                _criteriaGroups.PriceRankCrit[(int)media].NoRankPrice = Convert.ToInt32(_txtNoRankTriggerPrice.Text);
            }
            catch (Exception)
            {
                _criteriaGroups.PriceRankCrit[(int)media].NoRankPrice = 100;
            }
        }
        #endregion
    }

}
