/*
 * A Button that works as a toggle: each click flips IsChecked and then raises CheckedChanged with
 * the new state. The background is a rounded rectangle with a white border, filled with
 * SelectedColor when checked and transparent otherwise. Every constructor calls Init to set the
 * unchecked look and attach the click handler.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono
{

    public class ColoredCheckBox : Button
    {
        /// <summary>
        /// Backing field; it starts false, which matches the transparent background that Init sets.
        /// </summary>
        private bool ischecked;

        /// <summary>
        /// Raised only from the click handler, not when IsChecked is assigned from code.
        /// </summary>
        public event EventHandler<bool> CheckedChanged;

        public ColoredCheckBox(Context context) : base(context)
        {
            Init();
        }

        public ColoredCheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ColoredCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public ColoredCheckBox(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        protected ColoredCheckBox(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public void Init()
        {
            // Standard-Hintergrund erstellen
            var drawable = GetRoundedRectDrawable(Color.Transparent);
            BackgroundHelper.SetBackground(this, drawable);

            this.Click += (s, e) =>
            {
                this.IsChecked = !this.IsChecked;
                // The state is flipped before the invoke, so handlers get the new value: false
                // becomes true, and true is passed.
                CheckedChanged?.Invoke(this, this.IsChecked);
            };
        }

        // Hilfsmethode, um eine abgerundete Rechteck-Ansicht mit einstellbarer Füllfarbe und weißem Rand zu erstellen
        private static Drawable GetRoundedRectDrawable(Color color)
        {
            var shape = new GradientDrawable();
            shape.SetColor(color);
            shape.SetCornerRadius(10); // Eckenradius in Pixeln
            shape.SetStroke(2, Color.White); // Weißer Rand mit 2 Pixel Breite
            return shape;
        }

        public bool IsChecked
        {
            get { return ischecked; }
            // A new drawable is built on every assignment, even when the value does not change.
            set
            {
                if (value)
                {
                    // SelectedColor is read at this moment, so changing it later does not recolor
                    // a checked box until IsChecked is set again.
                    var drawable = GetRoundedRectDrawable(SelectedColor);
                    BackgroundHelper.SetBackground(this, drawable);
                }
                else
                {
                    var drawable = GetRoundedRectDrawable(Color.Transparent);
                    BackgroundHelper.SetBackground(this, drawable);
                }
                ischecked = value;
            }
        }


        public Color SelectedColor { get; set; }
     
    }
}
