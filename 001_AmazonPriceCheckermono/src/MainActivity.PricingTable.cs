/*
 * Fills, styles and reacts to the main screen's offers price table. AllocateMemoryForTable builds
 * rows of click-wired TextViews, each tagged with a Point of (row, column), and OrderColumnCell
 * may reorder them to the user's three-column order. AddRows writes offer prices into those cells
 * and records each filled cell in a shared list, which ClearPricingTable later blanks. A tap goes
 * through PriceClicked to HighlightOfferAndUpdateProfit, which highlights the cell, maps its
 * column back to an offer type and computes the profit. The whole layout switches on
 * PreferenceClass.IsThreeColumn: three columns (FBA, used, new in a chosen order) or four columns
 * (used, FBA used, FBA new, new).
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AmazonPriceChecker_mono.Activities;
using Interface;
using Interface.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AmazonPriceChecker_mono
{
	public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler
    {		
		
	/// <summary>
	/// Writes prices into screenOffersTable and returns the row count it worked with. Any null
	/// offer list is replaced by an empty list on returnInfo itself, so later readers of returnInfo
	/// also see non-null lists. A caller-supplied numRows above zero is used as given. Every filled
	/// cell is appended to priceCellLocations, and ClearPricingTable depends on that list to blank
	/// the cells again.
	/// </summary>
	public static int AddRows(Android.App.Activity act, ItemReturnInfo returnInfo, List<TextView> priceCellLocations, int maxVisibleRows, TextView[,] screenOffersTable, int numRows = 0)
		{
			if (returnInfo.FBAOffers == null)
			{
				returnInfo.FBAOffers = new List<OfferType>();
			}
			if (returnInfo.UsedOffers == null)
			{
				returnInfo.UsedOffers = new List<OfferType>();
			}
			if (returnInfo.NewOffers == null)
			{
				returnInfo.NewOffers = new List<OfferType>();
			}
			List<OfferType> firstArrayData = returnInfo.NewOffers;
			List<OfferType> secondArrayData = returnInfo.UsedOffers;
			List<OfferType> allFBAOffers = returnInfo.FBAOffers;
			List<OfferType> fbaUsed = new List<OfferType>();
			List<OfferType> fbaNew = new List<OfferType>();

			// In four-column mode the FBA offers are split by condition: offers with condition "N"
			// go to fbaNew and all other conditions go to fbaUsed.
			if (!PreferenceClass.IsThreeColumn)
			{
				if (allFBAOffers.Count > 0)
				{
					List<OfferType> fbaOfferCopy = new List<OfferType>(allFBAOffers);
					fbaUsed = fbaOfferCopy.Where(c => c.Condition != "N").ToList();
					fbaNew = fbaOfferCopy.Where(c => c.Condition == "N").ToList();
				}
			}

			if (numRows == 0)
			{
				// Row count is the longest of the lists in play; fbaUsed and fbaNew stay empty in
				// three-column mode, where the whole FBA list is a column of its own. The result
				// is capped at NumberOfPriceToDisplay, e.g. lists of 12, 5 and 3 with a cap of 10
				// give 10 rows.
				numRows = Math.Max(Math.Max(Math.Max(Math.Max(fbaUsed.Count, firstArrayData.Count), secondArrayData.Count), fbaNew.Count), PreferenceClass.IsThreeColumn ? allFBAOffers.Count : 0);
				numRows = Math.Min(numRows, NumberOfPriceToDisplay);
			}

			// Three-column mode fills the FBA, used and new lists, placing them at the user-chosen
			// column positions. Four-column mode fills used, FBA used, FBA new and new at fixed
			// indices 0 to 3, the same order ItemOfferTypeFromPosition decodes.
			List<OfferType> firstColumn = PreferenceClass.IsThreeColumn ? allFBAOffers : secondArrayData;
			List<OfferType> secondColumn = PreferenceClass.IsThreeColumn ? secondArrayData : fbaUsed;
			List<OfferType> thirdColumn = PreferenceClass.IsThreeColumn ? firstArrayData : fbaNew;
			List<OfferType> fourthColumn = firstArrayData;
			TextView firstCell = null;
			TextView secondCell = null;
			TextView thirdCell = null;
			TextView fourthCell = null;

			int totalTableRows = screenOffersTable.GetLength(0);
			Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Start Row loop:  numRows = {numRows} ");
			for (int i = 0; i < numRows; i++)
			{
				Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Start row = {i} ");
				// Once the loop passes the table's row count it stops, but the method still
				// returns the computed numRows rather than the number of rows actually filled.
				if (i >= totalTableRows) { break; } // check if we go out of bounds
				if (i < firstColumn.Count)
				{
					firstCell = PreferenceClass.IsThreeColumn ? screenOffersTable[i, PreferenceClass.FBAColumnPosition] : screenOffersTable[i, 0];
					// The first two columns show the price followed by the offer's condition in
					// parentheses; the third and fourth columns show the price alone.
					firstCell.Text = StaticHolder.FormatPriceValue(firstColumn[i].LandedPrice) + " (" + firstColumn[i].Condition + ")";
					if (priceCellLocations != null)
					{
						priceCellLocations.Add(firstCell);
					}
					else
					{
						StaticHolder.ReportCrash($"priceCellLocations is null. 3 column = {PreferenceClass.IsThreeColumn}", new NullReferenceException("priceCellLocations is null"));
					}
					
				}
				if (i < secondColumn.Count)
				{
					// This try/catch reports any failure in this column, including a null
					// priceCellLocations, which is not checked here, and the row loop then carries
					// on.
					try
					{
						secondCell = PreferenceClass.IsThreeColumn ? screenOffersTable[i, PreferenceClass.USEDColumnPosition] : screenOffersTable[i, 1];
						secondCell.Text = StaticHolder.FormatPriceValue(secondColumn[i].LandedPrice) + " (" + secondColumn[i].Condition + ")";
						priceCellLocations.Add(secondCell);
					}
					catch (Exception ex)
					{
						StaticHolder.ReportCrash("Add secondArrayData column:", ex);
					}
				}
				if (i < thirdColumn.Count)
				{
					//The purpose of the thirdColumn is to show NEW data, when PreferenceClass.IsThreeColumn = false;
					thirdCell = PreferenceClass.IsThreeColumn ? screenOffersTable[i, PreferenceClass.NEWColumnPosition] : screenOffersTable[i, 2];
					if (thirdCell != null)
					{
						// If FormatPriceValue returns null, the cell gets empty text.
						thirdCell.Text = StaticHolder.FormatPriceValue(thirdColumn[i].LandedPrice) ?? "";
						if (priceCellLocations != null)
						{
							priceCellLocations.Add(thirdCell);
						}
						else
						{
							StaticHolder.ReportCrash($"priceCellLocations is null. 3 column = {PreferenceClass.IsThreeColumn}", new NullReferenceException("priceCellLocations is null"));
						}
					}
					else
					{
						StaticHolder.ReportCrash($"3 column = {PreferenceClass.IsThreeColumn}: Position={PreferenceClass.NEWColumnPosition}", new NullReferenceException("third cell is null"));
					}
				}

				try
				{
					// Only four-column mode has a fourth cell, and it holds the plain new offers.
					if (!PreferenceClass.IsThreeColumn && i < fourthColumn.Count)
					{
						fourthCell = screenOffersTable[i, 3];
						if (fourthCell != null)
						{
							fourthCell.Text = StaticHolder.FormatPriceValue(fourthColumn[i].LandedPrice) ?? "";
							priceCellLocations.Add(fourthCell);
						}
						else
						{
							StaticHolder.ReportCrash($"fourthCell = screenOffersTable[{i}, 3]; is null", new NullReferenceException($"fourthCell = screenOffersTable[{i}, 3]; is null"));
						}
					}
				}
				catch (Exception ex)
				{
					StaticHolder.ReportCrash($"fourthCell = screenOffersTable[{i}, 3];", ex);
				}
			}
			return numRows;
		}

		/// <summary>
		/// Returns the larger of two heights: a text-based height, or an even share of the table's
		/// visible height. The text height is measured for a sample price string at the cell font
		/// size, plus 26.5% padding. For example, a measured 40 px plus 10 px padding gives 50,
		/// while a visible 600 px shared over 10 rows gives 60, so the result is 60. maxVisibleRows
		/// must be above zero or the division throws.
		/// </summary>
		private static int CalculateDesiredCellHeight(Android.App.Activity act, int maxVisibleRows, TableLayout table, bool hasDynamicFontSize)
		{
			float tableCellFontSize = act.GetTableCellFontSize(hasDynamicFontSize);
			int tableRowHeight = GetTextViewHeight(act, "16.99(VG)", (int)(tableCellFontSize));
			int padding = (int)(tableRowHeight * 0.265);
			int desiredCellHeight = tableRowHeight + padding;

			Rect r = new Rect();
			table.GetLocalVisibleRect(r);

			int visibaleHeight = r.Height();
			int newCalculatedCellHeight = visibaleHeight / maxVisibleRows;
			return Math.Max(desiredCellHeight, newCalculatedCellHeight);
		}
		/// <summary>
		/// Blanks every cell that AddRows recorded, then empties the list so the next fill starts
		/// without stale entries, then drops the highlight.
		/// </summary>
		void ClearPricingTable()
		{
			PriceCellLocations.ForEach(c => c.Text = string.Empty);
			PriceCellLocations.Clear();
			RemoveHighlight();
		}
		void HighlightBackground(TextView textView)
		{
			Log.Debug(StaticHolder.PerformanceLog, "Start HighlightBackground ");
			// An empty cell holds no offer, so a tap on it is ignored.
			if (textView == null || string.IsNullOrEmpty(textView.Text)) { return; }
			// The previous highlight is removed before the Last* fields below are overwritten with
			// the new cell.
			RemoveHighlight();
			LastSelectedPriceLabel = textView;
			// The cell's own background and text color are recorded before they are replaced by
			// the highlight.
			LastSelectedPriceBackground = LastSelectedPriceLabel.Background;
			LastSelectedPriceColor = LastSelectedPriceLabel.CurrentTextColor;

			if (_drawable == null)
			{
				// The highlight drawable is loaded once and cached in _drawable, then reused by
				// every later highlight.
				_drawable = GetResourceDrawable(Resource.Drawable.highlight_corners);
			}

			//this must be cached because it is so slow
			int sdkInt = (int)global::Android.OS.Build.VERSION.SdkInt;
			// Versions before JellyBean lack the Background setter, so they use
			// SetBackgroundDrawable instead.
			if (sdkInt < (int)BuildVersionCodes.JellyBean)
			{
				LastSelectedPriceLabel.SetBackgroundDrawable(_drawable);
			}
			else
			{
				LastSelectedPriceLabel.Background = _drawable;
			}

			LastSelectedPriceLabel.SetTextColor(Color.White);
			Log.Debug(StaticHolder.PerformanceLog, "End HighlightBackground ");
		}
		private Drawable GetResourceDrawable(int resource)
		{
			Drawable drawable = null;
			int sdk = (int)global::Android.OS.Build.VERSION.SdkInt;
			// From LollipopMr1 onward the drawable is loaded with the activity theme; older
			// versions use the overload without a theme.
			if (sdk >= (int)BuildVersionCodes.LollipopMr1)
			{
				drawable = Resources.GetDrawable(resource, this.Theme);
			}
			else
			{
				drawable = Resources.GetDrawable(resource);
			}
			return drawable;
		}
		/// <summary>
		/// Loads the resource the same way GetResourceDrawable does, then passes the view's current
		/// text color on to SetBkgDrawable, which chooses the new text color from it.
		/// </summary>
		private void SetResourceAsBackground(TextView view, int resource)
		{
			Drawable drawable;
			int sdk = (int)global::Android.OS.Build.VERSION.SdkInt;
			if (sdk >= (int)BuildVersionCodes.LollipopMr1)
			{
				drawable = Resources.GetDrawable(resource, this.Theme);
			}
			else
			{
				drawable = Resources.GetDrawable(resource);
			}
			SetBkgDrawable(view, drawable, view.CurrentTextColor);
		}
		private void SetBkgDrawable(TextView view, Drawable drawable, int lastSelectedPriceColor)
		{
			int sdkInt = (int)global::Android.OS.Build.VERSION.SdkInt;
			if (sdkInt < (int)BuildVersionCodes.JellyBean)
			{
				view.SetBackgroundDrawable(drawable);
			}
			else
			{
				view.Background = drawable;
			}

			Color selectedTextColor = Color.Black;;
			// Maps a small set of known text-color integers to matching text colors. Any other
			// value keeps the text black.
			switch (lastSelectedPriceColor)
			{
				case -16776961:
					selectedTextColor = Color.Blue;
					break;
				case -5635926:
					selectedTextColor = new Color(170, 0, 170);
					break;
				case -16751616:
					selectedTextColor = Color.DarkGreen;
					break;
				case -12490271:
					selectedTextColor = new Color(65, 105, 225);
					break;
				case -10921639:
					selectedTextColor = this.GetColorFromResource(Resource.Color.holoOrange);
					break;
				case -8388608:
					selectedTextColor = AppColor.GetColor(AppColor.AppColorType.DarkRed);
					break;
				default:
					break;
			}
			view.SetTextColor(selectedTextColor);
		}

		/// <summary>
		/// Positions 0 and 1 return the first and second column colors. Every other position,
		/// including a negative one, returns the third column color.
		/// </summary>
		public static int GetColorForColumnPosition(int position)
		{
			switch (position)
			{
				case 0:
					return PreferenceClass.FirstColumnCellTextColor;
				case 1:
					return PreferenceClass.SecondColumnCellTextColor;
				default:
					return PreferenceClass.ThirdColumnCellTextColor;
			}
		}
		private void OrderColumnHeader()
		{
			// Each header is detached from _llTitles and from any other parent first, because
			// Android refuses to add a view that already has a parent.
			RemoveHeader(tvUsedLayout);
			RemoveHeader(tvFbaNewLayout);
			RemoveHeader(tvFbaUsedLayout);
			RemoveHeader(tvNewLayout);

			if (PreferenceClass.IsThreeColumn)
			{
				// In three-column mode the FBA used header gets weight 0 and is never added back.
				// The FBA new layout serves as the single FBA header, and the weights 0.34, 0.33
				// and 0.33 share the row.
				tvFbaUsedLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0f);

				tvFbaNewLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.34f);

				LinearLayout.LayoutParams fbaNewLlParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.33f); ;
				fbaNewLlParam.Gravity = GravityFlags.Center;
				tvNewLayout.LayoutParameters = fbaNewLlParam;

				LinearLayout.LayoutParams fbaUsedLlParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.33f);
				fbaUsedLlParam.Gravity = GravityFlags.Center;
				tvUsedLayout.LayoutParameters = fbaUsedLlParam;

				Dictionary<ColumnType, LinearLayout> dict = new Dictionary<ColumnType, LinearLayout>();
				dict.Add(ColumnType.FBA, tvFbaNewLayout);
				dict.Add(ColumnType.New, tvNewLayout);
				dict.Add(ColumnType.Used, tvUsedLayout);

				// A preference value that is not FBA, New or Used throws KeyNotFoundException
				// here. Two preferences naming the same type would add the same view twice, which
				// Android rejects.
				var cell1 = dict[(ColumnType)PreferenceClass.FirstColumnItemOfferType];
				var cell2 = dict[(ColumnType)PreferenceClass.SecondColumnItemOfferType];
				var cell3 = dict[(ColumnType)PreferenceClass.ThirdColumnItemOfferType];

				_llTitles.AddView(cell1);
				_llTitles.AddView(cell2);
				_llTitles.AddView(cell3);		
			}
			else
			{
				// The four-column weights 0.30, 0.30, 0.29 and 0.29 match the cell weights in
				// AllocateMemoryForTable, so headers line up with the cells below.
				LinearLayout.LayoutParams fbaUsedLlParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.30f);
				fbaUsedLlParam.Gravity = GravityFlags.Center;
				tvUsedLayout.LayoutParameters = fbaUsedLlParam;

				tvFbaUsedLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.30f);

				tvFbaNewLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.29f);

				LinearLayout.LayoutParams fbaNewLlParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.29f);
				fbaNewLlParam.Gravity = GravityFlags.Center;
				tvNewLayout.LayoutParameters = fbaNewLlParam;

				_llTitles.AddView(tvUsedLayout);
				_llTitles.AddView(tvFbaUsedLayout);
				_llTitles.AddView(tvFbaNewLayout);
				_llTitles.AddView(tvNewLayout);
			}
		}
		/// <summary>
		/// Removes the view from _llTitles, then from any other parent it still has, so it can be
		/// added somewhere again.
		/// </summary>
		public void RemoveHeader(View tv)
		{
			_llTitles.RemoveView(tv);
			if (tv.Parent != null)
			{
				((ViewGroup)tv.Parent).RemoveView(tv);
			}
		}
		/// <summary>
		/// The three cells arrive in creation order FBA, used, new, and are rearranged to follow
		/// the column preferences. Each tag keeps its X (the row) but gets a Y equal to the cell's
		/// new display index, so that ItemOfferTypeFromPosition can map Y back through the same
		/// preferences. For example, if FirstColumnItemOfferType names Used, secCol gets Y 0 and
		/// goes first, and a tap on it returns FirstColumnItemOfferType.
		/// </summary>
		private static void OrderColumnCell(TableRow row, TextView firsCol, TextView secCol, TextView thirdCol)
		{

			
			Dictionary<ColumnType, TextView> tvDict = new Dictionary<ColumnType, TextView>();
			tvDict.Add(ColumnType.FBA, firsCol);
			tvDict.Add(ColumnType.Used, secCol);
			tvDict.Add(ColumnType.New, thirdCol);

			var cell1 = tvDict[(ColumnType)PreferenceClass.FirstColumnItemOfferType];
			var cell2 = tvDict[(ColumnType)PreferenceClass.SecondColumnItemOfferType];
			var cell3 = tvDict[(ColumnType)PreferenceClass.ThirdColumnItemOfferType];

			cell1.Tag = new global::Android.Graphics.Point(((global::Android.Graphics.Point)cell1.Tag).X, 0 );
			cell2.Tag = new global::Android.Graphics.Point(((global::Android.Graphics.Point)cell2.Tag).X, 1);
			cell3.Tag = new global::Android.Graphics.Point(((global::Android.Graphics.Point)cell3.Tag).X, 2);

			// The row's children are cleared before the cells are re-added in their new order,
			// since each cell is already a child of this row.
			row.RemoveAllViews();
			row.AddView(cell1);
			row.AddView(cell2);
			row.AddView(cell3);
		}

		/// <summary>
		/// The offers table's price cells get the Pricing Column Order's font size (SetTableCellFonts), or with
		/// Larger Pricing Row the size that fits nine rows in the table (EvaluateFontSize); the app shows no ad, so
		/// its row is as long as with the ad closed. A table not laid out yet has no size (0) to fit.
		/// </summary>
		private void SetMainViewFontSize()
		{
			int closeGraphLength = 35;
			int dateTextViewLength = 31;
			int closeAddLength = 40;
			PriceFontSize = EvaluateFontSize(_tableLayout.Height, _tableLayout.Width, closeAddLength);
			// Flattens every TextView child of every row in _trArray so each cell gets the same
			// font treatment.
			foreach (var cell in _trArray.SelectMany(row => Enumerable.Range(0, row.ChildCount).Select(row.GetChildAt)).OfType<TextView>())
			{
				if (PreferenceClass.LargerPricingRow && PriceFontSize > 0)
					cell.SetTextSize(ComplexUnitType.Dip, PriceFontSize);
				else
					this.SetTableCellFonts(cell, true);
			}
		}
		/// <summary>
		/// Appends rowsCount new rows to array, keeping any rows already in it. Each cell is tagged
		/// Point(row, column), which HighlightOfferAndUpdateProfit reads as the offer index and the
		/// column. Rows are added to _tableLayout only when one is passed in.
		/// </summary>
		public static void AllocateMemoryForTable(Android.App.Activity activity, List<TableRow> array, int rowsCount, Action<object, EventArgs> PriceClicked, TableLayout _tableLayout = null, bool hasDynamicFontSize = true)
		{
			// Pre-allocate memory for table view
			for (int i = 0; i < rowsCount; i++)
			{
				array.Add(new TableRow(activity));
				var cells = new List<TextView>();
				int numberOfCell = PreferenceClass.IsThreeColumn ? 3 : 4;
				for (int j = 0; j < numberOfCell; j++)
				{
					TextView tv = new TextView(activity);
					tv.Tag = new global::Android.Graphics.Point(i, j);
					// Every cell forwards its click to the PriceClicked delegate supplied by the
					// caller.
					tv.Click += (s, e) => { PriceClicked(s, e); };
					if (PreferenceClass.IsThreeColumn)
					{
						if (j == 0)
						{
							tv.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.34f);
						}
						else if (j == 1)
						{
							tv.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.34f);
						}
						else if (j == 2)
						{
							tv.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.34f);
						}
					}
					else
					{
						if (j == 0)
						{
							tv.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.30f);
						}
						else if (j == 1)
						{
							tv.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.30f);
						}
						else if (j == 2)
						{
							tv.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.29f);
						}
						else if (j == 3)
						{
							tv.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 0.29f);
						}
					}
					tv.SetBackgroundResource(Resource.Drawable.table_corner);
					activity.SetTableCellFonts(tv , hasDynamicFontSize);
					array[i].AddView(tv);
					cells.Add(tv);
				}

				// Only three-column mode can be reordered. Four-column cells always keep creation
				// order, which the fixed mapping in ItemOfferTypeFromPosition relies on.
				if (PreferenceClass.IsThreeColumn && PreferenceClass.UseColumnDefaultOrder == false)
				{
					OrderColumnCell(array[i], cells[0], cells[1], cells[2]);
				}
				
				if (_tableLayout != null)
				{
					_tableLayout.AddView(array[i],new TableLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				}
			}
		}
		/// <summary>
		/// Multiplies by screen density and truncates the result: 10 dp at density 2.0 gives 20 px,
		/// and 3 dp at density 1.5 gives 4.5, which becomes 4.
		/// </summary>
		static int DipToPixels(int dpValue)
		{
			// Convert dp to pixels.
			float scale = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
			float pixels = dpValue * scale;
			return (int)pixels;
		}
		/// <summary>
		/// Removes every cell from every row, starting from the last child of each row. Any
		/// exception ends the removal and is discarded. _trArray is then replaced by a new empty
		/// list, whatever array was passed in; a null array leaves _trArray as it was.
		/// </summary>
		void DisposeMemoryForTable(ref TableRow[] array)
		{
			if (array != null)
			{
				try
				{
					foreach (TableRow item in array)
					{
						for (int child = item.ChildCount - 1; child >= 0; child--)
						{
							item.RemoveViewAt(child);
						}
					}
				}
				catch (Exception)
				{
				}

				_trArray = new List<TableRow>();
			}
		}

		/// <summary>
		/// Holds the row index of the tapped table cell, or -33, -44 or -55 after a tap on the used
		/// buy box, the new buy box or the Amazon price.
		/// </summary>
		public static int SelectedCellIndexToHighlight { get; set; }
		public static ItemOfferType LastSelectedItemType { get; set; }
		public static FBAItemOfferType LastSelectedFbaType { get; set; }

		#region Price Clicked Methods
		/// <summary>
		/// Does nothing when no profit string comes back, as happens for a non-TextView sender or
		/// an empty cell. The profit string is parsed with the invariant culture, so it must use a
		/// dot as the decimal separator.
		/// </summary>
		private void PriceClicked(object sender, EventArgs e)
		{
			decimal targetPrice;
			var returnValue = HighlightOfferAndUpdateProfit(sender, out targetPrice, PreferenceClass.DisplayAmazonFulfilled);

			if (String.IsNullOrEmpty(returnValue))
			{
				return;
			}

			decimal profit = decimal.Parse(returnValue, CultureInfo.InvariantCulture);
			// Result and OutputText are saved before the trigger check and restored afterwards.
			// The check can therefore shape the indication display, yet the stored item's Result
			// and OutputText end as they were.
			var wholeResult = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result;
			var text = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].OutputText;
			RootTriggerModel root;
			StaticHolder.Engine.CheckProfitTriggerWithTargetProfit(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].MediaType, StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay], targetPrice, profit, out root, PreferenceClass.DisplayAmazonFulfilled);

			if (PreferenceClass.ShowIndication)
				SetDecisionTextAndBackground(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay]);

			StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result = wholeResult;
			StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].OutputText = text;
		}
		/// <summary>
		/// Returns the profit for the tapped view as a string, or an empty string for a
		/// non-TextView sender or an empty cell. The highlight is redrawn only when the tapped cell
		/// differs from the last one highlighted.
		/// </summary>
		private string HighlightOfferAndUpdateProfit(object sender, out decimal targetPrice, bool? useFBACalculation = null, bool userInitiated = true, bool shouldHighlight = true)
		{
			targetPrice = 0;
			var cell = sender as TextView;
			if (cell == null) { return string.Empty; }
			if (string.IsNullOrEmpty(cell.Text)) { return String.Empty; }
			if (LastSelectedPriceLabel != cell)
			{
				HighlightView(cell);
			}
			var position = (global::Android.Graphics.Point)cell.Tag;
			ItemOfferType itemOfferType;
			FBAItemOfferType fbaType;

			// Buy box and Amazon price labels, top and bottom, map to fixed offer types with offer
			// index 0. All other cells use their Point tag.
			if (sender == _tvUsedBuyBox || sender == _bottomUsedBuyBox)
			{
				itemOfferType = ItemOfferType.UsedBB;
				fbaType = FBAItemOfferType.MFNMarketPlace;
				profitValue = StaticHolder.GetProfit(itemOfferType, 0, fbaType, out targetPrice, out _, isUsingFBAProfitCalculation: useFBACalculation);
				SelectedCellIndexToHighlight = -33;
			}
			else if (sender == _tvNewBuyBox || sender == _bottomNewBuyBox)
			{
				itemOfferType = ItemOfferType.NewBB;
				fbaType = FBAItemOfferType.FBA;
				profitValue = StaticHolder.GetProfit(itemOfferType, 0, fbaType, out targetPrice, out _, isUsingFBAProfitCalculation: useFBACalculation);
				SelectedCellIndexToHighlight = -44;
			}
			else if (sender == _tvAmazonPrice || sender == _bottomAmazonPrice)
			{
				itemOfferType = ItemOfferType.Amazon;
				fbaType = FBAItemOfferType.FBA;
				profitValue = StaticHolder.GetProfit(itemOfferType, 0, fbaType, out targetPrice, out _, isUsingFBAProfitCalculation: useFBACalculation);
				SelectedCellIndexToHighlight = -55;

			}
			else
			{
				itemOfferType = ItemOfferTypeFromPosition(position.Y, out fbaType);
				SelectedCellIndexToHighlight = position.X;
				// A negative index is reported, but GetProfit is still called with it.
				if (SelectedCellIndexToHighlight < 0)
				{
					StaticHolder.ReportCrash($"SelectedCellIndexToHighlight is negative {SelectedCellIndexToHighlight}", new IndexOutOfRangeException());
				}
				profitValue = StaticHolder.GetProfit(itemOfferType, SelectedCellIndexToHighlight, fbaType, out targetPrice, out _, isUsingFBAProfitCalculation: useFBACalculation);
			}
			DisplayProfit(profitValue);
			// A zero target price clears the label. Otherwise the label shows CurrencySymbol
			// followed by the decimal's default text.
			_tvHighlightPrice.Text = targetPrice != 0 ? $"{StaticHolder.CurrencySymbol}{targetPrice}" : string.Empty;
			LastSelectedItemType = itemOfferType;
			LastSelectedFbaType = fbaType;
			return profitValue.Value;
		}
		/// <summary>
		/// Converts a display column index into an offer type. In three-column mode, index 0, index
		/// 1 and any other index map through the three column preferences, and fbaType stays FBA.
		/// </summary>
		public ItemOfferType ItemOfferTypeFromPosition(int index, out FBAItemOfferType fbaType)
		{
			fbaType = FBAItemOfferType.FBA;
			if (PreferenceClass.IsThreeColumn)
			{
				if (index == 0)
				{
					return (ItemOfferType)PreferenceClass.FirstColumnItemOfferType;
				}
				else if (index == 1)
				{
					return (ItemOfferType)PreferenceClass.SecondColumnItemOfferType;
				}
				else
				{
					return (ItemOfferType)PreferenceClass.ThirdColumnItemOfferType;
				}
			}
			else
			{
				// In four-column mode the columns are as AddRows fills them: column 0 is non-FBA
				// used, column 1 FBA used, column 2 FBA new and column 3 new.
				if (index == 0)
				{
					fbaType = FBAItemOfferType.MFNMarketPlace;
					return ItemOfferType.Used;
				}
				else if (index == 1 || index == 2)
				{
					if (index == 1)
					{
						fbaType = FBAItemOfferType.Used;
					}
					else
					{
						fbaType = FBAItemOfferType.New;
					}
					return ItemOfferType.FBA;
				}
				else
				{
					// Index 3 or higher returns New, with fbaType left as FBA.
					return ItemOfferType.New;
				}
			}
		}
		/// <summary>
		/// Returns true when the selected result has an offer of the given type at cellIndex, using
		/// LastSelectedFbaType. An out-of-range selection is reported and reset to 0 before use;
		/// with an empty ReturnInfos, index 0 is still out of range.
		/// </summary>
		private static bool HasProfit(ItemOfferType itemType, int cellIndex)
		{
			if (StaticHolder.ReturnInfos.Length <= StaticHolder.SelectedWhichResultToDisplay)
			{
				StaticHolder.ReportCrash($"selected item is out of boundary, should not happen length = {StaticHolder.ReturnInfos.Length}, selected index = {StaticHolder.SelectedWhichResultToDisplay}", new Java.Lang.ArrayIndexOutOfBoundsException());
				StaticHolder.SelectedWhichResultToDisplay = 0; //this should prevent the first crash report
			}
			var returnInfo = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay];
			if (returnInfo != null)
			{
				OfferType item = returnInfo.GetOffer(itemType, cellIndex, LastSelectedFbaType);
				return item != null;
			}
			return false;
		}
		/// <summary>
		/// Any exception while highlighting is discarded, so the tap still goes on to the profit
		/// calculation.
		/// </summary>
		private void HighlightView(View sender)
		{
			try
			{
				HighlightBackground(sender as TextView);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Computes a font size from width, then shrinks it until the rows fit the height. The
		/// width is divided by four column lengths with DisplayNetColumn and by three otherwise,
		/// and the quotient is doubled. For example, width 1080 with length 40 over three columns
		/// gives 9, doubled to 18. The size then drops until rows × size × 1.6 fits maxHeight,
		/// using 6 rows, or 9 with LargerPricingRow. At height 200 with 9 rows the loop stops at
		/// 13, because 9 × 13 × 1.6 is 187.2. A maxHeight of 0 brings the result down to 0.
		/// </summary>
		private static int EvaluateFontSize(int maxHeight, int maxWidth, int maxColumnLength)
		{
			int totalColumn;
            if (PreferenceClass.DisplayNetColumn)
            {
                totalColumn = maxColumnLength * 4;
            }
            else
            {
                totalColumn = maxColumnLength * 3;
            }

            if (totalColumn == 0) { return 0; }

			int fontSize = maxWidth / totalColumn;
			int evaluatedFontSize = fontSize * 2;
			int heightMultipleValue = 6;

			if (PreferenceClass.LargerPricingRow)
			{
				heightMultipleValue = 9;
			}
			while ((heightMultipleValue * evaluatedFontSize) * 1.6 > maxHeight)
			{
				evaluatedFontSize--;
			}
			return evaluatedFontSize;
		}
		#endregion
		/// <summary>
		/// Fills only the top or only the bottom title and category labels, depending on
		/// DisplayTitleOnTop; the other pair keeps its old text.
		/// </summary>
		private void SetTitleAndCategory(ItemReturnInfo returnInfo)
		{
			if (PreferenceClass.DisplayTitleOnTop)
			{
				_txtTitle.Text = returnInfo.Title;
				_tvCategory.Text = returnInfo.AmznMwsProductGroup;
			}
			else
			{
				_txtBottomTitle.Text = returnInfo.Title;
				_tvBottomCategory.Text = returnInfo.AmznMwsProductGroup;
			}
		}
		private void StartSearch(string text, bool addToHistory = true, bool multipleSelection = false)
		{
			//if we are not in multiple search, we need to start from 0
			if (!multipleSelection && LastTitleSearchResult != null)
			{
				LastTitleSearchResult.Clear();
			}
			// Blank or whitespace-only text shows a cancel toast. Otherwise the trimmed text goes
			// into the barcode field and CheckPrice runs in the current operation mode.
			if (text.Trim().Equals(""))
			{
				Toast.MakeText(this, "Scanning cancelled.", ToastLength.Short).Show();
			}
			else
			{
				_txtBarCode.Text = text.Trim();
				CheckPrice(PreferenceClass.OperationMode);
			}
		}

		/// <summary>
		/// True only for the Visible state; both Invisible and Gone count as not visible.
		/// </summary>
		private bool IsNumPadVisible
		{
			get
			{
				if (customKeyboardHelper.Visibility == ViewStates.Visible)
				{
					return true;
				}
				return false;
			}
		}
		private bool IsNormalKeyboardVisible { get; set; }
	}
}
