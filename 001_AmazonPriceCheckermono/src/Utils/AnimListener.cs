/*
 * Adapts Android's animation listener interface to a C# delegate, calling AnimationEnd when an
 * animation finishes and ignoring start and repeat events. It derives from Java.Lang.Object so it
 * can be handed to Android as a Java listener.
 */
using System;
using Android.Views;
using Android.Views.Animations;
using Object = Java.Lang.Object;

namespace AmazonPriceChecker_mono.Utils
{
    public class AnimListener : Java.Lang.Object, Android.Views.Animations.Animation.IAnimationListener
    {
        public Action AnimationEnd { get; set; }

        public void OnAnimationEnd(Animation animation)
        {
            // With no handler assigned, the end event is ignored.
            if (AnimationEnd != null)
            {
                AnimationEnd();
            }
        }

        public void OnAnimationRepeat(Animation animation)
        {
        }

        public void OnAnimationStart(Animation animation)
        {
        }
    }
}
