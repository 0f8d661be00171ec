/*
 * Sets up the MF location screen's table: the ListView, its adapter and the sortable column
 * headers in the activity's layout. The constructor only stores the activity and list. Init must
 * run next, since it creates the adapter, finds the header views and sort icons, and attaches the
 * header click handlers that sort through the base class. Deletes in the adapter are passed on to
 * this class's own ItemRemoved event, and UpdateList keeps controller and adapter working on the
 * same list.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;

namespace AmazonPriceChecker_mono.DataGrid.MfLocation
{
    public class MfLocationTableController : BaseTableController<MfLocationReviewItem>
    {
        public event EventHandler<MfLocationReviewItem> ItemRemoved;

        ListView listView;

        MfLocationReviewItem Model { get; set; } = new MfLocationReviewItem();


        TextView tvTicketHeader;
        TextView tvZoneHeader;
        TextView tvAisleHeader;
        TextView tvBayHeader;
        TextView tvShelfHeader;

        ImageView imgTicketSort;
        ImageView imgZoneSort;
        ImageView imgAisleSort;
        ImageView imgBaySort;
        ImageView imgShelfSort;

        public MfLocationTableController(Activity act, List<MfLocationReviewItem> list) : base(act, list)
        {

        }

        public void Init(bool withFirstCol = true, 
                         bool withLastButton = true,
                         bool withQuantity = false,
                         int deleteIconResource = -1,
                         string deleteColTitle = "",                     
                         string deleteMsg = "",
                         string deleteMsgTitle = "",
                         bool deleteItemOnRemove = true)
        {
            // The adapter is built before any header handler is attached, because a header tap
            // sorts and hands the result to this adapter.
            adapter = new MfLocationTableAdapter(act, 
                                                 list, 
                                                 withFirstCol, 
                                                 withLastButton,
                                                 withQuantity, 
                                                 deleteIconResource,
                                                 deleteMsg, 
                                                 deleteMsgTitle, 
                                                 deleteItemOnRemove);
            
            listView = act.FindViewById<ListView>(Resource.Id.lv_shipping_list);
            var rlTicket = act.FindViewById<RelativeLayout>(Resource.Id.rl_ticket);

            var rlDelete = act.FindViewById<RelativeLayout>(Resource.Id.rl_delete);
            var rlQuantity = act.FindViewById<RelativeLayout>(Resource.Id.rl_quantity);
            var tvDeleteCol = act.FindViewById<TextView>(Resource.Id.tv_delete);


            // The base field is typed as the interface, so the concrete adapter is needed both for
            // the ListView and for its ItemRemoved event.
            listView.Adapter = adapter as MfLocationTableAdapter;

            listView.ItemsCanFocus = false;
            listView.Focusable = false;

            (adapter as MfLocationTableAdapter).ItemRemoved += (s, item) =>
            {
                // Subscribers see this controller as the sender, not the adapter.
                ItemRemoved?.Invoke(this, item);
            };

            tvTicketHeader = act.FindViewById<TextView>(Resource.Id.tv_ticket);
            tvZoneHeader = act.FindViewById<TextView>(Resource.Id.tv_zone);
            tvAisleHeader = act.FindViewById<TextView>(Resource.Id.tv_aisle);
            tvBayHeader = act.FindViewById<TextView>(Resource.Id.tv_bay);
            tvShelfHeader = act.FindViewById<TextView>(Resource.Id.tv_shelf);

            imgTicketSort = act.FindViewById<ImageView>(Resource.Id.imgTicketSort);
            imgZoneSort = act.FindViewById<ImageView>(Resource.Id.imgZoneSort);
            imgAisleSort = act.FindViewById<ImageView>(Resource.Id.imgAisleSort);
            imgBaySort = act.FindViewById<ImageView>(Resource.Id.imgBaySort);
            imgShelfSort = act.FindViewById<ImageView>(Resource.Id.imgShelfSort);

            // Each header passes the property name through nameof, so the name given to the
            // reflection sort stays in step with MfLocationReviewItem if a property is renamed.
            tvTicketHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(MfLocationReviewItem.MfTicket), imgTicketSort);
            };

            tvZoneHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(MfLocationReviewItem.Zone), imgZoneSort);
            };

            tvAisleHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(MfLocationReviewItem.Aisle), imgAisleSort);
            };

            tvBayHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(MfLocationReviewItem.Bay), imgBaySort);
            };

            tvShelfHeader.Click += (s, e) =>
            {
                UpdateUI(nameof(MfLocationReviewItem.Shelf), imgShelfSort);
            };

            // The header columns are hidden or shown with the same flags the adapter applies to
            // each row, so headers and cells stay lined up.
            if (!withFirstCol)
            {
                rlTicket.Visibility = Android.Views.ViewStates.Gone;
            }

            if (!withLastButton)
            {
                rlDelete.Visibility = Android.Views.ViewStates.Gone;
            }

            // An empty deleteColTitle keeps the delete column's heading from the layout.
            if (!string.IsNullOrEmpty(deleteColTitle))
            {
                tvDeleteCol.Text = deleteColTitle;
            }

            if(withQuantity)
            {
                rlQuantity.Visibility = Android.Views.ViewStates.Visible;
            }
        }


        /// <summary>
        /// Called by the base class before each sort, so every column icon returns to the unsorted
        /// image before the tapped one gets its arrow.
        /// </summary>
        protected override void SetDefaultSortingImage(Drawable defaultImage)
        {
            imgTicketSort.SetImageDrawable(defaultImage);
            imgAisleSort.SetImageDrawable(defaultImage);
            imgZoneSort.SetImageDrawable(defaultImage);
            imgBaySort.SetImageDrawable(defaultImage);
            imgShelfSort.SetImageDrawable(defaultImage);
        }

        /// <summary>
        /// Both references are replaced so the next sort starts from the new list rather than the
        /// old one.
        /// </summary>
        public void UpdateList(List<MfLocationReviewItem> list)
        {
            this.list = list;
            adapter.UpdateList(list);
        }
    }
}
