// Stands in for Android.App.ListActivity: an activity showing one list (android:id/list); a click on an item
// calls OnListItemClick.
using System;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class ListActivity : Activity
    {
        private ListView list;

        public ListActivity()
        {
        }

        protected ListActivity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>The content's android:id/list view; a plain ListView is made for the content when there is none.</summary>
        public ListView ListView
        {
            get
            {
                if (list != null)
                    return list;
                list = FindViewById<ListView>(Android.Resource.Id.List);
                if (list == null)
                {
                    list = new ListView(this) { Id = Android.Resource.Id.List };
                    SetContentView(list);
                }
                list.ItemClick += (s, e) => OnListItemClick(list, e.View, e.Position, e.Id);
                return list;
            }
        }

        public IListAdapter ListAdapter
        {
            get => ListView.Adapter;
            set => ListView.Adapter = value;
        }

        public override void SetContentView(int layoutResID)
        {
            list = null;
            base.SetContentView(layoutResID);
        }

        protected virtual void OnListItemClick(ListView l, View v, int position, long id)
        {
        }

        public void SetSelection(int position) => ListView.SetSelection(position);

        public int SelectedItemPosition => ListView.SelectedItemPosition;
    }
}
