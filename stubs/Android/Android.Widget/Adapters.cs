// Stands in for Android.Widget's adapters (IAdapter, IListAdapter, ISpinnerAdapter, BaseAdapter,
// BaseAdapter<T>, ArrayAdapter, ArrayAdapter<T>): they hand an AdapterView its items and item views, and tell
// it when the data changed so it builds them again.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        int ViewTypeCount { get; }
        int GetItemViewType(int position);
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
        bool AreAllItemsEnabled();
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter()
        {
        }

        protected BaseAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual int ViewTypeCount => 1;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            if (!observers.Contains(observer))
                observers.Add(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var o in observers.ToArray())
                o.OnChanged();
        }

        public virtual void NotifyDataSetInvalidated()
        {
            foreach (var o in observers.ToArray())
                o.OnInvalidated();
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => ToJava(this[position]);

        internal static Java.Lang.Object ToJava(object item) =>
            item is Java.Lang.Object j ? j : item == null ? null : new JavaHolder(item);
    }

    /// <summary>A .NET value handed to Java code (Xamarin wraps such values likewise).</summary>
    public sealed class JavaHolder : Java.Lang.Object
    {
        public JavaHolder(object instance) => Instance = instance;

        public object Instance { get; }

        public override string ToString() => Instance?.ToString();

        public override bool Equals(object obj) => obj is JavaHolder h ? Equals(h.Instance, Instance) : Equals(obj, Instance);

        public override int GetHashCode() => Instance?.GetHashCode() ?? 0;
    }

    /// <summary>Items shown one per row: the row layout's text view (the one with the given id, or the row itself) shows item.ToString().</summary>
    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        private readonly int resource;
        private readonly int textViewResourceId;
        private int dropDownResource;
        protected readonly List<object> items;

        public ArrayAdapter(Context context, int resource) : this(context, resource, 0, new List<object>())
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, textViewResourceId, new List<object>())
        {
        }

        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            Context = context;
            this.resource = dropDownResource = resource;
            this.textViewResourceId = textViewResourceId;
            items = objects?.Cast<object>().ToList() ?? new List<object>();
        }

        public Context Context { get; }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => BaseAdapter<object>.ToJava(items[position]);

        public override long GetItemId(int position) => position;

        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        public bool NotifyOnChange { get; set; } = true;

        public void SetNotifyOnChange(bool notifyOnChange) => NotifyOnChange = notifyOnChange;

        private void Changed()
        {
            if (NotifyOnChange)
                NotifyDataSetChanged();
        }

        public void Add(object item)
        {
            items.Add(item);
            Changed();
        }

        public void AddAll(ICollection collection)
        {
            items.AddRange(collection.Cast<object>());
            Changed();
        }

        public void Insert(object item, int index)
        {
            items.Insert(index, item);
            Changed();
        }

        public void Remove(object item)
        {
            items.Remove(item);
            Changed();
        }

        public void Clear()
        {
            items.Clear();
            Changed();
        }

        public int GetPosition(object item) => items.IndexOf(item);

        public override View GetView(int position, View convertView, ViewGroup parent) => MakeView(position, convertView, parent, resource);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => MakeView(position, convertView, parent, dropDownResource);

        private View MakeView(int position, View convertView, ViewGroup parent, int layout)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(layout, parent, false);
            var text = textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(textViewResourceId);
            if (text == null)
                throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            var item = items[position];
            if (item is Java.Lang.ICharSequence cs)
                text.TextFormatted = cs;
            else
                text.Text = item?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource) : base(context, resource)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId)
        {
        }

        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, 0, (IList)objects.ToList())
        {
        }

        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, 0, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, (IList)objects.ToList())
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects)
        {
        }

        public new T GetItem(int position) => (T)items[position];

        public void Add(T item) => base.Add(item);

        public void AddAll(ICollection<T> collection) => base.AddAll(collection.ToList());

        public void Insert(T item, int index) => base.Insert(item, index);

        public void Remove(T item) => base.Remove(item);

        public int GetPosition(T item) => items.IndexOf(item);
    }
}
