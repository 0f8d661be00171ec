/*
 * Binds a list of Item objects to rows of buy_item_layout, showing the image, the title with its
 * category, price, sales rank, sale count and barcode, plus a delete button whose visibility is
 * switched for all rows together. GetView reuses recycled rows through a ViewHolder kept in the
 * row's Tag. It attaches the delete handler once per button and records the holder per item so
 * SetVisibility can reach rows already bound. A delete asks for confirmation, removes the item
 * from the shared list and reports it through OnListCountChanged. Row images load on a background
 * AsyncTask that samples large images down before decoding.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using AmazonPriceChecker_mono.Models;
using Android.Net;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AmazonPriceChecker_mono
{
	class BuyItemAdapter : BaseAdapter
	{
		/// <summary>
		/// Caches a row's child views so a recycled row skips FindViewById. It derives from
		/// Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		class ViewHolder : Java.Lang.Object
		{
			public ImageView image;
			public TextView title;

			public TextView minimum_price;
			public TextView sales_rank;
			public TextView sale_count;

			public Button delete;
			public Button btnAmazon;

			public TextView barcode;
		}

		/// <summary>
		/// Records which delete buttons already have DeleteItem attached. Recycled rows bring back
		/// the same Button, and this map keeps a button from gaining a second Click handler that
		/// would open two dialogs per tap.
		/// </summary>
		System.Collections.Generic.IDictionary<Android.Widget.Button, bool> subscribedEventDelete;

		/// <summary>
		/// Raised after a confirmed delete, carrying the removed item once it is already gone from
		/// the list.
		/// </summary>
		public event EventHandler<Item> OnListCountChanged;

		/// <summary>
		/// Held by reference, so removals in DeleteItem also change the list the caller passed in.
		/// </summary>
		IList<Item> items;

		/// <summary>
		/// Holds the holder of the most recently bound row and is reassigned on every GetView call.
		/// </summary>
		ViewHolder holder;

		/// <summary>
		/// Keyed by item and created on the first GetView. The latest holder bound for an item
		/// is recorded.
		/// </summary>
		System.Collections.Generic.IDictionary<Item, ViewHolder> holders;

		public BuyItemAdapter (IList<Item> list) : base()
		{
			items = list;
			subscribedEventDelete = new System.Collections.Generic.Dictionary<Button, bool>(items.Count);
		}

		/// <summary>
		/// Delete-button visibility that every row bound after SetVisibility picks up. Rows start
		/// with the button Gone because a bool defaults to false.
		/// </summary>
		bool _deleteVisible;

		public override Java.Lang.Object GetItem (int position)
		{
			return items[position];
		}

		public override long GetItemId(int position)
		{
			return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView;

			// A null convertView means there is no row to reuse, so a new one is inflated and its
			// holder built. Otherwise the holder comes back from Tag.
			if (convertView == null) {
				LayoutInflater inflater = (LayoutInflater)parent.Context.GetSystemService(Context.LayoutInflaterService);
				// A null root with attachToRoot false leaves it to the ListView to add the row.
				view = inflater.Inflate(Resource.Layout.buy_item_layout, null, false);

				holder = new ViewHolder();

				holder.title = (TextView)view.FindViewById (Resource.Id.title);
				holder.image = (ImageView)view.FindViewById (Resource.Id.image);
				holder.delete = (Button)view.FindViewById (Resource.Id.delete);

				holder.minimum_price = (TextView)view.FindViewById (Resource.Id.minimum_price);
				holder.sales_rank = (TextView)view.FindViewById (Resource.Id.sales_rank);
				holder.sale_count = (TextView)view.FindViewById (Resource.Id.sale_count);

				holder.barcode = (TextView)view.FindViewById (Resource.Id.barcode);

                holder.btnAmazon = (Button)view.FindViewById(Resource.Id.btnOrderInfo);

                holder.sales_rank.SetCustomFont("fonts/Roboto-Bold.ttf", false);
				holder.sale_count.SetCustomFont("fonts/Roboto-Bold.ttf", false);
				holder.minimum_price.SetCustomFont("fonts/Roboto-Bold.ttf", false);
				holder.barcode.SetCustomFont("fonts/Roboto-Bold.ttf", false);


				view.Tag = holder;
			} else {
				holder = (ViewHolder)view.Tag;
			}

			var item = items [position];

			if (holder.delete != null)
			{
				if (!subscribedEventDelete.ContainsKey(holder.delete))
				{
					subscribedEventDelete [holder.delete] = false;
				}

				if (subscribedEventDelete [holder.delete] == false)
				{
					holder.delete.Click += DeleteItem;
					subscribedEventDelete [holder.delete] = true;
				}

				// The current item is stored on the button on each bind. The single attached
				// handler therefore always acts on whichever item the recycled button now shows.
				holder.delete.Tag = item;
			}

			// The download runs off the UI thread. The drawable is set in OnPostExecute.
			// A newer task for the same ImageView supersedes older ones still running.
			new DownloadImage (holder.image).Execute(item.ImageUrl);

			var max = Interface.StaticHolder.MAX_TITLE_LENGTH;
            var categoryLength = item.Category.Length;
            var subtr = categoryLength + 2;
            // Room left for the title after the category and its parentheses. With a limit of 40
            // and the category Books (5 characters), a longer title is cut to its first 33
            // characters and then " (Books)" is added.
            var indexNumber = max - subtr;
            if (item.Title.Length > indexNumber)
			{
                var itemTitle = item.Title.Substring(0, indexNumber);
                var title = $"{itemTitle} ({item.Category})";
                holder.title.Text = title;
			}
			else
			{
				holder.title.Text = $"{item.Title} ({item.Category})";
			}

			holder.minimum_price.Text = item.MinimumPrice;
            holder.sales_rank.Text = item.SalesRank;
            holder.barcode.Text = item.Barcode;

			holder.sale_count.Text = item.SalesCount;

			if (holders == null)
			{
				holders = new System.Collections.Generic.Dictionary<Item, ViewHolder>();
			}

			// Keyed by item, so when a row is recycled for another item, the old item's entry
			// still points at the same holder.
			holders[items[position]] = holder;

			// Runs after the holder is recorded because SetDeleteVisible looks the item up in
			// holders.
			SetDeleteVisible(items [position], _deleteVisible);

			return view;
		}

		/// <summary>
		/// The sender is the delete button, whose Tag was set to its item in GetView.
		/// </summary>
		void DeleteItem(object sender, EventArgs e)
		{
			View view = sender as View;
			var item = (Item)view.Tag;

			Android.App.AlertDialog.Builder builder = new AlertDialog.Builder(view.Context); 
			builder.SetTitle(Resource.String.Attention);

			string message = view.Context.Resources.GetString(Resource.String.DeleteItemList) +
				" \"" + item.Title + "\"?";

			builder.SetMessage(message);
			// Only OK removes the item, first from the list and from holders, and then notifies
			// subscribers.
			builder.SetPositiveButton(Resource.String.Ok, (s,args) => 
				{
					items.Remove(item);

					if (holders.ContainsKey(item))
					{
						holders.Remove(item);
					}

					OnListCountChanged.Invoke(this, item);
				});

			builder.SetNegativeButton(Resource.String.Cancel, (s,args) => 
				{
					var d = s as Dialog;
					d.Dismiss();
				});

			var dlg = builder.Create();
			dlg.Show();
		}

		public override int Count
		{
			get
			{
				return items.Count;
			}
		}

		/// <summary>
		/// The stored flag makes rows bound later follow the new setting. Rows already bound are
		/// updated only if their item has a recorded holder.
		/// </summary>
		public void SetVisibility(bool visibility)
		{
			_deleteVisible = visibility;

			foreach (var item in items)
			{
				if (holders.ContainsKey(item))
				{
					SetDeleteVisible(item, visibility);
				}
			}
		}

		public void ClearHolders()
		{
			holders.Clear();
		}

		/// <summary>
		/// Gone rather than Invisible, so a hidden button takes up no room in the row layout.
		/// </summary>
		private void SetDeleteVisible(Item item, bool visibility)
		{
			if (visibility)
			{
				holders [item].delete.Visibility = ViewStates.Visible;
			}
			else
			{
				holders [item].delete.Visibility = ViewStates.Gone;
			}
		}

        /// <summary>
        /// Expects a sender whose Tag is an Item. The URL is the helper's search base, then the
        /// barcode, then a fixed query suffix.
        /// </summary>
        private void DisplayAmazonWebsite(object sender, EventArgs e)
        {
            var image = sender as View;
            var item = (Item)image.Tag;

            var productUrl = Utils.RestrictedItemHelper.ProductSearchUrl + item.Barcode + "&ref_=xx_prodsrch_cont_prodsrch&";

            OpenWebBrowser(image.Context, productUrl);
        }

        public void OpenWebBrowser(Context ctx, string url)
        {
            var uri = Android.Net.Uri.Parse(url);
            var i = new Intent(Intent.ActionView, uri);

            //-- For older phone or fire phone that don't have internet browser located
            //-- We need to start browser from default package
            if ((int)Android.OS.Build.VERSION.SdkInt < 14)
            {
                i.PutExtra("com.android.browser.application_id", ctx.PackageName);
            }

            // StartActivity throws if no activity can handle the view intent. In that case the
            // message is shown as a short toast.
            try
            {
                ctx.StartActivity(i);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Interface.StaticHolder.MainUI, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Downloads a row image off the UI thread. On the UI thread it sets the image on its
        /// ImageView only if it is still the newest task registered for that view.
        /// </summary>
        internal class DownloadImage : AsyncTask<string, Java.Lang.Integer, Drawable>
        {
            readonly ImageView _iv;

            /// <summary>
            /// Static and shared by all tasks, mapping each ImageView to the task created for it
            /// last. Each constructor overwrites the entry for its view.
            /// </summary>
            static readonly Dictionary<ImageView, DownloadImage> latestTasks = new Dictionary<ImageView, DownloadImage>();

            public DownloadImage(ImageView iv)
            {
                _iv = iv;
                latestTasks[iv] = this;
            }

            /// <summary>
            /// Runs on the UI thread after RunInBackground. A task that is no longer the entry for
            /// its view is dropped, so an older, slower download cannot overwrite a newer image.
            /// Exceptions raised while applying the image are caught and discarded.
            /// </summary>
            protected override void OnPostExecute(Drawable image)
            {
                try
                {
                    DownloadImage latest;
                    if (!latestTasks.TryGetValue(_iv, out latest) || !ReferenceEquals(latest, this))
                    {
                        return;
                    }
                    latestTasks.Remove(_iv);

                    if (image != null)
                    {
                        SetImage(image, _iv);
                    }
                }
                catch (System.Exception)
                {
                }
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] native_parms)
            {
                return base.DoInBackground(native_parms);
            }

            /// <summary>
            /// Returns null when the URL is null, when no connection is available, or when reading
            /// throws IOException or NullReferenceException. A null result leaves the ImageView as
            /// it was.
            /// </summary>
            protected override Drawable RunInBackground(params string[] arg0)
            {
                if (arg0[0] == null) return null;
                string internetChecking = null;
                if (!Interface.StaticHolder.CheckInternetAvailable(ref internetChecking)) return null;

                Bitmap bitmap = null;

                try
                {
                    var url = arg0[0];

                    //-- Load Inputstream at first in order to read image dimension
                    var conn = GetImageStream(url);

                    //-- Decode using option JustDecodeBounds
                    var opts = new BitmapFactory.Options();
                    opts.InJustDecodeBounds = true;
                    // Reads only the dimensions into opts. This consumes the stream, which is why
                    // both branches below open a new connection before the real decode.
                    BitmapFactory.DecodeStream(conn.InputStream, null, opts);

                    // Sampling applies only when the longer image side exceeds the larger of the
                    // two limits. Otherwise fresh default options decode the image at full size.
                    if (System.Math.Max(opts.OutHeight, opts.OutWidth) > System.Math.Max(Interface.StaticHolder.MAX_WIDTH, Interface.StaticHolder.MAX_HEIGHT))
                    {
                        opts.InSampleSize = CalculateInSampleSize(opts, Interface.StaticHolder.MAX_WIDTH, Interface.StaticHolder.MAX_HEIGHT);
                        opts.InJustDecodeBounds = false;

                        conn.InputStream.Close();
                        conn = GetImageStream(url);
                    }
                    else
                    {
                        opts = new BitmapFactory.Options();

                        conn.InputStream.Close();
                        conn = GetImageStream(url);
                    }

                    bitmap = BitmapFactory.DecodeStream(conn.InputStream, null, opts);

                    conn.InputStream.Close();
                }
                catch (System.NullReferenceException)
                {
                    return null;
                }
                catch (Java.IO.IOException)
                {
                    return null;
                }

                var drawable = new BitmapDrawable(bitmap);

                return drawable;
            }

            private Java.Net.URLConnection GetImageStream(string url)
            {
                var imageUrl = new Java.Net.URL(url);
                var conn = imageUrl.OpenConnection();

                return conn;
            }

            /// <summary>
            /// Doubles the sample size while half of each side divided by it still meets the
            /// requested side. For a 2000 by 1500 image with 500 by 500 requested, the halves are
            /// 1000 and 750. With 1 both pass, so it becomes 2; then 750 / 2 = 375 fails, so the
            /// result is 2 and the decode is 1000 by 750.
            /// </summary>
            private int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
            {
                // Raw height and width of image
                var height = options.OutHeight;
                var width = options.OutWidth;
                var inSampleSize = 1;

                if (height > reqHeight || width > reqWidth)
                {

                    // Calculate ratios of height and width to requested height and width
                    var halfHeight = height / 2;
                    var halfWidth = width / 2;

                    // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                    // height and width larger than the requested height and width.
                    while ((halfHeight / inSampleSize) >= reqHeight
                    && (halfWidth / inSampleSize) >= reqWidth)
                    {
                        inSampleSize *= 2;
                    }
                }

                return inSampleSize;
            }

            public void SetImage(Drawable d, ImageView iv)
            {
                iv.SetImageDrawable(d);
            }
        }
	}
}
