/*
 * Adapter for related-item rows, each built from a string-keyed dictionary with optional title,
 * category, rank, weight and img entries. GetView reuses the recycled row when one is given, fills
 * its text fields, and loads the image from its URL with a fallback drawable. The position serves
 * as both the item and its ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CyvaNix;
using Interface;
using UrlImageViewHelper;

namespace AmazonPriceChecker_mono
{
    public class LazyAdapter : BaseAdapter
    {
        private readonly List<Dictionary<string, object>> _data;
        private readonly LayoutInflater _inflater;

        public LazyAdapter(Activity a, List<Dictionary<string, object>> d)
        {
            _data = d;
            _inflater = (LayoutInflater)a.GetSystemService(Context.LayoutInflaterService);
        }
        
        public override int Count => _data.Count;

        /// <summary>
        /// Returns the position itself, implicitly wrapped as a Java object, rather than the row's
        /// dictionary.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            // Create a Java object wrapper. Just because.
            return position;
        }

	    public override long GetItemId(int position)
	    {
		    return position;
	    }

	    public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var vi = convertView;
            // A new row is inflated only when none is recycled; a recycled row keeps any text that
            // the code below does not overwrite.
            if (convertView == null)
                vi = _inflater.Inflate(Resource.Layout.item_layout_listview_related, null);
            
            var text = (TextView)vi.FindViewById(Resource.Id.txtTitle);
            var image = (ImageView)vi.FindViewById(Resource.Id.imgPicture);

            TextView txtSalesRankValue = (TextView) vi.FindViewById(Resource.Id.txtSalesRack);
            TextView txtCategoryValue = (TextView) vi.FindViewById(Resource.Id.txtCategory);
            TextView txtWeightValue = (TextView) vi.FindViewById(Resource.Id.txtWeight);

            // Setting all values in listview
            object title, category, rank = null, img, weight;
            _data[position].TryGetValue("title", out title);
            // Category, rank and weight are written only when a title exists, and rank and weight
            // only when a category exists too; otherwise those text views are left unchanged.
            if (title != null)
            {
	            text.Text = title.ToString();

	            _data[position].TryGetValue("category", out category);
	            if (category != null)
	            {
		            txtCategoryValue.Text = category.ToString();

		            var isExist = false;
		            try
		            {
			            _data[position].TryGetValue("rank", out rank);
			            // Rank is parsed as an unsigned long in the current culture, allowing
			            // group separators. Under en-US, "1,234" gives 1234, which is shown as
			            // "Rank: 1,234". Zero or unparsable values leave the label as "Rank: ".
			            if (rank != null && ulong.TryParse(rank.ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out var longRank))
			            {
				            if (longRank > 0)
				            {
					            txtSalesRankValue.Text = "Rank: " + longRank.ToString("#,##0", CultureInfo.CurrentCulture);
					            isExist = true;
				            }
			            }
		            }
		            catch (Exception e)
		            {
			            StaticHolder.ReportCrash("convert sales rank crash: " + rank, e);
		            }

		            if (isExist == false)
			            txtSalesRankValue.Text = "Rank: " + String.Empty;
		            
		            
		            _data[position].TryGetValue("weight", out weight);
		            isExist = false;
		            try
		            {
			            // Weight is parsed with the invariant culture, so the decimal point is
			            // always "."; a value within 0.009 of zero counts as missing. For example,
			            // "0.005" yields "Weight: ", while "1.25" is shown as the original string
			            // followed by the short mass unit.
			            if (weight != null && float.TryParse(weight.ToString(), NumberStyles.Number,CultureInfo.InvariantCulture, out var floatWeight))
			            {
				            // weight = 0.00, show as empty
				            if (Math.Abs(floatWeight - (float) 0.0) > 0.009)
				            {
					            txtWeightValue.Text = "Weight: " + weight + " " + StaticHolder.UnitOfMassShort;
					            isExist = true;
				            }
			            }
		            }
		            catch (Exception e)
		            {
			            StaticHolder.ReportCrash("convert weight crash: " + weight, e);
		            }
		            
		            if (isExist == false)
			            txtWeightValue.Text = "Weight: " + String.Empty;
	            }
            }

            
            var lo = image.LayoutParameters;
            // The image width is fixed at 200 pixels each time a row is bound.
            lo.Width = 200;
            image.LayoutParameters = lo;

            try
            {
	            _data[position].TryGetValue("img", out img);
	            // The given drawable resource is used as the default image for this URL, and any
	            // failure is only written to the console.
	            if (img != null) image.SetUrlDrawable(img.ToString(), Resource.Drawable.nointernet_roundrect_white);
            }
            catch (Exception ex)
            {
	            Console.WriteLine(ex.StackTrace);
            }
            
            return vi;
        }
    }
}
