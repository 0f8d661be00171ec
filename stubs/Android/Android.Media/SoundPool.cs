// Stands in for Android.Media's players (SoundPool, MediaPlayer, ToneGenerator): sounds load at once and
// "play" by being logged; nothing is heard.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Media
{
    public class SoundPool : Java.Lang.Object
    {
        private readonly Dictionary<int, int> sounds = new Dictionary<int, int>();
        private IOnLoadCompleteListener listener;
        private int next = 1;

        public SoundPool(int maxStreams, Stream streamType, int srcQuality)
        {
        }

        private SoundPool()
        {
        }

        public void SetOnLoadCompleteListener(IOnLoadCompleteListener l) => listener = l;

        public int Load(Context context, int resId, int priority)
        {
            var id = next++;
            sounds[id] = resId;
            var l = listener;
            if (l != null)
                Android.OS.Looper.MainLooper.Enqueue(null, () => l.OnLoadComplete(this, id, 0), 0);
            return id;
        }

        public int Play(int soundId, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            if (!sounds.ContainsKey(soundId))
                return 0;
            Android.Util.Log.Debug("SoundPool", "play sound " + soundId);
            return soundId;
        }

        public void Stop(int streamId)
        {
        }

        public void Release() => sounds.Clear();

        public interface IOnLoadCompleteListener
        {
            void OnLoadComplete(SoundPool soundPool, int sampleId, int status);
        }

        public class Builder : Java.Lang.Object
        {
            public Builder SetMaxStreams(int maxStreams) => this;

            public Builder SetAudioAttributes(AudioAttributes attributes) => this;

            public SoundPool Build() => new SoundPool();
        }
    }

    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetUsage(AudioUsageKind usage) => this;

            public Builder SetContentType(AudioContentType contentType) => this;

            public AudioAttributes Build() => new AudioAttributes();
        }
    }

    public enum AudioUsageKind
    {
        Media = 1,
        Game = 14,
        AssistanceSonification = 13,
    }

    public enum AudioContentType
    {
        Speech = 1,
        Music = 2,
        Sonification = 4,
    }

    public class MediaPlayer : Java.Lang.Object
    {
        /// <summary>The names of the raw sounds started so far, oldest first; the host may read and clear it.</summary>
        public static readonly List<string> Played = new List<string>();

        private string sound;

        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { sound = Android.Content.Res.ResourceTable.NameOf(resid) };

        public bool IsPlaying { get; private set; }

        public void Start()
        {
            IsPlaying = true;
            lock (Played)
                Played.Add(sound);
            Android.Util.Log.Debug("MediaPlayer", "start " + sound);
            Android.OS.Looper.MainLooper.Enqueue(null, () =>
            {
                IsPlaying = false;
                Completion?.Invoke(this, EventArgs.Empty);
            }, 0);
        }

        public void Stop() => IsPlaying = false;

        public void Pause() => IsPlaying = false;

        public void Release() => IsPlaying = false;

        public void Reset() => IsPlaying = false;

        public void SetVolume(float left, float right)
        {
        }

        public void SetDataSource(string path)
        {
        }

        public void Prepare()
        {
        }

        public event EventHandler Completion;
    }
}
