// Stands in for AndroidX.RecyclerView.Widget.RecyclerView: builds a view holder per item from its adapter
// (OnCreateViewHolder, OnBindViewHolder) when the adapter is set or tells of a change, and holds the item
// views as children.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        private Adapter adapter;
        private bool dirty;
        private readonly List<ViewHolder> holders = new List<ViewHolder>();

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected RecyclerView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public LayoutManager GetLayoutManager() => layoutManager;

        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;

        private LayoutManager layoutManager;

        public bool HasFixedSize { get; private set; }

        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter value)
        {
            adapter = value;
            if (value != null)
                value.Owner = this;
            Changed();
        }

        public IReadOnlyList<ViewHolder> ViewHolders
        {
            get
            {
                EnsureItemViews();
                return holders;
            }
        }

        internal void Changed()
        {
            if (dirty)
                return;
            dirty = true;
            Android.OS.Looper.MainLooper.Enqueue(null, EnsureItemViews, 0);
        }

        /// <summary>The item views, built again if the adapter changed since.</summary>
        public void EnsureItemViews()
        {
            if (!dirty)
                return;
            dirty = false;
            RemoveAllViews();
            holders.Clear();
            for (int i = 0; adapter != null && i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                holder.Position = i;
                adapter.OnBindViewHolder(holder, i);
                holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        internal override View FindViewTraversal(int id)
        {
            EnsureItemViews();
            return base.FindViewTraversal(id);
        }

        public void ScrollToPosition(int position)
        {
        }

        public void SmoothScrollToPosition(int position)
        {
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner { get; set; }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => -1;

            public void NotifyDataSetChanged() => Owner?.Changed();

            public void NotifyItemChanged(int position) => Owner?.Changed();

            public void NotifyItemInserted(int position) => Owner?.Changed();

            public void NotifyItemRemoved(int position) => Owner?.Changed();

            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Owner?.Changed();

            public void NotifyItemMoved(int fromPosition, int toPosition) => Owner?.Changed();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) => ItemView = itemView;

            public View ItemView { get; }

            internal int Position { get; set; } = -1;

            public int AdapterPosition => Position;

            public int LayoutPosition => Position;

            public int BindingAdapterPosition => Position;

            public int ItemViewType => 0;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;
        public const int Horizontal = 0;

        public LinearLayoutManager(Context context)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; set; } = Vertical;
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) => SpanCount = spanCount;

        public int SpanCount { get; set; }
    }
}
