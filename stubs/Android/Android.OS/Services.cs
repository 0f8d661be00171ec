// Stands in for Android.OS's device services: IBinder (window tokens), PowerManager with its wake locks, and
// Vibrator. They accept the calls; a wake lock remembers whether it is held.
namespace Android.OS
{
    public interface IBinder
    {
    }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsInteractive => true;

        public bool IsScreenOn => true;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(tag);

        public class WakeLock : Java.Lang.Object
        {
            public WakeLock(string tag) => Tag = tag;

            public string Tag { get; }

            public bool IsHeld { get; private set; }

            public void Acquire() => IsHeld = true;

            public void Acquire(long timeout) => IsHeld = true;

            public void Release() => IsHeld = false;
        }
    }

    [System.Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        ScreenDim = 6,
        ScreenBright = 10,
        Full = 26,
        AcquireCausesWakeup = 268435456,
        OnAfterRelease = 536870912,
    }

    public class Vibrator : Java.Lang.Object
    {
        public bool HasVibrator => true;

        public void Vibrate(long milliseconds) => Android.Util.Log.Debug("Vibrator", milliseconds + " ms");

        public void Cancel()
        {
        }
    }
}
