/*
 * Builds an Android Syncfusion step-line chart from an item's history: a sales-rank series on its
 * own right-hand axis, lowest-price and buy-box series on a shared price axis, and a data-less "2
 * Years" series whose legend entry switches between one and two years of history. Each constructor
 * runs PrepareChart once. That first run creates axes, series, behaviors and legend on the chart
 * and stores it in internalChart. Later runs, triggered by the "2 Years" legend click, only
 * rebuild the time axis, rescale the value axes and swap each series' ItemsSource. Series
 * visibility, the two-year mode and grid lines are read from and written back to PreferenceClass
 * through the ShouldShow properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Interface
{
    public class SalesRankGraphUtil2
    {

        /// <summary>
        /// Created on the first successful PrepareChart run and reused afterwards. They stay null
        /// if that run returns early for lack of data.
        /// </summary>
        public Com.Syncfusion.Charts.StepLineSeries salesRankSeries;
        public Com.Syncfusion.Charts.StepLineSeries BuyBoxSeries;
        public Com.Syncfusion.Charts.StepLineSeries FBMPriceSeries;
        public Com.Syncfusion.Charts.StepLineSeries fakeSeries;
        
        /// <summary>
        /// Kept as fields so later PrepareChart runs and the ShowGridLine setter can change the
        /// axes already attached to the chart.
        /// </summary>
        private Com.Syncfusion.Charts.NumericalAxis priceAxis;
        private Com.Syncfusion.Charts.DateTimeAxis dateAxis;
        /// <summary>
        /// Null until the first full build finishes. It selects between building the chart and
        /// refreshing its data in PrepareChart.
        /// </summary>
        private Com.Syncfusion.Charts.SfChart internalChart;
        private Com.Syncfusion.Charts.NumericalAxis salesRankAxis;

        /// <summary>
        /// Read only when the series are created, so changing these after the first PrepareChart
        /// run does not recolor existing series.
        /// </summary>
        public Android.Graphics.Color buyBoxColor = Android.Graphics.Color.ParseColor("#FF4ACA");
        public Android.Graphics.Color usedColor = Android.Graphics.Color.ParseColor("#5C5C5C");
        public Android.Graphics.Color newColor = Android.Graphics.Color.ParseColor("#25A6D2");
        public Android.Graphics.Color salesRankColor = Android.Graphics.Color.ParseColor("#A9CD39");
        public Android.Graphics.Color twoYearsHistoryColor = Android.Graphics.Color.ParseColor("#E69138");
        
        /// <summary>
        /// The history passed at construction, kept so a "2 Years" legend click can rebuild the
        /// chart from the same data.
        /// </summary>
        private readonly List<ItemHistoryType> _chartData;
        private readonly Com.Syncfusion.Charts.DateTimeAxis _dateAxis;
        /// <summary>
        /// When true, the price and buy-box series are labelled and colored as "New" rather than
        /// "Used".
        /// </summary>
        private readonly bool _toyCategory;

        /// <summary>
        /// Reports through drawChart whether the history had anything to plot; the caller can skip
        /// showing the chart when it is false.
        /// </summary>
        public SalesRankGraphUtil2(Com.Syncfusion.Charts.SfChart chart, ItemReturnInfo item, bool toyCategory, out bool drawChart, bool fullScreen = true)
        {
            _toyCategory = toyCategory;
            _chartData = item.HistoryList;
            PrepareChart(chart, item.HistoryList, out drawChart, fullScreen);
        }

        /// <summary>
        /// Variant that always builds the full-screen layout and discards the drawChart result.
        /// </summary>
        public SalesRankGraphUtil2(Com.Syncfusion.Charts.SfChart chart, List<ItemHistoryType> chartData, bool toyCategory)
        {
            _toyCategory = toyCategory;
            _chartData = chartData;
            PrepareChart(chart, chartData, out _, true);
        }

        /// <summary>
        /// Splits the history into per-series point lists, then either builds the chart on the
        /// first call or rescales axes and replaces data sources on later calls. The time axis is
        /// set before any data is checked, so it is in place even when the method returns early
        /// with drawChart false.
        /// </summary>
        public void PrepareChart(Com.Syncfusion.Charts.SfChart chart, List<ItemHistoryType> chartData,
            out bool drawChart, bool fullScreen = true)
        {
            drawChart = true;

            // Points dated strictly after this moment count as the last year; the "NotOneYear"
            // lists keep the whole history.
            var oneYearAgo = DateTime.Now.AddYears(-1);
            
            CreateTimeAxis(chart);

            List<ChartDataModel> salesRankChartDataOneYear;
            List<ChartDataModel> salesRankChartNotOneYear;
            List<ChartDataModel> lowestPriceChartDataOneYear;
            List<ChartDataModel> lowestPriceChartNotOneYear;
            List<ChartDataModel> buyBoxDataOneYear;
            List<ChartDataModel> buyBoxDataNotOneYear;

            try
            {
                // Each series gets an all-history list and a last-year list. Zero ranks and
                // non-positive prices are left out, so missing readings do not plot as drops to
                // zero.
                if (chartData != null && chartData.Count != 0)
                {
                    salesRankChartNotOneYear = chartData.Where(s => s.Rank != 0).Select(s => new ChartDataModel(s.Date, s.Rank))
                        .ToList();
                    salesRankChartDataOneYear = chartData.Where(
                            s => s.Date > oneYearAgo && s.Rank != 0).Select(s => new ChartDataModel(s.Date, s.Rank))
                        .ToList();
                    lowestPriceChartNotOneYear = chartData.Where(s => s.LowestPrice > 0).Select(s => new ChartDataModel(s.Date, (double) s.LowestPrice))
                        .ToList();
                    lowestPriceChartDataOneYear = chartData.Where(
                            s => s.Date > oneYearAgo && s.LowestPrice > 0).Select(s => new ChartDataModel(s.Date, (double) s.LowestPrice))
                        .ToList();
                    buyBoxDataNotOneYear = chartData.Where(s => s.UsedBB > 0)
                        .Select(s => new ChartDataModel(s.Date, (double) s.UsedBB)).ToList();
                    buyBoxDataOneYear = chartData.Where(s => s.Date > oneYearAgo && s.UsedBB > 0)
                        .Select(s => new ChartDataModel(s.Date, (double) s.UsedBB)).ToList();
                    // Nothing is drawn when the last year has no points in any of the three
                    // series, even if older points exist and two-year mode is on.
                    if (salesRankChartDataOneYear.Count == 0 && lowestPriceChartDataOneYear.Count == 0 &&
                        buyBoxDataOneYear.Count == 0)
                    {
                        drawChart = false;
                        return;
                    }
                }
                else
                {
                    drawChart = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the lists is reported and treated the same as having
                // no data.
                StaticHolder.ReportCrash("SalesRankGraphUtil", ex, 144, "PrepareChart");
                drawChart = false;
                return;
            }

            var salesRankMinValue = 0.0;
            var salesRankMaxValue = 0.0;

            // ShowTwoYears picks which list feeds each series and its axis range. The value axis
            // only limits what is visible, so the all-history list can hold points older than two
            // years.
            var salesRankCharData = PreferenceClass.ShowTwoYears ? salesRankChartNotOneYear : salesRankChartDataOneYear;

            // An empty list leaves min and max at 0; Min and Max would throw on an empty sequence.
            if (salesRankCharData.Count != 0)
            {
                salesRankMinValue = salesRankCharData.Min(s => s.YValue);
                salesRankMaxValue = salesRankCharData.Max(s => s.YValue);
            }

            var lowestPriceMinValue = 0.0;
            var lowestPriceMaxValue = 0.0;

            var lowestPriceChartData = PreferenceClass.ShowTwoYears
                ? lowestPriceChartNotOneYear
                : lowestPriceChartDataOneYear;

            if (lowestPriceChartData.Count != 0)
            {
                lowestPriceMinValue = lowestPriceChartData.Min(s => s.YValue);
                lowestPriceMaxValue = lowestPriceChartData.Max(s => s.YValue);
            }

            var buyBoxMinValue = 0.0;
            var buyBoxMax = 0.0;

            var buyBoxData = PreferenceClass.ShowTwoYears ? buyBoxDataNotOneYear : buyBoxDataOneYear;

            if (buyBoxData.Count != 0)
            {
                buyBoxMinValue = buyBoxData.Min(s => s.YValue);
                buyBoxMax = buyBoxData.Max(s => s.YValue);
            }

            // The price axis covers both buy-box and lowest-price values. If one list is empty its
            // min stays 0, so min becomes 0. Example: buy box 20 to 50 with no lowest prices gives
            // min 0 and max 50.
            var max = Math.Max(buyBoxMax, lowestPriceMaxValue);
            var min = Math.Min(buyBoxMinValue, lowestPriceMinValue);

            if (internalChart == null)
            {
                priceAxis = new Com.Syncfusion.Charts.NumericalAxis
                {
                    ShowMajorGridLines = fullScreen ? PreferenceClass.ShouldShowGridLineForChart ? true : false : false,
                    ShowMinorGridLines = false
                };
                priceAxis.Minimum = 0;
                // Adds 4% headroom above the highest price. Example: max 50 gives an axis maximum
                // of 52.
                priceAxis.Maximum = max + (max * 0.04);
                priceAxis.Title.Text = "Price";

                // Labels show the currency symbol followed by a whole number with thousands
                // separators.
                priceAxis.TrackballLabelStyle.LabelFormat = StaticHolder.CurrencySymbol + "#,###";
                priceAxis.LabelStyle.LabelFormat = StaticHolder.CurrencySymbol + "#,###";
                // The compact, non-full-screen chart hides both value axes; the series still plot
                // against them.
                if (!fullScreen)
                {
                    priceAxis.Visibility = Com.Syncfusion.Charts.Visibility.Gone;
                }

                chart.SecondaryAxis = priceAxis;

                salesRankAxis = new Com.Syncfusion.Charts.NumericalAxis
                {
                    OpposedPosition = true,
                    ShowMinorGridLines = false,
                    ShowMajorGridLines = false,
                };
                // Rank labels are shortened through FormatNumber. The label text is parsed with
                // the invariant culture and truncated to an int. Example: "25000" becomes "25K".
                salesRankAxis.LabelCreated += (s, e) =>
                {
                    var outputNumber = double.Parse(e.AxisLabel.LabelContent.ToString(), CultureInfo.InvariantCulture);
                    var formattedNumber = FormatNumber((Int32) outputNumber);
                    e.AxisLabel.LabelContent = formattedNumber;
                };
                salesRankAxis.Title.Text = "Sales Rank";
                salesRankAxis.Minimum = 0;
                // Starts at 0 with 4% headroom. Example: a highest rank of 100000 gives an axis
                // maximum of 104000.
                salesRankAxis.Maximum = salesRankMaxValue + (salesRankMaxValue * 0.04);
                if (!fullScreen)
                {
                    salesRankAxis.Visibility = Com.Syncfusion.Charts.Visibility.Gone;
                }

                // Has no YAxis set, so it plots on the chart's SecondaryAxis, the price axis, as
                // does FBMPriceSeries.
                BuyBoxSeries = new Com.Syncfusion.Charts.StepLineSeries
                {
                    ItemsSource = buyBoxData,
                    XBindingPath = "XValue",
                    YBindingPath = "YValue",
                    Label = _toyCategory ? "New Buy Box" : "Used Buy Box",
                    LegendIcon = Com.Syncfusion.Charts.ChartLegendIcon.Rectangle,
                    Color = buyBoxColor
                };

                var zoom = 1.2f;
                BuyBoxSeries.StrokeWidth = zoom;
                BuyBoxSeries.TooltipEnabled = false;

                FBMPriceSeries = new Com.Syncfusion.Charts.StepLineSeries
                {
                    ItemsSource = lowestPriceChartData,
                    XBindingPath = "XValue",
                    YBindingPath = "YValue",
                    Label = _toyCategory ? "New Price" : "Used Price",
                    DataMarker =
                    {
                        ShowMarker = false
                    },
                    LegendIcon = Com.Syncfusion.Charts.ChartLegendIcon.Rectangle,
                    Color = _toyCategory ? newColor : usedColor
                };
                FBMPriceSeries.StrokeWidth = zoom;
                FBMPriceSeries.TooltipEnabled = false;

                // Bound to salesRankAxis so rank values, usually far larger than prices, get their
                // own scale.
                salesRankSeries = new Com.Syncfusion.Charts.StepLineSeries
                {
                    ItemsSource = salesRankCharData,
                    XBindingPath = "XValue",
                    YBindingPath = "YValue",
                    Label = "Sales Rank",
                    DataMarker =
                    {
                        ShowMarker = false
                    },
                    LegendIcon = Com.Syncfusion.Charts.ChartLegendIcon.Rectangle,
                    YAxis = salesRankAxis,
                    Color = salesRankColor
                };
                salesRankSeries.StrokeWidth = zoom;
                salesRankSeries.TooltipEnabled = false;

                // Has no ItemsSource and draws nothing. Its legend entry is the toggle for
                // two-year mode. The label must match the literal checked in
                // Chart_LegendItemClicked.
                fakeSeries = new Com.Syncfusion.Charts.StepLineSeries
                {
                    Label = "2 Years",
                    LegendIcon = Com.Syncfusion.Charts.ChartLegendIcon.Rectangle,
                    Color = twoYearsHistoryColor,
                };

                // Starting visibility comes from the stored preferences, so the choices made
                // through the legend persist between charts.
                salesRankSeries.Visibility = ShouldShowSalesRank ? Com.Syncfusion.Charts.Visibility.Visible : Com.Syncfusion.Charts.Visibility.Gone;
                FBMPriceSeries.Visibility = ShouldShowLowestPrice ? Com.Syncfusion.Charts.Visibility.Visible : Com.Syncfusion.Charts.Visibility.Gone;
                BuyBoxSeries.Visibility = ShouldShowBBPrice ? Com.Syncfusion.Charts.Visibility.Visible : Com.Syncfusion.Charts.Visibility.Gone;
                fakeSeries.Visibility = ShouldShowTwoYears ? Com.Syncfusion.Charts.Visibility.Visible : Com.Syncfusion.Charts.Visibility.Gone;


                if (fullScreen)
                {
                    // Trackball and zoom-pan are added only to the full-screen chart; the compact
                    // chart has no touch interaction.
                    var custom = new CustomChartTrackballBehavior(this);
                    custom.LabelDisplayMode = Com.Syncfusion.Charts.TrackballLabelDisplayMode.NearestPoint;
                    custom.ShowLabel = true;
                    custom.ShowLine = true;
                    chart.Behaviors.Add(custom);

                    var zoomPan = new Com.Syncfusion.Charts.ChartZoomPanBehavior();
                    zoomPan.DoubleTapEnabled = false;
                    chart.Behaviors.Add(zoomPan);
                }

                chart.SetBackgroundColor(Android.Graphics.Color.White);

                if (fullScreen)
                {
                    chart.Legend.Visibility = Com.Syncfusion.Charts.Visibility.Visible;
                    chart.Legend.DockPosition = Com.Syncfusion.Charts.ChartDock.Top;
                    // The legend hides and shows series itself. The click handler also updates the
                    // ShouldShow preferences so the choice is kept.
                    chart.Legend.ToggleSeriesVisibility = true;
                    chart.LegendItemClicked += Chart_LegendItemClicked;
                }
                else
                {
                    chart.Legend.Visibility = Com.Syncfusion.Charts.Visibility.Gone;
                }

                chart.Series.Add(BuyBoxSeries);
                chart.Series.Add(FBMPriceSeries);
                chart.Series.Add(salesRankSeries);
                chart.Series.Add(fakeSeries);

                // Called once the series are added.
                chart.SuspendSeriesNotification();

                internalChart = chart;
            }
            else
            {
                // Refresh path: the minimum is set to half the smallest value instead of 0, and
                // the maximum keeps the 4% headroom. Example: prices 20 to 50 give a price axis of
                // 10 to 52. Ranks 1000 to 90000 give 500 to 93600.
                priceAxis.Minimum = min - min * 0.5;
                priceAxis.Maximum = max + (max * 0.04);

                salesRankAxis.Minimum = salesRankMinValue - salesRankMinValue * 0.5;
                salesRankAxis.Maximum = salesRankMaxValue + (salesRankMaxValue * 0.04);

                // Swapping ItemsSource replaces the plotted points without re-creating the series,
                // so their colors, labels and visibility stay as they were.
                BuyBoxSeries.ItemsSource = buyBoxData;
                salesRankSeries.ItemsSource = salesRankCharData;
                FBMPriceSeries.ItemsSource = lowestPriceChartData;
            }

            // Vertical marker at 1 January of the current year; in two-year mode a second marker
            // is added at 1 January of the previous year.
            var verticalLine1 = new Com.Syncfusion.Charts.VerticalLineAnnotation
            {
                StrokeColor = Android.Graphics.Color.Gray,
                X1 = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0),
                StrokeWidth = 2
            };
            chart.Annotations.Add(verticalLine1);

            if (PreferenceClass.ShowTwoYears)
            {
                var verticalLine = new Com.Syncfusion.Charts.VerticalLineAnnotation()
                {
                    StrokeColor = Android.Graphics.Color.Gray,
                    X1 = new DateTime(DateTime.Now.Year - 1, 1, 1, 0, 0, 0),
                    StrokeWidth = 2
                };
                chart.Annotations.Add(verticalLine);
            }
        }

        /// <summary>
        /// Creates the date axis for the current mode and makes it the chart's PrimaryAxis. In
        /// one-year mode it covers the past year up to now, in two-year mode the past two years.
        /// </summary>
        private void CreateTimeAxis(Com.Syncfusion.Charts.SfChart chart)
        {
            if (_dateAxis != null)
            {
                var startingYear = _dateAxis.Minimum.Year;
                var spanOfYears = _dateAxis.Maximum.Year - startingYear;
                if (PreferenceClass.ShowTwoYears && spanOfYears == 2)
                {
                    return;
                }

                if (!PreferenceClass.ShowTwoYears && spanOfYears == 1)
                {
                    return;
                }
            }
            
            // Monthly ticks give one label per month. The label handler below rewrites them.
            dateAxis = new Com.Syncfusion.Charts.DateTimeAxis
            {
                ShowMajorGridLines = false,
                ShowMinorGridLines = false,
                IntervalType = Com.Syncfusion.Charts.DateTimeIntervalType.Months,
                RangePadding = Com.Syncfusion.Charts.DateTimeRangePadding.Additional,
                Interval = 1
            };
            // Labels arrive as text in the "yyyy-MM-dd" format set below. Text that cannot be
            // parsed in that format is left unchanged.
            dateAxis.LabelCreated += (sender, args) =>
            {
                var charges = args.AxisLabel.LabelContent as string;
                if (charges == null)
                {
                    return;
                }
                if (!DateTime.TryParseExact(charges, "yyyy-MM-dd", null,
                    System.Globalization.DateTimeStyles.None, out var chargeDate))
                {
                    return;
                }

                // January shows the year, other months show their number. In two-year mode odd
                // months other than January get an empty label to reduce crowding. Example: March
                // shows "3" in one-year mode and nothing in two-year mode.
                if (chargeDate.Month == 1)
                {
                    args.AxisLabel.LabelContent = chargeDate.Year.ToString();
                }
                else
                {
                    if (PreferenceClass.ShowTwoYears)
                    {
                        args.AxisLabel.LabelContent = (chargeDate.Month % 2 == 0) ? chargeDate.Month.ToString() : string.Empty;
                    }
                    else
                    {
                        args.AxisLabel.LabelContent = chargeDate.Month.ToString();
                    }

                }
            };
            // Both ends are computed from the current time at each rebuild, so the visible window
            // always ends now.
            dateAxis.Maximum = StaticHolder.ConvertDateTimeToJavaorNSDate(DateTime.Now);
            dateAxis.Minimum = PreferenceClass.ShowTwoYears ? StaticHolder.ConvertDateTimeToJavaorNSDate(DateTime.Now.AddYears(-2)) : StaticHolder.ConvertDateTimeToJavaorNSDate(DateTime.Now.AddYears(-1));
            dateAxis.ShowTrackballInfo = true;
            // The trackball shows a short month-and-day form while axis labels use the parseable
            // form the handler expects.
            dateAxis.TrackballLabelStyle.LabelFormat = "MMM dd";
            dateAxis.LabelStyle.LabelFormat = "yyyy-MM-dd";
            chart.PrimaryAxis = dateAxis;
        }

        /// <summary>
        /// Matches the clicked legend entry to a series by label text and flips that series' stored
        /// preference. The "2 Years" entry also rebuilds the chart so the axis range and data lists
        /// follow the new mode. Any other label throws.
        /// </summary>
        private void Chart_LegendItemClicked(object sender, Com.Syncfusion.Charts.ChartLegendItemClickedEventArgs e)
        {
            if (e.LegendItem.Label == salesRankSeries.Label)
            {
                ShouldShowSalesRank = !ShouldShowSalesRank;
            }
            else if (e.LegendItem.Label == FBMPriceSeries.Label)
            {
                ShouldShowLowestPrice = !ShouldShowLowestPrice;
            }
            else if (e.LegendItem.Label == BuyBoxSeries.Label)
            {
                ShouldShowBBPrice = !ShouldShowBBPrice;
            }
            else if (e.LegendItem.Label == "2 Years")
            {
                // The preference must be updated before PrepareChart runs, because PrepareChart
                // and CreateTimeAxis read PreferenceClass.ShowTwoYears to choose the data lists
                // and the axis range.
                ShouldShowTwoYears = !ShouldShowTwoYears;
                PrepareChart(internalChart, _chartData, out _, true);
            }
            else
            {
                throw new Exception("Unknown legend item clicked");
            }
        }

        public static List<ItemHistoryType> MockData()
        {
            return StaticHolder.ChartMockData();
        }

        /// <summary>
        /// Shortens a number using one optional decimal. Example: 1500000 gives "1.5M", 12000 gives
        /// "12K", and 999 gives "999". Values below 1000, including negatives, keep thousands
        /// separators.
        /// </summary>
        public string FormatNumber(int num)
        {
            if (num >= 1000000)
                return (num / 1000000M).ToString("0.#") + "M";
            if (num >= 1000)
                return (num / 1000M).ToString("0.#") + "K";
            return num.ToString("#,0");
        }
        
        /// <summary>
        /// Getter reads the stored preference. The setter changes the series visibility and stores
        /// the value, so it needs PrepareChart to have created the series first. The
        /// ShouldShowBBPrice and ShouldShowLowestPrice properties follow the same pattern.
        /// </summary>
        public bool ShouldShowSalesRank
        {
            get => PreferenceClass.ShouldShowSalesRankForChart;
            set
            {
                if(value)
                {
                    salesRankSeries.Visibility = Com.Syncfusion.Charts.Visibility.Visible;
                }
                else
                {
                    salesRankSeries.Visibility = Com.Syncfusion.Charts.Visibility.Gone;
                }
                PreferenceClass.ShouldShowSalesRankForChart = value;
            }
        }

        public bool ShouldShowBBPrice
        { 
            get => PreferenceClass.ShouldShowBBPriceForChart;
            set
            {
                if(value)
                {
                    BuyBoxSeries.Visibility = Com.Syncfusion.Charts.Visibility.Visible;
                }
                else
                {
                    BuyBoxSeries.Visibility = Com.Syncfusion.Charts.Visibility.Gone;
                }
                PreferenceClass.ShouldShowBBPriceForChart = value;
            }
        }
        
        /// <summary>
        /// Only stores the mode and shows or hides the legend-only series. Re-filtering the data
        /// and rebuilding the axis happen only when PrepareChart runs again.
        /// </summary>
        public bool ShouldShowTwoYears
        {
            get => PreferenceClass.ShowTwoYears;
            set
            {
                PreferenceClass.ShowTwoYears = value;
                fakeSeries.Visibility = value ? Com.Syncfusion.Charts.Visibility.Visible : Com.Syncfusion.Charts.Visibility.Gone;
            }
        }
        
        public bool ShouldShowLowestPrice
        {
            get => PreferenceClass.ShouldShowLowestPriceForChart;
            set
            {
                if(value)
                {
                    FBMPriceSeries.Visibility = Com.Syncfusion.Charts.Visibility.Visible;
                }
                else
                {
                    FBMPriceSeries.Visibility = Com.Syncfusion.Charts.Visibility.Gone;
                }
                PreferenceClass.ShouldShowLowestPriceForChart = value;
            }
        }
        
        /// <summary>
        /// Turns major grid lines on or off for the date and price axes only; the sales-rank axis
        /// keeps none. The setter needs both axes to exist.
        /// </summary>
        public bool ShouldShowGridLine
        {
            get => PreferenceClass.ShouldShowGridLineForChart;
            set
            {
                if(value)
                {
                    dateAxis.ShowMajorGridLines = true;
                    priceAxis.ShowMajorGridLines = true;
                }
                else
                {
                    dateAxis.ShowMajorGridLines = false;
                    priceAxis.ShowMajorGridLines = false;
                }
                PreferenceClass.ShouldShowGridLineForChart = value;
            }
        }
   }
}
