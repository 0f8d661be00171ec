/*
 * Base for sortable table screens, where a subclass wires each header tap to UpdateUI with a
 * property name and that column's sort icon. UpdateUI resets every icon through the virtual
 * SetDefaultSortingImage and picks the direction. Sort then reorders the rows by reflection and
 * hands the new list to the adapter, which the subclass must assign before the first sort.
 */
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;

namespace AmazonPriceChecker_mono.DataGrid
{
    public class BaseTableController<T>
    {
        protected readonly Activity act;
        protected List<T> list;
        protected IUpdatableAdapter<T> adapter;

        bool IsAscending { get; set; } = true;


        public BaseTableController(Activity act, List<T> list)
        {
            this.act = act;
            this.list = list;
        }

        string LastSortingField { get; set; }

        /// <summary>
        /// A repeat tap on the same field flips the direction; a new field starts ascending.
        /// Tapping Zone three times gives ascending with the down icon, then descending with the
        /// down icon, then ascending with the up icon.
        /// </summary>
        protected void UpdateUI(string field, ImageView imgView)
        {
            MarkDefaultSorting();

            if (LastSortingField == field)
            {
                IsAscending = !IsAscending;

                if (IsAscending)
                {
                    imgView.SetImageResource(Resource.Drawable.up);
                }
                else
                {
                    imgView.SetImageResource(Resource.Drawable.down);
                }
            }
            else
            {
                IsAscending = true;
                imgView.SetImageResource(Resource.Drawable.down);
            }

            LastSortingField = field;

            Sort(LastSortingField, IsAscending);
        }

        protected Drawable GetDefaultImage()
        {
            return act.Resources.GetDrawable(Resource.Drawable.unsorted, act.Theme);
            
        }

        protected void Sort(string field, bool isAscending)
        {
            if (isAscending)
            {

                // field must name a public property of the item's runtime type. The result is a
                // new list, so the list first passed in keeps its order.
                list = list.OrderBy(s => s.GetType().GetProperty(field).GetValue(s)).ToList();
            }
            else
            {
                list = list.OrderByDescending(s => s.GetType().GetProperty(field).GetValue(s)).ToList();
            }

            adapter.UpdateList(list);
        }

        void MarkDefaultSorting()
        {
            var img = GetDefaultImage();
            SetDefaultSortingImage(img);

        }

        protected virtual void SetDefaultSortingImage(Drawable img)
        {
            
        }
    }
}
