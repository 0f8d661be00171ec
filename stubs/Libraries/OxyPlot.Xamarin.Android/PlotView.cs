// Stands in for OxyPlot.Xamarin.Android's PlotView: a view holding a real OxyPlot.Core PlotModel; nothing is drawn.
using Android.Content;
using Android.Util;
using Android.Views;
using OxyPlot;

namespace OxyPlot.Xamarin.Android
{
    public class PlotView : View
    {
        public PlotView(Context context) : base(context)
        {
        }

        public PlotView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PlotModel Model { get; set; }

        public IPlotController Controller { get; set; }

        public void InvalidatePlot(bool updateData = true) => ((IPlotModel)Model)?.Update(updateData);
    }
}
