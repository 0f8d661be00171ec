// Stands in for Syncfusion's Xamarin.Android chart (Com.Syncfusion.Charts): SfChart is a view that holds
// its axes, series, legend, behaviours and annotations; nothing is drawn. The trackball's Show(x, y) finds
// the nearest data point of each visible series at that x and hands the labels to OnLabelsGenerated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Android.Content;

namespace Com.Syncfusion.Charts
{
    public enum Visibility { Visible, Invisible, Gone }

    public enum ChartLegendIcon { None, Rectangle, Circle, Diamond, Triangle }

    public enum ChartDock { Top, Bottom, Left, Right, Floating }

    public enum TrackballLabelDisplayMode { FloatAllPoints, GroupAllPoints, NearestPoint }

    public enum DateTimeIntervalType { Auto, Milliseconds, Seconds, Minutes, Hours, Days, Months, Years }

    public enum DateTimeRangePadding { Auto, None, Round, Additional, RoundStart, RoundEnd }

    public class SfChart : Android.Views.View
    {
        public SfChart(Context context) : base(context)
        {
            Behaviors.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (ChartBehavior behavior in e.NewItems)
                        behavior.Chart = this;
            };
        }

        public ChartAxis PrimaryAxis { get; set; }

        public ChartAxis SecondaryAxis { get; set; }

        public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();

        public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();

        public ObservableCollection<ChartAnnotation> Annotations { get; } = new ObservableCollection<ChartAnnotation>();

        public ChartLegend Legend { get; } = new ChartLegend();

        public bool IsSeriesNotificationSuspended { get; private set; }

        /// <summary>The plot's width in pixels, used to turn a touch point into an x value.</summary>
        public int Width { get; set; } = 1080;

        public event EventHandler<ChartLegendItemClickedEventArgs> LegendItemClicked;

        public void SuspendSeriesNotification() => IsSeriesNotificationSuspended = true;

        public void ResumeSeriesNotification() => IsSeriesNotificationSuspended = false;

