// Stands in for Android.Views.ViewTreeObserver and ViewPropertyAnimator: layout listeners (told once, on the
// UI queue, since nothing is laid out) and animations that end at once with their end values set.
using System;
using Android.Animation;

namespace Android.Views
{
    public class ViewTreeObserver : Java.Lang.Object
    {
        public bool IsAlive => true;

        public event EventHandler GlobalLayout
        {
            add => Android.OS.Looper.MainLooper.Enqueue(null, () => value(this, EventArgs.Empty), 0);
            remove { }
        }

        public event EventHandler<PreDrawEventArgs> PreDraw
        {
            add => Android.OS.Looper.MainLooper.Enqueue(null, () => value(this, new PreDrawEventArgs(true)), 0);
            remove { }
        }

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) =>
            Android.OS.Looper.MainLooper.Enqueue(null, listener.OnGlobalLayout, 0);

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
        }

        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener)
        {
        }

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }

        public class PreDrawEventArgs : EventArgs
        {
            public PreDrawEventArgs(bool handled) => Handled = handled;
            public bool Handled { get; set; }
        }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View view;
        private Action end;
        private Animator.IAnimatorListener listener;

        internal ViewPropertyAnimator(View view) => this.view = view;

        public ViewPropertyAnimator Alpha(float value) => Set(() => view.Alpha = value);
        public ViewPropertyAnimator TranslationX(float value) => Set(() => view.TranslationX = value);
        public ViewPropertyAnimator TranslationY(float value) => Set(() => view.TranslationY = value);
        public ViewPropertyAnimator TranslationYBy(float value) => Set(() => view.TranslationY += value);
        public ViewPropertyAnimator ScaleX(float value) => Set(() => view.ScaleX = value);
        public ViewPropertyAnimator ScaleY(float value) => Set(() => view.ScaleY = value);
        public ViewPropertyAnimator Rotation(float value) => Set(() => view.Rotation = value);
        public ViewPropertyAnimator X(float value) => Set(() => view.SetX(value));
        public ViewPropertyAnimator Y(float value) => Set(() => view.SetY(value));
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(ITimeInterpolator interpolator) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) => Then(runnable.Run);
        public ViewPropertyAnimator WithEndAction(Action action) => Then(action);
        public ViewPropertyAnimator WithStartAction(Action action) => this;

        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener l)
        {
            listener = l;
            return Schedule();
        }

        private ViewPropertyAnimator Set(Action change)
        {
            change();
            return Schedule();
        }

        private ViewPropertyAnimator Then(Action action)
        {
            end += action;
            return Schedule();
        }

        private bool scheduled;

        private ViewPropertyAnimator Schedule()
        {
            if (!scheduled)
            {
                scheduled = true;
                Android.OS.Looper.MainLooper.Enqueue(null, () =>
                {
                    listener?.OnAnimationStart(null);
                    end?.Invoke();
                    listener?.OnAnimationEnd(null);
                }, 0);
            }
            return this;
        }

        public void Start()
        {
        }

        public void Cancel()
        {
        }
    }
}
