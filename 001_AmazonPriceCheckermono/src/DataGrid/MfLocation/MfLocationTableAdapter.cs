/*
 * Feeds rows of the MF location table to a ListView and handles the per-row delete action. Options
 * fixed at construction decide whether the ticket column, delete button and quantity column
 * appear, which delete icon is used, and the wording of the confirmation. UpdateList swaps in a
 * new list, as the base table controller does after each sort. The delete callback can remove the
 * item from that same list, and then raises ItemRemoved with it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;

using Xamarin.Essentials;

namespace AmazonPriceChecker_mono.DataGrid.MfLocation
{
    public class MfLocationTableAdapter : BaseAdapter<MfLocationReviewItem>, IUpdatableAdapter<MfLocationReviewItem>
    {
        readonly Activity act;
        List<MfLocationReviewItem> list;

        readonly bool withFirstCol;
        readonly bool withLastButton;
        readonly bool withQuantity;
        /// <summary>
        /// -1 means keep the icon from the row layout.
        /// </summary>
        readonly int deleResource;
        readonly string deleteMsg;
        readonly string deleteMsgTitle;
        /// <summary>
        /// When false, the delete callback leaves the list untouched and only raises ItemRemoved,
        /// so the subscriber decides what to remove.
        /// </summary>
        readonly bool deleteItemOnRemove;

        public event EventHandler<MfLocationReviewItem> ItemRemoved;

        public MfLocationTableAdapter(Activity act,
                                      List<MfLocationReviewItem> list,
                                      bool withFirstCol = true, 
                                      bool withLastButton = true,
                                      bool withQuantity = false,
                                      int deleResource = -1,
                                      string deleteMsg = "",
                                      string deleteMsgTitle = "",
                                      bool deleteItemOnRemove = true) : base()
        {
            this.act = act;
            this.list = list;
            this.withFirstCol = withFirstCol;
            this.withLastButton = withLastButton;
            this.deleResource = deleResource;
            this.deleteMsg = deleteMsg;
            this.deleteMsgTitle = deleteMsgTitle;
            this.deleteItemOnRemove = deleteItemOnRemove;
            this.withQuantity = withQuantity;
        }

        public void UpdateList(List<MfLocationReviewItem> list)
        {
            this.list = list;
            NotifyDataSetChanged();
        }

        public override MfLocationReviewItem this[int position]
        {
            // Return the cells at the specified values
            get { return list[position]; }
        }
        public override int Count
        {
            get { return list.Count; }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (convertView == null)
            {
                LayoutInflater layoutInflater = (LayoutInflater)act.GetSystemService(Context.LayoutInflaterService);
                // The row's LinearLayout is taken out of the inflated tree and detached from its
                // parent, so it can be handed to the ListView as a row of its own.
                View row = layoutInflater.Inflate(Resource.Layout.mf_location_row, null, false);
                view = row.FindViewById<LinearLayout>(Resource.Id.grid_row_item);
                (view.Parent as ViewGroup)?.RemoveView(view);
            }

            Color color;

            // Alternating stripes share one colour and differ only in alpha: 17 of 255 on even
            // rows and 51 on odd rows.
            if (position % 2 == 0)
            {
                color = Color.Argb(17, 197, 202, 233);
            }
            else
            {
                color = Color.Argb(51, 197, 202, 233);
            }

            view.SetBackgroundColor(color);

            TextView tvTicket = view.FindViewById<TextView>(Resource.Id.tv_ticket);
            TextView tvZone = view.FindViewById<TextView>(Resource.Id.tv_zone);
            TextView tvAisle = view.FindViewById<TextView>(Resource.Id.tv_aisle);
            TextView tvBay = view.FindViewById<TextView>(Resource.Id.tv_bay);
            TextView tvShelf = view.FindViewById<TextView>(Resource.Id.tv_shelf);

            RelativeLayout rlDelete = view.FindViewById<RelativeLayout>(Resource.Id.rl_delete);
            ImageView imgDelete = view.FindViewById<ImageView>(Resource.Id.imgDelete);

            RelativeLayout rlTicket = view.FindViewById<RelativeLayout>(Resource.Id.rl_ticket);

            RelativeLayout rlQuantity = view.FindViewById<RelativeLayout>(Resource.Id.rl_quantity);
            TextView tvQuantity = view.FindViewById<TextView>(Resource.Id.tv_quantity);

            MfLocationReviewItem item = list[position];

            tvTicket.Text = item.MfTicket;
            tvZone.Text = item.Zone;
            tvAisle.Text = item.Aisle;
            tvBay.Text = item.Bay;
            tvShelf.Text = item.Shelf;

            if(!withFirstCol)
            {
                rlTicket.Visibility = ViewStates.Gone;
            }

            if(withLastButton)
            {
                // The Tag records which row the button belongs to, because one click handler is
                // shared by all rows.
                rlDelete.Tag = position;
                // Removing the handler before adding it keeps a recycled row from collecting a
                // second handler, which would open two dialogs per tap.
                rlDelete.Click -= BtnDelete_Click;
                rlDelete.Click += BtnDelete_Click;

                if (deleResource != -1)
                {
                    imgDelete.SetImageResource(deleResource);
                }
            }
            else
            {
                rlDelete.Visibility = ViewStates.Gone;
            }

            if(withQuantity)
            {
                rlQuantity.Visibility = ViewStates.Visible;
                tvQuantity.Text = item.Quantity.ToString();
            }

            return view;
        }

        void BtnDelete_Click(object sender, EventArgs e)
        {
            string msg = "Do you want to delete {0}?";
            string title = "Delete item";

            if (!string.IsNullOrEmpty(deleteMsg))
            {
                msg = deleteMsg;
            }

            if(!string.IsNullOrEmpty(deleteMsgTitle))
            {
                title = deleteMsgTitle;
            }

            var view = (sender as View);

            // The position comes from the tag set during the last GetView of this row.
            int position = int.Parse(view.Tag.ToString());

            var item = list[position];

            // The ticket fills {0}. A custom deleteMsg goes through the same Format with one
            // argument, so any placeholder above {0} throws FormatException.
            msg = string.Format(msg, item.MfTicket);

            act.ShowAlert(msg, title, () =>
            {
                if (deleteItemOnRemove)
                {
                    // When the adapter is built by MfLocationTableController, this is the same
                    // list object the controller holds after construction or a sort, so the item
                    // disappears from the controller's list too.
                    list.Remove(item);
                    NotifyDataSetChanged();
                }

                ItemRemoved?.Invoke(this, item);
            });
        }
    }
}
