/*
 * Highlights the price cell that a user or a profit trigger selects in a scanner's price table,
 * and shows the matching profit in a profit view and its caption label. RefreshProfit is the
 * shared path: it parses the tapped label's price, moves the highlight from the previously
 * selected label to the new one, maps the label to an offer type and row, and asks
 * StaticHolder.GetProfit for the profit. The tap handlers then run the engine's profit-trigger
 * check and color the header. The trigger and refresh paths pick the cell themselves. Selection
 * type, fulfilment type and row indexes are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    /// <summary>
    /// Keeps one highlighted label at a time: before another label is highlighted, the previous one
    /// gets its saved background and text color back.
    /// </summary>
    public class PriceHighlight
    {
        /// <summary>
        /// Engine that runs the profit-trigger check; only HighlightBuyBoxAndAmazonPrice checks it
        /// for null, and Dispose clears it.
        /// </summary>
        [Weak]
        Interface.IEngine engine;
        Activity act;
        private HeaderHelper headerHelper;

        /// <summary>
        /// Looks up the profit view and its caption either in the activity or, when parentLayout is
        /// given, inside that layout. headerHelper may be null, and then no header decision color
        /// is set by the tap handlers.
        /// </summary>
        public PriceHighlight(Android.App.Activity act, Interface.IEngine engine, View parentLayout = null,HeaderHelper headerHelper = null)
        {
            this.act = act;
            this.engine = engine;
            this.headerHelper = headerHelper;
            if (parentLayout == null)
            {
                _tvProfit = (TextView)act.FindViewById(Resource.Id.tvProfit);
                tvProfitLabel = (TextView)act.FindViewById(Resource.Id.tvProfitLabel);
            }
            else
            {
                _tvProfit = (TextView)parentLayout.FindViewById(Resource.Id.tvProfit);
                tvProfitLabel = (TextView)parentLayout.FindViewById(Resource.Id.tvProfitLabel);
            }
        }

        /// <summary>
        /// The label currently highlighted; its look from before the highlight is kept in the next
        /// two properties so SetBkgDrawable can put it back.
        /// </summary>
        public TextView LastSelectedPriceLabel { get; private set; }

        public Drawable LastSelectedPriceBackground { get; private set; }

        /// <summary>
        /// Packed ARGB int taken from CurrentTextColor; SetBkgDrawable matches it against a fixed
        /// set of values.
        /// </summary>
        public int LastSelectedPriceColor { get; private set; }

        /// <summary>
        /// Row of the cell to highlight; HighlightTargetPriceBasedOnProfitTrigger sets it to -3
        /// when the chosen offer is one of the three standalone labels rather than a table row.
        /// </summary>
        public static int SelectedCellIndexToHighlight { get; set; }
        /// <summary>
        /// Row last chosen by a tap; refreshes with userInitiated false leave it alone, so
        /// DisplayProfitforBasic_AdvTriggers can prefer the user's row.
        /// </summary>
        public static int UserLastSelectedCellIndex { get; set; }
        public static ItemOfferType LastSelectedItemType { get; set; }
        public static FBAItemOfferType LastSelectedFbaType { get; set; }
        /// <summary>
        /// Price text treated as missing; HighlightBuyBoxAndAmazonPrice ignores a label that shows
        /// it.
        /// </summary>
        public const string NA = "--";
        /// <summary>
        /// Profit from the most recent GetProfit call or trigger; every display path reads
        /// FBAProfitDisplay, ProfitCalcType and Value from it.
        /// </summary>
        public static Interface.ProfitType profitValue = new Interface.ProfitType();

        TextView _txtListPrice,_txtAmazonPrice,tvNewBuyBox,_tvProfit,tvProfitLabel;
        /// <summary>
        /// Supplies the three standalone price labels. RefreshProfit compares the sender against
        /// them by reference, so until this is called every sender is handled as a table cell.
        /// </summary>
        public void SetCommonPriceUI(TextView _txtListPrice, TextView _txtAmazonPrice, TextView tvNewBuyBox)
        {
            this._txtListPrice = _txtListPrice;
            this._txtAmazonPrice = _txtAmazonPrice;
            this.tvNewBuyBox = tvNewBuyBox;
        }

        /// <summary>
        /// Returns the profit value as text, or an empty string when the sender is not a TextView,
        /// has no text, or its price can't be parsed; targetPrice stays zero on those early
        /// returns. The number parsed from the label only decides whether the method goes on; the
        /// profit itself comes from GetProfit.
        /// </summary>
        private string RefreshProfit(object sender, out decimal targetPrice, bool userInitiated = true,
            bool shouldHighlight = true, bool? forceToUseFBAProfitCalculation = null)
        {
            targetPrice = decimal.Zero;
            var label = sender as TextView;
            if (label == null)
                return string.Empty;

            if (string.IsNullOrEmpty(label.Text))
                return string.Empty;

            // Keeps the text before any "(", trims one leading and one trailing '.', then drops
            // "$": for "$12.50 (3)" the text before the bracket is "$12.50 ", no dot is trimmed,
            // and "12.50 " is what gets parsed.
            string x = label.Text.Contains("(") ? label.Text.Substring(0, label.Text.IndexOf("(")) : label.Text;
            if (x[0] == '.')
            {
                x = x.Substring(1, x.Length - 1);
            }

            if (x[x.Length - 1] == '.')
            {
                x = x.Substring(0, x.Length - 1);
            }

            x = x.Replace("$", string.Empty);

            double lPrice;
            // NumberStyles.Any with the invariant culture accepts group separators and surrounding
            // spaces, so "12.50 " parses as 12.5; decimal.Parse with the Currency style is tried
            // only when that fails, and any exception there ends with an empty result.
            if (!double.TryParse(x, NumberStyles.Any, CultureInfo.InvariantCulture,
                    out lPrice))
            {
                try
                {
                    lPrice = (double) decimal.Parse(x, NumberStyles.Currency,
                        CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    return string.Empty;
                }
            }

            // The old label is restored before the new one is recorded, because HighlightView
            // overwrites the saved background and color with the new label's. With shouldHighlight
            // false the label is only recorded and the caller handles the visuals.
            if (LastSelectedPriceLabel != label)
            {
                if (LastSelectedPriceLabel != null && shouldHighlight)
                {
                    SetBkgDrawable(LastSelectedPriceLabel, LastSelectedPriceBackground, LastSelectedPriceColor);
                }

                LastSelectedPriceLabel = label;
                if (shouldHighlight)
                {
                    if (!string.IsNullOrEmpty(label.Text))
                        HighlightView(label);
                }
            }

            // For table cells pt.X is passed on as the row index and pt.Y as the column; the
            // standalone labels below use row 0 instead.
            Android.Graphics.Point pt = (Android.Graphics.Point) label.Tag;
            ItemOfferType lastSelectedItemType;
            FBAItemOfferType lastSelectedFbaType;
            string outputText;

            // The standalone labels map to fixed offer types: list price with FBA fulfilment, buy
            // box and Amazon with MFN marketplace.
            if (sender == _txtListPrice)
            {
                lastSelectedItemType = ItemOfferType.ListPrice;
                lastSelectedFbaType = FBAItemOfferType.FBA;
                profitValue = StaticHolder.GetProfit(lastSelectedItemType, 0, lastSelectedFbaType, out targetPrice,
                    out outputText, true, null, forceToUseFBAProfitCalculation);
            }
            else if (sender == tvNewBuyBox)
            {
                lastSelectedItemType = ItemOfferType.BuyBox;
                lastSelectedFbaType = FBAItemOfferType.MFNMarketPlace;
                profitValue = StaticHolder.GetProfit(lastSelectedItemType, 0, lastSelectedFbaType, out targetPrice,
                    out outputText, true, null, forceToUseFBAProfitCalculation);
            }
            else if (sender == _txtAmazonPrice)
            {
                lastSelectedItemType = ItemOfferType.Amazon;
                lastSelectedFbaType = FBAItemOfferType.MFNMarketPlace;
                profitValue = StaticHolder.GetProfit(lastSelectedItemType, 0, lastSelectedFbaType, out targetPrice,
                    out outputText, true, null, forceToUseFBAProfitCalculation);
            }
            else
            {
                // Table cells take the offer type from the column and the offer index from the
                // row; only this branch moves the highlighted row, and it moves the user's row
                // only when userInitiated is true.
                lastSelectedItemType = ItemOfferTypeFromPosition(pt.Y, out lastSelectedFbaType);
                profitValue = StaticHolder.GetProfit(lastSelectedItemType, pt.X, lastSelectedFbaType,
                    out targetPrice, out outputText, true, null, forceToUseFBAProfitCalculation);

                SelectedCellIndexToHighlight = pt.X;
                if (userInitiated)
                {
                    UserLastSelectedCellIndex = SelectedCellIndexToHighlight;
                }
            }

            // DisplayFBAVsMFProfit is switched off only while FBAProfitDisplay is read, then put
            // back, so the global setting is unchanged after the call.
            bool backupDisplayFBAVsMFProfit = PreferenceClass.DisplayFBAVsMFProfit;
            PreferenceClass.DisplayFBAVsMFProfit = false;
            _tvProfit.Text = profitValue.FBAProfitDisplay;
            PreferenceClass.DisplayFBAVsMFProfit = backupDisplayFBAVsMFProfit;
            // The caption names the calculation type only when there is profit text to show.
            if (!string.IsNullOrEmpty(profitValue.FBAProfitDisplay))
            {
                tvProfitLabel.Text = "Profit (" + profitValue.ProfitCalcType + ")";
            }
            else
            {
                tvProfitLabel.Text = "Profit";
            }

            // The static selection is updated at the end, and DisplayProfitforBasic_AdvTriggers
            // later recomputes profit from it.
            LastSelectedItemType = lastSelectedItemType;
            LastSelectedFbaType = lastSelectedFbaType;
            return profitValue.Value;
        }

        /// <summary>
        /// Restores a label to a saved background and maps its saved packed text color to one of a
        /// few known colors; any value not listed is restored as black.
        /// </summary>
        private void SetBkgDrawable(TextView view, Drawable drawable, int lastSelectedPriceColor)
        {
            int currentapiVersion = (int) Android.OS.Build.VERSION.SdkInt;
            // SetBackgroundDrawable is used below JellyBean because the Background setter needs
            // that API level.
            if (currentapiVersion < (int) BuildVersionCodes.JellyBean)
            {
                view.SetBackgroundDrawable(drawable);
            }
            else
            {
                view.Background = drawable;
            }

            Android.Graphics.Color setColor = Android.Graphics.Color.Black;
            switch (lastSelectedPriceColor)
            {
                case unchecked((int) 0xff0000ff): // Blue
                    setColor = Android.Graphics.Color.Blue;
                    break;
                
                case unchecked((int) 0xffaa00aa): // Purple
                    setColor = new Android.Graphics.Color(170, 0, 170);
                    break;

                case unchecked((int) 0xff006400): // Color.darkgreen
                    setColor = Android.Graphics.Color.DarkGreen;
                    break;

                case unchecked((int) 0xff4169E1): // RoyalBlue
                    setColor = new Android.Graphics.Color(65, 105, 225);
                    break;
                
                case unchecked((int) 0xff595959): // Mantis
                    setColor = act.GetColorFromResource(Resource.Color.mantis);
                    break;
                
                case unchecked((int) 0xff800000): // Dark Red
                    setColor = AppColor.GetColor(AppColor.AppColorType.DarkRed);
                    break;
            }

            view.SetTextColor(setColor);
        }

        /// <summary>
        /// Any exception while highlighting is caught and dropped, so a missing drawable or a
        /// sender that isn't a TextView does not break tap handling.
        /// </summary>
        private void HighlightView(View sender)
        {
            try
            {
                HighlightBackground(sender as TextView,  Resource.Drawable.custom_edit_text);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Does nothing for empty text. Otherwise saves the view's current background and text
        /// color, then applies the flash drawable and white text; the saved state is what
        /// SetBkgDrawable restores, which is why the tap paths restore the previous label before
        /// calling this.
        /// </summary>
        private void HighlightBackground(TextView view, int flashEffect)
        {
            if (string.IsNullOrEmpty(view.Text))
                return;
            LastSelectedPriceLabel = view;
            LastSelectedPriceBackground = view.Background;
            LastSelectedPriceColor = view.CurrentTextColor;
            Drawable drawable = GetResourceDrawable(flashEffect);
            int currentapiVersion = (int) Android.OS.Build.VERSION.SdkInt;
            if (currentapiVersion < (int) BuildVersionCodes.JellyBean)
            {
                view.SetBackgroundDrawable(drawable);
            }
            else
            {
                view.Background = drawable;
            }

            view.SetTextColor(Android.Graphics.Color.White);
        }

        /// <summary>
        /// Uses the GetDrawable overload that takes the activity theme from LollipopMr1 upward, and
        /// the older overload below that.
        /// </summary>
        private Drawable GetResourceDrawable(int resource)
        {
            Drawable drawable = null;
            int compatibleApiVersion = (int) Android.OS.Build.VERSION.SdkInt;
            if (compatibleApiVersion >= (int) BuildVersionCodes.LollipopMr1)
            {
                drawable = act.Resources.GetDrawable(resource, act.Theme);
            }
            else
            {
                drawable = act.Resources.GetDrawable(resource);
            }

            return drawable;
        }

        /// <summary>
        /// Maps a table column to an offer type. In three-column mode the columns follow the user's
        /// preferred order, and any index above 1 is the third column. In four-column mode the
        /// order is Used, FBA with FBA fulfilment, FBA with MFN marketplace, New, and unknown
        /// indexes give New. fbaType stays MFN marketplace except for column 1 in four-column mode.
        /// </summary>
        private ItemOfferType ItemOfferTypeFromPosition(int index, out FBAItemOfferType fbaType)
        {
            fbaType = FBAItemOfferType.MFNMarketPlace;

            if (PreferenceClass.IsThreeColumn)
            {
                if (index == 0)
                {
                    return (ItemOfferType) PreferenceClass.FirstColumnItemOfferType;
                }
                else if (index == 1)
                {
                    return (ItemOfferType) PreferenceClass.SecondColumnItemOfferType;
                }
                else
                {
                    return (ItemOfferType) PreferenceClass.ThirdColumnItemOfferType;
                }
            }
            else
            {
                if (index == 0)
                {
                    return ItemOfferType.Used;
                }
                else if (index == 1 || index == 2)
                {
                    if (index == 1)
                    {
                        fbaType = FBAItemOfferType.FBA;
                    }
                    else
                    {
                        fbaType = FBAItemOfferType.MFNMarketPlace;
                    }

                    return ItemOfferType.FBA;
                }
                else if (index == 3) //NEW
                {
                    return ItemOfferType.New;
                }
            }

            return ItemOfferType.New;
        }

        /// <summary>
        /// Handles a tap on a table cell: refreshes profit with highlighting on, then runs the
        /// engine's trigger check with this target price and profit. The header goes to
        /// not-profitable when no trigger matched or the item is already not profitable, and to the
        /// trigger's color otherwise.
        /// </summary>
        public void HighlightTablePrice(object sender, ItemReturnInfo returnInfo)
        {
            decimal targetPrice;
            string text = RefreshProfit(sender, out targetPrice, forceToUseFBAProfitCalculation: PreferenceClass.DisplayAmazonFulfilled);
            if (string.IsNullOrEmpty(text))
                return;

            // This method has no catch, so a parse or trigger-check exception reaches the caller.
            decimal profit = decimal.Parse(text, CultureInfo.InvariantCulture);

            // Result and OutputText of the displayed result are saved here and written back after
            // the check, so after this call they hold their values from before the check.
            LookupReturnValue backupLookupResult = StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].Result;
            string backupLookupResultText = StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].OutputText;

            RootTriggerModel returnedTriggerValue; 
            engine.CheckProfitTriggerWithTargetProfit(returnInfo.MediaType, returnInfo, targetPrice, profit, out returnedTriggerValue, isUsingFBAProfitCalculation: PreferenceClass.DisplayAmazonFulfilled);
            if (PreferenceClass.ShowIndication && headerHelper != null)
            {
                if (returnedTriggerValue == null || returnInfo.Result == LookupReturnValue.NotProfitable)
                {
                    headerHelper.SetDecisionBackgroundColor(LookupReturnValue.NotProfitable);
                }
                else
                {
                    headerHelper.SetDecisionBackgroundColor(returnedTriggerValue.Color);
                }
            }
            StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].Result = backupLookupResult;
            StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].OutputText = backupLookupResultText;
        }

        /// <summary>
        /// Handles taps on the buy-box and Amazon labels. A null or non-TextView sender is reported
        /// through ReportCrash by the catch rather than thrown, and empty or NA text is ignored. It
        /// restores the old label and highlights the new one itself, then calls RefreshProfit with
        /// shouldHighlight false so RefreshProfit only records the label.
        /// </summary>
        public void HighlightBuyBoxAndAmazonPrice(object sender)
        {
            try
            {
                if (sender == null)
                    throw new NullReferenceException("sender is null");
                TextView label = sender as TextView;
                if (label == null)
                    throw new NullReferenceException("label is null");

                if (string.IsNullOrEmpty(label.Text) || label.Text == NA)
                    return;
                if (LastSelectedPriceLabel != null)
                    SetBkgDrawable(LastSelectedPriceLabel, LastSelectedPriceBackground,
                        LastSelectedPriceColor);

                HighlightBackground(label, Resource.Drawable.custom_edit_text);
                // highlighting
                decimal targetPrice;
                string text = RefreshProfit(sender, out targetPrice, forceToUseFBAProfitCalculation: PreferenceClass.DisplayAmazonFulfilled, shouldHighlight:false);
                if (string.IsNullOrEmpty(text))
                    return;

                decimal profit = decimal.Parse(text, CultureInfo.InvariantCulture);
                // The trigger check runs on the displayed entry in StaticHolder.ReturnInfos, with
                // the same save and restore of Result and OutputText; a missing engine or
                // headerHelper is reported instead of thrown.
                if (engine != null)
                {
                    LookupReturnValue backupLookupResult = Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].Result;
                    string backupLookupResultText = StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].OutputText;

                    RootTriggerModel returnedTriggerValue;
                    engine.CheckProfitTriggerWithTargetProfit(StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].MediaType, StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay], targetPrice, profit, out returnedTriggerValue, isUsingFBAProfitCalculation: PreferenceClass.DisplayAmazonFulfilled);
                    if (PreferenceClass.ShowIndication)
                    {
                        if (headerHelper != null)
                        {
                            if (returnedTriggerValue == null || Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].Result == LookupReturnValue.NotProfitable)
                            {
                                headerHelper.SetDecisionBackgroundColor(LookupReturnValue.NotProfitable);
                            }
                            else
                            {
                                headerHelper.SetDecisionBackgroundColor(returnedTriggerValue.Color);
                            }
                        }
                        else
                        {
                            StaticHolder.ReportCrash("headerHelper is null", new NullReferenceException());
                        }
                    }
                    Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].Result = backupLookupResult;
                    Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].OutputText = backupLookupResultText;
                }
                else
                {
                    Interface.StaticHolder.ReportCrash("engine is null", new NullReferenceException());
                }
                
            }
            catch (Exception ex)
            {
               // Every failure in this handler ends here and is reported, so a tap does not
               // propagate an exception.
               Interface.StaticHolder.ReportCrash(ex.Message ?? string.Empty,ex);
            }
        }

        /// <summary>
        /// Puts the last label back to its saved look but leaves LastSelectedPriceLabel set.
        /// </summary>
        public void RemoveHighlight()
        {
            if (LastSelectedPriceLabel != null)
                SetBkgDrawable(LastSelectedPriceLabel, LastSelectedPriceBackground,
                    LastSelectedPriceColor);
        }

        /// <summary>
        /// Also empties the profit text; the caption and the static selection stay as they are.
        /// </summary>
        public void Clear()
        {
            RemoveHighlight();
            _tvProfit.Text = string.Empty;
        }

        /// <summary>
        /// Highlights the offer a profit trigger targeted and shows the trigger's stored profit,
        /// without calling GetProfit. A null trigger or target, or an Unknown offer type, returns
        /// before anything changes. Standalone offers set the row to -3 and highlight their label
        /// directly; table offers compute a row and column and highlight the cell only when the row
        /// is inside _trArray.
        /// </summary>
        public void HighlightTargetPriceBasedOnProfitTrigger(ProfitTrigger trigger,
            ProfitTriggerTargetOffer targetOffer, ItemReturnInfo returnInfo, List<TableRow> _trArray)
        {
            if (trigger == null || targetOffer == null || targetOffer.OfferType == ProfitTriggerTargetOfferType.Unknown)
                return;
            int colIndex = 0;
            if (targetOffer.OfferType == ProfitTriggerTargetOfferType.ListPrice)
            {
                LastSelectedItemType = ItemOfferType.ListPrice;
                LastSelectedFbaType = FBAItemOfferType.FBA;
                SelectedCellIndexToHighlight = -3;
                HighlightBackground(_txtListPrice, Resource.Drawable.custom_edit_text);
            }
            else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.BuyBox)
            {
                LastSelectedItemType = ItemOfferType.BuyBox;
                LastSelectedFbaType = FBAItemOfferType.MFNMarketPlace;
                SelectedCellIndexToHighlight = -3;
                HighlightBackground(tvNewBuyBox, Resource.Drawable.custom_edit_text);
            }
            else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsAmazon)
            {
                LastSelectedItemType = ItemOfferType.Amazon;
                LastSelectedFbaType = FBAItemOfferType.MFNMarketPlace;
                SelectedCellIndexToHighlight = -3;
                HighlightBackground(_txtAmazonPrice, Resource.Drawable.custom_edit_text);
            }
            else
            {
                if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsFBA)
                {
                    LastSelectedItemType = ItemOfferType.Used;
                    LastSelectedFbaType = FBAItemOfferType.Both;
                    SelectedCellIndexToHighlight = targetOffer.OfferIndex;
                    // IsFBA maps to column 1 in three-column mode and 0 in four-column mode;
                    // IsUsedOffer below maps to 2 or 3.
                    colIndex = PreferenceClass.IsThreeColumn ? 1 : 0;
                }
                else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsUsedOffer)
                {
                    LastSelectedItemType = ItemOfferType.New;
                    LastSelectedFbaType = FBAItemOfferType.Both;
                    SelectedCellIndexToHighlight = targetOffer.OfferIndex;
                    colIndex = PreferenceClass.IsThreeColumn ? 2 : 3;
                }
                else if (targetOffer.OfferType == ProfitTriggerTargetOfferType.IsNewOffer)
                {
                    // For new offers the trigger's index points into FBAOffers, without condition
                    // "N" offers when the trigger ignores them; if that filter leaves nothing, the
                    // full list is used.
                    IEnumerable<OfferType> temp;
                    if (trigger.IgnoreNewFBAOffers)
                    {
                        temp = returnInfo.FBAOffers.Where(c => c.Condition != "N");
                        if (temp.Count() == 0)
                        {
                            temp = returnInfo.FBAOffers;
                        }
                    }
                    else
                    {
                        temp = returnInfo.FBAOffers;
                    }
                            
                    List<OfferType> offersList = temp.ToList();

                    int noOfOffers = offersList.Count;

                    // The index is clamped into the list and written back into targetOffer, so the
                    // caller's object keeps it: with 4 offers an index of 6 becomes 3 and -2
                    // becomes 0.
                    if (targetOffer.OfferIndex >= noOfOffers)
                    {
                        targetOffer.OfferIndex = noOfOffers - 1;
                    }
                    else if (targetOffer.OfferIndex < 0)
                    {
                        targetOffer.OfferIndex = 0;
                    }


                    OfferType offerToDisplay = offersList.ElementAt(targetOffer.OfferIndex);
                    LastSelectedItemType = ItemOfferType.FBA;
                    // The row is recomputed inside the sub-list the four-column table shows in the
                    // chosen column: non-"N" offers in column 1 with FBA fulfilment, "N" offers in
                    // column 2 with MFN marketplace. IndexOf gives -1 when the offer is not in
                    // that sub-list.
                    if (targetOffer.isUsedFBA)
                    {
                        SelectedCellIndexToHighlight = returnInfo.FBAOffers.Where(c => c.Condition != "N").ToList().IndexOf(offerToDisplay);
                        colIndex = 1;
                        LastSelectedFbaType = FBAItemOfferType.FBA;
                    }
                    else
                    {
                        SelectedCellIndexToHighlight = returnInfo.FBAOffers.Where(c => c.Condition == "N").ToList().IndexOf(offerToDisplay);
                        colIndex = 2;
                        LastSelectedFbaType = FBAItemOfferType.MFNMarketPlace;
                    }

                    // Three-column mode replaces that with the offer's position in the unfiltered
                    // FBAOffers list and column 0.
                    if (PreferenceClass.IsThreeColumn)
                    {
                        SelectedCellIndexToHighlight = returnInfo.FBAOffers.ToList().IndexOf(offerToDisplay);
                        colIndex = 0;
                    }
                }

                // A row outside the table, including -1 from IndexOf, highlights nothing, but the
                // profit below is still shown.
                if (SelectedCellIndexToHighlight >= 0 && SelectedCellIndexToHighlight < _trArray.Count)
                {
                    TextView label = _trArray[SelectedCellIndexToHighlight].GetChildAt(colIndex) as TextView;
                    HighlightBackground(label, Resource.Drawable.custom_edit_text);
                }
            }

            // Shows the trigger's stored profit with the same temporary preference switch and
            // caption rule as RefreshProfit.
            if (targetOffer.OfferType != ProfitTriggerTargetOfferType.Unknown)
            {
                profitValue = targetOffer.Profit;
                bool backupDisplayFBAVsMFProfit = PreferenceClass.DisplayFBAVsMFProfit;
                PreferenceClass.DisplayFBAVsMFProfit = false;
                _tvProfit.Text = profitValue.FBAProfitDisplay;
                PreferenceClass.DisplayFBAVsMFProfit = backupDisplayFBAVsMFProfit;
                if (!string.IsNullOrEmpty(profitValue.FBAProfitDisplay))
                {
                    tvProfitLabel.Text = "Profit (" + profitValue.ProfitCalcType + ")";
                }
                else
                {
                    tvProfitLabel.Text = "Profit";
                }
            }
            else
            {
                _tvProfit.Text = string.Empty;
            }
        }

        /// <summary>
        /// Recomputes profit for the remembered selection. The row is the user's last tapped row if
        /// it still has an offer of the last selected type, else the highlighted row, else the
        /// nearest lower row that has one, falling back to row 0.
        /// </summary>
        public void DisplayProfitforBasic_AdvTriggers(ItemReturnInfo returnInfo,List<TableRow> trArray)
        {
            // The previous highlight is restored first because the highlighted cell may change
            // below.
            if (LastSelectedPriceLabel != null)
                SetBkgDrawable(LastSelectedPriceLabel, LastSelectedPriceBackground, LastSelectedPriceColor);
            int indexToUse = 0;
            if (HasProfit(returnInfo,LastSelectedItemType,UserLastSelectedCellIndex))
            {
                indexToUse = UserLastSelectedCellIndex;
            }
            else if (HasProfit(returnInfo, LastSelectedItemType, SelectedCellIndexToHighlight))
            {
                indexToUse = SelectedCellIndexToHighlight;
            }
            else
            {
                indexToUse = GetIndexOfAvailablePrice(returnInfo, LastSelectedItemType, SelectedCellIndexToHighlight);
            }

            string outputText;
            decimal targetPrice;
            // shortDisplay is passed by name, so the other optional GetProfit arguments take their
            // defaults here, unlike in RefreshProfit.
            profitValue = StaticHolder.GetProfit(LastSelectedItemType, indexToUse, LastSelectedFbaType, out targetPrice,
                out outputText, shortDisplay: true);

            //Hack for touch to profit when displaying trigger values that aren't the selectedItemtype
            ItemOfferType backupLastSelectedItemType = LastSelectedItemType;
            int backupIndexToUse = indexToUse;
            FBAItemOfferType backupLastSelectedFbaType = LastSelectedFbaType;
            // A zero target price moves on through Used at row 0, FBA with FBA fulfilment, FBA
            // with MFN marketplace, then New with Both, each at row 0, stopping at the first
            // non-zero target price. Each step overwrites the static selection, so the cell
            // highlighted below matches the offer whose profit is shown.
            if (targetPrice == decimal.Zero)
            {
                LastSelectedItemType = ItemOfferType.Used;
                indexToUse = 0;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, indexToUse, LastSelectedFbaType, out targetPrice,
                    out outputText, shortDisplay: true);
            }

            if (targetPrice == decimal.Zero)
            {
                LastSelectedItemType = ItemOfferType.FBA;
                LastSelectedFbaType = FBAItemOfferType.FBA;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, indexToUse, LastSelectedFbaType, out targetPrice,
                    out outputText, shortDisplay: true);
            }

            if (targetPrice == decimal.Zero)
            {
                LastSelectedFbaType = FBAItemOfferType.MFNMarketPlace;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, indexToUse, LastSelectedFbaType, out targetPrice,
                    out outputText, shortDisplay: true);
            }

            if (targetPrice == decimal.Zero)
            {
                LastSelectedItemType = ItemOfferType.New;
                LastSelectedFbaType = FBAItemOfferType.Both;
                profitValue = StaticHolder.GetProfit(LastSelectedItemType, indexToUse, LastSelectedFbaType, out targetPrice,
                    out outputText, shortDisplay: true);
            }

            // Unlike the other two display paths, DisplayFBAVsMFProfit is not switched off while
            // this text is read.
            _tvProfit.Text = profitValue.FBAProfitDisplay;
            if (!string.IsNullOrEmpty(profitValue.FBAProfitDisplay))
            {
                tvProfitLabel.Text = "Profit (" + profitValue.ProfitCalcType + ")";
            }
            else
            {
                tvProfitLabel.Text = "Profit";
            }
            
            _tvProfit.Enabled = true;
            // Highlighting needs a table and a profit value; the label comes from the final offer
            // type and row, and HighlightView saves its look for the next restore.
            if (trArray != null && !string.IsNullOrEmpty(profitValue.Value))
            {
                LastSelectedPriceLabel = GetLastSelectedPriceLabel(indexToUse, trArray);
                SelectedCellIndexToHighlight = indexToUse;
                HighlightView(LastSelectedPriceLabel);
            }
        }

        /// <summary>
        /// Walks from rowIndex toward row 0 until HasProfit finds an offer of the given type.
        /// Starting at 3 with an offer only at row 1, it checks 3, 2 and 1 and returns 1. If no row
        /// has one it returns 0 even when row 0 has no offer; recursion depth equals the starting
        /// row.
        /// </summary>
        private int GetIndexOfAvailablePrice(ItemReturnInfo returnInfo,ItemOfferType type,int rowIndex)
        {
            if (HasProfit(returnInfo,type,rowIndex))
            {
                return rowIndex;
            }

            int index = rowIndex - 1;
            if (index < 0)
            {
                index = 0;
                return index;
            }

            return GetIndexOfAvailablePrice(returnInfo, type,index);
        }

        /// <summary>
        /// An offer exists when returnInfo.GetOffer finds one for the type, the row and the static
        /// LastSelectedFbaType; a null returnInfo counts as no offer.
        /// </summary>
        private static bool HasProfit(ItemReturnInfo returnInfo, ItemOfferType type, int cellIndex)
        {
            if (returnInfo != null)
            {
                OfferType selectedOffer = returnInfo.GetOffer(type, cellIndex,LastSelectedFbaType);
                return selectedOffer != null;
            }

            return false;
        }

        /// <summary>
        /// Finds the label for the static offer type and a row. Standalone types return their label
        /// whatever the row. Table types pick a column from the column-position preferences in
        /// three-column mode, or from the fixed four-column layout: Used 0, FBA 1 or 2 by
        /// fulfilment, New 3. Any other type uses column 0.
        /// </summary>
        public TextView GetLastSelectedPriceLabel(int rowIndex, List<TableRow> trArray)
        {
            int selectOfferColumn = 0;
            if (PreferenceClass.IsThreeColumn)
            {
                // use user preference as the source
                switch (LastSelectedItemType)
                {
                    case ItemOfferType.FBA:
                        selectOfferColumn = PreferenceClass.FBAColumnPosition;
                        break;

                    case ItemOfferType.Used:
                        selectOfferColumn = PreferenceClass.USEDColumnPosition;
                        break;

                    case ItemOfferType.New:
                        selectOfferColumn = PreferenceClass.NEWColumnPosition;
                        break;

                    case ItemOfferType.ListPrice:
                        return _txtListPrice;

                    case ItemOfferType.BuyBox:
                        return tvNewBuyBox;

                    case ItemOfferType.Amazon:
                        return _txtAmazonPrice;

                    default:
                        break;
                }
            }
            else
            {
                // we are using four columns
                switch (LastSelectedItemType)
                {
                    case ItemOfferType.FBA:
                        selectOfferColumn = LastSelectedFbaType == FBAItemOfferType.FBA ? 1 : 2;
                        break;

                    case ItemOfferType.Used:
                        selectOfferColumn = 0;
                        break;

                    case ItemOfferType.New:
                        selectOfferColumn = 3;
                        break;

                    case ItemOfferType.ListPrice:
                        return _txtListPrice;

                    case ItemOfferType.BuyBox:
                        return tvNewBuyBox;

                    case ItemOfferType.Amazon:
                        return _txtAmazonPrice;

                    default:
                        break;
                }
            }


            // The row is reported and clamped instead of failing: row 7 in a 5-row table becomes
            // 4, and a negative row becomes 0.
            if (rowIndex >= trArray.Count)
            {
                // even though index exceed the array, we already have colunmIndex, do we can still find a price to display.
                Interface.StaticHolder.ReportCrash(
                    $"Scanner Main UI: rowIndex={rowIndex} _trArray={trArray.Count} {selectOfferColumn}:selectOfferColumn",
                    new IndexOutOfRangeException(nameof(GetLastSelectedPriceLabel)));
                rowIndex = trArray.Count - 1;
            }
            else if (rowIndex < 0)
            {
                // even though index exceed the array, we already have colunmIndex, do we can still find a price to display. 
                Interface.StaticHolder.ReportCrash(
                    $"Scanner Main UI: rowIndex is Negative! {rowIndex} _trArray={trArray.Count} {selectOfferColumn}:selectOfferColumn",
                    new IndexOutOfRangeException(nameof(GetLastSelectedPriceLabel)));
                rowIndex = 0;
            }

            // With an empty table there is no row to read, so null is returned; the as cast also
            // gives null when the cell is not a TextView.
            if (trArray.Count > 0)
                return trArray[rowIndex].GetChildAt(selectOfferColumn) as TextView;

            // this will not cause exception for the placement above
            return null;
        }

        /// <summary>
        /// Drops the references to the activity, engine, header helper and profit views; the
        /// standalone labels, the saved last label and the static selection stay set, and later
        /// calls that use the profit views would throw.
        /// </summary>
        public void Dispose()
        {
            act = null;
            engine = null;
            headerHelper = null;
            _tvProfit = null;
            tvProfitLabel = null;
        }
    }
}
