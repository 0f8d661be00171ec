/*
 * Runs the screen for creating or editing one price trigger in the category that
 * TriggerManager.Current holds. OnCreate binds the views, fills the spinners and default texts,
 * and then loads the controls. When editing, it loads them from TriggerManager.CurrentTrigger;
 * when creating, it loads them from the category's last trigger. The price and sales-rank fields
 * open a dialog to choose or type a value, and the colour label opens a swatch list. SetupUI makes
 * taps outside the inputs close the keyboard and reformat the rank. Saving reads every control
 * back into a trigger in OnAddButtonClick, appends it only if it is new, persists all categories
 * and closes the activity. A small generic Parcelable creator that delegates to a supplied factory
 * is also defined here.
 */
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono.Adapters;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Media;
using Android.App;
using Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Android.Content.PM;
using System.Threading.Tasks;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using Interface.Models;

namespace AmazonPriceChecker_mono
{
	/// <summary>
	/// Portrait-only activity titled "Trigger"; it reads and writes its data through
	/// TriggerManager's static Current and CurrentTrigger rather than through intent extras.
	/// </summary>
	[Activity(Label = "Trigger", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DetailTriggerActivity : BaseActivity
    {
        Spinner offerToUse;
        Spinner cbMaxOffer;
        EditText editMinPrice;
        EditText editSalesRank;
        ImageView color;
        Spinner sound;
        CheckBox enabled;
        CheckBox cbAverageSalesRank;
        TextView triggerName;
        EditText message;
        EditText txtMaxOffer;
        CheckBox ignore;
        CheckBox cbIgnoreNewFba;
        CheckBox target;
        ColorAdapter colorAdapter;
        ImageView icon;
        int previousSoundComboBoxIndex;
        /// <summary>
        /// Per-listener "already called" flags. OnSoundSelected uses the "Sound" entry to swallow
        /// the first selection event, which the spinner raises on its own when it is set up, so no
        /// sound plays just from opening the screen.
        /// </summary>
        IDictionary<string, bool> listenersCalled = new Dictionary<string, bool>
            {
                { "MinPrice", false},
                { "SalesRank", false},
                { "Sound", false }
            };

        /// <summary>
        /// Sound choices in spinner order, so a spinner position indexes straight into this list
        /// when loading or saving AudioSound.
        /// </summary>
        List<EnumModel<AudioFilesType>> soundList;
        /// <summary>
        /// Index into the full, unfiltered Interface.Models.Data.Colors values; OnAddButtonClick
        /// reads it back that way. It starts at 0 to match the first colour, which OnCreate paints
        /// as the default swatch.
        /// </summary>
        int selectedColorIndex;

        /// <summary>
        /// Positions 0, 1 and 2 of this list are what is stored in TriggerModel.MaxOfferType, so
        /// reordering it changes the meaning of saved triggers.
        /// </summary>
        string[] MaxOfferTypeList = new string[] { "All", "Used", "New" };

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.triggers_detail_nonav_layout);
            Button addNewTrigger = FindViewById<Button>(Resource.Id.addNewTrigger);
            Button cancel = FindViewById<Button>(Resource.Id.cancel);
            // Order matters here: OnAddButtonClick must update or append the trigger before
            // SaveCategories writes every category, and Finish comes last.
            addNewTrigger.Click += (s, e) =>
            {
                OnAddButtonClick();
                TriggerManager.Instance.SaveCategories(TriggerManager.Instance.CategoryList);

                Finish();
            };

            cancel.Click += (s, e) =>
            {
                Finish();
            };
            offerToUse = (Spinner)FindViewById(Resource.Id.offerToUse);
            cbMaxOffer = (Spinner)FindViewById(Resource.Id.cbMaxOffer);
            editMinPrice = (EditText)FindViewById(Resource.Id.editMinPrice);
            txtMaxOffer = (EditText)FindViewById(Resource.Id.txtMaxOffer);
            editSalesRank = (EditText)FindViewById(Resource.Id.editSalesRank);
            editMinPrice.SetNewInputType();
            txtMaxOffer.SetNewInputType();
            editSalesRank.SetNewInputType();

            color = FindViewById<ImageView>(Resource.Id.color);
            // Default swatch is the first colour, consistent with selectedColorIndex starting at
            // 0.
            ShapeDrawable border = GetCornerRect(Interface.Models.Data.Colors.Values.ToArray()[0]);
            color.SetBackgroundDrawable(border);

            TextView tvColor = FindViewById<TextView>(Resource.Id.tvColor);
            tvColor.Click += tvColor_Click;

            sound = (Spinner)FindViewById(Resource.Id.sound);
            enabled = (CheckBox)FindViewById(Resource.Id.enabled);
            cbAverageSalesRank = (CheckBox)FindViewById(Resource.Id.cbAverageSalesRank);
            message = (EditText)FindViewById(Resource.Id.message);
            ignore = (CheckBox)FindViewById(Resource.Id.ignore);
            cbIgnoreNewFba = (CheckBox)FindViewById(Resource.Id.cbIgnoreNewFba);
            triggerName = (TextView)FindViewById(Resource.Id.triggerName);
            TextView tvCategoryName = FindViewById<TextView>(Resource.Id.categoryName);

            // Walks the whole layout tree once so that taps on non-input views hide the keyboard
            // and normalise the typed rank.
            SetupUI(FindViewById(Resource.Id.firstLevelLayot));

            sound.ItemSelected += OnSoundSelected;
            editMinPrice.Touch += OnEditPriceClick;
            editSalesRank.Touch += OnEditRankTouch;

            // Defaults for a brand-new trigger; setTriggerValues overwrites them whenever there is
            // a trigger to copy from.
            editMinPrice.Text = Interface.Models.Data.Prices.Keys.ToArray()[0];
            editSalesRank.Text = Interface.Models.Data.GetRanks(Interface.Models.Data.SalesRank)[0];

            txtMaxOffer.EditorAction += (s, ev) =>
            {
                if (ev.ActionId == ImeAction.Done)
                {
                    InputMethodManager m = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    m.HideSoftInputFromWindow(editMinPrice.WindowToken, 0);
                }
            };

            // Spinner positions follow the key order of Data.Offers; OnAddButtonClick maps the
            // selected key back to a PricingTriggerType through that same dictionary.
            this.offerToUse.Adapter = this.createAdapter(Data.Offers.Keys.ToArray());
            this.cbMaxOffer.Adapter = this.createAdapter(this.MaxOfferTypeList);
            colorAdapter = new ColorAdapter(this) { FontSize = 16 };

            soundList = this.GetAudioSoundList();
            this.sound.Adapter = this.createAdapter(soundList.Select(s => s.Description).ToArray());

            var editingTrigger = TriggerManager.CurrentTrigger;
            TriggerModel lastTrigger = null;
            // The last trigger in the current category serves as a template, so a new trigger
            // starts with the previous one's settings. Only the controls are filled; a fresh
            // TriggerModel is still created on save.
            int tCount = TriggerManager.Current.Triggers.Count;
            if (tCount > 0)
            {
                lastTrigger = TriggerManager.Current.Triggers[tCount - 1];
            }

            // These two conditions exclude each other, so setTriggerValues runs at most once per
            // OnCreate.
            if (lastTrigger != null && editingTrigger == null)
            {
                setTriggerValues(lastTrigger);
            }

            if (editingTrigger != null)
            {
                setTriggerValues(editingTrigger);
            }

            // Decided after setTriggerValues, which always writes "Edit Trigger"; this resets the
            // title to "New Trigger" when the values were only copied from the last trigger.
            if (TriggerManager.CurrentTrigger == null)
            {
                FindViewById<TextView>(Resource.Id.triggerName).Text = "New Trigger";
            }
            else
            {
                FindViewById<TextView>(Resource.Id.triggerName).Text = "Edit Trigger";
            }

            tvCategoryName.Text = TriggerManager.Current.Name;

            // The max-offer listener is attached only after this pause. Selection events from the
            // spinner's first layout and from SetSelection in setTriggerValues can then arrive
            // before the listener exists. Otherwise they would replace the restored max offer with
            // 999.
            await Task.Delay(400);
            cbMaxOffer.ItemSelected += (s, e) => 
            {
                txtMaxOffer.Text = "999";
            };

        }

        /// <summary>
        /// Copies one trigger into the controls without changing the trigger itself. It is used
        /// both for editing and for pre-filling a new trigger.
        /// </summary>
        private void setTriggerValues(TriggerModel trigger)
        {

            // The enum's numeric value is used directly as a spinner position. This relies on the
            // Data.Offers key order matching the PricingTriggerType numbering.
            this.offerToUse.SetSelection((int)trigger.OfferType);
            cbMaxOffer.SetSelection(trigger.MaxOfferType);
            editMinPrice.Text = trigger.MinimumPriceValue.ToString(CultureInfo.CurrentCulture);
            txtMaxOffer.Text = trigger.MaxOfferValue.ToString();

            // A rank of 0 is shown as "No Rank", which GetRank maps back to 0 on save, so the
            // value survives a round trip.
            if (trigger.SalesRankValue == 0)
            {
                editSalesRank.Text = "No Rank";
            }
            else
            {
                editSalesRank.Text = Interface.Models.Data.RankToString(trigger.SalesRankValue);
            }

            var color = trigger.Color;

            selectedColorIndex = Interface.Models.Data.GetColorPosition(color);

            ShapeDrawable border = GetCornerRect(color);
            this.color.SetBackgroundDrawable(border);

            // If no sound matches, FirstOrDefault gives the default value, IndexOf returns -1, and
            // that -1 is what reaches SetSelection.
            var soundIndex = soundList.FirstOrDefault(s => (int)s.Value == trigger.AudioSound);
            this.sound.SetSelection(soundList.IndexOf(soundIndex));
            this.enabled.Checked = trigger.Enabled;
            this.cbAverageSalesRank.Checked = trigger.UseAvgSalesRank;
            this.ignore.Checked = trigger.EnableIgnoreFBAOffers;
            this.cbIgnoreNewFba.Checked = trigger.EnableIgnoreNewFBAOffers;
            this.message.Text = trigger.Info;

            this.triggerName.Text = "Edit Trigger";
            // Subscribed once per screen, because setTriggerValues runs at most once per OnCreate.
            // The Done key closes the keyboard for the message field.
            this.message.EditorAction += (s, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    InputMethodManager m = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    m.HideSoftInputFromWindow(message.WindowToken, 0);
                }
            };
        }

