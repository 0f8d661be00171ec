/*
 * Renders product search results as list rows showing title, category, sales rank and image, plus
 * price, weight and ASIN when the adapter is built for barcode results. The constructor stores
 * that flag and clears every FFImageLoading cache, so images for the new results are fetched
 * again. GetView fills a recycled or newly inflated row from the model at the given position. It
 * substitutes "n/a" for empty or "0" values and a bundled placeholder for a missing image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Interface;

namespace AmazonPriceChecker_mono.Adapters
{
    public class SearchResultAdapter : BaseAdapter
    {
        List<TitleSearchType> items;

        public SearchResultAdapter(List<TitleSearchType> items, bool isBarcodeSearch = false)
        {
            images = new List<string>
                {
                    " https://m.media-amazon.com/images/I/41aM8E5PGFL._SL75_.jpg","https://m.media-amazon.com/images/I/51imZSASpPL._SL75_.jpg"
                , "https://m.media-amazon.com/images/I/41F7uxPZeHL._SL75_.jpg","https://m.media-amazon.com/images/I/41-dRBMpAiL._SL75_.jpg"
                ,
                                                                                  " https://m.media-amazon.com/images/I/41Hfv35OVJL._SL75_.jpg"
                };
            this.items = items;
            IsForMultiItemResult = isBarcodeSearch;
            // Invalidating all cache types runs on every adapter creation and isn't awaited, so it
            // may still be clearing while the first rows load.
            FFImageLoading.ImageService.Instance.InvalidateCacheAsync(FFImageLoading.Cache.CacheType.All);
        }

        /// <summary>
        /// Set from isBarcodeSearch; true turns on the price, weight and ASIN fields in GetView.
        /// </summary>
        private bool IsForMultiItemResult { get; set; }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the row id, so ids stay stable only while the list order
            // doesn't change.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var convertView1 = convertView;
            if (convertView1 == null)
            {
                convertView1 = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.simple_list_item_5, null);
            }
            TitleSearchType model = items[position];
            var tvTitle = convertView1.FindViewById<TextView>(Resource.Id.tvTitle);
            var tvCategory = convertView1.FindViewById<TextView>(Resource.Id.tvCategory1);
            var tvPrice = convertView1.FindViewById<TextView>(Resource.Id.tvPrice2);
            var tvWeight = convertView1.FindViewById<TextView>(Resource.Id.tvWeight2);
            var tvASIN = convertView1.FindViewById<TextView>(Resource.Id.tvASIN);
            var imgProduct = convertView1.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.imgProduct1);
            var tvRank = convertView1.FindViewById<TextView>(Resource.Id.tvRank);
            if (IsForMultiItemResult)
            {
                // In hidden mode the price text is still filled in below, but its visibility isn't
                // switched on.
                if (!PreferenceClass.HiddenMode)
                {
                    tvPrice.Visibility = ViewStates.Visible;
                }
                tvWeight.Visibility = ViewStates.Visible;
                // Empty or "0" weights show "n/a". Otherwise the short mass unit is appended, so
                // "1.5" becomes "1.5 lb" when that unit is lb.
                tvWeight.Text = !string.IsNullOrEmpty(items[position].Weight) && items[position].Weight != "0" ? items[position].Weight  + " " + StaticHolder.UnitOfMassShort : "n/a";
                // Price follows the same "n/a" rule; with a currency symbol of $, a LowPrice of
                // "12.99" shows as "$12.99".
                tvPrice.Text = !string.IsNullOrEmpty(items[position].LowPrice) && items[position].LowPrice != "0" ? string.Format("{0}{1}", StaticHolder.CurrencySymbol, items[position].LowPrice) : "n/a";
                tvASIN.Visibility = ViewStates.Visible;
                tvASIN.Text = string.IsNullOrEmpty(items[position].ASIN) ? string.Empty : items[position].ASIN;

            }
            tvRank.Visibility = ViewStates.Visible;
            tvTitle.Text = items[position].FullTitle;
            tvCategory.Text = items[position].Category;            
            // A rank of "0" shows "n/a", the same as a missing rank.
            if (!string.IsNullOrEmpty(items[position].SalesRank) && items[position].SalesRank != "0")
            {
                try
                {
                    // NumberStyles.Number accepts thousands separators, so in a comma-grouping
                    // culture "12,345" parses to 12345 before KiloFormat formats it. Text that
                    // doesn't parse as an unsigned integer, such as "-5", throws and is shown
                    // unchanged by the catch.
                    tvRank.Text = ItemReturnInfo.KiloFormat(ulong.Parse(items[position].SalesRank, System.Globalization.NumberStyles.Number));
                }
                catch (Exception)
                {
                    tvRank.Text = items[position].SalesRank;
                }
            }
            else
            {
                tvRank.Text = "n/a";

            }
            if (!string.IsNullOrEmpty(items[position].ImageUrl))
            {
                try
                {


                    string strImageUrl = items[position].ImageUrl;


                    // Loads asynchronously with up to four retries 200 ms apart, falling back to
                    // the noimage_amazon placeholder. Exceptions thrown while setting up the load
                    // are reported instead of breaking the list.
                    FFImageLoading.ImageService.Instance.LoadUrl(strImageUrl).Retry(4, 200).ErrorPlaceholder("noimage_amazon.png", FFImageLoading.Work.ImageSource.CompiledResource).Into(imgProduct);
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("GetView", ex, 129, "GetView");
                }
            }
            else
            {
                // With no URL, the bundled placeholder is set directly, so a recycled row doesn't
                // keep the previous product's image.
                imgProduct.SetImageResource(Resource.Drawable.noimage_amazon);

            }
            return convertView1;
        }

        public List<string> images;

        public class ViewHolder : Java.Lang.Object
        {
            public TextView tvTitle { get; set; }
            public TextView tvCategory { get; set; }
            public TextView tvPrice2 { get; set; }
            public TextView tvWeight2 { get; set; }
            public TextView tvASIN { get; set; }
            public TextView tvRank { get; set; }
            public FFImageLoading.Views.ImageViewAsync imgProduct { get; set; }
        }
    }
}
