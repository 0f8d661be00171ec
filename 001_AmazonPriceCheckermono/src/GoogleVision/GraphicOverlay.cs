using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using System.Collections.Generic;

namespace AmazonPriceChecker_mono.GoogleVision
{
    /// <summary>
    /// A view drawn over the camera preview that shows graphics (recognised text boxes, the
    /// camera image) given in camera-image coordinates, scaled to the view's size.
    /// </summary>
    public class GraphicOverlay : View
    {
        private readonly object lockObject = new object();
        private readonly List<Graphic> graphics = new List<Graphic>();
        private int previewWidth;
        private int previewHeight;
        private float widthScaleFactor = 1.0f;
        private float heightScaleFactor = 1.0f;
        private bool isFrontFacing;

        public GraphicOverlay(Context context) : base(context) { }
        public GraphicOverlay(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// A shape drawn on the overlay; subclasses draw in image coordinates through the
        /// Translate/Scale helpers.
        /// </summary>
        public abstract class Graphic
        {
            private readonly GraphicOverlay overlay;

            protected Graphic(GraphicOverlay overlay)
            {
                this.overlay = overlay;
            }

            public abstract void Draw(Canvas canvas);

            public abstract bool Contains(float x, float y);

            public float ScaleX(float horizontal) => horizontal * overlay.widthScaleFactor;

            public float ScaleY(float vertical) => vertical * overlay.heightScaleFactor;

            /// <summary>
            /// Mirrored for the front camera, whose preview is shown flipped.
            /// </summary>
            public float TranslateX(float x) => overlay.isFrontFacing ? overlay.Width - ScaleX(x) : ScaleX(x);

            public float TranslateY(float y) => ScaleY(y);

            public void PostInvalidate() => overlay.PostInvalidate();
        }

        public void Clear()
        {
            lock (lockObject)
                graphics.Clear();
            PostInvalidate();
        }

        public void Add(Graphic graphic)
        {
            lock (lockObject)
                graphics.Add(graphic);
            PostInvalidate();
        }

        public void Remove(Graphic graphic)
        {
            lock (lockObject)
                graphics.Remove(graphic);
            PostInvalidate();
        }

        public void SetCameraInfo(int previewWidth, int previewHeight, bool isFrontFacing)
        {
            lock (lockObject)
            {
                this.previewWidth = previewWidth;
                this.previewHeight = previewHeight;
                this.isFrontFacing = isFrontFacing;
            }
            PostInvalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            lock (lockObject)
            {
                if (previewWidth != 0 && previewHeight != 0)
                {
                    widthScaleFactor = (float)Width / previewWidth;
                    heightScaleFactor = (float)Height / previewHeight;
                }
                foreach (var graphic in graphics)
                    graphic.Draw(canvas);
            }
        }
    }
}
