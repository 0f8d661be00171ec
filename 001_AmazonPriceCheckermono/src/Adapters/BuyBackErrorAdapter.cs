/*
 * Shows a list of buyback items that carry an error, one row per item, built from the
 * error_with_img_row layout. GetView reuses convertView when the list hands one back and fills the
 * row's index, title, error reason and product image from the item at the same position. The image
 * is fetched from the item's URL through FFImageLoading, or the bundled noimage2 drawable is shown
 * when there is no URL.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using Interface;

namespace AmazonPriceChecker_mono.Adapters
{
    public class BuyBackErrorAdapter : BaseAdapter
    {
        /// <summary>
        /// Held by reference, so Count and GetView read whatever the list holds at the moment they
        /// are called.
        /// </summary>
        readonly List<BuybackItem> buybackItems;
        public BuyBackErrorAdapter(List<BuybackItem> buybackItems)
        {
            this.buybackItems = buybackItems;
        }

        public override int Count => buybackItems.Count;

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
            var view = convertView;

            if (view == null) // no view to re-use, create new
            {
                view = (parent.Context.GetSystemService(Android.Content.Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.error_with_img_row, null);
            }

            var tvIndex = (TextView)view.FindViewById(Resource.Id.tvIndex);
            var tvTitle = (TextView)view.FindViewById(Resource.Id.tvTitle);
            var imgViewProduct = (ImageView)view.FindViewById(Resource.Id.imgViewProduct);
            var tvErrorInfo = (TextView)view.FindViewById(Resource.Id.tvErrorInfo);
            var item = buybackItems[position];
            // The index shown is one-based: position 0 displays 1.
            tvIndex.Text = $"{position + 1}";
            tvTitle.Text = item.Title ?? "";
            tvErrorInfo.Text = item.Reason;
            
            var imgUrl = item.ImageURL;
            if (!string.IsNullOrEmpty(imgUrl))
            {
                // The URL load is retried up to 4 times, 200 ms apart. If it still fails, the
                // noimage2.png file from the app bundle is shown instead.
                ImageService.Instance.LoadUrl(imgUrl)
                    .Retry(4, 200)
                    .ErrorPlaceholder("noimage2.png", FFImageLoading.Work.ImageSource.ApplicationBundle)
                    .Into(imgViewProduct);
            }
            else
            {
                imgViewProduct.SetImageResource(Resource.Drawable.noimage2);
            }
            return view;
        }

        
    }

    public class BuyBackErrorModel
    {
        public string Title { get; set; }
        public BuybackItem Item { get; set; }
    }
}
