/*
 * List adapter that shows each category's name and image in a category_list_item row, reusing rows
 * through a ViewHolder kept in the view's Tag.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Content;
using System.Collections.Generic;

#pragma warning disable 618

namespace AmazonPriceChecker_mono
{
    internal class CategoryBinder : BaseAdapter
    {
        #region Fields
        LayoutInflater inflater;
        IList<Interface.Models.CategoryModel> categories;
        ViewHolder holder;
        #endregion

        public CategoryBinder() : base()
        {
        }
        public CategoryBinder(Activity act, IList<Interface.Models.CategoryModel> categories)
            : this()
        {
            // Stores the activity as the preference context only when none has been set yet, so an
            // existing context is kept.
            if (Interface.PreferenceClass.ApplicationContext == null)
            {
                Interface.PreferenceClass.ApplicationContext = act;
            }
            this.categories = categories;
            inflater = (LayoutInflater)act.GetSystemService(Context.LayoutInflaterService);
        }

        #region Override Implementation
        public override Java.Lang.Object GetItem(int position)
        {
            return categories[position];
        }
        public override long GetItemId(int position)
        {
            return 0;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A fresh row is inflated and its child views are looked up once. A recycled row
            // brings its holder back from Tag, which skips the lookups.
            if (convertView == null)
            {
                view = inflater.Inflate(Resource.Layout.category_list_item, null);
                holder = new ViewHolder();
                holder.name = view.FindViewById<TextView>(Resource.Id.name);
                holder.image = view.FindViewById<ImageView>(Resource.Id.image);
                view.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)view.Tag;
            }

            holder.name.Text = categories[position].Name.ToString();
            holder.image.SetImageDrawable(categories[position].Image);
            return view;
        }
        public override int Count
        {
            // A null category list counts as empty, so the list shows no rows instead of failing.
            get { return categories?.Count ?? 0; }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public ImageView image;
        }
        #endregion
    }
}
