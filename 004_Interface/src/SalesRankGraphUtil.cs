/*
 * Builds and updates an OxyPlot chart from the last year of an item's history. The chart has three
 * step lines: sales rank on a right-hand axis, and lowest price and used buy-box price on a shared
 * left-hand price axis. The first call to RefreshChartModelForThumbHistoryImage creates the model,
 * axes and series. Later calls reuse the axes, rebuild only the lowest-price series, reload points
 * and ranges, and invalidate the plot. The ShouldShow properties read and write PreferenceClass
 * flags and add or remove series. Because they use ChartModel and the stored series, the chart
 * must be built before they are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Graphics;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Interface
{
    public class SalesRankGraphUtil
    {
        public PlotModel ChartModel { get; set; }

        /// <summary>
        /// These series are created on the first refresh. The visibility setters add and remove
        /// these same instances.
        /// </summary>
        LineSeries rankSerias;
        LineSeries lowestPriceLineSerias;
        LineSeries bbPriceLineSerias;

        public const string RankYAxisKey = "RankAxis";
        public const string PriceYAxisKey = "PriceAxis";

        DateTimeAxis xaxis;
        LinearAxis priceYaxis;
        CustomLinearAxis rankYaxis;

        public static OxyColor UsedBBColor { get { return OxyColor.FromRgb(255, 74, 202); } }
        public static OxyColor UsedFBMPriceColor { get { return OxyColor.FromRgb(92, 92, 92); } }
        public static OxyColor NewFBMPriceColor { get { return OxyColor.FromRgb(37, 166, 210); } }
        public static OxyColor SalesRankColor { get { return OxyColor.FromRgb(169, 205, 57); } }

        /// <summary>
        /// drawChart reports whether there is anything to plot. Every early exit sets it to false,
        /// and the chart is left unchanged in those cases.
        /// </summary>
        public void RefreshChartModelForThumbHistoryImage(ItemReturnInfo item, out bool drawChart, bool fullScreen = true)
        {
            // Allows one retry. After the first ArgumentException the filter runs again after a
            // garbage collection, and a second one gives up.
            bool flag = false;
            var oneYearAgo = DateTime.Now.AddYears(-1);
            List<ItemHistoryType> itemHistoryType = null;
            List<DataPoint> rankSeriesData;
            List<DataPoint> lowestPriceLineSeriesData;
            List<DataPoint> bbPriceLineData;
            while (true)
            {
                try
                {
                    // Keeps only entries dated after one year before the current local time.
                    itemHistoryType = item.HistoryList.Where(s => (s.Date > oneYearAgo)).ToList();

                }
                catch (ArgumentException)
                {
                    System.GC.Collect();
                    if (!flag)
                    {
                        flag = true;
                        itemHistoryType = null;
                        continue;
                    }
                    drawChart = false;
                    return;
                }
                catch (Exception e)
                {
                    if (itemHistoryType != null)
                        StaticHolder.ReportCrash(String.Format("RefreshChartModelForThumbHistoryImage: {0} : {1}", itemHistoryType.Count, item.HistoryList.Count), e);
                    drawChart = false;
                    return;
                }
                // Leaves the retry loop once the filter has succeeded.
                break;
            }

            drawChart = true;
            try
            {
                // All returns true for an empty list, so an empty year also exits here.
                if (itemHistoryType.All(c => c.LowestPrice == decimal.Zero) && itemHistoryType.All(c => c.Rank == 0) && itemHistoryType.All(c => c.UsedBB == decimal.Zero))
                {
                    drawChart = false;
                    return;
                }
                if (itemHistoryType.Count() != 0)
                {
                    // Zero ranks and prices at or below zero are left out, so each series only has
                    // real readings. X values are the OxyPlot double form of each date.
                    rankSeriesData =
                        (from s in itemHistoryType.Where(s => (s.Rank != 0)) select new DataPoint(DateTimeAxis.ToDouble(s.Date), s.Rank)).ToList();

                    lowestPriceLineSeriesData =
                        (from s in itemHistoryType.Where(s => (s.LowestPrice > 0)) select new DataPoint(DateTimeAxis.ToDouble(s.Date), (double)s.LowestPrice)).ToList();

                    bbPriceLineData =
                        (from s in itemHistoryType.Where(s => (s.UsedBB > 0)) select new DataPoint(DateTimeAxis.ToDouble(s.Date), (double)s.UsedBB)).ToList();

                    if (rankSeriesData.Count == 0 && lowestPriceLineSeriesData.Count == 0 && bbPriceLineData.Count == 0)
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
            catch(Exception e)
            {
                StaticHolder.ReportCrash("SalesRankGraphUtil", e);
                drawChart = false;
                return;
            }

            // A series with no points keeps 0 for its minimum and maximum, and that 0 then feeds
            // into the axis range.
            var rankSeriesMinData = 0.0;
            var rankSeriesMaxData = 0.0;
            if (rankSeriesData.Count != 0)
            {
                rankSeriesMinData = rankSeriesData.Min(s => s.Y);
                rankSeriesMaxData = rankSeriesData.Max(s => s.Y);
            }

            var lowestPriceLineSeriesMinData = 0.0;
            var lowestPriceLineSeriesMaxData = 0.0;
            if (lowestPriceLineSeriesData.Count != 0)
            {
                lowestPriceLineSeriesMinData = lowestPriceLineSeriesData.Min(s => s.Y);
                lowestPriceLineSeriesMaxData = lowestPriceLineSeriesData.Max(s => s.Y);
            }

            var bbPriceLineSeriesMinData = 0.0;
            var bbPriceLineSeriesMaxData = 0.0;
            if (bbPriceLineData.Count != 0)
            {
                bbPriceLineSeriesMinData = bbPriceLineData.Min(s => s.Y);
                bbPriceLineSeriesMaxData = bbPriceLineData.Max(s => s.Y);
            }

            var priceMaxData = Math.Max(bbPriceLineSeriesMaxData, lowestPriceLineSeriesMaxData);
            // Because Math.Min is used, an empty series pulls the minimum to 0. For example, an
            // empty buy-box series with lowest prices from 10 to 20 gives a range of 0 to 20.
            var priceMinData = Math.Min(bbPriceLineSeriesMinData, lowestPriceLineSeriesMinData);

            if (itemHistoryType.Count == 0) return;

            DateTime? minDate = itemHistoryType.Min(s => s.Date);
            // DateTime.MinValue has no earlier date to move to, so AddDays(-7) would throw. That
            // is why the week of padding is only added to other dates.
            if (minDate != DateTime.MinValue)
            {
                minDate = minDate.Value.AddDays(-7);
            }

            DateTime? maxDate = itemHistoryType.Max(s => s.Date).AddDays(7);

            var lineWidth = 1.5;
            if (ChartModel == null)
            {
                ChartModel = new PlotModel();

                // Each bound is cut down to midnight of its padded date, so the axis spans whole
                // days from a week before the first entry to a week after the last.
                this.xaxis = new DateTimeAxis
                {
                    Maximum = DateTimeAxis.ToDouble(new DateTime(maxDate.Value.Year, maxDate.Value.Month, maxDate.Value.Day)),
                    Minimum = DateTimeAxis.ToDouble(new DateTime(minDate.Value.Year, minDate.Value.Month, minDate.Value.Day)),
                    Position = AxisPosition.Bottom,
                    IntervalType = DateTimeIntervalType.Months,
                    IsAxisVisible = true,
                    MajorGridlineStyle = fullScreen ? (PreferenceClass.ShouldShowGridLineForChart ? OxyPlot.LineStyle.Solid : OxyPlot.LineStyle.None) : OxyPlot.LineStyle.None,
                    MinorGridlineStyle = OxyPlot.LineStyle.None,

                    LabelFormatter = new Func<double, string>((value) => { return GetMonthAbbreviation(value); }),
                };
                // The minimum is half the lowest price and the maximum is 4% above the highest.
                // For example, prices from 10 to 50 give an axis from 5 to 52. Gridlines appear
                // only in full-screen mode when the preference is on.
                this.priceYaxis = new LinearAxis
                {
                    Key = PriceYAxisKey,
                    Position = AxisPosition.Left,
                    Minimum = priceMinData - priceMinData * 0.5,
                    Maximum = priceMaxData + priceMaxData * 0.04,
                    MajorGridlineStyle = fullScreen ? (PreferenceClass.ShouldShowGridLineForChart ? OxyPlot.LineStyle.Solid : OxyPlot.LineStyle.None) : OxyPlot.LineStyle.None,
                    MinorGridlineStyle = OxyPlot.LineStyle.None,
                    IsAxisVisible = true
                };
                // Uses the same rule as the price axis, so ranks from 1000 to 20000 give 500 to
                // 20800. The custom axis prints its labels through KiloFormat.
                this.rankYaxis = new CustomLinearAxis
                {
                    Key = RankYAxisKey,
                    Position = AxisPosition.Right,
                    Minimum = rankSeriesMinData - rankSeriesMinData * 0.5,
                    Maximum = rankSeriesMaxData + rankSeriesMaxData * 0.04,
                    MajorGridlineStyle = OxyPlot.LineStyle.None,
                    MinorGridlineStyle = OxyPlot.LineStyle.None,
                    IsAxisVisible = true,
                };
                ChartModel.Axes.Add(xaxis);
                ChartModel.Axes.Add(priceYaxis);
                ChartModel.Axes.Add(rankYaxis);

                // Each series is tied to its axis through YAxisKey, so the keys must match the
                // axis Key values.
                this.rankSerias = new OxyPlot.Series.StairStepSeries
                {
                    YAxisKey = RankYAxisKey,
                    StrokeThickness = lineWidth,
                    MarkerType = MarkerType.None,
                    Color = SalesRankColor
                };
                this.lowestPriceLineSerias = new OxyPlot.Series.StairStepSeries
                {
                    YAxisKey = PriceYAxisKey,
                    StrokeThickness = lineWidth,
                    MarkerType = MarkerType.None,
                    Color = item.AmznMwsProductGroup.ToLower().Contains("toy") ? NewFBMPriceColor : UsedFBMPriceColor
                };
                this.bbPriceLineSerias = new OxyPlot.Series.StairStepSeries
                {
                    YAxisKey = PriceYAxisKey,
                    StrokeThickness = lineWidth,
                    MarkerType = MarkerType.None,
                    Color = UsedBBColor
                };

                rankSerias.Points.AddRange(rankSeriesData);
                lowestPriceLineSerias.Points.AddRange(lowestPriceLineSeriesData);
                bbPriceLineSerias.Points.AddRange(bbPriceLineData);

                // When the padded range crosses a year boundary, a black vertical line marks
                // January 1 of the later year. This line is only added on the first build.
                if (minDate.Value.Year < maxDate.Value.Year)
                {
                    var annotationDate = new DateTime(maxDate.Value.Year, 1, 1);
                    var newAnnotation = new OxyPlot.Annotations.LineAnnotation() { Type=LineAnnotationType.Vertical, X=DateTimeAxis.ToDouble(annotationDate), Color=OxyColor.FromRgb(0,0,0)  };
                    ChartModel.Annotations.Add(newAnnotation);
                }

                // This reads the saved preferences. Setting the properties here would add the
                // series a second time.
                if (ShouldShowSalesRank)
                    ChartModel.Series.Add(rankSerias);

                if (ShouldShowLowestPrice)
                    ChartModel.Series.Add(lowestPriceLineSerias);

                if (ShouldShowBBPrice)
                    ChartModel.Series.Add(bbPriceLineSerias);

                ChartModel.DefaultFontSize = 23;
            }
            else
            {
                // The lowest-price series is replaced on every refresh so its colour follows the
                // current item's product group. It is added at once, and the block below removes
                // it again if that line is hidden.
                ChartModel.Series.Remove(lowestPriceLineSerias);
                this.lowestPriceLineSerias = new OxyPlot.Series.StairStepSeries
                {
                    YAxisKey = PriceYAxisKey,
                    StrokeThickness = lineWidth,
                    MarkerType = MarkerType.None,
                    Color = item.AmznMwsProductGroup.ToLower().Contains("toy") ? NewFBMPriceColor : UsedFBMPriceColor
                };
                ChartModel.Series.Add(lowestPriceLineSerias);

                // Brings the series list in line with the current preferences without adding any
                // series twice.
                if (ShouldShowSalesRank && !ChartModel.Series.Contains(rankSerias))
                    ChartModel.Series.Add(rankSerias);
                else if (!ShouldShowSalesRank && ChartModel.Series.Contains(rankSerias))
                    ChartModel.Series.Remove(rankSerias);

                if (ShouldShowLowestPrice && !ChartModel.Series.Contains(lowestPriceLineSerias))
                    ChartModel.Series.Add(lowestPriceLineSerias);
                else if (!ShouldShowLowestPrice && ChartModel.Series.Contains(lowestPriceLineSerias))
                    ChartModel.Series.Remove(lowestPriceLineSerias);

                if (ShouldShowBBPrice && !ChartModel.Series.Contains(bbPriceLineSerias))
                    ChartModel.Series.Add(bbPriceLineSerias);
                else if (!ShouldShowBBPrice && ChartModel.Series.Contains(bbPriceLineSerias))
                    ChartModel.Series.Remove(bbPriceLineSerias);

                // Axis bounds are recalculated with the same padding and margin rules used on the
                // first build.
                xaxis.Maximum = DateTimeAxis.ToDouble(new DateTime(maxDate.Value.Year, maxDate.Value.Month, maxDate.Value.Day));
                xaxis.Minimum = DateTimeAxis.ToDouble(new DateTime(minDate.Value.Year, minDate.Value.Month, minDate.Value.Day));

                priceYaxis.Minimum = priceMinData - priceMinData * 0.5;
                priceYaxis.Maximum = priceMaxData + priceMaxData * 0.04;

                rankYaxis.Minimum = rankSeriesMinData - rankSeriesMinData * 0.5;
                rankYaxis.Maximum = rankSeriesMaxData + rankSeriesMaxData * 0.04;

                // Old points are cleared before the new ones are added, so points from an earlier
                // item are not left on the chart.
                rankSerias.Points.Clear();
                lowestPriceLineSerias.Points.Clear();
                bbPriceLineSerias.Points.Clear();
                rankSerias.Points.AddRange(rankSeriesData);
                lowestPriceLineSerias.Points.AddRange(lowestPriceLineSeriesData);
                bbPriceLineSerias.Points.AddRange(bbPriceLineData);

                // Passing true makes OxyPlot re-read the series data, not just redraw what it
                // already has.
                ChartModel.InvalidatePlot(true);
            }
        }
        /// <summary>
        /// Despite its name, this returns the month number as text, such as "3", and not a month
        /// name.
        /// </summary>
        static string GetMonthAbbreviation(double monthNumber)
        {
            return OxyPlot.Axes.DateTimeAxis.ToDateTime(monthNumber).Month.ToString();
        }

        public bool ShouldShowSalesRank
        {
            get { return PreferenceClass.ShouldShowSalesRankForChart; }
            // ChartModel must already exist here. The series is added or removed and the choice is
            // saved for later refreshes.
            set
            {
                if (value)
                {
                    ChartModel.Series.Add(rankSerias);
                }
                else
                {
                    ChartModel.Series.Remove(rankSerias);
                }
                PreferenceClass.ShouldShowSalesRankForChart = value;
            }
        }

        public bool ShouldShowBBPrice
        {
            get { return PreferenceClass.ShouldShowBBPriceForChart; }
            set
            {
                if (value)
                {
                    ChartModel.Series.Add(bbPriceLineSerias);
                }
                else
                {
                    ChartModel.Series.Remove(bbPriceLineSerias);
                }
                PreferenceClass.ShouldShowBBPriceForChart = value;
            }
        }

        public bool ShouldShowLowestPrice
        {
            get { return PreferenceClass.ShouldShowLowestPriceForChart; }
            set
            {
                if (value)
                {
                    ChartModel.Series.Add(lowestPriceLineSerias);
                }
                else
                {
                    ChartModel.Series.Remove(lowestPriceLineSerias);
                }
                PreferenceClass.ShouldShowLowestPriceForChart = value;
            }
        }

        public bool ShouldShowGridLine
        {
            get { return PreferenceClass.ShouldShowGridLineForChart; }
            // Only the date axis and the price axis change. The rank axis never has gridlines.
            set
            {
                if (value)
                {
                    xaxis.MajorGridlineStyle = OxyPlot.LineStyle.Solid;
                    priceYaxis.MajorGridlineStyle = OxyPlot.LineStyle.Solid;
                }
                else
                {
                    xaxis.MajorGridlineStyle = OxyPlot.LineStyle.None;
                    priceYaxis.MajorGridlineStyle = OxyPlot.LineStyle.None;
                }
                PreferenceClass.ShouldShowGridLineForChart = value;
            }
        }

        /// <summary>
        /// Gives the first day of the given month in the current year. A month outside 1 to 12
        /// makes the DateTime constructor throw.
        /// </summary>
        double DateFromMonth(int month)
        {
            return DateTimeAxis.ToDouble(new DateTime(DateTime.Now.Year, month, 1));
        }

        public static List<ItemHistoryType> MockData() { return StaticHolder.ChartMockData(); }
    }

    public class CustomLinearAxis : LinearAxis
    {
        /// <summary>
        /// The value is cast to ulong before KiloFormat, so any fractional part of the tick value
        /// is dropped.
        /// </summary>
        protected override string FormatValueOverride(double x)
        {
            return ItemReturnInfo.KiloFormat((ulong)x);
        }
    }
}
