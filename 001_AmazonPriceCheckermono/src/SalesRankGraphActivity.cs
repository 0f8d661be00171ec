using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using OxyPlot.Xamarin.Android;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The full-screen sales-rank and price history chart of the item shown on the main screen.
    /// The "hideCloseButton" extra hides the Close button (back closes the screen).
    /// </summary>
    [Activity(Label = "Sales Rank History", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SalesRankGraphActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_sales_rank_graph);
            var close = FindViewById<Button>(Resource.Id.btnSalesRankGraphClose);
            close.Click += (s, e) => Finish();
            if (Intent.GetBooleanExtra("hideCloseButton", false))
                close.Visibility = ViewStates.Gone;

            var plotView = FindViewById<PlotView>(Resource.Id.salesRankGraphView);
            var tvEmpty = FindViewById<TextView>(Resource.Id.tvSalesRankGraphEmpty);
            var infos = StaticHolder.ReturnInfos;
            var index = StaticHolder.SelectedWhichResultToDisplay;
            var drawChart = false;
            if (infos != null && index >= 0 && index < infos.Length)
            {
                var util = new SalesRankGraphUtil();
                util.RefreshChartModelForThumbHistoryImage(infos[index], out drawChart, true);
                if (drawChart)
                    plotView.Model = util.ChartModel;
            }
            tvEmpty.Text = drawChart ? string.Empty : "No sales rank history for this item.";
        }
    }
}
