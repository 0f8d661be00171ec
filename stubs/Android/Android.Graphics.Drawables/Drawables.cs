// Stands in for Android.Graphics.Drawables' kinds the app builds or reads from its drawable XML:
// GradientDrawable (<shape>), StateListDrawable (<selector>), LayerDrawable (<layer-list>), ShapeDrawable.
// They keep colours, corners and states; nothing is drawn.
using System.Collections.Generic;

namespace Android.Graphics.Drawables
{
    public class GradientDrawable : Drawable
    {
        public GradientDrawable()
        {
        }

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            Colors = colors;
        }

        public Color? SolidColor { get; private set; }
        public int[] Colors { get; private set; }
        public float CornerRadius { get; private set; }
        public float[] CornerRadii { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public ShapeType Shape { get; private set; }

        public void SetColor(Color color) => SolidColor = color;

        public void SetColor(int argb) => SolidColor = new Color(argb);

        public void SetColors(int[] colors) => Colors = colors;

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetCornerRadii(float[] radii) => CornerRadii = radii;

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetShape(ShapeType shape) => Shape = shape;

        protected override Drawable Copy()
        {
            var copy = (GradientDrawable)MemberwiseClone();
            return copy;
        }

        public enum Orientation
        {
            TopBottom = 0,
            TrBl = 1,
            RightLeft = 2,
            BrTl = 3,
            BottomTop = 4,
            BlTr = 5,
            LeftRight = 6,
            TlBr = 7,
        }
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
        Line = 2,
        Ring = 3,
    }

    public class StateListDrawable : Drawable
    {
        private readonly List<(int[] States, Drawable Drawable)> states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => states.Add((stateSet, drawable));

        public int StateCount => states.Count;
    }

    public class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers) => Layers = layers;

        public Drawable[] Layers { get; }

        public int NumberOfLayers => Layers.Length;

        public Drawable GetDrawable(int index) => Layers[index];
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable()
        {
        }

        public ShapeDrawable(Shapes.Shape shape) => Shape = shape;

        public Shapes.Shape Shape { get; set; }

        public Paint Paint { get; } = new Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }

    public class RectShape : Shape
    {
    }

    public class OvalShape : Shape
    {
    }

    public class RoundRectShape : RectShape
    {
        public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii) => OuterRadii = outerRadii;

        public float[] OuterRadii { get; }
    }
}
