/*
 * List adapter for the triggers of the current category. Each row shows minimum price, sales rank,
 * offer type, message, an enable checkbox, a delete button and a color swatch. Items keeps its own
 * copy of the list it is given, so the delete handler removes a trigger from both that copy and
 * TriggerManager.Current.Triggers before saving. Click handlers are attached once when a row is
 * inflated and find their trigger through a TagHolder that GetView resets on every bind.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using System.Diagnostics;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono
{
    internal class TriggerBinder : BaseAdapter
    {
        #region Fields
        LayoutInflater inflater;
        ViewHolder holder;
        Activity activity;
        List<TriggerModel> items;
        /// <summary>
        /// Setting copies the given list into a new List, and a null value yields an empty one.
        /// After any set, Count works on a list, possibly an empty one.
        /// </summary>
        public IList<TriggerModel> Items
        {
            get
            {
                return items;
            }
            set
            {
                if (value != null)
                {
                    items = new List<TriggerModel>(value);
                }
                else
                {
                    items = new List<TriggerModel>();
                }
            }
        }
        #endregion

        public TriggerBinder() : base()
        {
        }
        public TriggerBinder(Activity act)
            : this()
        {
            this.activity = act;
            inflater = (LayoutInflater)act.GetSystemService(Context.LayoutInflaterService);
        }

        #region Override Implementation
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
            if (convertView == null)
            {
                view = inflater.Inflate(Resource.Layout.trigger_details, null);
                holder = new ViewHolder();
                holder.minimum_price = view.FindViewById<TextView>(Resource.Id.minimum_price);
                holder.sales_rank = view.FindViewById<TextView>(Resource.Id.sales_rank);
                holder.offer_to_use = view.FindViewById<TextView>(Resource.Id.offer_to_use);
                holder.message = view.FindViewById<TextView>(Resource.Id.message);
                holder.delete = view.FindViewById<Button>(Resource.Id.delete_button);
                holder.enabled = view.FindViewById<CheckBox>(Resource.Id.enabled_checkbox);
                holder.color = view.FindViewById<ImageView>(Resource.Id.layout_color);
                holder.layout = view.FindViewById<LinearLayout>(Resource.Id.trigger_item);

                // Handlers are added only to freshly inflated rows. A recycled row already has
                // them, and adding them again would fire each twice per click.
                holder.delete.Click += DeleteTrigger;
                holder.enabled.Click += OnChangeEnabling;
                view.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)view.Tag;
            }

            var item = items[position];

            // Even positions get the spots_color background; if looking that color up throws, a
            // fixed ARGB color is used instead.
            if (position % 2 == 0)
            {
                try
                {
                    holder.layout.SetBackgroundColor(view.Resources.GetColor(Resource.Color.spots_color));
                }
                catch (Exception)
                {
                    holder.layout.SetBackgroundColor(new Android.Graphics.Color(0x70DFDFDF));
                }
            }

            // Price is the currency symbol followed by the value; for example, "$" and 25 give
            // "$25".
            holder.minimum_price.Text = string.Format("{0}{1}", StaticHolder.CurrencySymbol, item.MinimumPriceValue);
            holder.sales_rank.Text = Data.GetSalesRankString(item.SalesRankValue);

            holder.offer_to_use.Text = item.OfferType.GetAnnotation();
            holder.message.Text = item.Info;

            // Both tags are replaced on every bind because recycled rows keep their handlers. The
            // handlers read the trigger from Tag, so a stale tag would act on a trigger shown
            // earlier in that row.
            holder.delete.Tag = new TagHolder<TriggerModel> { Value = item };
            holder.enabled.Checked = item.Enabled;
            holder.enabled.Tag = new TagHolder<TriggerModel> { Value = item };

            holder.color.SetBackgroundColor(item.Color);

            return view;
        }
        public override int Count
        {
            get { return items.Count; }
        }
        #endregion

        #region OnClick Methods
        /// <summary>
        /// Writes the checkbox state into the tagged trigger and saves the whole category list of
        /// TriggerManager.
        /// </summary>
        void OnChangeEnabling(object sender, EventArgs e)
        {
            var imagebutton = (View)sender;
            var item = ((TagHolder<TriggerModel>)imagebutton.Tag).Value;
            item.Enabled = ((CheckBox)sender).Checked;
            TriggerManager.Instance.SaveCategories(TriggerManager.Instance.CategoryList);
        }
        /// <summary>
        /// Asks for confirmation first. Only OK removes the trigger, saves the categories and
        /// refreshes the list, while Cancel dismisses the dialog.
        /// </summary>
        void DeleteTrigger(object sender, EventArgs e)
        {
            var imagebutton = (View)sender;
            var trigger = ((TagHolder<TriggerModel>)imagebutton.Tag).Value;
            AlertDialog.Builder alert = new AlertDialog.Builder(activity);

            alert.SetTitle(Resource.String.popup_title_default);
            alert.SetMessage(Resource.String.delete_confirmation);
            alert.SetPositiveButton("OK", (s, args) =>
            {
                // Both removals are needed because items is a separate copy of Current.Triggers.
                items.Remove(trigger);
                TriggerManager.Current.Triggers.Remove(trigger);
                TriggerManager.Instance.SaveCategories();
                NotifyDataSetChanged();
            });

            alert.SetNegativeButton("Cancel", (s, args) =>
            {
                (s as Dialog).Dismiss();
            });

            alert.Create().Show();
        }
        #endregion

        #region Private Members
        private class ViewHolder : Java.Lang.Object
        {
            public TextView minimum_price;
            public TextView sales_rank;
            public TextView offer_to_use;
            public TextView message;

            public Button delete;
            public ImageView color;
            public CheckBox enabled;
            public LinearLayout layout;
        }
        #endregion
    }

    /// <summary>
    /// Wraps any managed value in a Java.Lang.Object so it can be stored in View.Tag.
    /// </summary>
    public class TagHolder<T> : Java.Lang.Object
    {
        public T Value { get; set; }
    }
}
