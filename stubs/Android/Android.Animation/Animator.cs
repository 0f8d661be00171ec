// Stands in for Android.Animation: animators that jump to their end value at once (on the UI queue),
// telling their listeners start and end.
using System;

namespace Android.Animation
{
    public interface ITimeInterpolator
    {
        float GetInterpolation(float input);
    }

    public abstract class Animator : Java.Lang.Object
    {
        private IAnimatorListener listener;

        public long Duration { get; protected set; }

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void AddListener(IAnimatorListener l) => listener = l;

        public event EventHandler AnimationEnd;

        public virtual void Start() => Android.OS.Looper.MainLooper.Enqueue(null, () =>
        {
            listener?.OnAnimationStart(this);
            Finish();
            listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }, 0);

        protected virtual void Finish()
        {
        }

        public void Cancel()
        {
        }

        public interface IAnimatorListener
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation)
        {
        }

        public virtual void OnAnimationEnd(Animator animation)
        {
        }

        public virtual void OnAnimationRepeat(Animator animation)
        {
        }

        public virtual void OnAnimationStart(Animator animation)
        {
        }
    }
}
