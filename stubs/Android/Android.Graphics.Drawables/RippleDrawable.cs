// Stands in for Android.Graphics.Drawables.RippleDrawable: a content drawable with a pressed-state ripple colour.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public class RippleDrawable : LayerDrawable
    {
        public RippleDrawable(ColorStateList color, Drawable content, Drawable mask)
            : base(content == null ? new Drawable[0] : new[] { content })
        {
            Color = color;
            Mask = mask;
        }

        public ColorStateList Color { get; private set; }

        public Drawable Mask { get; }

        public void SetColor(ColorStateList color) => Color = color;
    }
}
