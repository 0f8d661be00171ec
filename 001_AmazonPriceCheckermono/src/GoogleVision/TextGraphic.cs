/*
 * Draws one recognized text element on the overlay. Its bounding box is mapped from image to
 * overlay coordinates with TranslateX and TranslateY, filled in translucent purple, and labelled
 * with the element's text in orange at the box's bottom-left corner. Any failure while drawing,
 * including a null element, is swallowed, so nothing is drawn for that element.
 */
using System;
using Firebase.ML.Vision.Text;
using Android.Graphics;

namespace AmazonPriceChecker_mono.GoogleVision
{
    public class TextGraphic : GraphicOverlay.Graphic
    {
        private static Color TEXT_COLOR = Color.Orange;
        private static Color RECT_COLOR = Color.Purple;
        private static float TEXT_SIZE = 54.0f;
        private static float STROKE_WIDTH = 4.0f;

        private Paint rectPaint;
        private Paint textPaint;
        private FirebaseVisionText.Element text;

        public TextGraphic(GraphicOverlay overlay, FirebaseVisionText.Element text) : base(overlay)
        {
            this.text = text;

            this.rectPaint = new Paint();
            this.rectPaint.Color = TextGraphic.RECT_COLOR;
            this.rectPaint.SetStyle(Paint.Style.FillAndStroke);
            // An alpha of 77 out of 255 makes the box roughly 30 percent opaque, so the scene
            // underneath stays visible.
            this.rectPaint.Alpha = 77;
            this.rectPaint.StrokeWidth = TextGraphic.STROKE_WIDTH;

            this.textPaint = new Paint();
            this.textPaint.Color = TextGraphic.TEXT_COLOR;
            this.textPaint.TextSize = TextGraphic.TEXT_SIZE;
        }

        public override bool Contains(float x, float y)
        {
            return true;
        }

        public override void Draw(Canvas canvas)
        {
            try
            {
                if (this.text == null)
                {
                    throw new Java.Lang.IllegalStateException("Attempting to draw a null text.");
                }
                var rect = new RectF(this.text.BoundingBox);
                rect.Left = base.TranslateX(rect.Left);
                rect.Top = base.TranslateY(rect.Top);
                rect.Right = base.TranslateX(rect.Right);
                rect.Bottom = base.TranslateY(rect.Bottom);

                canvas.DrawRect(rect, this.rectPaint);
                // The text baseline sits on the box's bottom edge, so the glyphs extend upward
                // over the lower part of the box.
                canvas.DrawText(this.text.Text, rect.Left, rect.Bottom, this.textPaint);
            }
            catch (Exception){}
        }
    }
}