        /// <summary>
        /// The swatch list is built by colorAdapter, while the click handler resolves rows against
        /// Colors with "Yellow" removed. The adapter's rows must therefore line up with that
        /// filtered order.
        /// </summary>
        private void tvColor_Click(object sender, EventArgs e)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
            builder.SetAdapter(colorAdapter, (sen, earg) =>
            {
                // Example: with colours [A, B, Yellow, C], tapping row 2 picks C. GetColorPosition
                // then converts C back into a position in the unfiltered collection for
                // selectedColorIndex.
                var clrs = Interface.Models.Data.Colors.Where(s => s.Key != "Yellow");
                Color clr = clrs.Select(s => s.Value).ToArray()[earg.Which];
                selectedColorIndex = Interface.Models.Data.GetColorPosition(clr);

                ShapeDrawable border = GetCornerRect(clr);
                color.SetBackgroundDrawable(border);
            });

            builder.Show();
        }

        /// <summary>
        /// Acts only on finger-up, so one tap opens one dialog. The dialog offers choosing a preset
        /// price or typing one.
        /// </summary>
        private void OnEditPriceClick(Object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Up)
            {
                editMinPrice.RequestFocus();
                var types = new string[] { "Select", "Type" };
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                builder.SetTitle(Resource.String.priceType);
                var basicAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SelectDialogItem, types);
                basicAdapter.SetDropDownViewResource(Resource.Layout.CustomSpinner);
                builder.SetAdapter(basicAdapter, HandleInputTypePriceSelected);

                Android.App.AlertDialog dialog = builder.Create();
                dialog.SetCanceledOnTouchOutside(true);
                dialog.Show();
            }
        }

        /// <summary>
        /// Row 0 shows the preset list. Row 1 clears the field, raises the keyboard and adds a Done
        /// handler that hides the keyboard again.
        /// </summary>
        private void HandleInputTypePriceSelected(Object sender, DialogClickEventArgs e)
        {
            switch (e.Which)
            {
                case 0:
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                    var basicAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, Interface.Models.Data.Prices.Keys.ToArray());
                    builder.SetAdapter(basicAdapter, HandlePriceSelecting);
                    builder.Show();
                    break;
                case 1:
                    editMinPrice.RequestFocus();
                    InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.ShowSoftInput(editMinPrice, ShowFlags.Implicit);
                    editMinPrice.Text = string.Empty;
                    editMinPrice.EditorAction += (s, ev) =>
                    {
                        if (ev.ActionId == ImeAction.Done)
                        {
                            InputMethodManager m = (InputMethodManager)GetSystemService(Context.InputMethodService);
                            m.HideSoftInputFromWindow(editMinPrice.WindowToken, 0);
                        }
                    };
                    break;
            }
        }

        /// <summary>
        /// Indexes the same Prices key array the list was built from, so the tapped row maps to the
        /// text shown in it.
        /// </summary>
        private void HandlePriceSelecting(object sender, DialogClickEventArgs e)
        {
            var prices = Interface.Models.Data.Prices.Keys.ToArray();
            var price = prices[e.Which];

            editMinPrice.Text = price;
        }

        /// <summary>
        /// Same two-step flow as the price field, but for the sales-rank field.
        /// </summary>
        private void OnEditRankTouch(Object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Up)
            {
                editSalesRank.RequestFocus();
                var types = new string[] { "Select", "Type" };
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                builder.SetTitle(Resource.String.priceType);
                var basicAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SelectDialogItem, types);
                basicAdapter.SetDropDownViewResource(Resource.Layout.CustomSpinner);
                builder.SetAdapter(basicAdapter, HandleRankInputTypePriceSelected);

                Android.App.AlertDialog dialog = builder.Create();
                dialog.SetCanceledOnTouchOutside(true);
                dialog.Show();
            }
        }

        private void HandleRankInputTypePriceSelected(Object sender, DialogClickEventArgs e)
        {
            switch (e.Which)
            {
                case 0:
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                    var basicAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, Interface.Models.Data.GetRanks(Interface.Models.Data.SalesRank));
                    builder.SetAdapter(basicAdapter, HandleRankSelecting);
                    builder.Show();
                    break;
                case 1:
                    editSalesRank.RequestFocus();
                    InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.ShowSoftInput(editSalesRank, ShowFlags.Implicit);
                    editSalesRank.Text = string.Empty;
                    // Removing the handler before adding it keeps exactly one subscription,
                    // however many times "Type" is chosen.
                    editSalesRank.EditorAction -= EditSalesRank_EditorAction;
                    editSalesRank.EditorAction += EditSalesRank_EditorAction;
                    break;
            }
        }

        /// <summary>
        /// On Done, the keyboard closes and the typed text is rewritten through FormatRank. An
        /// unreadable entry is therefore replaced by the text RankToString gives for 0.
        /// </summary>
        private void EditSalesRank_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
            {
                InputMethodManager m = (InputMethodManager)GetSystemService(Context.InputMethodService);
                m.HideSoftInputFromWindow(editSalesRank.WindowToken, 0);
                FormatRank(editSalesRank);
            }
        }

        /// <summary>
        /// Recomputes the same GetRanks list the dialog showed, so e.Which indexes the row the user
        /// tapped.
        /// </summary>
        private void HandleRankSelecting(object sender, DialogClickEventArgs e)
        {
            var ranks = Interface.Models.Data.GetRanks(Interface.Models.Data.SalesRank);
            var rank = ranks[e.Which];

            editSalesRank.Text = rank;
        }

        /// <summary>
        /// The first call only sets the flag. Every later selection previews the chosen sound
        /// through StaticHolder.SoundEngine, or reports a crash if the engine is missing.
        /// Exceptions are reported rather than rethrown, so a playback failure cannot close the
        /// screen.
        /// </summary>
        private void OnSoundSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (listenersCalled["Sound"])
                {
                    var audio = soundList[e.Position].Value;
                    if (StaticHolder.SoundEngine != null)
                    {
                        StaticHolder.SoundEngine.PlaySound(audio);
                    }
                    else
                    {
                        StaticHolder.ReportCrash("OnSoundSelected: line 374", new NullReferenceException("SoundEngine is null"), 384, nameof(OnSoundSelected));
                    }

                }
                else
                {
                    listenersCalled["Sound"] = true;
                }

            }
            catch (Exception ec)
            {
                StaticHolder.ReportCrash("OnSoundSelected: line 386", ec, 394, nameof(OnSoundSelected));
            }
        }


        /// <summary>
        /// Writes every control into the trigger. When editing, it changes CurrentTrigger in place;
        /// otherwise it builds a new TriggerModel that is appended at the end. It does not persist
        /// anything; the save button calls SaveCategories afterwards.
        /// </summary>
        private void OnAddButtonClick()
        {
            var trigger = TriggerManager.CurrentTrigger == null ? new TriggerModel() : TriggerManager.CurrentTrigger;
            trigger.Enabled = true;
            // The spinner's selected text is the key into Data.Offers, whose value is cast to the
            // enum.
            trigger.OfferType = (PricingTriggerType)Interface.Models.Data.Offers[(string)offerToUse.SelectedItem];
            trigger.MaxOfferType = cbMaxOffer.SelectedItemPosition;
            // An empty or non-integer max offer falls back to 999: "150" stores 150, while "" or
            // "12abc" stores 999.
            if (String.IsNullOrEmpty(txtMaxOffer.Text))
            {
                trigger.MaxOfferValue = 999;
            }
            else
            {
                int iMaxOffer = 999;
                if (int.TryParse(txtMaxOffer.Text, out iMaxOffer))
                {
                    trigger.MaxOfferValue = iMaxOffer;
                }
                else
                {
                    trigger.MaxOfferValue = 999;
                }

            }
            trigger.MinimumPriceValue = GetPrice();
            trigger.SalesRankValue = GetRank(this.editSalesRank.Text);
            trigger.EnableIgnoreFBAOffers = this.ignore.Checked;
            trigger.EnableIgnoreNewFBAOffers = this.cbIgnoreNewFba.Checked;
            // selectedColorIndex indexes the unfiltered Colors values, the same ordering
            // GetColorPosition produced.
            var selectedColor = Interface.Models.Data.Colors.Values.ToArray()[selectedColorIndex];
            trigger.Color = selectedColor;
            var soundKVP = soundList[sound.SelectedItemPosition];
            trigger.AudioSound = (int)soundKVP.Value;
            trigger.Info = message.Text;
            trigger.Enabled = enabled.Checked;
            trigger.UseAvgSalesRank = cbAverageSalesRank.Checked;

            var editingTrigger = TriggerManager.CurrentTrigger;

            // Only new triggers are added; an edited trigger is already in the list and was
            // changed in place.
            if (editingTrigger == null)
            {
                TriggerManager.Current.Triggers.Add(trigger);
            }

            SetResult(Result.Ok);
        }

        /// <summary>
        /// Builds a swatch: a rectangle filled and stroked in the given colour, with its outline
        /// corners rounded by a 10-pixel CornerPathEffect.
        /// </summary>
        private ShapeDrawable GetCornerRect(Color color)
        {
            var border = new ShapeDrawable(new RectShape());
            border.Paint.Color = color;
            border.Paint.SetStyle(Paint.Style.FillAndStroke);
            border.Paint.StrokeWidth = 1f;
            border.Paint.SetPathEffect(new CornerPathEffect(10f));

            return border;
        }


        /// <summary>
        /// Spinner adapter that uses the support dropdown item layout for the closed spinner and
        /// CustomSpinner for the open list.
        /// </summary>
        public Android.Widget.ArrayAdapter createAdapter(string[] array)
        {


            Android.Widget.ArrayAdapter spinnerArrayAdapter = new Android.Widget.ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, array);

            spinnerArrayAdapter.SetDropDownViewResource(Resource.Layout.CustomSpinner);

            return spinnerArrayAdapter;
        }

        /// <summary>
        /// Turns the price text into a decimal using the current culture. Any "." is first swapped
        /// for the culture's currency decimal separator. For example, under German settings "12.50"
        /// becomes "12,50", which parses as 12.50. Because only a decimal point is allowed, text
        /// with a sign or thousands separator fails to parse and gives 0.
        /// </summary>
        decimal GetPrice()
        {
            var result = 0m;
            string price = editMinPrice.Text.Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
            decimal.TryParse(price, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out result);
            return result;
        }

        /// <summary>
        /// "No Rank" and empty text map to 0. Otherwise NumberStyles.Any with the current culture
        /// accepts group separators, so "10,000" under English settings gives 10000. A negative or
        /// non-numeric entry throws, is reported, and yields 0.
        /// </summary>
        static ulong GetRank(string s)
        {
            if (s == "No Rank" || string.IsNullOrEmpty(s))
                return 0;

            try
            {
                ulong rank;
                rank = ulong.Parse(s, NumberStyles.Any, CultureInfo.CurrentCulture);
                return rank;
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash($"GetRank {s} {CultureInfo.CurrentCulture}", ex, 515, nameof(GetRank));
                return 0;
            }
        }

        /// <summary>
        /// Hides the keyboard through the focused view's window token. If nothing has focus, it
        /// falls back to the root view's token. Failures are reported instead of thrown.
        /// </summary>
        private void HideSoftKeyboard()
        {
            //hide the soft keyboard
            try
            {
                var inputMethodManager = (InputMethodManager)GetSystemService(Activity.InputMethodService);

                if (inputMethodManager != null)
                {
                    if (CurrentFocus != null)
                    {
                        inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
                    }
                    else
                    {
                        var windowtoken = this.Window.DecorView.RootView.WindowToken;

                        if (windowtoken != null)
                        {
                            inputMethodManager.HideSoftInputFromWindow(windowtoken, 0);
                        }
                    }
                }
                else
                {
                    StaticHolder.ReportCrash($"HideSoftKeyboard: ", new NullReferenceException("inputMethodManager is null"), 540, nameof(HideSoftKeyboard));
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash($"HideSoftKeyboard: 544 ", ex, 546, nameof(HideSoftKeyboard));
            }
        }

        /// <summary>
        /// Recursive walk over the view tree. Each view that is not an input, button, checkbox,
        /// spinner, scroll view, the top header layout or the category label gets a touch handler.
        /// On finger-up that handler hides the keyboard and reformats the rank. Layout containers
        /// also receive the handler and then recurse into their children.
        /// </summary>
        public void SetupUI(View view)
        {
            TextView tvCategoryName = FindViewById<TextView>(Resource.Id.categoryName);
            LinearLayout triggerDetailTop = FindViewById<LinearLayout>(Resource.Id.triggerDetailTop);
            //Set up touch listener for non-text box views to hide keyboard.
            if (!(view is EditText) && !(view is Button) && !(view == triggerDetailTop) && !(view == tvCategoryName) && !(view is CheckBox) && !(view is Spinner) && !(view is ScrollView))
            {
                view.Touch += (sender, e) =>
                {
                    if (e.Event.Action == MotionEventActions.Up)
                    {
                        HideSoftKeyboard();
                        FormatRank(editSalesRank);
                    }
                };
            }

            //If a layout container, iterate over children and seed recursion.
            if (view is ViewGroup)
            {
                for (int i = 0; i < ((ViewGroup)view).ChildCount; i++)
                {
                    View innerView = ((ViewGroup)view).GetChildAt(i);

                    SetupUI(innerView);
                }
            }
        }

        /// <summary>
        /// Normalises rank text by parsing it with GetRank and writing back RankToString of the
        /// result. Empty or unreadable text becomes RankToString(0), not "No Rank".
        /// </summary>
        private void FormatRank(EditText edittext)
        {
            var rank = GetRank(edittext.Text);
            edittext.Text = Interface.Models.Data.RankToString(rank);
        }
    }

    /// <summary>
    /// Parcelable creator for any Java object type T. It lets a Parcelable class supply its CREATOR
    /// by passing a factory delegate instead of writing a dedicated creator class.
    /// </summary>
    public sealed class GenericParcelableCreator<T> : Java.Lang.Object, IParcelableCreator
    where T : Java.Lang.Object, new()
    {
        /// <summary>
        /// Factory that rebuilds one T from a parcel; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly Func<Parcel, T> _createFunc;

        public GenericParcelableCreator(Func<Parcel, T> createFromParcelFunc)
        {
            this._createFunc = createFromParcelFunc;
        }

        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return this._createFunc(source);
        }

        /// <summary>
        /// Allocates an array of T with the requested length and leaves every slot empty for the
        /// caller to fill.
        /// </summary>
        public Java.Lang.Object[] NewArray(int size)
        {
            return new T[size];
        }
    }



}