        /// <summary>A tap on the legend entry of a series.</summary>
        public void PerformLegendItemClick(ChartSeries series) =>
            LegendItemClicked?.Invoke(this, new ChartLegendItemClickedEventArgs(new ChartLegendItem { Label = series.Label, Series = series }));
    }

    public class ChartLegend
    {
        public Visibility Visibility { get; set; }
        public ChartDock DockPosition { get; set; }
        public bool ToggleSeriesVisibility { get; set; }
    }

    public class ChartLegendItem
    {
        public string Label { get; set; }
        public ChartSeries Series { get; set; }
    }

    public class ChartLegendItemClickedEventArgs : EventArgs
    {
        public ChartLegendItemClickedEventArgs(ChartLegendItem item) => LegendItem = item;

        public ChartLegendItem LegendItem { get; }
    }

    public class ChartAxisTitle
    {
        public string Text { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        public string LabelFormat { get; set; }
    }

    public class ChartAxisLabel
    {
        public object LabelContent { get; set; }
        public double Position { get; set; }
    }

    public class ChartAxisLabelEventArgs : EventArgs
    {
        public ChartAxisLabelEventArgs(ChartAxisLabel label) => AxisLabel = label;

        public ChartAxisLabel AxisLabel { get; }
    }

    public abstract class ChartAxis
    {
        public bool ShowMajorGridLines { get; set; } = true;
        public bool ShowMinorGridLines { get; set; }
        public bool OpposedPosition { get; set; }
        public bool ShowTrackballInfo { get; set; }
        public Visibility Visibility { get; set; }
        public ChartAxisTitle Title { get; } = new ChartAxisTitle();
        public ChartAxisLabelStyle LabelStyle { get; } = new ChartAxisLabelStyle();
        public ChartAxisLabelStyle TrackballLabelStyle { get; } = new ChartAxisLabelStyle();

        public event EventHandler<ChartAxisLabelEventArgs> LabelCreated;

        /// <summary>The axis labels: each value formatted by LabelStyle, then passed through LabelCreated.</summary>
        public IList<ChartAxisLabel> CreateLabels()
        {
            var labels = new List<ChartAxisLabel>();
            foreach (var value in LabelValues())
            {
                var label = new ChartAxisLabel { Position = value, LabelContent = FormatLabel(value) };
                LabelCreated?.Invoke(this, new ChartAxisLabelEventArgs(label));
                labels.Add(label);
            }
            return labels;
        }

        protected abstract IEnumerable<double> LabelValues();

        protected abstract string FormatLabel(double value);

        internal abstract double ToAxisValue(object value);

        internal abstract double RangeStart { get; }

        internal abstract double RangeEnd { get; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
        public double? Interval { get; set; }

        internal override double RangeStart => Minimum ?? 0;
        internal override double RangeEnd => Maximum ?? 1;

        protected override IEnumerable<double> LabelValues()
        {
            var step = Interval ?? (RangeEnd - RangeStart) / 5;
            if (step <= 0)
                yield break;
            for (var v = RangeStart; v <= RangeEnd + step / 1e6; v += step)
                yield return v;
        }

        protected override string FormatLabel(double value) => value.ToString(CultureInfo.InvariantCulture);

        internal override double ToAxisValue(object value) => Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    public class DateTimeAxis : ChartAxis
    {
        public Java.Util.Date Minimum { get; set; }
        public Java.Util.Date Maximum { get; set; }
        public double Interval { get; set; } = 1;
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeRangePadding RangePadding { get; set; }

        internal override double RangeStart => Minimum?.Time ?? 0;
        internal override double RangeEnd => Maximum?.Time ?? 0;

        private static DateTime ToDate(double ms) => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ms).ToLocalTime();

        protected override IEnumerable<double> LabelValues()
        {
            if (Minimum == null || Maximum == null)
                yield break;
            var start = ToDate(RangeStart);
            var end = ToDate(RangeEnd);
            var step = Math.Max(1, (int)Interval);
            var d = IntervalType == DateTimeIntervalType.Years ? new DateTime(start.Year, 1, 1)
                : IntervalType == DateTimeIntervalType.Days ? start.Date : new DateTime(start.Year, start.Month, 1);
            for (; d <= end; d = IntervalType == DateTimeIntervalType.Years ? d.AddYears(step)
                     : IntervalType == DateTimeIntervalType.Days ? d.AddDays(step) : d.AddMonths(step))
            {
                if (d >= start)
                    yield return ToAxisValue(d);
            }
        }

        protected override string FormatLabel(double value) =>
            ToDate(value).ToString(LabelStyle.LabelFormat ?? "d", CultureInfo.InvariantCulture);

        internal override double ToAxisValue(object value)
        {
            switch (value)
            {
                case DateTime dt: return (dt.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                case Java.Util.Date date: return date.Time;
                default: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public class ChartDataMarker
    {
        public bool ShowMarker { get; set; } = true;
        public bool ShowLabel { get; set; }
    }

    public abstract class ChartSeries
    {
        public IEnumerable ItemsSource { get; set; }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public string Label { get; set; }
        public ChartLegendIcon LegendIcon { get; set; }
        public Android.Graphics.Color Color { get; set; }
        public bool TooltipEnabled { get; set; }
        public Visibility Visibility { get; set; }
        public ChartDataMarker DataMarker { get; } = new ChartDataMarker();

        /// <summary>The (x, y) pairs of ItemsSource read through XBindingPath and YBindingPath.</summary>
        public IEnumerable<(object X, double Y)> Points()
        {
            if (ItemsSource == null)
                yield break;
            foreach (var item in ItemsSource)
            {
                var x = item.GetType().GetProperty(XBindingPath)?.GetValue(item);
                var y = item.GetType().GetProperty(YBindingPath)?.GetValue(item);
                yield return (x, Convert.ToDouble(y, CultureInfo.InvariantCulture));
            }
        }
    }

    public abstract class CartesianSeries : ChartSeries
    {
        public ChartAxis XAxis { get; set; }
        public ChartAxis YAxis { get; set; }
    }

    public class StepLineSeries : CartesianSeries
    {
        public float StrokeWidth { get; set; } = 1;
    }

    public class ChartPointInfo
    {
        public ChartSeries Series { get; set; }
        public string Label { get; set; }
        public object XValue { get; set; }
        public double YValue { get; set; }
    }

    public abstract class ChartBehavior
    {
        public SfChart Chart { get; internal set; }
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool DoubleTapEnabled { get; set; } = true;
        public bool ZoomMode { get; set; }
    }

    public class ChartTrackballBehavior : ChartBehavior
    {
        public TrackballLabelDisplayMode LabelDisplayMode { get; set; }
        public bool ShowLabel { get; set; } = true;
        public bool ShowLine { get; set; } = true;
        public bool IsShown { get; private set; }

        /// <summary>Touches on the chart reach the behaviour through these.</summary>
        public void TouchDown(float x, float y) => OnTouchDown(x, y);
        public void TouchMove(float x, float y) => OnTouchMove(x, y);
        public void TouchUp(float x, float y) => OnTouchUp(x, y);

        protected virtual void OnTouchDown(float p0, float p1)
        {
        }

        protected virtual void OnTouchMove(float p0, float p1)
        {
        }

        protected virtual void OnTouchUp(float p0, float p1)
        {
            IsShown = false;
        }

        public IList<ChartPointInfo> Labels { get; private set; } = new List<ChartPointInfo>();

        /// <summary>Shows the trackball at pixel (x, y): the nearest point of each visible series at that x.</summary>
        public void Show(float pointX, float pointY)
        {
            IsShown = true;
            var infos = new List<ChartPointInfo>();
            var axis = Chart?.PrimaryAxis;
            if (axis != null)
            {
                var x = axis.RangeStart + (axis.RangeEnd - axis.RangeStart) * pointX / Math.Max(1, Chart.Width);
                foreach (var series in Chart.Series.Where(s => s.Visibility == Visibility.Visible))
                {
                    var points = series.Points().ToList();
                    if (points.Count == 0)
                        continue;
                    var nearest = points.OrderBy(p => Math.Abs(axis.ToAxisValue(p.X) - x)).First();
                    infos.Add(new ChartPointInfo
                    {
                        Series = series,
                        XValue = nearest.X,
                        YValue = nearest.Y,
                        Label = nearest.Y.ToString(CultureInfo.InvariantCulture),
                    });
                }
            }
            OnLabelsGenerated(infos);
        }

        protected virtual void OnLabelsGenerated(List<ChartPointInfo> chartPointsInfo) => Labels = chartPointsInfo;
    }

    public abstract class ChartAnnotation
    {
    }

    public class VerticalLineAnnotation : ChartAnnotation
    {
        public Android.Graphics.Color StrokeColor { get; set; }
        public object X1 { get; set; }
        public float StrokeWidth { get; set; } = 1;
    }
}
