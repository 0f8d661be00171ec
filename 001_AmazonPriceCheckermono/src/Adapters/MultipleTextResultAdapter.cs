/*
 * Shows a list of strings, one per row, in a recycled or newly inflated text row. GetItem returns
 * the string itself, and each item's id is its position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono.Adapters
{
    public class MultipleTextResultAdapter : BaseAdapter
    {
        private Activity act;
        private readonly List<string> items;

        public MultipleTextResultAdapter(Activity act, List<string> items)
        {
            this.act = act;
            // The caller's list is kept by reference, so changes to it show after the list view is
            // told to refresh.
            this.items = items;
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return items[position];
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
                var inflater = (LayoutInflater)act.GetSystemService(Android.Content.Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.result_multiple_item, null);
            }

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.multiple_text);

            txt.Text = items[position];

            return convertView;
        }

        /// <summary>
        /// Drops the activity reference. GetView inflates through act, so after this call it must
        /// not be asked for a new row.
        /// </summary>
        public void Release()
        {
            act = null;
        }
    }
}
