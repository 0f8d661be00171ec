/*
 * Static helpers that build tinted backgrounds and colour lists for buttons, radio buttons and
 * spinners, and look up the theme colour chosen in preferences. Each drawable builder makes a
 * StateListDrawable with a pressed variant, darkened by blending the base colour halfway toward
 * black, and an enabled variant in the base colour. The round-rect and circle builders start from
 * drawable resources, while CreateColoredRect builds its own GradientDrawable through CreateRect.
 * SetColoredRoundRect applies its result directly by handing it to BackgroundHelper.
 */
using System;

using Android.App;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Graphics;
using Android.Content;
using Android.Content.Res;
using AndroidX.Core.Content;
using AmazonPriceChecker_mono;
using Interface.Models;
using AmazonPriceChecker_mono.Models;

using Xamarin.Essentials;

namespace AmazonPriceChecker_mono.Utils
{
    public class ThemeHelper
    {
        public static void SetColoredRoundRect(View view, Color color, Resources.Theme theme)
        {
            var drawable = CreateColoredRoundRect(color, theme, view.Resources);

            BackgroundHelper.SetBackground(view, drawable);
        }

        public static Drawable CreateColoredRoundRect(Color color, Resources.Theme theme, Android.Content.Res.Resources res)
        {
            var normalDrawable = (GradientDrawable)res.GetDrawable(Resource.Drawable.button_buy, theme);
            // Mutate gives this drawable its own state, so SetColor does not recolour other
            // drawables loaded from the same resource, which would otherwise share that state.
            normalDrawable.Mutate();
            normalDrawable.SetColor(color);

            // Blending 50% with black halves each channel: opaque red (255, 0, 0) becomes about
            // (127, 0, 0), with alpha kept at 255.
            var pressedColor = AndroidX.Core.Graphics.ColorUtils.BlendARGB(color, Android.Graphics.Color.Black, 0.5f);
            var filterPressedDrawable =(GradientDrawable)res.GetDrawable(Resource.Drawable.button_buy, theme);
            filterPressedDrawable.Mutate();
            filterPressedDrawable.SetColor(pressedColor);

            // The disabled entry uses the resource as loaded, with no Mutate or colour change.
            var disabledColor = (GradientDrawable)res.GetDrawable(Resource.Drawable.button_buy, theme);

            var result = new StateListDrawable();
            // A state list uses the first entry whose states all match, so pressed must come
            // before enabled; otherwise a pressed enabled button would match the enabled entry
            // first.
            result.AddState(new int[] { Android.Resource.Attribute.StatePressed }, filterPressedDrawable);
            result.AddState(new int[] { Android.Resource.Attribute.StateEnabled }, normalDrawable);
            // The negated attribute matches when the view is not enabled.
            result.AddState(new int[] { -Android.Resource.Attribute.StateEnabled }, disabledColor);

            return result;
        }

        /// <summary>
        /// The radius is in pixels and is applied to all four corners; unlike the resource-based
        /// builders, no disabled entry is added.
        /// </summary>
        public static Drawable CreateColoredRect(Color color, float radius = 8.0f)
        {
            var normalDrawable = CreateRect(color, radius);

            var pressedColor = AndroidX.Core.Graphics.ColorUtils.BlendARGB(color, Android.Graphics.Color.Black, 0.5f);
            // BlendARGB returns a packed int, so it is wrapped back in a Color for CreateRect.
            var normalPressedDrawable = CreateRect(new Android.Graphics.Color(pressedColor), radius);

            var result = new StateListDrawable();
            result.AddState(new int[] { Android.Resource.Attribute.StatePressed }, normalPressedDrawable);
            result.AddState(new int[] { Android.Resource.Attribute.StateEnabled }, normalDrawable);

            return result;
        }

        /// <summary>
        /// Same pattern as CreateColoredRoundRect, on the oval resource and without a disabled
        /// entry.
        /// </summary>
        public static Drawable CreateCircleShape(Color color, Resources.Theme theme, Android.Content.Res.Resources res)
        {
            var normalDrawable = (GradientDrawable)res.GetDrawable(Resource.Drawable.button_oval, theme);
            normalDrawable.Mutate();
            normalDrawable.SetColor(color);

            var pressedColor = AndroidX.Core.Graphics.ColorUtils.BlendARGB(color, Android.Graphics.Color.Black, 0.5f);
            var filterPressedDrawable = (GradientDrawable)res.GetDrawable(Resource.Drawable.button_oval, theme);
            filterPressedDrawable.Mutate();
            filterPressedDrawable.SetColor(pressedColor);

            var result = new StateListDrawable();
            result.AddState(new int[] { Android.Resource.Attribute.StatePressed }, filterPressedDrawable);
            result.AddState(new int[] { Android.Resource.Attribute.StateEnabled }, normalDrawable);

            return result;

        }

        static Drawable CreateRect(Color backgroundColor, float radius)
        {
            var rect = new GradientDrawable();
            rect.SetShape(ShapeType.Rectangle);
            // Eight values: an x and a y radius for each corner, in the order top-left, top-right,
            // bottom-right, bottom-left.
            rect.SetCornerRadii(new[] { radius, radius, radius, radius, radius, radius, radius, radius });
            rect.SetColor(backgroundColor);
            return rect;
        }

        /// <summary>
        /// Checked radio buttons take the given colour and unchecked ones DarkGray. A colour equal
        /// to any of the three app colours is swapped for LightGray first, so a checked button
        /// never uses one of those three.
        /// </summary>
        public static ColorStateList CreateColoredRadioButton(Color color)
        {
            var customizeColor = Interface.Models.AppColor.GetColor(AppColor.AppColorType.Whie10Darken);
            var titColor = Interface.Models.AppColor.GetColor(AppColor.AppColorType.MainText);
            var baseColor = Interface.Models.AppColor.GetColor(AppColor.AppColorType.MainBG);

            if (customizeColor == color || titColor == color || baseColor == color)
            {
                var lightGrey = Interface.Models.AppColor.GetColor(AppColor.AppColorType.LightGray);
                color = lightGrey;
            }

            var normal = new Android.Content.Res.ColorStateList(new int[][]
                 {
                        new int[]{ -Android.Resource.Attribute.StateChecked}, //false
                        new int[]{ Android.Resource.Attribute.StateChecked} //true
                 },
                 new int[]{
                        Android.Graphics.Color.DarkGray,
                        color
                 });

            return normal;
        }

        public static ColorStateList CreateColoredSpinnerButton(Color color)
        {
            // Entries are matched in order: a view that is not active gets the given colour even
            // while pressed; DarkGray applies only to an active, pressed view.
            var colorStateList = new Android.Content.Res.ColorStateList(new int[][]
                 {
                    new int[]{ -Android.Resource.Attribute.StateActive},
                    new int[]{ Android.Resource.Attribute.StatePressed} //pressed
                 },
                 new int[]{
                      color,
                      Android.Graphics.Color.DarkGray
            });
            return colorStateList;


        }
        /// <summary>
        /// Parses the AppBackgroundColor preference string as an AppColorType name, ignoring case;
        /// Enum.Parse throws if the string is null or names no member.
        /// </summary>
        public static Color GetMainThemeColor()
        {
            var themeType = Interface.PreferenceClass.AppBackgroundColor;
            AppColor.AppColorType type = (AppColor.AppColorType)Enum.Parse(typeof(AppColor.AppColorType), themeType, true);
            Color color = Interface.Models.AppColor.GetColor(type);
            return color;
        }
    }
}
