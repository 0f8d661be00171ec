/*
 * Shows a list of strings with a radio button per row, tinted in the main theme colour. Only the
 * row whose position equals the selectedPosition given to the constructor is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using String = System.String;

namespace AmazonPriceChecker_mono.Adapters
{
    public class SingleChoiceAdapter : BaseAdapter
    {
        List<string> _items { get; set; }

        Context activity;
        /// <summary>
        /// Set only by the constructor. A value outside 0 to Count-1, such as -1, leaves every row
        /// unchecked.
        /// </summary>
        int selectedPosition;

        public event EventHandler<int> Selected;

        public SingleChoiceAdapter(Context act, List<string> items, int selectedPosition)
        {
            activity = act;
            _items = items;
            this.selectedPosition = selectedPosition;
        }

        public override int Count
        {
            get
            {
                return _items.Count();
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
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
                var inflater = (LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.single_choice_item, null);
            }

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.single_text);

            AppCompatRadioButton radioButton = convertView.FindViewById<AppCompatRadioButton>(Resource.Id.radio_button);

            txt.Text = _items[position];
            // The tint is applied on every bind, recycled rows included.
            var color = AmazonPriceChecker_mono.Utils.ThemeHelper.GetMainThemeColor();
            radioButton.SupportButtonTintList = AmazonPriceChecker_mono.Utils.ThemeHelper.CreateColoredRadioButton(color);

            // Both branches are needed because a recycled row may still be checked from the
            // position it showed before. Example: with selectedPosition 2, row 2 is checked, and a
            // view recycled from row 2 into row 5 is unchecked again.
            if (selectedPosition == position)
            {
                radioButton.Checked = true;
            }
            else
            {
                radioButton.Checked = false;
            }
            return convertView;
        }
    }
}
