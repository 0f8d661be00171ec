// Stands in for Android.Views.MotionEvent: a touch at a point (the host taps with a down and an up).
namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float x;
        private readonly float y;

        private MotionEvent(MotionEventActions action, float x, float y, long time)
        {
            Action = action;
            this.x = x;
            this.y = y;
            EventTime = DownTime = time;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent(action, x, y, eventTime) { DownTime = downTime };

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        public long DownTime { get; private set; }

        public long EventTime { get; }

        public int PointerCount => 1;

        public float GetX() => x;

        public float GetY() => y;

        public float GetX(int pointerIndex) => x;

        public float GetY(int pointerIndex) => y;

        public float RawX => x;

        public float RawY => y;

        public int GetPointerId(int pointerIndex) => 0;

        public void Recycle()
        {
        }
    }
}
