// Stands in for AndroidX.ViewPager.Widget.ViewPager and PagerAdapter: a pager asks its adapter for its pages
// (InstantiateItem; the app's pages may already be its children) and keeps the current one; changing it raises
// PageSelected.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public class ViewPager : ViewGroup
    {
        private PagerAdapter adapter;
        private readonly List<Java.Lang.Object> pages = new List<Java.Lang.Object>();
        private readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                pages.Clear();
                for (int i = 0; value != null && i < value.Count; i++)
                    pages.Add(value.InstantiateItem(this, i));
                value?.FinishUpdate(this);
            }
        }

        public int CurrentItem { get; private set; }

        public int OffscreenPageLimit { get; set; } = 1;

        /// <summary>The view of the page shown now (a child the adapter says is that page's), or null.</summary>
        public View CurrentPageView
        {
            get
            {
                if (adapter == null || CurrentItem >= pages.Count)
                    return null;
                for (int i = 0; i < ChildCount; i++)
                    if (adapter.IsViewFromObject(GetChildAt(i), pages[CurrentItem]))
                        return GetChildAt(i);
                return pages[CurrentItem] as View;
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter != null)
                item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            var changed = item != CurrentItem;
            CurrentItem = item;
            if (!changed)
                return;
            foreach (var l in listeners.ToArray())
                l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        public void SetCurrentItem(int item) => SetCurrentItem(item, true);

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => listeners.Remove(listener);

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageScrollStateChanged(int state);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) => Position = position;
            public int Position { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
        }
    }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) =>
            throw new NotSupportedException("Required method instantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public virtual int GetItemPosition(Java.Lang.Object @object) => -1;

        public virtual void NotifyDataSetChanged()
        {
        }
    }
}
