// Stands in for Android.Views.GestureDetector and ScaleGestureDetector: a down then an up on the same view is a
// single tap (OnDown, OnSingleTapUp, OnSingleTapConfirmed); two taps within 300 ms a double tap. No scaling
// gestures come from the stand-in's one-finger taps.
using System;
using Android.Content;

namespace Android.Views
{
    public class GestureDetector : Java.Lang.Object
    {
        private readonly IOnGestureListener listener;
        private IOnDoubleTapListener doubleTapListener;
        private long lastTapTime = -1000;
        private MotionEvent down;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            this.listener = listener;
            doubleTapListener = listener as IOnDoubleTapListener;
        }

        public GestureDetector(IOnGestureListener listener) : this(null, listener)
        {
        }

        public void SetOnDoubleTapListener(IOnDoubleTapListener l) => doubleTapListener = l;

        public bool IsLongpressEnabled { get; set; } = true;

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    down = e;
                    return listener.OnDown(e);
                case MotionEventActions.Up:
                    if (down == null)
                        return false;
                    var handled = listener.OnSingleTapUp(e);
                    if (e.EventTime - lastTapTime < 300 && doubleTapListener != null)
                    {
                        handled |= doubleTapListener.OnDoubleTap(e);
                        handled |= doubleTapListener.OnDoubleTapEvent(e);
                        lastTapTime = -1000;
                    }
                    else
                    {
                        lastTapTime = e.EventTime;
                        if (doubleTapListener != null)
                            handled |= doubleTapListener.OnSingleTapConfirmed(e);
                    }
                    down = null;
                    return handled;
                default:
                    return false;
            }
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e)
            {
            }

            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e)
            {
            }

            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener)
        {
        }

        public float ScaleFactor => 1;

        public float FocusX => 0;

        public float FocusY => 0;

        public bool IsInProgress => false;

        public bool OnTouchEvent(MotionEvent e) => false;

        public interface IOnScaleGestureListener
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale(ScaleGestureDetector detector) => false;
            public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
            public virtual void OnScaleEnd(ScaleGestureDetector detector)
            {
            }
        }
    }

    /// <summary>Stands in for Android.Views.ActionMode: a contextual action bar, kept but not shown.</summary>
    public abstract class ActionMode : Java.Lang.Object
    {
        public abstract void Finish();

        public interface ICallback
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }
}
