/*
 * Builds and fills the five-row offer price table on the price widget, along with its column
 * headers and offer counts. InitTablePrice must run first: it gets the rows, colours the cells,
 * records them in a shared cell grid, and then orders the headers for the three- or four-column
 * layout set in preferences. AddRows hands that grid to MainActivity.AddRows to fill, attaches the
 * rows and writes the counts. A tapped cell is passed, with the last result, to PriceHighlight.
 * Clear blanks the texts, and Dispose drops all references.
 */
using Android.App;
using Android.Graphics;
using Android.Widget;
using AmazonPriceChecker_mono.Activities;
using Interface;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    public class TablePriceHelper
    {
        private Activity act;
        private PriceHighlight priceHighlight;
        private LinearLayout _scrollViewTableRow;
        private LinearLayout tvUsedLayout;
        private LinearLayout tvFbaNewLayout;
        private LinearLayout tvFbaUsedLayout;
        private LinearLayout tvNewLayout;
        private LinearLayout _llTitles;
        private TableLayout _tableLayout;
        private TextView _txtUFHeader;
        private TextView _txtFNHeader;
        private TextView _txtUsedHeader;
        private TextView _txtNewHeader;
        private TextView _txtNewCount;
        private TextView _txtUsedCount;
        private TextView _txtFNCount;
        private TextView _txtUFCount;
        private ItemReturnInfo _returnInfo;
        private const int NUMBER_OF_ROWS = 5;
        public List<TableRow> TableRows { get => _trArray; }

        /// <summary>
        /// These rows come from MainActivity.AllocateMemoryForTable in InitTablePrice and are
        /// attached to _tableLayout by AddRows.
        /// </summary>
        private List<TableRow> _trArray = new List<TableRow>();



        public TablePriceHelper(Activity act, Android.Views.View parentLayout, PriceHighlight priceHighlight)
        {
            this.act = act;
            this.priceHighlight = priceHighlight;
            _scrollViewTableRow = parentLayout.FindViewById<LinearLayout>(Resource.Id.llTableRow);
            tvUsedLayout = parentLayout.FindViewById<LinearLayout>(Resource.Id.tvUsedLayout);
            tvFbaNewLayout = parentLayout.FindViewById<LinearLayout>(Resource.Id.tvFbaNewLayout);
            tvFbaUsedLayout = parentLayout.FindViewById<LinearLayout>(Resource.Id.tvFbaUsedLayout);
            tvNewLayout = parentLayout.FindViewById<LinearLayout>(Resource.Id.tvNewLayout);
            _llTitles = parentLayout.FindViewById<LinearLayout>(Resource.Id.llTitles);
            _tableLayout = parentLayout.FindViewById<TableLayout>(Resource.Id.tableLayout);
            _txtUFHeader = parentLayout.FindViewById<TextView>(Resource.Id.txtUFHeader);
            _txtFNHeader = parentLayout.FindViewById<TextView>(Resource.Id.txtFNHeader);
            _txtUsedHeader = parentLayout.FindViewById<TextView>(Resource.Id.txtUsedHeader);
            _txtNewHeader = parentLayout.FindViewById<TextView>(Resource.Id.txtNewHeader);
            _txtUFCount = parentLayout.FindViewById<TextView>(Resource.Id.txtUFCount);
            _txtFNCount = parentLayout.FindViewById<TextView>(Resource.Id.txtFNCount);
            _txtUsedCount = parentLayout.FindViewById<TextView>(Resource.Id.txtUsedCount);
            _txtNewCount = parentLayout.FindViewById<TextView>(Resource.Id.txtNewCount);
        }

        /// <summary>
        /// These are static, so every instance shares them: the last InitTablePrice call decides
        /// which cells MainActivity.AddRows writes. The grid is indexed by row and then logical
        /// column, with four columns to fit the four-column layout.
        /// </summary>
        private static readonly List<TextView> PriceCellLocations = new List<TextView>();
        private static TextView[,] _cameraScreenOffersTable = new TextView[NUMBER_OF_ROWS, 4];


        public void InitTablePrice()
        {
            _txtUsedHeader.Text = act.Resources.GetString(Resource.String.Used);
            _txtNewHeader.Text = act.Resources.GetString(Resource.String.New);
            _txtUFHeader.Text = act.Resources.GetString(Resource.String.UsedFba);
            _txtFNHeader.Text = act.Resources.GetString(Resource.String.NewFba);
            // In three-column mode one column covers both FBA conditions, and AddRows shows their
            // summed count, so its header is just "FBA".
            if (PreferenceClass.IsThreeColumn) _txtFNHeader.Text = "FBA";

            MainActivity.AllocateMemoryForTable(act, _trArray, NUMBER_OF_ROWS, PriceClicked);
            // Each colour index comes from the column's configured position and selects a colour
            // from PricingColumnOrder.UIColorList. The same indexes are used in both modes.
            var priceColorIndex = MainActivity.GetColorForColumnPosition(PreferenceClass.FBAColumnPosition);
            var usedColorIndex = MainActivity.GetColorForColumnPosition(PreferenceClass.USEDColumnPosition);
            var newColorIndex = MainActivity.GetColorForColumnPosition(PreferenceClass.NEWColumnPosition);
            for (int i = 0; i < _trArray.Count; i++)
            {
                TableRow tr = _trArray[i];
                // In three-column mode each cell is the child at that column's configured
                // position. In four-column mode the children are fixed: 0 Used, 1 used FBA, 2
                // lowest and 3 New.
                var usedFBACell = PreferenceClass.IsThreeColumn ? tr.GetChildAt(PreferenceClass.FBAColumnPosition) as TextView : tr.GetChildAt(1) as TextView;
                if (usedFBACell != null)
                {
                    usedFBACell.SetTextColor(PricingColumnOrder.UIColorList[priceColorIndex]);
                }
                var UsedOfferCell = PreferenceClass.IsThreeColumn ? tr.GetChildAt(PreferenceClass.USEDColumnPosition) as TextView : tr.GetChildAt(0) as TextView;
                if (UsedOfferCell != null)
                {
                    UsedOfferCell.SetTextColor(PricingColumnOrder.UIColorList[usedColorIndex]);
                }
                var NewOfferCell = PreferenceClass.IsThreeColumn ? tr.GetChildAt(PreferenceClass.NEWColumnPosition) as TextView : tr.GetChildAt(3) as TextView;
                if (NewOfferCell != null)
                {
                    NewOfferCell.SetTextColor(PricingColumnOrder.UIColorList[newColorIndex]);
                }
                // The grid order differs by mode. Three-column mode stores FBA, Used and New in
                // columns 0 to 2 and leaves column 3 unset. Four-column mode stores Used, used
                // FBA, lowest and New in columns 0 to 3.
                if (PreferenceClass.IsThreeColumn)
                {
                    _cameraScreenOffersTable[i, 0] = usedFBACell;
                    _cameraScreenOffersTable[i, 1] = UsedOfferCell;
                    _cameraScreenOffersTable[i, 2] = NewOfferCell;
                }
                else
                {
                    _cameraScreenOffersTable[i, 0] = UsedOfferCell;
                    _cameraScreenOffersTable[i, 1] = usedFBACell;
                    _cameraScreenOffersTable[i, 3] = NewOfferCell;
                }
                // A missing cell is reported but is not fatal: the null stays in the grid and the
                // loop goes on.
                if (UsedOfferCell == null)
                {
                    StaticHolder.ReportCrash("InitTablePrice", new NullReferenceException("UsedOfferCell cell is null"));
                }
                if (usedFBACell == null)
                {
                    StaticHolder.ReportCrash("InitTablePrice", new NullReferenceException("usedFBACell cell is null"));
                }
                if (NewOfferCell == null)
                {
                    StaticHolder.ReportCrash("InitTablePrice", new NullReferenceException("NewOfferCell cell is null"));
                }
                if (!PreferenceClass.IsThreeColumn)
                {
                    var lowestCell = tr.GetChildAt(2) as TextView;
                    if (lowestCell != null)
                    {
                        // The lowest-price cell takes the New column colour only when that index
                        // is 19; any other index gives it a fixed RGB colour.
                        if (newColorIndex == 19)
                            lowestCell.SetTextColor(PricingColumnOrder.UIColorList[newColorIndex]);
                        else
                            lowestCell.SetTextColor(new Color(65, 105, 225));
                    }
                    _cameraScreenOffersTable[i, 2] = lowestCell;
                }
            }
            _scrollViewTableRow.LongClickable = true;
            _tableLayout.Clickable = true;

            // The headers are reordered last so they match the cell order chosen above.
            OrderColumnHeader();
        }

        /// <summary>
        /// Every header is detached first so that each can be re-added in the new order. In
        /// three-column mode the used-FBA header gets weight 0 and is not added back, and the
        /// widths are 34, 33 and 33 percent. In four-column mode the weights 0.30, 0.30, 0.29 and
        /// 0.29 split the row in proportion to their sum.
        /// </summary>
        private void OrderColumnHeader()
        {
            RemoveHeader(tvUsedLayout);
            RemoveHeader(tvFbaNewLayout);
            RemoveHeader(tvFbaUsedLayout);
            RemoveHeader(tvNewLayout);

            if (PreferenceClass.IsThreeColumn)
            {
                tvFbaUsedLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                    0.00f);
                tvFbaNewLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                    0.34f);
                var newLayoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                    0.33f) { Gravity = Android.Views.GravityFlags.Center };
                tvNewLayout.LayoutParameters = newLayoutParams;

                var usedUFLayoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                    0.33f) { Gravity = Android.Views.GravityFlags.Center };
                tvUsedLayout.LayoutParameters = usedUFLayoutParams;

                Dictionary<ColumnType, LinearLayout> list = new Dictionary<ColumnType, LinearLayout>();
                list.Add(ColumnType.FBA, tvFbaNewLayout);
                list.Add(ColumnType.New, tvNewLayout);
                list.Add(ColumnType.Used, tvUsedLayout);
                // Each of the three column preferences must be a key present here (FBA, New or
                // Used); otherwise the lookup throws KeyNotFoundException.
                var firstColumnLayoutLayout = list[(ColumnType)PreferenceClass.FirstColumnItemOfferType];
                var secondColumnLayoutLayout = list[(ColumnType)PreferenceClass.SecondColumnItemOfferType];
                var thirdColumnLayoutLayout = list[(ColumnType)PreferenceClass.ThirdColumnItemOfferType];
                _llTitles.AddView(firstColumnLayoutLayout);
                _llTitles.AddView(secondColumnLayoutLayout);
                _llTitles.AddView(thirdColumnLayoutLayout);
                return;
            }

            var usedLayoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                0.30f) { Gravity = Android.Views.GravityFlags.Center };
            tvUsedLayout.LayoutParameters = usedLayoutParams;
            tvFbaUsedLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                0.30f);
            tvFbaNewLayout.LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                0.29f);
            var newLayoutParams2 = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent,
                0.29f) { Gravity = Android.Views.GravityFlags.Center };
            tvNewLayout.LayoutParameters = newLayoutParams2;

            _llTitles.AddView(tvUsedLayout);
            _llTitles.AddView(tvFbaUsedLayout);
            _llTitles.AddView(tvFbaNewLayout);
            _llTitles.AddView(tvNewLayout);
        }

        /// <summary>
        /// Detaches the view from _llTitles and then from any other parent, because Android's
        /// AddView rejects a view that already has a parent.
        /// </summary>
        public void RemoveHeader(Android.Views.View tv)
        {
            _llTitles.RemoveView(tv);
            if (tv.Parent != null)
                ((Android.Views.ViewGroup)tv.Parent).RemoveView(tv);
        }

        /// <summary>
        /// After this call the instance cannot be used. The static cell grid and PriceCellLocations
        /// are left as they are.
        /// </summary>
        internal void Dispose()
        {
            _tableLayout.RemoveAllViews();
            act = null;
            priceHighlight = null;
            _scrollViewTableRow = null;
            tvUsedLayout = null;
            tvFbaNewLayout = null;
            tvFbaUsedLayout = null;
            tvNewLayout = null;
            _llTitles = null;
            _tableLayout = null;
            _txtUFHeader = null;
            _txtFNHeader = null;
            _txtUsedHeader = null;
            _txtNewHeader = null;
            _txtUFCount = null;
            _txtFNCount = null;
            _txtUsedCount = null;
            _txtNewCount = null;
        }

        /// <summary>
        /// Children 0 to 2 are blanked in every mode, and child 3 only in four-column mode, where
        /// it exists. The combined FBA count is blanked only in three-column mode.
        /// </summary>
        internal void Clear()
        {
            foreach (TableRow tableRow in _trArray)
            {
                TextView cellForUsed = (TextView)tableRow.GetChildAt(0);
                TextView cellForUF = (TextView)tableRow.GetChildAt(1);
                TextView cellForNew = (TextView)tableRow.GetChildAt(2);
                cellForUsed.Text = string.Empty;
                cellForUF.Text = string.Empty;
                cellForNew.Text = string.Empty;
                if (!PreferenceClass.IsThreeColumn)
                {
                    var cell = (TextView)tableRow.GetChildAt(3);
                    cell.Text = string.Empty;
                }
            }
            _txtUsedCount.Text = string.Empty;
            _txtNewCount.Text = string.Empty;
            _txtUFCount.Text = string.Empty;
            if (PreferenceClass.IsThreeColumn)
            {
                _txtFNCount.Text = string.Empty;
            }
        }

        /// <summary>
        /// Stores the result so a later cell tap can highlight against it, and removes any old
        /// highlight before the cells are refilled.
        /// </summary>
        public void AddRows(ItemReturnInfo returnInfo)
        {
            _returnInfo = returnInfo;
            priceHighlight.RemoveHighlight();
            MainActivity.AddRows(act, returnInfo, PriceCellLocations,
            NUMBER_OF_ROWS, _cameraScreenOffersTable, 5
            );

            for (int i = 0; i < NUMBER_OF_ROWS; i++)
            {
                try
                {
                    // Only rows with no parent are added, so repeated calls never add a row twice.
                    // An exception, such as one from having fewer than five rows in _trArray, is
                    // reported with both counts, and the remaining rows are still tried.
                    if (_trArray[i].Parent == null)
                        _tableLayout.AddView(_trArray[i], new TableLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent,
                            Android.Views.ViewGroup.LayoutParams.WrapContent));
                }
                catch (Exception e)
                {
                    StaticHolder.ReportCrash(string.Format("_trArray={0}:ROWS={1}", _trArray.Count, NUMBER_OF_ROWS), e);
                }
            }

            _txtUsedCount.Text = returnInfo.TotalUsed.ToString(CultureInfo.CurrentCulture);
            _txtNewCount.Text = returnInfo.TotalNew.ToString(CultureInfo.CurrentCulture);
            // A value of -1 in an FBA total is shown as an empty count.
            _txtUFCount.Text = returnInfo.TotalUsedFBA == -1 ? "" : returnInfo.TotalUsedFBA.ToString(CultureInfo.CurrentCulture);
            _txtFNCount.Text = returnInfo.TotalNewFBA == -1 ? "" : returnInfo.TotalNewFBA.ToString(CultureInfo.CurrentCulture);
            // Three-column mode shows the FBA count as used FBA plus new FBA; for example, 3 and 4
            // give "7". The count is left blank if either total is -1.
            if (PreferenceClass.IsThreeColumn)
            {
                if (returnInfo.TotalUsedFBA == -1 || returnInfo.TotalNewFBA == -1)
                {
                    _txtFNCount.Text = string.Empty;
                    return;
                }
                _txtFNCount.Text = (returnInfo.TotalUsedFBA + returnInfo.TotalNewFBA).ToString();
            }
        }

        /// <summary>
        /// This is the click handler given to MainActivity.AllocateMemoryForTable. It passes the
        /// tapped view and the result from the last AddRows call, which is null before the first
        /// AddRows.
        /// </summary>
        private void PriceClicked(object arg1, EventArgs arg2)
        {
            priceHighlight.HighlightTablePrice(arg1, _returnInfo);
        }
    }
}
