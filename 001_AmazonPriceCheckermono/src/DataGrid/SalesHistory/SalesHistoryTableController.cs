/*
 * Wires the sales-history screen. Init finds the ListView, creates the adapter over the list, and
 * makes each of the four column headers sort by its property through the base class. The
 * constructor only stores the activity and list, so Init must run before the table shows rows or
 * responds to header taps.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;

namespace AmazonPriceChecker_mono.DataGrid.SalesHistory
{
    public class SalesHistoryTableController : BaseTableController<SalesHistoryModel>
    {

        ListView listView;

        SalesHistoryModel Model { get; set; } = new SalesHistoryModel();


        TextView tvDateHeader;
        TextView tvLowestHeader;
        TextView tvBBHeader;
        TextView tvSalesRankHeader;

        ImageView imgDateSort;
        ImageView imgLowestSort;
        ImageView imgBBSort;
        ImageView imgRankSort;

        public SalesHistoryTableController(Activity act, List<SalesHistoryModel> list) : base(act, list)
        {

        }

        public void Init()
        {
            listView = act.FindViewById<ListView>(Resource.Id.lv_shipping_list);

            // The adapter starts with the same list object the controller holds; each sort then
            // builds a new list and passes it on.
            adapter = new SalesHistoryTableAdapter(act, list);

            listView.Adapter = adapter as SalesHistoryTableAdapter;

            tvDateHeader = act.FindViewById<TextView>(Resource.Id.tv_date);
            tvLowestHeader = act.FindViewById<TextView>(Resource.Id.tv_lowest);
            tvBBHeader = act.FindViewById<TextView>(Resource.Id.tv_bb);
            tvSalesRankHeader = act.FindViewById<TextView>(Resource.Id.tv_sales_rank);

            imgDateSort = act.FindViewById<ImageView>(Resource.Id.imgDateSort);
            imgLowestSort = act.FindViewById<ImageView>(Resource.Id.imgLowestSort);
            imgBBSort = act.FindViewById<ImageView>(Resource.Id.imgBBSort);
            imgRankSort = act.FindViewById<ImageView>(Resource.Id.imgRankSort);

            tvDateHeader.Click += (s, e) =>
            {
                // Sorting uses the raw DateTime, decimal and ulong properties rather than the
                // formatted text, so values order numerically: a rank of 900 comes before 1200
                // whatever text is shown.
                UpdateUI(nameof(SalesHistoryModel.Date), imgDateSort);
            };

            tvLowestHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(SalesHistoryModel.LowestUsed), imgLowestSort);
            };

            tvBBHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(SalesHistoryModel.UsedBuyBox), imgBBSort);
            };

            tvSalesRankHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(SalesHistoryModel.SalesRank), imgRankSort);
            };
        }

        /// <summary>
        /// Runs before every sort to put all four headers back on the unsorted icon.
        /// </summary>
        protected override void SetDefaultSortingImage(Drawable defaultImage)
        {
            imgBBSort.SetImageDrawable(defaultImage);
            imgDateSort.SetImageDrawable(defaultImage);
            imgLowestSort.SetImageDrawable(defaultImage);
            imgRankSort.SetImageDrawable(defaultImage);
        }
    }
}
