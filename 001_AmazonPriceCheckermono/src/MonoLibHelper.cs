/*
 * Holds small view-model types for lists and spinners, and a LinearLayout that works as a
 * single-choice group of buttons. Setting SelectedValue on the layout repaints every child Button,
 * marks the one whose text matches, and hooks each button's click so a tap feeds its text back
 * into SelectedValue. SetThemeColor stores an accent colour and theme in static state shared by
 * all layouts, then repaints. SetButtonColor uses that state to build selected backgrounds and
 * falls back to fixed drawables while no colour is set.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using Interface;
using System;
using Xamarin.Essentials;

namespace AmazonPriceChecker_mono
{
    public class SalesRankItem
    {
        public ulong Rank { get; set; }
        /// <summary>
        /// Rank rendered with thousand separators, recomputed on each read.
        /// </summary>
        public string FormattedRank
        {
            get
            {
                return ItemReturnInfo.WithThousandSeparator(Rank);
            }
        }
    }


    public class SpinnerItemValue
    {
        public string Title { get; set; }
        public int Value { get; set; }
    }
    public class SelectionLayout : LinearLayout
    {
        public SelectionLayout(Android.Content.Context context) : base(context) { }
        public SelectionLayout(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SelectionLayout (Android.Content.Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public SelectionLayout(Android.Content.Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        public SelectionLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) { }

        /// <summary>
        /// Backing field kept apart from the property so SetThemeColor can reassign it and force a
        /// repaint.
        /// </summary>
        string selectedValue;
        public string SelectedValue 
        {
            get
            {
                return selectedValue;
            }
            // Matching ignores case, so "New" selects a button labelled "NEW". Buttons with empty
            // text only get white text and keep their current background.
            set
            {
                selectedValue = value;
                int childCount = ChildCount;
                for (var i = 0; i < childCount; i++)
                {
                    var child = GetChildAt(i) as Button;
                    child.SetTextColor(Color.White);
                    if (!string.IsNullOrEmpty(child.Text))
                    {
                        if (child.Text.ToLower() == selectedValue.ToLower())
                        {
                            SetButtonColor(child, ButtonColor.SelectedColor);
                        }
                        else
                        {

                            SetButtonColor(child, ButtonColor.UnselectedColor);
                        };
                    }
                    // Removing the handler before adding it keeps exactly one handler per button,
                    // even though this setter runs on every selection and every theme change.
                    child.Click -= Child_Click;
                    child.Click += Child_Click;
                }            
            }
        }
        
        private void Child_Click(object sender, EventArgs e)
        {
            Button senderBtn = sender as Button;
            // Goes through the setter, so a tap repaints the whole group.
            SelectedValue = senderBtn.Text;
        }
                

        public void SetThemeColor(Color color,Resources.Theme theme)
        {
            ActiveColor = (int)color;
            CurrentTheme = theme;
            // Reassigning the current value reruns the setter, which repaints the buttons with the
            // new colour.
            SelectedValue = selectedValue;
        }

        /// <summary>
        /// Static, so a colour set on one layout applies to every SelectionLayout. A value of 0
        /// means no colour has been set yet.
        /// </summary>
        static int ActiveColor { get; set; }
        static Resources.Theme CurrentTheme { get; set; }


        public static void SetButtonColor(Button button, ButtonColor colorType)
        {
            if (colorType == ButtonColor.UnselectedColor)
            {
                // Labels longer than one character get one drawable and single characters another.
                // For example, "10" and "5" get different backgrounds.
                if (button.Text.Length > 1)
                {
                    BackgroundHelper.SetBackground(button, Resource.Drawable.divmatu);
                }
                else
                {
                    BackgroundHelper.SetBackground(button, Resource.Drawable.dr);
                }
            }
            else
            {
                // A colour whose packed ARGB value is 0 (fully transparent black) cannot be told
                // apart from no colour, so it falls back to the fixed blue drawables.
                if (ActiveColor != 0)
                {
                    Color activeColor = new Color(ActiveColor);
                    var drawable = default(Android.Graphics.Drawables.Drawable);
                    // With a theme colour set, multi-character labels get a rounded rectangle and
                    // single characters a circle, both tinted with the active colour.
                    if (button.Text.Length > 1)
                    {
                        
                        drawable = ThemeHelper.CreateColoredRoundRect(activeColor,CurrentTheme,button.Resources);
                    }
                    else
                    {
                        drawable = ThemeHelper.CreateCircleShape(activeColor,CurrentTheme,button.Resources);
                    }

                    BackgroundHelper.SetBackground(button,drawable);

                }
                else
                {
                    if (button.Text.Length > 1)
                    {
                        BackgroundHelper.SetBackground(button, Resource.Drawable.button_on_blue_selected);
                    }
                    else
                    {
                        BackgroundHelper.SetBackground(button, Resource.Drawable.button_on_blue_selected_circle);
                    }
                }
            }
        }
    }

    


}
