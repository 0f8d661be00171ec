/*
 * Binds the buyback cart's items to list rows and lets the user remove them. The item list is
 * fetched through the supplied delegate on every access, so Count, GetView and the delete callback
 * all see whatever list the delegate returns at that moment. GetView fills a recycled or newly
 * inflated row and tags its delete button with the row position. Delete_Click reads that tag and
 * asks for confirmation, then removes the item from BuyBackCart, raises ItemDeleted and refreshes
 * the list on the UI thread.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Interface;

namespace AmazonPriceChecker_mono.Adapters
{
    public class BuyBackItemAdapter : BaseAdapter
    {
        private readonly Activity act;
        private readonly Func<System.Collections.Generic.List<BuybackItem>> getItems;
        private readonly bool showDelete;

        /// <summary>
        /// Re-invokes getItems on every read rather than caching the list, so a list replaced after
        /// construction is picked up at the next Count or GetView.
        /// </summary>
        private System.Collections.Generic.List<BuybackItem> items
        {
            get
            {
                return getItems();
            }
        }

        public event EventHandler<EventArgs> ItemDeleted;

        /// <summary>
        /// showDelete defaults to true; when it is false the delete button is made Invisible on
        /// every row, so it still keeps its space in the layout.
        /// </summary>
        public BuyBackItemAdapter(Activity act, Func<System.Collections.Generic.List<BuybackItem>> getItems, bool showDelete=true)
        {
            this.act = act;
            this.getItems = getItems;            
            this.showDelete = showDelete;
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// No per-row object or stable id is exposed; rows are addressed only by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            View view = convertView;

            // Inflate only when no recycled row is supplied; a reused row keeps its old contents
            // until each field below overwrites them.
            if (convertView == null)
            {
                LayoutInflater myInflater = (LayoutInflater)parent.Context.GetSystemService(Context.LayoutInflaterService);
                view = myInflater.Inflate(Resource.Layout.buy_back_listitem, null);
            }
            var tvName = (TextView)view.FindViewById(Resource.Id.tvTitle);
            var recentImage = (ImageView)view.FindViewById(Resource.Id.imgProduct);
            var btnDelete = (Button)view.FindViewById(Resource.Id.btnDelete);
            var tvID = (TextView)view.FindViewById(Resource.Id.tvNumber);
            var tvOID = (TextView)view.FindViewById(Resource.Id.tvISBN);
            var tvOPrice = (TextView)view.FindViewById(Resource.Id.tvOPrice);

            if(showDelete)
            {
                btnDelete.Visibility = ViewStates.Visible;
            }
            else
            {
                btnDelete.Visibility = ViewStates.Invisible;
            }

            var item = items[position];
            // Row numbers are 1-based, so position 0 shows "1".
            tvID.Text = (position + 1).ToString();
            tvName.Text = item.Title;
            tvOID.Text = item.Barcode;
            // The "C" format uses the current culture, so a price of 12.5 shows as $12.50 under an
            // en-US culture.
            tvOPrice.Text = item.BuybackPrice.ToString("C");
            /////////////// return url for recent item image ///////////////

            string strImageUrl =items[position].ImageURL;
            if (!string.IsNullOrEmpty(strImageUrl))
            {
                // Loads the image asynchronously with up to four retries 200 ms apart, and shows
                // the bundled noimage2 placeholder if loading still fails.
                FFImageLoading.ImageService.Instance.LoadUrl(strImageUrl).Retry(4, 200).ErrorPlaceholder("noimage2.png", FFImageLoading.Work.ImageSource.CompiledResource).Into(recentImage); 
            }
            else
            {
                recentImage.SetImageResource(Resource.Drawable.noimage2);
            }
            if (!items[position].StillEligibleForBuyback)
            {
                // Ineligible items are highlighted with the orange background.
                view.SetBackgroundResource(Resource.Color.orange1);
            }
            else
            {
                // Resource 0 clears the background, so a recycled row that was orange doesn't stay
                // highlighted for an eligible item.
                view.SetBackgroundResource(0);
            }
            // Removing before adding keeps exactly one handler on a recycled button; without it
            // each rebind would stack another handler, and one tap would open several prompts.
            btnDelete.Click -= Delete_Click;
            btnDelete.Click += Delete_Click;
            // The tag carries the row position to Delete_Click. It must be refreshed on each bind
            // because recycled buttons move between positions.
            btnDelete.Tag = position;
            return view;
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            // Button derives from TextView, so the as-cast succeeds for the delete button; the
            // position comes back from the Tag set in GetView.
            var tv = sender as TextView;
            int position = int.Parse(tv.Tag.ToString());
            act.ShowAlert(
                "Do you want to Remove this book?",
                "Remove",
                async () =>
                {
                    // The item is looked up when the callback runs, using the position recorded at
                    // tap time, from a freshly fetched list.
                    var itemToRemove = items[position];
                    BuyBackCart.Instance.RemoveBuybackItem(itemToRemove);

                    // The event and the refresh are posted to the UI thread, where list views are
                    // updated; NotifyDataSetChanged makes Count and GetView re-read the list after
                    // the removal.
                    act.RunOnUiThread(() =>
                    {
                        ItemDeleted?.Invoke(this, EventArgs.Empty);
                        NotifyDataSetChanged();
                    });
                },
                true,
                null,
                null,
                null,
                "Yes",
                "No");

        }

    }
}
