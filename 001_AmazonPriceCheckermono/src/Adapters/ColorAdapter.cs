/*
 * Supplies a list view with one row per named colour from Data.Colors, leaving out the entry keyed
 * "Yellow". Each row shows the colour's name in text sized by FontSize and paints a panel with the
 * colour itself.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;
using System.Linq;
using Java.Lang;
using Color = Android.Graphics.Color;

namespace AmazonPriceChecker_mono.Adapters
{
    public class ColorAdapter : BaseAdapter
    {
        private IEnumerable<KeyValuePair<string, Color>> _items { get; set; }

        private int fontSize = 19;

        Context activity;
        public ColorAdapter(Context act)
        {
            activity = act;
            // Where returns a deferred LINQ query, so Count and every GetView run the filter over
            // Data.Colors again. Positions index the filtered order, not the source order.
            _items = Data.Colors.Where(s=>s.Key != "Yellow");
        }

        public override int Count
        {
            get
            {
                return _items.Count();
            }
        }

        public override Object GetItem(int position)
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
                convertView = inflater.Inflate(Resource.Layout.color_dialog_item, null);
            }

            // Name and colour come from two separate ElementAt walks over the same sequence, so
            // both rely on it yielding the same order each time.
            string name = _items.Select(s => s.Key).ElementAt(position);
            var color = _items.Select(s => s.Value).ElementAt(position);

            TextView txt = convertView.FindViewById<TextView>(Resource.Id.single_text);
            txt.SetTextSize(Android.Util.ComplexUnitType.Sp, FontSize);

            txt.Text = name;
            convertView.FindViewById<View>(Resource.Id.color_panel).SetBackgroundColor(color);

            return convertView;
        }

        /// <summary>
        /// Read on every GetView, so a new size applies to rows bound after the change.
        /// </summary>
        public int FontSize
        {
            get => fontSize;
            set => fontSize = value;
        }
    }
}
