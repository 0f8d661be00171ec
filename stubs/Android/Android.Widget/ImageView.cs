// Stands in for Android.Widget.ImageView and ImageButton: keep the image they were given (a resource, a
// drawable or a bitmap) and its tint and scale type; nothing is drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        protected ImageView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Drawable Drawable { get; private set; }

        /// <summary>The resource id last set with SetImageResource (0 otherwise).</summary>
        public int ImageResource { get; private set; }

        public virtual void SetImageResource(int resId)
        {
            ImageResource = resId;
            Drawable = resId == 0 ? null : Resources.GetDrawable(resId);
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            ImageResource = 0;
            Drawable = drawable;
        }

        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(bm));

        public void SetImageURI(Android.Net.Uri uri) => SetImageDrawable(new Drawable { ResourceName = uri?.ToString() });

        public ScaleType GetScaleType() => scaleType;

        public void SetScaleType(ScaleType type) => scaleType = type;

        private ScaleType scaleType = ScaleType.FitCenter;

        public Matrix ImageMatrix { get; set; } = new Matrix();

        public bool AdjustViewBounds { get; set; }

        public void SetAdjustViewBounds(bool value) => AdjustViewBounds = value;

        public ColorStateList ImageTintList { get; set; }

        public Color? ColorFilter { get; private set; }

        public void SetColorFilter(Color color) => ColorFilter = color;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;

        public void ClearColorFilter() => ColorFilter = null;

        public int ImageAlpha { get; set; } = 255;

        protected internal override void ApplyXml(XmlAttributeSet xml)
        {
            base.ApplyXml(xml);
            var src = XmlAttributeSet.ReferenceId(xml.Android("src"), 0);
            if (src != 0)
            {
                ImageResource = src;
                Drawable = Context.Resources.GetDrawable(src);
            }
        }

        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string name;

            private ScaleType(string name) => this.name = name;

            public static readonly ScaleType Matrix = new ScaleType("MATRIX");
            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            public static readonly ScaleType FitStart = new ScaleType("FIT_START");
            public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
            public static readonly ScaleType FitEnd = new ScaleType("FIT_END");
            public static readonly ScaleType Center = new ScaleType("CENTER");
            public static readonly ScaleType CenterCrop = new ScaleType("CENTER_CROP");
            public static readonly ScaleType CenterInside = new ScaleType("CENTER_INSIDE");

            public override string ToString() => name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = Focusable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = Focusable = true;
        }

        protected ImageButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
