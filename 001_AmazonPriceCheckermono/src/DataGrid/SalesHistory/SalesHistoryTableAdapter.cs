/*
 * Supplies the rows of the sales-history table to a ListView. Each row's date, lowest used price,
 * buy box price and sales rank come from that model's formatted properties. UpdateList swaps the
 * list and redraws, which is how sorted results from the table controller reach the screen.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Interface;
using Java.Lang;
using Java.Text;
using Java.Util;
using Xamarin.Essentials;

namespace AmazonPriceChecker_mono.DataGrid.SalesHistory
{
    public class SalesHistoryTableAdapter : BaseAdapter<SalesHistoryModel>, IUpdatableAdapter<SalesHistoryModel>
    {
        readonly Android.App.Activity act;
        List<SalesHistoryModel> list;


        public SalesHistoryTableAdapter(Android.App.Activity act, List<SalesHistoryModel> list) : base()
        {
            this.act = act;
            this.list = list;
        }

        /// <summary>
        /// Replacing the reference is enough; NotifyDataSetChanged makes the ListView call Count
        /// and GetView again.
        /// </summary>
        public void UpdateList(List<SalesHistoryModel> list)
        {
            this.list = list;
            NotifyDataSetChanged();
        }

        public override SalesHistoryModel this[int position]
        {
            // Return the cells at the specified values
            get { return list[position]; }
        }
        public override int Count
        {
            get { return list.Count; }
        }
        /// <summary>
        /// The id is just the position, so ids change when the list is sorted.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused as is, and every cell is overwritten below.
            View view = convertView;

            if (convertView == null)
            {
                LayoutInflater layoutInflater = (LayoutInflater)act.GetSystemService(Context.LayoutInflaterService);
                View row = layoutInflater.Inflate(Resource.Layout.fba_sales_history_row, null, false);
                // Only the row's inner LinearLayout is returned, detached from the inflated parent
                // so the ListView can own it.
                view = row.FindViewById<LinearLayout>(Resource.Id.grid_row_item);
                (view.Parent as ViewGroup)?.RemoveView(view);
            }

            Color color;

            // Even rows get alpha 17 and odd rows alpha 51 over the same colour, giving
            // alternating stripes.
            if (position % 2 == 0)
            {
                color = Color.Argb(17, 197, 202, 233);
            }
            else
            {
                color = Color.Argb(51, 197, 202, 233);
            }

            view.SetBackgroundColor(color);

            TextView tvDate = view.FindViewById<TextView>(Resource.Id.tv_date);
            TextView tvLowest = view.FindViewById<TextView>(Resource.Id.tv_lowest);
            TextView tvBB = view.FindViewById<TextView>(Resource.Id.tv_bb);
            TextView tvSalesRank = view.FindViewById<TextView>(Resource.Id.tv_sales_rank);

            SalesHistoryModel model = list[position];

            tvDate.Text = model.DateFormatted;
            tvLowest.Text = model.LowestUsedFormatted;
            tvBB.Text = model.UsedBBFormatted;
            tvSalesRank.Text = model.SalesRankFormatted;

            return view;
        }
    }
}
