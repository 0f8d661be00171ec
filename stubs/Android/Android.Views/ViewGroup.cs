// Stands in for Android.Views.ViewGroup and its layout parameters: a view holding child views in order.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent, IViewManager
    {
        private readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        public bool ClipChildren { get; set; } = true;
        public bool ClipToPadding { get; set; } = true;
        public DescendantFocusability DescendantFocusability { get; set; }

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > children.Count)
                children.Add(child);
            else
                children.Insert(index, child);
            child.RaiseAttached();
            ChildViewAdded?.Invoke(this, EventArgs.Empty);
        }

        public void AddView(View view, ViewGroup.LayoutParams @params, bool unused) => AddView(view, @params);

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
                view.Parent = null;
        }

        public virtual void RemoveViewAt(int index) => RemoveView(children[index]);

        public virtual void RemoveAllViews()
        {
            foreach (var c in children)
                c.Parent = null;
            children.Clear();
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        public void UpdateViewLayout(View view, LayoutParams @params) => view.LayoutParameters = @params;

        public event EventHandler ChildViewAdded;

        /// <summary>Layout parameters of a child from its XML: layout_width, layout_height and the margins.</summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var xml = attrs as Android.Content.Res.XmlAttributeSet;
            var p = new MarginLayoutParams(LayoutInflater.Dimension(xml?.Android("layout_width"), LayoutParams.WrapContent),
                LayoutInflater.Dimension(xml?.Android("layout_height"), LayoutParams.WrapContent));
            var all = LayoutInflater.Dimension(xml?.Android("layout_margin"), 0);
            p.SetMargins(LayoutInflater.Dimension(xml?.Android("layout_marginLeft"), all), LayoutInflater.Dimension(xml?.Android("layout_marginTop"), all),
                LayoutInflater.Dimension(xml?.Android("layout_marginRight"), all), LayoutInflater.Dimension(xml?.Android("layout_marginBottom"), all));
            return p;
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        internal IEnumerable<View> Children => children;

        internal override View FindViewTraversal(int id)
        {
            if (id == Id && id != NoId)
                return this;
            foreach (var c in children)
            {
                var v = c.FindViewTraversal(id);
                if (v != null)
                    return v;
            }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            if (Equals(Tag, tag))
                return this;
            foreach (var c in children)
            {
                var v = c.FindViewWithTagTraversal(tag);
                if (v != null)
                    return v;
            }
            return null;
        }

        internal override View FindFocusTraversal()
        {
            if (IsFocused)
                return this;
            foreach (var c in children)
            {
                var v = c.FindFocusTraversal();
                if (v != null)
                    return v;
            }
            return null;
        }

        public override bool HasFocus => FindFocusTraversal() != null;

        public View FocusedChild
        {
            get
            {
                foreach (var c in children)
                    if (c.HasFocus)
                        return c;
                return null;
            }
        }

        /// <summary>Touches go to the group's own listeners only when no child in it takes them (the host aims at a view).</summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : this(WrapContent, WrapContent)
            {
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m)
                    SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public interface IViewManager
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }

    public enum DescendantFocusability
    {
        BeforeDescendants = 131072,
        AfterDescendants = 262144,
        BlockDescendants = 393216,
    }
}
