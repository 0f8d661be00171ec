// Stands in for Android.Graphics.CornerPathEffect: keeps the corner radius it rounds with.
namespace Android.Graphics
{
    public class CornerPathEffect : PathEffect
    {
        public CornerPathEffect(float radius) => Radius = radius;

        public float Radius { get; }
    }
}
