/*
 * Radio button that draws itself as one segment of a segmented control. When checked it is filled
 * blue with white text; when unchecked it is white with blue text; both states have a blue
 * outline. OnSizeChanged stores the centre point that OnDraw uses to place the centred label, and
 * the Checked setter forces a redraw on newer Android versions.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AmazonPriceChecker_mono.Utils
{
    public class SegmentedControlButton : RadioButton
    {
        private float mX;
        private float mY;
        private const float TEXT_SIZE = 16;

        public SegmentedControlButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SegmentedControlButton(Context context) : base(context)
        {
        }

        public SegmentedControlButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SegmentedControlButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override bool Checked
        {
            get
            {
                return base.Checked;
            }
            set
            {
                base.Checked = value;

                // Above API 23 (M), the view is invalidated on each change so the custom fill
                // follows the state. On M and below, no explicit redraw is requested here.
                if ((int)Android.OS.Build.VERSION.SdkInt > (int)BuildVersionCodes.M)
                {
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// base.OnDraw is never called, so neither the radio circle nor the default text is drawn;
        /// everything shown comes from this method.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            var text = Text;

            var paint = new Paint();
            paint.AntiAlias = true;

            var textWidth = paint.MeasureText(text);
            var x = paint.MeasureText("x");
            paint.TextSize = TextSize;
            paint.TextAlign = Paint.Align.Center;
            var fx = (float)canvas.Width;
            var w = paint.MeasureText(text);

            if (Checked)
            {
                var bgCheck = new ColorDrawable(Color.Argb(255, 0, 122, 252));

                bgCheck.SetBounds(0, 0, Width, Height);
                bgCheck.Draw(canvas);

                paint.Color = Color.White;
            }
            else
            {
                var bgUnCheck = new ColorDrawable(Color.Argb(255, 255, 255, 255));
                bgUnCheck.SetBounds(0, 0, Width, Height);
                bgUnCheck.Draw(canvas);

                paint.Color = Color.Argb(255, 0, 122, 252);
            }

            // The text is centred horizontally on mX. Its baseline sits a fixed 15 pixels below
            // the vertical centre, so how centred it looks depends on TextSize.
            canvas.DrawText(text, mX, mY + 15, paint);

            var borderPaint = new Paint();
            borderPaint.Color = Color.Argb(255, 0, 122, 252);
            borderPaint.SetStyle(Paint.Style.Stroke);

            Rect borderRect = null;
            // Newer versions inset the outline by 1 pixel on the left and 2 at the top; older ones
            // start it at the corner.
            if ((int)Android.OS.Build.VERSION.SdkInt > (int)BuildVersionCodes.M)
            {
                borderRect = new Rect(1, 2, Width - 1, Height - 1);
            }
            else
            {
                borderRect = new Rect(0, 0, Width - 1, Height - 1);
            }

            canvas.DrawRect(borderRect, borderPaint);
        }

        protected override void OnSizeChanged(int w, int h, int ow, int oh)
        {
            base.OnSizeChanged(w, h, ow, oh);

            // Stores the centre of the new size; for example, 200 by 60 gives (100, 30), which
            // puts the text baseline at y 45.
            mX = w * 0.5f;
            mY = h * 0.5f;
        }
    }
}
