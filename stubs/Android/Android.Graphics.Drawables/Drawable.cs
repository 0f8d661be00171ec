// Stands in for Android.Graphics.Drawables.Drawable and ColorDrawable: what a view draws as its background
// or image (a resource, or a plain colour); nothing is rendered.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The resource it was loaded from, "drawable/name", or null.</summary>
        public string ResourceName { get; set; }

        public virtual ConstantState GetConstantState() => new ConstantState(this);

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public Rect Bounds { get; private set; } = new Rect();

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public virtual void Draw(Canvas canvas)
        {
        }

        public virtual Drawable Mutate() => this;

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
        }

        protected virtual Drawable Copy() => new Drawable { ResourceName = ResourceName };

        public class ConstantState : Java.Lang.Object
        {
            private readonly Drawable source;

            public ConstantState(Drawable source)
            {
                this.source = source;
            }

            public Drawable NewDrawable() => source.Copy();
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        protected override Drawable Copy() => new ColorDrawable(Color);
    }
}

namespace Android.Graphics.Drawables
{
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) => Bitmap = bitmap;

        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) => Bitmap = bitmap;

        public Bitmap Bitmap { get; }

        protected override Drawable Copy() => new BitmapDrawable(Bitmap);
    }
}
