using System;
using System.Collections.Generic;
using System.Linq;
using Interface;
using OxyPlot.Series;
using Xunit;

namespace Tests
{
    [Collection("device")]
    public class SalesRankGraphUtilTests
    {
        [Fact]
        public void RankHistoryBecomesAnOxyPlotModel()
        {
            PreferenceClass.ShouldShowSalesRankForChart = true;
            PreferenceClass.ShouldShowLowestPriceForChart = true;
            PreferenceClass.ShouldShowBBPriceForChart = true;
            var now = DateTime.Now;
            var item = new ItemReturnInfo
            {
                HistoryList = new List<ItemHistoryType>
                {
                    new ItemHistoryType { Date = now.AddDays(-300), Rank = 50000, LowestPrice = 12m, UsedBB = 15m },
                    new ItemHistoryType { Date = now.AddDays(-100), Rank = 20000, LowestPrice = 0m, UsedBB = 14m },
                    new ItemHistoryType { Date = now.AddDays(-10), Rank = 0, LowestPrice = 9m, UsedBB = 0m },
                    new ItemHistoryType { Date = now.AddYears(-2), Rank = 1, LowestPrice = 99m, UsedBB = 99m },
                },
            };
            var util = new SalesRankGraphUtil();

            util.RefreshChartModelForThumbHistoryImage(item, out var drawChart);

            Assert.True(drawChart);
            var series = util.ChartModel.Series.Cast<LineSeries>().ToList();
            Assert.Equal(3, series.Count);
            var rank = series.Single(s => s.YAxisKey == SalesRankGraphUtil.RankYAxisKey);
            Assert.Equal(new[] { 50000.0, 20000.0 }, rank.Points.Select(p => p.Y));
            var prices = series.Where(s => s.YAxisKey == SalesRankGraphUtil.PriceYAxisKey).Select(s => s.Points.Select(p => p.Y).ToArray()).ToList();
            Assert.Contains(new[] { 12.0, 9.0 }, prices);
            Assert.Contains(new[] { 15.0, 14.0 }, prices);
        }
    }
}
