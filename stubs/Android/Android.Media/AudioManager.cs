// Stands in for Android.Media.AudioManager: ringer mode and stream volumes, kept as set (nothing plays).
using System.Collections.Generic;

namespace Android.Media
{
    public enum Stream
    {
        VoiceCall = 0,
        System = 1,
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5,
    }

    public enum RingerMode
    {
        Silent = 0,
        Vibrate = 1,
        Normal = 2,
    }

    public enum VolumeNotificationFlags
    {
        None = 0,
        ShowUi = 1,
        PlaySound = 4,
    }

    public class AudioManager : Java.Lang.Object
    {
        private readonly Dictionary<Stream, int> volumes = new Dictionary<Stream, int>();

        public RingerMode RingerMode { get; set; } = RingerMode.Normal;

        public int GetStreamVolume(Stream streamType) => volumes.TryGetValue(streamType, out var v) ? v : GetStreamMaxVolume(streamType) / 2;

        public int GetStreamMaxVolume(Stream streamType) => 15;

        public void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags) => volumes[streamType] = index;

        public bool IsMusicActive => false;
    }
}
