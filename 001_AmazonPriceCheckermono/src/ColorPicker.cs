/*
 * A button that lets the user pick a color from a dialog. All five constructors call Init, which
 * gives the button a gray background and wires a click handler. The handler shows a dialog built
 * on a ColorAdapter. When the user picks an entry, the color and its name are looked up in
 * Data.Colors, the position is stored in SelectedIndex, the button is repainted through RefreshUI,
 * and ItemSelected is raised.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono;
using System;
using System.Linq;
using Android.Util;
using Android.App;
using AmazonPriceChecker_mono.Utils;
using Android.Content.Res;
using AmazonPriceChecker_mono.Adapters;
using Interface.Models;
using Android.Views;
using Android.Graphics.Drawables;

namespace AmazonPriceChecker_mono
{
    public class ColorPicker: Button
    {
        public ColorPicker(Context context) : base(context)
        {
            Init();
        }

        public ColorPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ColorPicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public ColorPicker(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        public ColorPicker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public event EventHandler<int> ItemSelected;

        public int SelectedIndex { get; set; }

        public void Init()
        {
            BackgroundHelper.SetBackground(this, Resource.Drawable.gray_button);
            var adapter = new ColorAdapter(this.Context);
            adapter.FontSize = 16;
            this.Click += (s, e) =>
            {
                var dlg = new Android.App.AlertDialog.Builder(this.Context);
                dlg.SetAdapter(adapter, (sen, earg) =>
                {
                    // earg.Which indexes this filtered sequence, so "Yellow" is skipped before
                    // both the color and its name are read at the same position.
                    var colors = Data.Colors.Where(c => c.Key != "Yellow");
                    var color = colors.Select(c => c.Value).ToArray()[earg.Which];
                    var colorName = colors.ElementAt(earg.Which).Key;
                    // SelectedIndex holds whatever Data.GetColorPosition returns for the chosen
                    // color, not earg.Which itself.
                    SelectedIndex = Data.GetColorPosition(color);
                    RefreshUI(color, colorName);
                    // The sender is null, so subscribers get only the stored position.
                    ItemSelected?.Invoke(null, SelectedIndex);
                });
                dlg.Show();
            };
        }

        /// <summary>
        /// Rebuilds the background only when it is currently a StateListDrawable or a
        /// RippleDrawable; for any other background only Text changes. In both branches the pressed
        /// look uses the color darkened by 0.1 through HLSColor.
        /// </summary>
        public void RefreshUI(Color selectedColor, string colorName)
        {
            if (this.Background is StateListDrawable)
            {
                var normalDrawable = GetRoundedRectDrawable(selectedColor);
                var pressedDrawable = GetRoundedRectDrawable(new HLSColor(selectedColor).Darker(0.1f));
                // The disabled state always uses the fixed light-gray drawable, whatever color was
                // picked.
                var disableDrawable = BackgroundHelper.GetDrawable(Context, Resource.Drawable.button_light_gray);
                var stateDrawable = GetButtonStateDrawable(normalDrawable, pressedDrawable, disableDrawable);
                BackgroundHelper.SetBackground(this, stateDrawable);
            }
            else if (this.Background is RippleDrawable)
            {
                var csl = GetPressedColorSelector(selectedColor.ToArgb(), new HLSColor(selectedColor).Darker(0.1f).ToArgb());
                var normalDrawable = GetRoundedRectDrawable(selectedColor);
                // The null mask lets the ripple be bounded by the rounded content drawable.
                var rippleDrawable = new RippleDrawable(csl, normalDrawable, null);
                BackgroundHelper.SetBackground(this, rippleDrawable);
            }
            Text = colorName;
        }        

        private static Drawable GetRoundedRectDrawable(Color color)
        {
            // RoundRectShape takes eight values, an x and y radius for each of the four corners;
            // all of them are set to 100 so every corner is rounded. The null inset and inner
            // radii give a filled shape.
            var outerRadii = new float[8];
            Java.Util.Arrays.Fill(outerRadii, 100f);
            var roundRectShape = new RoundRectShape(outerRadii, null, null);
            var shapeDrawable = new ShapeDrawable(roundRectShape);
            shapeDrawable.Paint.Color = color;
            return shapeDrawable;
        }


        public static ColorStateList GetPressedColorSelector(int normalColor, int pressedColor)
        {
            // ColorStateList uses the first state set that matches. Pressed, focused and activated
            // all map to pressedColor, and the empty set comes last as the fallback to
            // normalColor.
            return new ColorStateList(
                new int[][]
                {
                    new int[] { Android.Resource.Attribute.StatePressed },
                    new int[] { Android.Resource.Attribute.StateFocused },
                    new int[] { Android.Resource.Attribute.StateActivated },
                    new int[] { }
                },
                new int[] {
                    pressedColor,
                    pressedColor,
                    pressedColor,
                    normalColor
                });
        }

        public static StateListDrawable GetButtonStateDrawable(Drawable normalImageId, Drawable pressedImageId, Drawable disableImageId)
        {

            // StateListDrawable picks the first entry that matches, so order matters. Pressed is
            // checked before disabled. The negated StateEnabled matches only when the view is not
            // enabled. The empty state set must stay last, since it matches every state.
            StateListDrawable stateListDrawable = new StateListDrawable();
            stateListDrawable.AddState(new int[] { Android.Resource.Attribute.StatePressed }, pressedImageId);
            stateListDrawable.AddState(new int[] { -Android.Resource.Attribute.StateEnabled }, disableImageId);
            stateListDrawable.AddState(new int[] { Android.Resource.Attribute.StateFocused }, normalImageId);
            stateListDrawable.AddState(new int[] { }, normalImageId);

            return stateListDrawable;
        }

    }
}
