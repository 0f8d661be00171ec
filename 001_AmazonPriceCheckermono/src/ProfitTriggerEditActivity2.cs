/*
 * Edits one profit trigger of the selected category in ProfitTriggerSetManager's selected set.
 * OnCreate reads the trigger's position from the intent. OnStart fills the form from that trigger
 * through SetTriggerToUI and wires the controls once. On back, SaveChanges writes the controls
 * into the trigger and saves the manager. A numeric keypad replaces the system keyboard, and
 * DispatchTouchEvent clears focus on outside taps, which makes the rank boxes reformat through
 * FormatRank. A rank from the RankList presets is matched by its formatted text, and any other
 * rank is carried in salesRankValue1 or salesRankValue2.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Interface;
using Interface.Models;
using System.Globalization;
using System.Threading.Tasks;
using System.Linq;
using ZXing;
using AndroidX.AppCompat.Widget;
using Extensions = AmazonPriceChecker_mono.Extensions;

namespace AmazonPriceChecker_mono
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfitTriggerEditActivity2 : BaseActivity
    {
        /// <summary>
        /// Position of the edited trigger in the category's ProfitTriggerList. It stays -1 when the
        /// intent has no TriggerIndex or the conversion throws, and SaveChanges then appends a new
        /// trigger instead of overwriting one.
        /// </summary>
        private int triggerIndex = -1;
        /// <summary>
        /// Built by SetTriggerToUI in the same order as the ddSound entries, so ddSound.Selection1
        /// indexes it directly in SaveChanges.
        /// </summary>
        private List<EnumModel<AudioFilesType>> soundList;
        private bool firstLoad = true;
        private Utils.NumpadKeyboardHelper customKeyboardHelper;
        /// <summary>
        /// Set on the first OnStart so the form is filled and the control handlers are attached
        /// once, not again when the activity starts again.
        /// </summary>
        private bool componentLoad;
        /// <summary>
        /// Rank last loaded or typed for the first rank box when it is not a RankList preset;
        /// SaveChanges falls back to it when the box text matches no preset's FormattedRank.
        /// </summary>
        private ulong salesRankValue1;
        private ulong salesRankValue2;
        private EditText CurrentEditText;
        public List<String> MaxOffers = new List<string>() { "Used", "New", "All" };
        public List<String> FbaOffers = new List<string>() { "1", "2", "3", "4", "5" };
        public List<String> UsedOffers = new List<string>() { "1", "2", "3", "4", "5", "Last Visible" };
        /// <summary>
        /// The underscores are C# digit separators, so 12_50_000 is 1,250,000 and 4_00_00_000 is
        /// 40,000,000; each value is wrapped as a SalesRankItem with a ulong Rank.
        /// </summary>
        public List<SalesRankItem> RankList = new[] { 1, 30000, 50000, 60000, 100000, 125000, 150000, 200000, 250000, 300000, 350000, 400000, 450000, 500000, 650000, 700000, 750000, 800000, 900000, 1000000, 12_50_000, 15_00_000, 17_50_000, 20_00_000, 25_00_000, 30_00_000, 40_00_000, 50_00_000, 60_00_000, 80_00_000, 1_20_00_000, 1_60_00_000, 2_00_00_000, 4_00_00_000 }.Select(s => new SalesRankItem() { Rank = (ulong)s }).ToList();

        /// <summary>
        /// Position in Data.Colors, set from the stored color on load and by the picker;
        /// SaveChanges maps it back through Data.Colors.Values.
        /// </summary>
        private int selectedColorIndex;

        /// <summary>
        /// Shared by ddNewBBOff and ddAmazonOff: a dropdown position is an index into this list,
        /// and a stored value with no entry here, such as 12, makes FindIndex return -1.
        /// </summary>
        public List<SpinnerItemValue> PercantageList = new()
        {
            new SpinnerItemValue() { Title = "0%", Value = 0 },
            new SpinnerItemValue() { Title = "5%", Value = 5 },
            new SpinnerItemValue() { Title = "10%", Value = 10 },
            new SpinnerItemValue() { Title = "15%", Value = 15 },
            new SpinnerItemValue() { Title = "20%", Value = 20 },
            new SpinnerItemValue() { Title = "25%", Value = 25 },
            new SpinnerItemValue() { Title = "30%", Value = 30 },
        };

        /// <summary>
        /// Mirror the Use Only Rank and Skip buy box toggles; they are loaded from the trigger,
        /// flipped by their buttons and written back in SaveChanges.
        /// </summary>
        private bool useSalesRankOnly;
        private bool skipBB;

        [Outlet] public SelectionLayout selecteFbaOffer { get; set; }
        [Outlet] public SelectionLayout selecteUsedOffer { get; set; }
        [Outlet] public SelectionLayout selectNewOffer { get; set; }
        [Outlet] public DoubleEditBox ddSalesRank { get; set; }
        [Outlet] public DoubleEditBox txtSalesDays { get; set; }
        [Outlet] public DoubleEditBox txtMinPrice { get; set; }
        [Outlet] public DoubleDropDown ddNewBBOff { get; set; }
        [Outlet] public DoubleDropDown ddAmazonOff { get; set; }
        [Outlet] public DoubleDropDown ddSound { get; set; }
        [Outlet] public ColorPicker colorPicker { get; set; }
        [Outlet] public AppCompatCheckBox chkSelectBBLower { get; set; }
        [Outlet] public AppCompatCheckBox chkSelectBBHigher { get; set; }
        [Outlet] public AppCompatRadioButton rbIgnoreFBA { get; set; }
        [Outlet] public AppCompatRadioButton rbNotIgnoreFBA { get; set; }
        [Outlet] public AppCompatRadioButton rbCalcBasedOnFBA { get; set; }
        [Outlet] public AppCompatRadioButton rbCalcNotBasedOnFBA { get; set; }
        [Outlet] public EditText txtMessage { get; set; }
        [Outlet] public DoubleEditBox txtTargetPrice { get; set; }
        [Outlet] public AppCompatCheckBox cbHasMinMFPrice { get; set; }
        [Outlet] public AppCompatCheckBox cbAvgSalesRank { get; set; }
        [Outlet] public AppCompatCheckBox cbRequireBoth { get; set; }
        [Outlet] public Button btnUseOnlyRank { get; set; }
        [Outlet] public Button btnSkipBB { get; set; }
        [Outlet] public DoubleDropDown ddTriggers { get; set; }
        [Outlet] public Button btnCopyTrigger { get; set; }
        [Outlet] public AppCompatCheckBox cbNoSalesRank { get; set; }
        /// <summary>
        /// Inflates the layout, builds the numeric keypad whose Go key only clears focus, and
        /// converts TriggerIndex; the header shows it one-based, so index 0 reads Trigger 1. Each
        /// block reports its own exception and the activity carries on.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.ProfitTriggerEditPage2);
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("ProfitTriggerEditActivity2 crash at line 101", ex);
            }               

            var triggerIndexString = Intent.GetStringExtra("TriggerIndex");
            try
            {
                customKeyboardHelper = new Utils.NumpadKeyboardHelper(this, null, addonButtonType: Utils.AddonButtonType.B_978);
                customKeyboardHelper.GoClicked += (s, e) =>
                {
                    // Clearing focus fires the focus-loss handlers, such as FormatRank on the rank
                    // boxes.
                    CurrentFocus?.ClearFocus();
                };
                if (triggerIndexString != null)
                {
                    triggerIndex = Convert.ToInt16(triggerIndexString);
                    FindViewById<TextView>(Resource.Id.txtHeader).Text = $"Edit {TriggerManager.Current.Name} Trigger {triggerIndex + 1}";
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("ProfitTriggerEditActivity2 crash at line 117", ex);
            }            
        }

        /// <summary>
        /// Drops focus so focus-loss handlers such as FormatRank run before SaveChanges reads any
        /// text.
        /// </summary>
        private void EndEditing()
        {
            CurrentFocus?.ClearFocus();
        }

        /// <summary>
        /// Applies the main theme color to the custom controls and the Copy button, and gives each
        /// checkbox and radio button a tint list from CreateColoredRadioButton. OnStart calls it on
        /// every start.
        /// </summary>
        public void SetThemeColor()
        {
            Color mainThemeColor = Utils.ThemeHelper.GetMainThemeColor();
            selecteFbaOffer.SetThemeColor(mainThemeColor, this.Theme);
            selecteUsedOffer.SetThemeColor(mainThemeColor, this.Theme);
            selectNewOffer.SetThemeColor(mainThemeColor, this.Theme);
            ddSalesRank.SetThemeColor(mainThemeColor, this.Theme);
            txtSalesDays.SetThemeColor(mainThemeColor, this.Theme);
            txtMinPrice.SetThemeColor(mainThemeColor, this.Theme);
            ddNewBBOff.SetThemeColor(mainThemeColor, this.Theme);
            ddAmazonOff.SetThemeColor(mainThemeColor, this.Theme);
            ddSound.SetThemeColor(mainThemeColor, this.Theme);
            ddTriggers.SetThemeColor(mainThemeColor, this.Theme);
            txtTargetPrice.SetThemeColor(mainThemeColor, this.Theme);
            AmazonPriceChecker_mono.Utils.ThemeHelper.SetColoredRoundRect(btnCopyTrigger, mainThemeColor, this.Theme);

            chkSelectBBHigher.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            chkSelectBBLower.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            cbAvgSalesRank.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            cbHasMinMFPrice.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            cbNoSalesRank.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            cbRequireBoth.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            rbCalcBasedOnFBA.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            rbCalcNotBasedOnFBA.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            rbIgnoreFBA.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
            rbNotIgnoreFBA.SupportButtonTintList = Utils.ThemeHelper.CreateColoredRadioButton(mainThemeColor);
        }

        
        /// <summary>
        /// Re-enables the rank box. Whether the sales count box is enabled and Use Only Rank is
        /// shown selected comes from the stored trigger's UseOnlySalesRank, not from the
        /// useSalesRankOnly toggle.
        /// </summary>
        private void EnableFirstStep()
        {
            ddSalesRank.Enabled = true;
            ProfitTrigger trigger = ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory.ProfitTriggerList[triggerIndex];
            if (trigger.UseOnlySalesRank)
            {
                SelectionLayout.SetButtonColor(btnUseOnlyRank, ButtonColor.SelectedColor);
                txtSalesDays.Enabled = false;
            }
            else
            {
                SelectionLayout.SetButtonColor(btnUseOnlyRank, ButtonColor.UnselectedColor);
                txtSalesDays.Enabled = true;
            }
        }

        /// <summary>
        /// Greys out the count and rank inputs for No Sales Rank. It shows Use Only Rank as
        /// unselected without changing useSalesRankOnly, so SaveChanges still writes the toggle's
        /// value.
        /// </summary>
        private void DisableFirstStep()
        {
            txtSalesDays.Enabled = false;
            ddSalesRank.Enabled = false;
            SelectionLayout.SetButtonColor(btnUseOnlyRank, ButtonColor.UnselectedColor);
        }

        /// <summary>
        /// On a touch-down, a touch inside the visible custom keypad passes through without ending
        /// the edit. A touch outside the focused EditText clears its focus and hides the keypad. In
        /// both cases the event is then dispatched by the base class.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                if (customKeyboardHelper.IsVisible)
                {
                    Rect rect = new Rect();                    
                    customKeyboardHelper.KeyboardView.GetGlobalVisibleRect(rect);
                    if (rect.Contains((int)ev.RawX, (int)ev.RawY))
                    {
                        return base.DispatchTouchEvent(ev);
                    }
                }
                View view = CurrentFocus;
                if (view is EditText)
                {
                    Rect rect = new Rect();
                    view.GetGlobalVisibleRect(rect);
                    if (!rect.Contains((int)ev.RawX, (int)ev.RawY))
                    {
                        view.ClearFocus();
                        customKeyboardHelper.Hide();
                    }
                }
            }
            return base.DispatchTouchEvent(ev);
        }

        /// <summary>
        /// Makes one box the keypad's target: the box is focused and emptied, and the keypad is
        /// shown with a decimal point key.
        /// </summary>
        private void ShowKeyboardFor(EditText txt, bool forDecimal = false)
        {
            HideKeyBoard(txt, false);
            txt.RequestFocus();
            txt.Text = string.Empty;
            customKeyboardHelper.FocusedControl = txt;
            customKeyboardHelper.Show(Utils.AddonButtonType.DecimalPoint);
        }

        /// <summary>
        /// Only on the first start, and only when a trigger exists at triggerIndex, does this fill
        /// the trigger dropdown, load the form and attach handlers. Theme colors and HideKeyBoard,
        /// after a 50 ms delay, run on every start.
        /// </summary>
        protected async override void OnStart()
        {
            base.OnStart();
            var selectedCategory = ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory;
            if (!componentLoad && selectedCategory.ProfitTriggerList[triggerIndex] != null)
            {
                componentLoad = true;
                // One entry per trigger, labelled with its one-based TriggerIndex. Copy Trigger
                // uses the chosen position as an index into ProfitTriggerList, so both follow the
                // list order.
                ddTriggers.LoadData(selectedCategory.ProfitTriggerList.Select(s => string.Format("Trigger {0}", s.TriggerIndex + 1)).ToList());
                var currentItem = selectedCategory.ProfitTriggerList[triggerIndex];
                SetTriggerToUI(currentItem);

                // Focusing the message box empties it, so editing replaces the message rather than
                // adding to it.
                txtMessage.FocusChange += (object sender, View.FocusChangeEventArgs e) =>
                {
                    if (e.HasFocus)
                    {
                        txtMessage.Text = string.Empty;
                    }
                };

                colorPicker.ItemSelected += (s, e) =>
                {
                    selectedColorIndex = e;
                };

                // The toggles and boxes whose state SaveChanges reads, and Copy Trigger, which loads the trigger picked
                // in ddTriggers into the form; a typed rank is read when its box loses focus.
                btnUseOnlyRank.Click += (s, e) => { useSalesRankOnly = !useSalesRankOnly; SelectionLayout.SetButtonColor(btnUseOnlyRank, useSalesRankOnly ? ButtonColor.SelectedColor : ButtonColor.UnselectedColor); txtSalesDays.Enabled = !useSalesRankOnly; };
                btnSkipBB.Click += (s, e) => UpdateBBDiscountUI(skipBB = !skipBB);
                cbNoSalesRank.CheckedChange += (s, e) => { if (e.IsChecked) DisableFirstStep(); else EnableFirstStep(); };
                cbHasMinMFPrice.CheckedChange += (s, e) => txtMinPrice.Enabled = e.IsChecked;
                // Copies the chosen trigger's settings into the form only. triggerIndex is
                // unchanged, so SaveChanges writes them into the trigger being edited.
                btnCopyTrigger.Click += (s, e) => SetTriggerToUI(selectedCategory.ProfitTriggerList[ddTriggers.Selection1]);
                // On focus loss the typed rank is parsed and reformatted, and its number is kept
                // in salesRankValue1 or salesRankValue2 for SaveChanges.
                ddSalesRank.EditText1.FocusChange += (s, e) => { if (!e.HasFocus) FormatRank(ddSalesRank.EditText1, ref salesRankValue1); };
                ddSalesRank.EditText2.FocusChange += (s, e) => { if (!e.HasFocus) FormatRank(ddSalesRank.EditText2, ref salesRankValue2); };
            }
            SetThemeColor();
            await Task.Delay(50);
            HideKeyBoard(null,true);
        }

        /// <summary>
        /// Fills the controls from one trigger, for the first load and for Copy Trigger. A rank
        /// found in RankList shows its FormattedRank. Any other rank is shown with a thousand
        /// separator, and its raw value is kept: a stored 30000 shows the preset text, while 42000
        /// is shown separated and sets salesRankValue1 to 42000.
        /// </summary>
        private void SetTriggerToUI(ProfitTrigger currentItem)
        {
            txtSalesDays.LoadData(currentItem.SalesCount.ToString(), currentItem.SalesCount2.ToString(), true, false, null);

            var saleRank = RankList.FirstOrDefault(s => s.Rank == currentItem.SaleRank);
            string salesRank1 = string.Empty;
            if (saleRank == null)
            {
                salesRank1 = currentItem.SaleRank.WithThousandSeparator();
                salesRankValue1 = currentItem.SaleRank;
            }
            else
            {
                salesRank1 = saleRank.FormattedRank;
            }

            var saleRank2 = RankList.FirstOrDefault(s => s.Rank == currentItem.SaleRank2);
            string salesRank2 = string.Empty;
            if (saleRank2 == null)
            {
                salesRank2 = currentItem.SaleRank2.WithThousandSeparator();
                salesRankValue2 = currentItem.SaleRank2;
            }
            else
            {
                salesRank2 = saleRank2.FormattedRank;
            }

            ddSalesRank.LoadData(salesRank1, salesRank2, false, false, null);
            cbAvgSalesRank.Checked = currentItem.UseAvgRank;
            ddSalesRank.Enabled = true;

            cbRequireBoth.Checked = currentItem.RequireBothCountAndRank;
            if (currentItem.UseOnlySalesRank)
            {
                useSalesRankOnly = true;
                SelectionLayout.SetButtonColor(btnUseOnlyRank, ButtonColor.SelectedColor);

                txtSalesDays.Enabled = false;
            }
            else
            {
                useSalesRankOnly = false;
                SelectionLayout.SetButtonColor(btnUseOnlyRank, ButtonColor.UnselectedColor);
                txtSalesDays.Enabled = true;
            }
            // Only a true flag changes the box; when it is false, cbNoSalesRank keeps whatever
            // state it had.
            if (currentItem.NoSalesRank)
            {
                cbNoSalesRank.Checked = true;
                DisableFirstStep();
            }

            txtMinPrice.LoadData(currentItem.MinMFPrice.ToString(CultureInfo.InvariantCulture), string.Empty, true, true, StaticHolder.CurrencySymbol);

            cbHasMinMFPrice.Checked = currentItem.CheckMinMFPrice;
            txtMinPrice.Enabled = currentItem.CheckMinMFPrice;

            // Each offer selector holds an offer number as text or Skip, and the used offer
            // selector can also hold Last; SaveChanges parses these same strings back.
            if (currentItem.UseFBAOffer) selecteFbaOffer.SelectedValue = currentItem.FBAOfferIndex.ToString();
            else selecteFbaOffer.SelectedValue = "Skip";
            if (currentItem.IgnoreNewFBAOffers) rbIgnoreFBA.Checked = true;
            else rbNotIgnoreFBA.Checked = true;

            if (currentItem.UseLastUsedOffer) selecteUsedOffer.SelectedValue = "Last";
            else if (currentItem.UseUsedOffer) selecteUsedOffer.SelectedValue = currentItem.UsedOfferIndex.ToString();
            else selecteUsedOffer.SelectedValue = "Skip";

            if (currentItem.UseNewOffer) selectNewOffer.SelectedValue = currentItem.NewOfferIndex.ToString();
            else selectNewOffer.SelectedValue = "Skip";

            chkSelectBBHigher.Checked = currentItem.SelectUsedBBWhenHigher;
            chkSelectBBLower.Checked = currentItem.SelectUsedBBWhenLower;

            // FindIndex returns -1 when the stored discount is not one of the listed percentages.
            int percPos = PercantageList.FindIndex((item) => item.Value == currentItem.NewBBDiscount);
            ddNewBBOff.LoadData(PercantageList.Select(s => s.Title).ToList(), Selection1: percPos);

            // When the buy box discount is skipped, UpdateBBDiscountUI disables its dropdown.
            skipBB = currentItem.SkipNewBBDiscount;
            UpdateBBDiscountUI(skipBB);

            int percPos2 = PercantageList.FindIndex((item) => item.Value == currentItem.AmazonPriceDiscount);
            ddAmazonOff.LoadData(PercantageList.Select(s => s.Title).ToList(), Selection1: percPos2);

            txtTargetPrice.LoadData(currentItem.Profit.ToString(CultureInfo.InvariantCulture), null, true, true, StaticHolder.CurrencySymbol);

            rbCalcBasedOnFBA.Checked = currentItem.UseFBAFormulaForProfit;
            rbCalcNotBasedOnFBA.Checked = !currentItem.UseFBAFormulaForProfit;

            // The stored color is turned into a position in Data.Colors, and the key of that entry
            // is the label the picker shows.
            Color currentColor = currentItem.Color;
            selectedColorIndex = Data.GetColorPosition(currentColor);
            string colorText = Data.Colors.ToList()[selectedColorIndex].Key;
            colorPicker.RefreshUI(currentColor, colorText);
            
            soundList = Extensions.GetAudioSoundList(this);
            // If no sound matches AudioSound, selectedSound is null and IndexOf returns -1.
            EnumModel<AudioFilesType> selectedSound = soundList.FirstOrDefault(s => (int)s.Value == currentItem.AudioSound);
            int soundIndex = soundList.IndexOf(selectedSound);
            ddSound.LoadData(soundList.Select(s => s.Description).ToList(), Selection1: soundIndex);

            txtMessage.Text = currentItem.Info;

            // These handlers are attached again on every call, including each Copy Trigger. The
            // repeats only clear the text or set the same index, so the result stays the same.
            txtMessage.FocusChange += (object sender, View.FocusChangeEventArgs e) =>
            {
                if (e.HasFocus)
                {
                    txtMessage.Text = string.Empty;
                }
            };

            colorPicker.ItemSelected += (s, e) =>
            {
                selectedColorIndex = e;
            };            
            HideKeyBoard(null, true);
        }

        /// <summary>
        /// While the buy box is skipped, the Skip button is shown selected and the new buy box
        /// discount dropdown is disabled; otherwise the reverse.
        /// </summary>
        private void UpdateBBDiscountUI(bool skipBuyBox)
        {
            if (skipBuyBox)
            {
                SelectionLayout.SetButtonColor(btnSkipBB, ButtonColor.SelectedColor);
                ddNewBBOff.Enabled = false;
            }
            else
            {
                SelectionLayout.SetButtonColor(btnSkipBB, ButtonColor.UnselectedColor);
                ddNewBBOff.Enabled = true;
            }
        }

        /// <summary>
        /// Reformats a rank box after editing. An empty box falls back to that box's PreviousValue,
        /// then GetRank parses the text. On success the box shows the number with a thousand
        /// separator and the ref field receives it, so typing 125000 stores 125000. On -1 nothing
        /// changes.
        /// </summary>
        private void FormatRank(EditText edittext, ref ulong salesRankVariable)
        {
            string text = edittext.Text;
            if (string.IsNullOrEmpty(text))
            {
                if (ddSalesRank.EditText1 == edittext)
                {
                    text = ddSalesRank.PreviousValue1;
                }
                else if (ddSalesRank.EditText2 == edittext)
                {
                    text = ddSalesRank.PreviousValue2;
                }
            }

            int rank = GetRank(text);

            if (rank != -1)
            {
                edittext.Text = ((ulong)rank).WithThousandSeparator();
                salesRankVariable = (ulong)rank;
            }
        }

        /// <summary>
        /// Turns rank text into a number. No Rank or empty text gives 0. Text parsed with the
        /// current culture and NumberStyles.Any, which allows group separators, gives its value.
        /// Anything else, including numbers beyond int range, gives -1.
        /// </summary>
        private static int GetRank(string s)
        {
            if (s == "No Rank" || string.IsNullOrEmpty(s))
            {
                return 0;
            }
            try
            {
                int value = int.Parse(s, NumberStyles.Any, CultureInfo.CurrentCulture);
                return value;
            }
            catch (Exception)
            {

            }
            return -1;
        }

        /// <summary>
        /// Back saves the form, and SaveChanges also closes the activity.
        /// </summary>
        public override bool OnBackMenuPressed()
        {
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Writes the form into the edited trigger, or into a new trigger appended to the category
        /// when triggerIndex is -1. It then calls the manager's Save and finishes. A text field
        /// that is empty or fails to parse leaves the trigger's previous value in place.
        /// </summary>
        public void SaveChanges()
        {
            // Dropping focus first lets a rank box that is still being edited run FormatRank, so
            // the salesRankValue fields are current.
            EndEditing();
            ProfitTrigger trigger = null;
            if (triggerIndex != -1)
            {
                trigger = ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory.ProfitTriggerList[triggerIndex];
            }
            else
            {
                trigger = new ProfitTrigger();
                ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory.ProfitTriggerList.Add(trigger);
            }

            trigger.NoSalesRank = cbNoSalesRank.Checked;
            // Set the same way on every save, whatever the form shows.
            trigger.UseSaleCount = true;
            if (!string.IsNullOrEmpty(txtSalesDays.Text1) && int.TryParse(txtSalesDays.Text1, out int count))
            {
                trigger.SalesCount = count;
            }

            if (!string.IsNullOrEmpty(txtSalesDays.Text2) && int.TryParse(txtSalesDays.Text2, out int count2))
            {
                trigger.SalesCount2 = count2;
            }
            trigger.UseOnlySalesRank = useSalesRankOnly;
            // Preset text maps straight to its Rank; any other text uses the value stored by
            // FormatRank or SetTriggerToUI.
            if (!string.IsNullOrEmpty(ddSalesRank.Text1))
            {
                SalesRankItem saleSalesRankItem = RankList.FirstOrDefault(s => s.FormattedRank == ddSalesRank.Text1);
                if (saleSalesRankItem == null)
                {
                    trigger.SaleRank = salesRankValue1;
                }
                else
                {
                    trigger.SaleRank = saleSalesRankItem.Rank;
                }
            }

            if (!string.IsNullOrEmpty(ddSalesRank.Text2))
            {
                SalesRankItem saleSalesRankItem = RankList.FirstOrDefault(s => s.FormattedRank == ddSalesRank.Text2);
                if (saleSalesRankItem == null)
                {
                    trigger.SaleRank2 = salesRankValue2;
                }
                else
                {
                    trigger.SaleRank2 = saleSalesRankItem.Rank;
                }
            }

            trigger.RequireBothCountAndRank = cbRequireBoth.Checked;
            trigger.UseAvgRank = cbAvgSalesRank.Checked;           
            trigger.UseMaxOfferNumber = false;

            decimal minMfPrice = 0;
            if (!string.IsNullOrEmpty(txtMinPrice.Text) && decimal.TryParse(txtMinPrice.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out minMfPrice))
            {
                trigger.MinMFPrice = minMfPrice;
            }

            trigger.CheckMinMFPrice = cbHasMinMFPrice.Checked;

            trigger.UseFBAOffer = selecteFbaOffer.SelectedValue != "Skip";
            int.TryParse(selecteFbaOffer.SelectedValue, out int fbaOfferIndex);
            trigger.FBAOfferIndex = fbaOfferIndex;
            trigger.IgnoreNewFBAOffers = rbIgnoreFBA.Checked;            

            // TryParse leaves the index at 0 for Skip or Last, so Last saves UseUsedOffer and
            // UseLastUsedOffer as true with UsedOfferIndex 0.
            trigger.UseUsedOffer = selecteUsedOffer.SelectedValue != "Skip";
            trigger.UseLastUsedOffer = selecteUsedOffer.SelectedValue == "Last";
            int.TryParse(selecteUsedOffer.SelectedValue, out int usedOfferIndex);
            trigger.UsedOfferIndex = usedOfferIndex;

            trigger.UseNewOffer = selectNewOffer.SelectedValue != "Skip";
            int.TryParse(selectNewOffer.SelectedValue, out int newOfferIndex);
            trigger.NewOfferIndex = newOfferIndex;

            trigger.SelectUsedBBWhenLower = chkSelectBBLower.Checked;
            trigger.SelectUsedBBWhenHigher = chkSelectBBHigher.Checked;

            trigger.SkipNewBBDiscount = skipBB;
            // While skipping, the stored discount is kept rather than overwritten.
            if (!skipBB)
                trigger.NewBBDiscount = PercantageList.ElementAt(ddNewBBOff.Selection1).Value;

            // The dropdown position indexes PercantageList, so position 2 saves 10.
            trigger.AmazonPriceDiscount = PercantageList.ElementAt(ddAmazonOff.Selection1).Value;

            decimal profit = 0;
            if (!string.IsNullOrEmpty(txtTargetPrice.Text) && decimal.TryParse(txtTargetPrice.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out profit))
            {
                trigger.Profit = profit;
            }

            trigger.UseFBAFormulaForProfit = rbCalcBasedOnFBA.Checked;

            // Data.Colors is read in the same order as on load, so the index maps back to a color.
            Color color = Data.Colors.Values.ToArray()[selectedColorIndex];
            trigger.Color = color;

            // ddSound positions match soundList because the dropdown was filled from it.
            var selectedSound = soundList[ddSound.Selection1];
            trigger.AudioSound = (int)selectedSound.Value;
            trigger.Info = txtMessage.Text;

            // Save runs only after every field has been written, and Finish closes the editor.
            ProfitTriggerSetManager.Instance.Save();
            Finish();
        }
    }
}
