/*
 * Overlay graphic that paints one bitmap stretched to fill the whole canvas and reports every
 * point as inside it.
 */
using Android.Graphics;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class CameraImageGraphic : GraphicOverlay.Graphic
    {
        private Bitmap bitmap;
        public CameraImageGraphic(GraphicOverlay overlay, Bitmap bitmap) : base(overlay)
        {
            this.bitmap = bitmap;
        }

        public override bool Contains(float x, float y)
        {
            return true;
        }

        public override void Draw(Canvas canvas)
        {
            // A null source rect scales the full bitmap to the canvas size, whatever its aspect
            // ratio.
            canvas.DrawBitmap(bitmap, null, new Android.Graphics.Rect(0, 0, canvas.Width, canvas.Height), null);
        }
    }
}
