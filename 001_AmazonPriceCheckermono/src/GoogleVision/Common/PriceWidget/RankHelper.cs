/*
 * Shows an item's sales rank in a rank row and, when the rank-colour preference is on, tints that
 * row by the rank bands that the item's category defines. The constructor caches the row, value
 * and label views from a parent layout. DisplayRank writes the text, SetRankLayoutColor picks the
 * colours through GetColorForMediaType, and Clear blanks the value. Dispose drops every view and
 * activity reference, so no other method may be called after it.
 */
using Android.App;
using Android.Graphics;
using Android.Widget;
using Interface;
using Interface.Models;
using System.Globalization;
using System.Linq;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    public class RankHelper
    {
        public RankHelper(Activity act, Android.Views.View parentLayout)
        {
            _salesLayout = parentLayout.FindViewById<LinearLayout>(Resource.Id.llRank);
            _txtSalesRank = parentLayout.FindViewById<TextView>(Resource.Id.txtSalesRank);
            _salesRankLabel = parentLayout.FindViewById<TextView>(Resource.Id.salesRankLabel);
            this.act = act;
        }

        /// <summary>
        /// The text colour follows the background: primary colour on white and white on any other
        /// band colour. White is also what comes back when the media type has no category. With the
        /// preference on, nothing changes unless the row already has a background drawable. With it
        /// off, the row goes transparent and both texts use the primary colour.
        /// </summary>
        public void SetRankLayoutColor(ItemReturnInfo returnInfo)
        {
            Color backgroundColor = GetColorForMediaType(returnInfo.MediaType, returnInfo.ItemResult.Rank);

            if (PreferenceClass.DisplayRankColor)
            {
                var d = _salesLayout.Background;
                if (d != null)
                {
                    if (backgroundColor == Color.White)
                    {
                        _txtSalesRank.SetTextColor(act.GetColorFromResource(Resource.Color.AppPrimaryColor));
                    }
                    else
                    {
                        _txtSalesRank.SetTextColor(Color.White);
                    }
                    _salesLayout.SetBackgroundColor(backgroundColor);
                }
            }
            else
            {
                _salesLayout.SetBackgroundColor(Color.Transparent);
                _salesRankLabel.SetTextColor(act.GetColorFromResource(Resource.Color.AppPrimaryColor));
                _txtSalesRank.SetTextColor(act.GetColorFromResource(Resource.Color.AppPrimaryColor));
            }
        }

        /// <summary>
        /// Bands are scanned in list order, and the first whose Rank is at least the item's rank
        /// wins, so the bands must be sorted ascending. Example: bands 1000, 10000 and 100000 with
        /// rank 5000 give the second band. A rank of 0, or one above every band, falls to the last
        /// band. A null band colour gives Navy. Yellow is shown as gold only on a matched band, not
        /// on the last-band fallback.
        /// </summary>
        private static Color GetColorForMediaType(MediaType type, ulong rank)
        {

            CategoryModel categoryModel = TriggerManager.Instance.GetCategory(type);
            int i = 0;
            if (categoryModel == null)
            {
                return Color.White;
            }

            if (rank != 0)
            {
                for (; i < categoryModel.SalesRankColors.Count; i++)
                {
                    if (rank <= categoryModel.SalesRankColors[i].Rank)
                    {
                        var color = (categoryModel.SalesRankColors[i]).Color;
                        if (color != null)
                        {
                            Color c = (Color)color;
                            if (Data.IsColorEqual(c, Color.Yellow))
                            {
                                return Color.Gold;
                            }
                            return c;
                        }
                        return AppColor.GetColor(AppColor.AppColorType.Navy);
                    }
                }
            }
            var lastColor = categoryModel.SalesRankColors.Last().Color;
            if (lastColor != null)
            {
                return (Color)lastColor;
            }
            return AppColor.GetColor(AppColor.AppColorType.Navy);
        }

        /// <summary>
        /// Example: SalesRank 12345 with the average preference off shows "12,345", grouped by the
        /// current culture. With the preference on, the short form is shown, followed by "/" and
        /// the short average when the average is non-zero. A zero SalesRank shows the short
        /// average, or nothing if that is zero too, whichever way the preference is set.
        /// </summary>
        public void DisplayRank(ItemReturnInfo returnInfo)
        {
            var textToShow = PreferenceClass.DisplayAvgRank
                ? returnInfo.DisplaySalesRankInShort
                : returnInfo.SalesRank.ToString("#,##0", CultureInfo.CurrentCulture);
            _salesRank = returnInfo.SalesRank == 0 ? string.Empty : textToShow;
            if (PreferenceClass.DisplayAvgRank && !string.IsNullOrEmpty(_salesRank))
            {
                _salesRank += returnInfo.AvgSalesRank != 0 ? "/" + returnInfo.DisplayAvgSalesRank : "";
            }
            if (string.IsNullOrEmpty(_salesRank))
            {
                _salesRank = returnInfo.AvgSalesRank != 0 ? returnInfo.DisplayAvgSalesRank : "";
            }

            _txtSalesRank.Text = _salesRank;
        }

        internal void Clear()
        {
            _txtSalesRank.Text = string.Empty;
        }

        public void Dispose()
        {
            _salesLayout = null;
            _txtSalesRank = null;
            _salesRankLabel = null;
            act = null;
        }

        private LinearLayout _salesLayout;
        private TextView _txtSalesRank;
        private TextView _salesRankLabel;
        private Activity act;
        /// <summary>
        /// Holds the text last written by DisplayRank.
        /// </summary>
        private string _salesRank;
    }
}
