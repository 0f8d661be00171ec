/*
 * Customises a Syncfusion chart trackball so its labels read as sales rank or as prices, using the
 * series held by a SalesRankGraphUtil2 instance. Touch down and touch up show the trackball at the
 * touched point, and touch move only logs and defers to the base. When labels are generated, sales
 * rank labels go through util.FormatNumber and get a suffix. All other labels are parsed as
 * invariant-culture numbers and rewritten with the current currency symbol.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Java.Lang;
using Android.Widget;
using Android.Graphics;
using Com.Syncfusion.Charts;
using AColor = Android.Graphics.Color;

namespace Interface
{
    public class CustomChartTrackballBehavior : ChartTrackballBehavior
    {
        /// <summary>
        /// Supplies the series objects that each label's Series is compared against by reference.
        /// </summary>
        private readonly SalesRankGraphUtil2 util;

        public CustomChartTrackballBehavior(SalesRankGraphUtil2 util)
        {
            this.util = util;
        }

        protected override void OnTouchDown(float p0, float p1)
        {
            base.OnTouchDown(p0, p1);
            Console.WriteLine("TOUCH DOWN");
            Show(p0, p1);
        }

        protected override void OnTouchMove(float p0, float p1)
        {
            base.OnTouchMove(p0, p1);
            Console.WriteLine("TOUCH MOVE");
        }

        protected override void OnTouchUp(float p0, float p1)
        {
            base.OnTouchUp(p0, p1);
            Console.WriteLine("TOUCH UP");
            Show(p0, p1);
        }

        protected override void OnLabelsGenerated(List<ChartPointInfo> chartPointsInfo)
        {
            // Format labels for the sales rank series
            foreach (var item in chartPointsInfo.Where(s => s.Series == util.salesRankSeries))
            {
                if (!string.IsNullOrEmpty(item.Label))
                {
                    // Empty labels are skipped, so only filled sales rank labels reach int.Parse.
                    var lableValueText = util.FormatNumber(int.Parse(item.Label));
                    item.Label = lableValueText + " Sales Rank";
                }
            }

            // Format labels for the price series
            foreach (var item in chartPointsInfo.Where(s => s.Series != util.salesRankSeries))
            {
                var yValue = double.Parse(item.Label.ToString(), CultureInfo.InvariantCulture);
                var currency = StaticHolder.CurrencySymbol;
                // The currency symbol becomes a literal prefix of a custom format, so 1234 with
                // "$" gives "$1,234". A value of 0 prints only the symbol, because "#,###" shows
                // no zero digit.
                var lableValueText = yValue.ToString(currency + "#,###");

                // A series that is neither Buy Box nor FBM Price keeps the bare formatted amount
                // with no suffix.
                if (item.Series == util.BuyBoxSeries)
                    item.Label = lableValueText + " Buy Box";
                else if (item.Series == util.FBMPriceSeries)
                    item.Label = lableValueText + " FBM Price";
            }

            // Called after the rewrite so the base receives the changed labels.
            base.OnLabelsGenerated(chartPointsInfo);
        }
    }
}
