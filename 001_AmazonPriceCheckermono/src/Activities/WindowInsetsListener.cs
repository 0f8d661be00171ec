/*
 * Two listeners push views below the status bar when window insets arrive. The first looks up a
 * top bar by id inside the given view and pads it, resizes it and moves its label below the status
 * bar. The second pads the given view itself, using the larger of the status bar and display
 * cutout. Both return the insets unchanged.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Java.IO;
using System;
using AndroidX.Core.View;
using Android.Graphics;
using static System.Net.WebRequestMethods;
using AmazonPriceChecker_mono;
using WebApiLib;
using Android.Views.Animations;
using Android.Content.Res;

namespace AmazonPriceChecker_mono.Activities
{
    internal class WindowInsetsListener : Java.Lang.Object, IOnApplyWindowInsetsListener
    {
        public WindowInsetsCompat OnApplyWindowInsets(View v, WindowInsetsCompat insets)
        {
            var toolbar = v.FindViewById<RelativeLayout>(Resource.Id.homeTopNav);
            // If the view has no such child, nothing is changed.
            if (toolbar != null)
            {
                var statusBarHeight = insets.GetInsets(WindowInsetsCompat.Type.StatusBars()).Top;
                // Densities turn dp into pixels: at density 2.75 with a 66 px status bar, top
                // padding is 66 + 22 = 88 px.
                var additionalPadding = statusBarHeight + (int)(8 * v.Resources.DisplayMetrics.Density);
                toolbar.SetPadding(toolbar.PaddingLeft, additionalPadding, toolbar.PaddingRight, toolbar.PaddingBottom);

                var toolbarParams = toolbar.LayoutParameters;
                // Height is 56 dp plus the inset, so at density 2.75 it is 154 + 66 = 220 px.
                toolbarParams.Height = (int)(56 * v.Resources.DisplayMetrics.Density) + statusBarHeight;
                toolbar.LayoutParameters = toolbarParams;

                var label = toolbar.FindViewById<TextView>(Resource.Id.list2Label);
                if (label != null)
                {
                    // The cast requires the label to sit in a RelativeLayout.
                    var layoutParams = (RelativeLayout.LayoutParams)label.LayoutParameters;
                    // With centering rules removed, the top margin sets the label's vertical
                    // position.
                    layoutParams.RemoveRule(LayoutRules.CenterInParent);
                    layoutParams.RemoveRule(LayoutRules.CenterVertical);
                    layoutParams.AddRule(LayoutRules.CenterHorizontal);
                    layoutParams.TopMargin = statusBarHeight + (int)(16 * v.Resources.DisplayMetrics.Density);
                    label.LayoutParameters = layoutParams;
                }
            }

            return insets;
        }
    }

    internal class WindowInsetsListener2 : Java.Lang.Object, IOnApplyWindowInsetsListener
    {
        public WindowInsetsCompat OnApplyWindowInsets(View v, WindowInsetsCompat insets)
        {
            var statusBarHeight = insets.GetInsets(WindowInsetsCompat.Type.StatusBars()).Top;
            var displayCutoutTop = insets.GetInsets(WindowInsetsCompat.Type.DisplayCutout()).Top;
            // A 24 px status bar with an 80 px cutout gives 80.
            var pad = Math.Max(statusBarHeight, displayCutoutTop);
            var additionalPadding = pad + (int)(16 * v.Resources.DisplayMetrics.Density);
            // Top padding is set, not added, so repeated inset passes don't stack it.
            v.SetPadding(v.PaddingLeft, additionalPadding, v.PaddingRight, v.PaddingBottom);
            return insets;
        }
    }
}
