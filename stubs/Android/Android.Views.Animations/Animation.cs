// Stands in for Android.Views.Animations: view animations end at once (on the UI queue), telling their
// listener and AnimationStart/AnimationEnd events; AnimationUtils loads them by id.
using System;
using Android.Content;

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        private IAnimationListener listener;

        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public IInterpolator Interpolator { get; set; }

        public void SetAnimationListener(IAnimationListener l) => listener = l;

        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

        internal void RunOn(Views.View view)
        {
            view.Animation = this;
            Android.OS.Looper.MainLooper.Enqueue(null, () =>
            {
                listener?.OnAnimationStart(this);
                AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
                listener?.OnAnimationEnd(this);
                AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
                if (view.Animation == this)
                    view.Animation = null;
            }, 0);
        }

        public void Cancel()
        {
        }

        public void Reset()
        {
        }

        public interface IAnimationListener
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }

        public class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation a) => Animation = a;
            public Animation Animation { get; }
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation a) => Animation = a;
            public Animation Animation { get; }
        }

        public class AnimationRepeatEventArgs : EventArgs
        {
            public AnimationRepeatEventArgs(Animation a) => Animation = a;
            public Animation Animation { get; }
        }
    }

    public enum RepeatMode
    {
        Restart = 1,
        Reverse = 2,
    }

    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
        }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
        {
        }
    }

    public class ScaleAnimation : Animation
    {
        public ScaleAnimation(float fromX, float toX, float fromY, float toY)
        {
        }
    }

    public class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees)
        {
        }
    }

    public class AnimationSet : Animation
    {
        public AnimationSet(bool shareInterpolator)
        {
        }

        public void AddAnimation(Animation a)
        {
        }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}
