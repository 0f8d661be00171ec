/*
 * Binds a list view to either the history items or the favourite items of
 * Interface.StaticHolder.HistoryManager, chosen by IsWatchList. Rows read those shared lists on
 * every call, so changes made elsewhere show once NotifyDataSetChanged runs. GetView fills a
 * recycled or newly inflated row and stores its position in the Tags of the row, the star and the
 * delete button; the click handlers parse those Tags to find their item. Starring and deleting
 * change the shared items and call SaveHistoryData, and row clicks are passed on through
 * ItemClicked. The two static edit flags are shared by every instance and decide whether delete
 * buttons show.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Interface.Models;
using UrlImageViewHelper;

namespace AmazonPriceChecker_mono.Adapters
{
    public class HistoryAndWatchAdapter : BaseAdapter<HistoryItem>
    {
        public static bool IsEditHistory { get; set; }

        public static bool IsEditWatch { get; set; }

        public bool IsWatchList { get; set; }

        public event EventHandler<HistoryItem> ItemClicked;

        /// <summary>
        /// True only around the Checked assignment in GetView, so binding a row is not taken as a
        /// user change that would rewrite IsFavorite and save history.
        /// </summary>
        private bool DisableCheckedChange;

        private System.Collections.Generic.List<HistoryItem> History { get => Interface.StaticHolder.HistoryManager.HistoryItems; }

        private static System.Collections.Generic.List<HistoryItem> Watch { get => Interface.StaticHolder.HistoryManager.FavoriteItems; }

        private Activity act;

        public HistoryAndWatchAdapter(Activity act, bool isForWatchList = false)
        {
            this.act = act;
            IsWatchList = isForWatchList;
        }

        public override HistoryItem this[int position]
        {
            get
            {
                return History[position];
            }
        }

        public override int Count
        {
            get
            {
                if (IsWatchList)
                {
                    return Interface.StaticHolder.HistoryManager.FavoriteItems.Count;
                }
                else
                {
                    return Interface.StaticHolder.HistoryManager.HistoryItems.Count;
                }
            }
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                View view = convertView;
                if (convertView == null)
                {
                    var inflater = (LayoutInflater)act.GetSystemService(Context.LayoutInflaterService);
                    if (IsWatchList)
                    {
                        view = inflater.Inflate(Resource.Layout.watch_item_row, null);
                    }
                    else
                    {
                        view = inflater.Inflate(Resource.Layout.history_item_row, null);
                    }

                    view.Clickable = true;
                    view.Focusable = true;
                }


                var txtListTitle = view.FindViewById<TextView>(Resource.Id.list_item_title);
                var txtlistItemNumber = view.FindViewById<TextView>(Resource.Id.list_item_number);
                var btnStar = view.FindViewById<CheckBox>(Resource.Id.btnStar);
                var btnDelete = view.FindViewById<Button>(Resource.Id.btnDelete);
                var txtRank = view.FindViewById<TextView>(Resource.Id.list_item_rank);
                var txtListPrice = view.FindViewById<TextView>(Resource.Id.list_item_price);
                var thumb = view.FindViewById<ImageView>(Resource.Id.item_image);

                var item = IsWatchList ? Watch[position] : History[position];

                // titleLength is MAX_TITLE_LENGTH minus the category length minus 2. For example,
                // if MAX_TITLE_LENGTH is 60 and the category is "Books", titleLength is 53, so a
                // 70-character title keeps its first 53 characters before " (Books)" is appended.
                // A category long enough to make titleLength negative makes Substring throw, which
                // lands in the catch below.
                int titleLength = Interface.StaticHolder.MAX_TITLE_LENGTH - item.Category.Length - 2;
                if (item.Title.Length > titleLength)
                {
                    string title = item.Title.Substring(0, titleLength);
                    txtListTitle.Text = title + " (" + item.Category + ")";
                }
                else
                {
                    txtListTitle.Text = item.Title + " (" + item.Category + ")";
                }

                txtlistItemNumber.Text = item.ItemNumber;

                if (IsWatchList)
                {
                    thumb.SetUrlDrawable(item.Url);
                    txtListPrice.Text = item.MinPrice;
                    txtRank.Text = item.SalesRank;
                }
                else
                {
                    DisableCheckedChange = true;
                    btnStar.Checked = item.IsFavorite;
                    DisableCheckedChange = false;
                    // The Tag is rewritten on every bind because a recycled row still carries the
                    // position it last showed.
                    btnStar.Tag = position;
                    // Detaching the same method before attaching it leaves a recycled row with
                    // exactly one subscription, however often it is rebound.
                    btnStar.CheckedChange -= btnStar_CheckedChange;
                    btnStar.CheckedChange += btnStar_CheckedChange;
                }

                bool isEdit = false;

                if (IsWatchList && IsEditWatch)
                {
                    isEdit = true;
                }

                if (!IsWatchList && IsEditHistory)
                {
                    isEdit = true;
                }

                if (isEdit)
                {
                    btnDelete.Visibility = ViewStates.Visible;
                    btnDelete.Click -= btnDelete_Click;
                    btnDelete.Click += btnDelete_Click;
                    btnDelete.Tag = position;
                }
                else
                {
                    btnDelete.Visibility = ViewStates.Gone;
                }

                view.Tag = position;
                view.Click -= vi_Click;
                view.Click += vi_Click;
                return view;
            }
            catch (System.Exception exc)
            {
                // Any failure while binding is reported, and the incoming convertView is returned
                // unchanged; it is null when no row was being recycled.
                Interface.StaticHolder.ReportCrash("GetView", exc, 130, "GetView");
                return convertView;
            }
        }

        private void vi_Click(object sender, EventArgs e)
        {
            Android.Views.View view = sender as Android.Views.View;
            // The item is looked up at click time from the list that matches the adapter mode, and
            // nothing happens when no one has subscribed.
            int position = int.Parse(view.Tag.ToString());

            if (ItemClicked != null)
            {
                HistoryItem item = IsWatchList ? Watch[position] : History[position];
                ItemClicked(null, item);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The deletion runs inside the Action handed to ShowAlert, not at the click itself.
            act.ShowAlert("Do you want to delete?", "Delete item?", new Action(() =>
            {
                int tag = int.Parse((sender as TextView).Tag.ToString());
                // Watch mode only clears IsFavorite on the item, while history mode removes the
                // entry from HistoryItems.
                if (IsWatchList)
                {
                    HistoryItem item = Watch[tag];
                    item.IsFavorite = false;
                }
                else
                {
                    History.RemoveAt(tag);
                }
                // Saves first and then refreshes, so the rows are rebound from the changed lists.
                Interface.StaticHolder.HistoryManager.SaveHistoryData();
                NotifyDataSetChanged();
            }), true, null, null, null, "OK", "Cancel");
        }

        private void btnStar_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!DisableCheckedChange)
            {
                CheckBox checkBox = sender as CheckBox;
                int tag = int.Parse(checkBox.Tag.ToString());

                // The lookup indexes History unconditionally, since GetView wires this handler
                // only in history mode.
                HistoryItem item = History[tag];

                item.IsFavorite = e.IsChecked;
                Interface.StaticHolder.HistoryManager.SaveHistoryData();
            }
        }

        public override long GetItemId(int position)
        {
            return 0;
        }
    }
}
