// Stands in for Android.Widget's layouts (LinearLayout, RelativeLayout, FrameLayout, ScrollView,
// HorizontalScrollView, TableLayout, TableRow): groups that keep their children and their layout parameters
// (orientation, weight, gravity, rules, margins); nothing is measured or drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignBaseline = 4,
        AlignLeft = 5,
        AlignTop = 6,
        AlignRight = 7,
        AlignBottom = 8,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
        StartOf = 16,
        EndOf = 17,
        AlignStart = 18,
        AlignEnd = 19,
        AlignParentStart = 20,
        AlignParentEnd = 21,
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected FrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Android.Graphics.Drawables.Drawable Foreground { get; set; }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(base.GenerateLayoutParams(attrs));

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) => Gravity = gravity;

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected LinearLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Orientation Orientation { get; set; }

        public float WeightSum { get; set; } = -1;

        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public void SetHorizontalGravity(GravityFlags gravity) => Gravity = gravity;

        public void SetVerticalGravity(GravityFlags gravity) => Gravity = gravity;

        protected internal override void ApplyXml(XmlAttributeSet xml)
        {
            base.ApplyXml(xml);
            if (xml.Android("orientation") == "vertical")
                Orientation = Orientation.Vertical;
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var p = new LayoutParams(base.GenerateLayoutParams(attrs));
            if (attrs is XmlAttributeSet xml && float.TryParse(xml.Android("layout_weight"), System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var w))
                p.Weight = w;
            return p;
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height) => Weight = weight;

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams l)
                {
                    Weight = l.Weight;
                    Gravity = l.Gravity;
                }
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected RelativeLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(base.GenerateLayoutParams(attrs));

        public new class LayoutParams : MarginLayoutParams
        {
            private readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public void AddRule(LayoutRules verb) => rules[verb] = -1;

            public void AddRule(LayoutRules verb, int subject) => rules[verb] = subject;

            public void RemoveRule(LayoutRules verb) => rules.Remove(verb);

            public int[] GetRules()
            {
                var all = new int[22];
                foreach (var r in rules)
                    all[(int)r.Key] = r.Value;
                return all;
            }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ScrollView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public bool FillViewport { get; set; }

        public bool FullScroll(FocusSearchDirection direction) => true;

        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool FullScroll(FocusSearchDirection direction) => true;

        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }

        public bool StretchAllColumns { get; set; }

        public bool ShrinkAllColumns { get; set; }

        public void SetColumnStretchable(int columnIndex, bool isStretchable)
        {
        }

        public void SetColumnShrinkable(int columnIndex, bool isShrinkable)
        {
        }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context)
        {
        }

        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height, weight)
            {
            }

            public LayoutParams(int column) : base(MatchParent, WrapContent) => Column = column;

            public LayoutParams() : base(MatchParent, WrapContent)
            {
            }

            public int Column { get; set; } = -1;

            public int Span { get; set; } = 1;
        }
    }
}
