// Stands in for Android.Graphics.Drawables.Drawable and ColorDrawable: what a view draws as its background
// or image (a resource, or a plain colour); nothing is rendered.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The resource it was loaded from, "drawable/name", or null.</summary>
        public string ResourceName { get; set; }

        public virtual ConstantState GetConstantState() => new ConstantState(this);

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
