// Stands in for Android.Hardware's sensors: the phone has an accelerometer at rest; the host shakes it
// (SensorManager.Shake), which sends listeners readings of a strong acceleration on the UI queue.
using System.Collections.Generic;

namespace Android.Hardware
{
    public enum SensorType
    {
        Accelerometer = 1,
        MagneticField = 2,
        Orientation = 3,
        Gyroscope = 4,
        Light = 5,
        Proximity = 8,
        Gravity = 9,
        LinearAcceleration = 10,
    }

    public enum SensorDelay
    {
        Fastest = 0,
        Game = 1,
        Ui = 2,
        Normal = 3,
    }

    public enum SensorStatus
    {
        Unreliable = 0,
        AccuracyLow = 1,
        AccuracyMedium = 2,
        AccuracyHigh = 3,
    }

    public interface ISensorEventListener
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    public class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type) => Type = type;

        public SensorType Type { get; }

        public string Name => Type.ToString();
    }

    public class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, float[] values)
        {
            Sensor = sensor;
            Values = values;
            Timestamp = System.Diagnostics.Stopwatch.GetTimestamp();
        }

        public Sensor Sensor { get; }

        public IList<float> Values { get; }

        public long Timestamp { get; }

        public SensorStatus Accuracy => SensorStatus.AccuracyHigh;
    }

    public class SensorManager : Java.Lang.Object
    {
        public const float GravityEarth = 9.80665f;

        internal static readonly SensorManager Instance = new SensorManager();

        private readonly List<(ISensorEventListener Listener, Sensor Sensor)> listeners = new List<(ISensorEventListener, Sensor)>();

        public Sensor GetDefaultSensor(SensorType type) => new Sensor(type);

        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
        {
            lock (listeners)
                listeners.Add((listener, sensor));
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
            lock (listeners)
                listeners.RemoveAll(l => l.Listener == listener);
        }

        public void UnregisterListener(ISensorEventListener listener, Sensor sensor)
        {
            lock (listeners)
                listeners.RemoveAll(l => l.Listener == listener && l.Sensor.Type == sensor.Type);
        }

        /// <summary>The app is started afresh (ActivityHost.Reset): its old listeners are gone.</summary>
        internal static void Reset()
        {
            lock (Instance.listeners)
                Instance.listeners.Clear();
        }

        /// <summary>Sends a reading to the listeners of that sensor type.</summary>
        public static void Send(SensorType type, params float[] values)
        {
            List<(ISensorEventListener Listener, Sensor Sensor)> targets;
            lock (Instance.listeners)
                targets = Instance.listeners.FindAll(l => l.Sensor.Type == type);
            foreach (var t in targets)
                Android.OS.Looper.MainLooper.Enqueue(null, () => t.Listener.OnSensorChanged(new SensorEvent(t.Sensor, values)), 0);
        }

        /// <summary>The host shakes the phone: the accelerometer reads three times the earth's gravity.</summary>
        public static void Shake() => Send(SensorType.Accelerometer, 3 * GravityEarth, 0, 0);
    }
}
