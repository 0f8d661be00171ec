// Stands in for Android.Widget's adapter views (AdapterView, AbsListView, ListView, GridView, AbsSpinner,
// Spinner): they build their item views from their adapter (GetView) when it is set or its data changes, keep
// the selection and checked items, and raise ItemClick / ItemLongClick / ItemSelected through the listeners and
// C# events. A ListView or GridView holds every item view as a child; a Spinner holds the selected one.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
        MultipleModal = 3,
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        private IOnItemClickListener itemClickListener;
        private IOnItemLongClickListener itemLongClickListener;
        private IOnItemSelectedListener itemSelectedListener;
        private readonly Observer observer;
        private bool dirty;

        protected AdapterView(Context context) : base(context)
        {
            observer = new Observer(this);
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            observer = new Observer(this);
        }

        protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            observer = new Observer(this);
        }

        /// <summary>The adapter, whichever kind the subclass takes.</summary>
        public IAdapter RawAdapter { get; private set; }

        protected void SetRawAdapter(IAdapter adapter)
        {
            RawAdapter?.UnregisterDataSetObserver(observer);
            RawAdapter = adapter;
            adapter?.RegisterDataSetObserver(observer);
            DataChanged();
        }

        public int Count => RawAdapter?.Count ?? 0;

        public View EmptyView { get; set; }

        public Java.Lang.Object GetItemAtPosition(int position) =>
            RawAdapter == null || position < 0 || position >= RawAdapter.Count ? null : RawAdapter.GetItem(position);

        public long GetItemIdAtPosition(int position) => RawAdapter == null || position < 0 ? InvalidPosition : RawAdapter.GetItemId(position);

        public virtual int SelectedItemPosition { get; protected set; } = InvalidPosition;

        public Java.Lang.Object SelectedItem => GetItemAtPosition(SelectedItemPosition);

        public long SelectedItemId => GetItemIdAtPosition(SelectedItemPosition);

        public virtual View SelectedView => null;

        public virtual int FirstVisiblePosition => 0;

        public virtual int LastVisiblePosition => Count - 1;

        public int GetPositionForView(View view)
        {
            var v = view;
            while (v != null && v.Parent != this)
                v = v.Parent as View;
            return v == null ? InvalidPosition : IndexOfChild(v);
        }

        /// <summary>Builds the item views again at the next look (or pump of the UI queue).</summary>
        internal void DataChanged()
        {
            if (dirty)
                return;
            dirty = true;
            Android.OS.Looper.MainLooper.Enqueue(null, EnsureItemViews, 0);
        }

        /// <summary>The item views, built from the adapter if its data changed since.</summary>
        public void EnsureItemViews()
        {
            if (!dirty)
                return;
            dirty = false;
            BuildItemViews();
        }

        protected abstract void BuildItemViews();

        internal override View FindViewTraversal(int id)
        {
            EnsureItemViews();
            return base.FindViewTraversal(id);
        }

        public void SetOnItemClickListener(IOnItemClickListener l) => itemClickListener = l;

        public IOnItemClickListener OnItemClickListener
        {
            get => itemClickListener;
            set => itemClickListener = value;
        }

        public void SetOnItemLongClickListener(IOnItemLongClickListener l) => itemLongClickListener = l;

        public void SetOnItemSelectedListener(IOnItemSelectedListener l) => itemSelectedListener = l;

        public IOnItemSelectedListener OnItemSelectedListener
        {
            get => itemSelectedListener;
            set => itemSelectedListener = value;
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;

        /// <summary>Clicks the item at the position: listener then ItemClick. False when nothing listens.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            var any = itemClickListener != null || ItemClick != null;
            itemClickListener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return any;
        }

        public bool PerformItemLongClick(View view, int position, long id)
        {
            var handled = itemLongClickListener?.OnItemLongClick(this, view, position, id) ?? false;
            if (ItemLongClick != null)
            {
                var e = new ItemLongClickEventArgs(true, this, view, position, id);
                ItemLongClick(this, e);
                handled |= e.Handled;
            }
            return handled;
        }

        protected void FireItemSelected(View view, int position)
        {
            if (position == InvalidPosition)
            {
                itemSelectedListener?.OnNothingSelected(this);
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
                return;
            }
            var id = GetItemIdAtPosition(position);
            itemSelectedListener?.OnItemSelected(this, view, position, id);
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
        }

        public interface IOnItemClickListener
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemLongClickListener
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) => Parent = parent;
            public AdapterView Parent { get; }
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly AdapterView view;

            public Observer(AdapterView view) => this.view = view;

            public override void OnChanged() => view.DataChanged();

            public override void OnInvalidated() => view.DataChanged();
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual T Adapter
        {
            get => RawAdapter as T;
            set => SetRawAdapter(value);
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        private readonly HashSet<int> checkedPositions = new HashSet<int>();

        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public ChoiceMode ChoiceMode { get; set; }

        public bool FastScrollEnabled { get; set; }

        public bool SmoothScrollbarEnabled { get; set; }

        public bool ScrollingCacheEnabled { get; set; }

        public bool StackFromBottom { get; set; }

        public Android.Graphics.Drawables.Drawable Selector { get; set; }

        public void SetSelector(int resId)
        {
        }

        public TranscriptMode TranscriptMode { get; set; }

        public int CheckedItemPosition
        {
            get
            {
                foreach (var p in checkedPositions)
                    return p;
                return InvalidPosition;
            }
        }

        public int CheckedItemCount => checkedPositions.Count;

        public SparseBooleanArray CheckedItemPositions
        {
            get
            {
                var a = new SparseBooleanArray();
                foreach (var p in checkedPositions)
                    a.Put(p, true);
                return a;
            }
        }

        public bool IsItemChecked(int position) => checkedPositions.Contains(position);

        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.Single && value)
                checkedPositions.Clear();
            if (value)
                checkedPositions.Add(position);
            else
                checkedPositions.Remove(position);
            if (GetChildAt(position) is ICheckable c)
                c.Checked = value;
        }

        public void ClearChoices() => checkedPositions.Clear();

        /// <summary>A click checks the item in a choice mode, then is reported.</summary>
        public override bool PerformItemClick(View view, int position, long id)
        {
            if (ChoiceMode == ChoiceMode.Single)
                SetItemChecked(position, true);
            else if (ChoiceMode == ChoiceMode.Multiple)
                SetItemChecked(position, !IsItemChecked(position));
            return base.PerformItemClick(view, position, id);
        }

        public void SmoothScrollToPosition(int position)
        {
        }

        public void SmoothScrollToPositionFromTop(int position, int offset)
        {
        }

        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public void SetOnScrollListener(IOnScrollListener l)
        {
        }

        protected override void BuildItemViews()
        {
            var old = new List<View>();
            for (int i = 0; i < ChildCount; i++)
                old.Add(GetChildAt(i));
            RemoveAllViews();
            var adapter = RawAdapter;
            if (adapter == null)
                return;
            for (int i = 0; i < adapter.Count; i++)
            {
                var convert = i < old.Count && adapter.GetItemViewType(i) >= 0 && adapter.ViewTypeCount == 1 ? old[i] : null;
                if (convert?.Parent != null)
                    convert = null;
                var view = adapter.GetView(i, convert, this);
                if (view.Parent is ViewGroup p)
                    p.RemoveView(view);
                AddView(view);
                if (view is ICheckable c && ChoiceMode != ChoiceMode.None)
                    c.Checked = IsItemChecked(i);
            }
            if (EmptyView != null)
                EmptyView.Visibility = adapter.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        public interface IOnScrollListener
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }

        public class ScrollEventArgs : EventArgs
        {
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public enum ScrollState
    {
        Idle = 0,
        TouchScroll = 1,
        Fling = 2,
    }

    public enum TranscriptMode
    {
        Disabled = 0,
        Normal = 1,
        AlwaysScroll = 2,
    }

    public class ListView : AbsListView
    {
        private readonly List<View> headers = new List<View>();
        private readonly List<View> footers = new List<View>();

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ListView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Android.Graphics.Drawables.Drawable Divider { get; set; }

        public int DividerHeight { get; set; }

        public bool ItemsCanFocus { get; set; }

        public int HeaderViewsCount => headers.Count;

        public int FooterViewsCount => footers.Count;

        public void AddHeaderView(View v) => headers.Add(v);

        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable) => headers.Add(v);

        public void AddFooterView(View v) => footers.Add(v);

        public void AddFooterView(View v, Java.Lang.Object data, bool isSelectable) => footers.Add(v);

        public bool RemoveHeaderView(View v) => headers.Remove(v);

        public bool RemoveFooterView(View v) => footers.Remove(v);

        public IEnumerable<View> HeaderViews => headers;

        public IEnumerable<View> FooterViews => footers;

        public void SetSelection(int position) => SelectedItemPosition = position;

        public void SetSelectionFromTop(int position, int y) => SelectedItemPosition = position;
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int NumColumns { get; set; } = 1;

        public void SetNumColumns(int n) => NumColumns = n;

        public int HorizontalSpacing { get; set; }

        public int VerticalSpacing { get; set; }

        public StretchMode StretchMode { get; set; }

        public void SetSelection(int position) => SelectedItemPosition = position;
    }

    public enum StretchMode
    {
        NoStretch = 0,
        StretchSpacing = 1,
        StretchColumnWidth = 2,
        StretchSpacingUniform = 3,
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        private bool selectionReported;

        protected AbsSpinner(Context context) : base(context)
        {
        }

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsSpinner(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override ISpinnerAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                base.Adapter = value;
                selectionReported = false;
                SelectedItemPosition = value == null || value.Count == 0 ? InvalidPosition : 0;
            }
        }

        public override View SelectedView => GetChildAt(0);

        /// <summary>Selects the item; ItemSelected follows (on the UI queue) when the selection changed, as after
        /// the first layout of a spinner with items.</summary>
        public virtual void SetSelection(int position)
        {
            if (position == SelectedItemPosition && selectionReported)
                return;
            SelectedItemPosition = position;
            DataChanged();
        }

        public void SetSelection(int position, bool animate) => SetSelection(position);

        protected override void BuildItemViews()
        {
            RemoveAllViews();
            var adapter = RawAdapter;
            if (adapter == null)
                return;
            if (SelectedItemPosition >= adapter.Count)
                SelectedItemPosition = adapter.Count - 1;
            if (SelectedItemPosition == InvalidPosition && adapter.Count > 0)
                SelectedItemPosition = 0;
            View view = null;
            if (SelectedItemPosition >= 0)
            {
                view = adapter.GetView(SelectedItemPosition, null, this);
                if (view.Parent is ViewGroup p)
                    p.RemoveView(view);
                AddView(view);
            }
            if (!selectionReported || reportedPosition != SelectedItemPosition)
            {
                selectionReported = true;
                reportedPosition = SelectedItemPosition;
                FireItemSelected(view, SelectedItemPosition);
            }
        }

        private int reportedPosition = InvalidPosition;

        /// <summary>The texts of the spinner's open list (its drop-down views), for the host's screen.</summary>
        public IList<string> ItemTexts()
        {
            var texts = new List<string>();
            var adapter = RawAdapter;
            for (int i = 0; adapter != null && i < adapter.Count; i++)
                texts.Add(adapter.GetItem(i)?.ToString());
            return texts;
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected Spinner(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public string Prompt { get; set; }

        public int DropDownWidth { get; set; }

        public int DropDownVerticalOffset { get; set; }

        public void SetPopupBackgroundResource(int resId)
        {
        }

        public void SetPopupBackgroundDrawable(Android.Graphics.Drawables.Drawable d)
        {
        }

        /// <summary>android:entries="@array/x": an ArrayAdapter over the array with Android's spinner rows.</summary>
        protected internal override void ApplyXml(XmlAttributeSet xml)
        {
            base.ApplyXml(xml);
            var entries = XmlAttributeSet.ReferenceId(xml.Android("entries"), 0);
            if (entries != 0)
            {
                var adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleSpinnerItem, ResourceTable.GetArray(entries) ?? new string[0]);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                Adapter = adapter;
            }
        }
    }
}
