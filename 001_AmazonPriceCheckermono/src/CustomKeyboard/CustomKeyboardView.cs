/*
 * Keyboard view that assigns a given animation and becomes visible and enabled only once that
 * animation ends; each call adds another end handler to the animation passed in.
 */
using Android.Content;
using Android.InputMethodServices;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using System;

namespace CustomKeyboard
{
    public class CustomKeyboardView : KeyboardView
    {
        public CustomKeyboardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void ShowWithAnimation(Animation animation)
        {
            animation.AnimationEnd += (sender, e) =>
            {
                Console.WriteLine("Set visibility!");
                Visibility = ViewStates.Visible;
                Enabled = true;
            };

            Animation = animation;
        }
    }
}
