using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Media;
using Android.OS;
using Interface;
using Java.Interop;

namespace AmazonPriceChecker_mono
{
	public class AudioSoundManager
	{
		private static AudioSoundManager _instance;
		private SoundPool _soundPool;
		public static AudioSoundManager Instance => _instance ?? (_instance = new AudioSoundManager());
		private readonly Dictionary<AudioFilesType, int> _soundIds = new Dictionary<AudioFilesType, int>(); // saves sound file ids of loaded audio files into memory
		private readonly Dictionary<AudioFilesType, bool> _soundLoaded = new Dictionary<AudioFilesType, bool>(); // saves loaded audio files into memory

		private AudioSoundManager(){}
		
		public void Init(Context context, Dictionary<AudioFilesType, int> statusToRawResourceId)
		{
			// Init runs only once; later calls are ignored until Release clears the pool.
			if (_soundPool != null)
				return;
			
			if ((int)Build.VERSION.SdkInt >= 21)
			{
				SoundPool.Builder builder = new SoundPool.Builder();
				// One stream per sound, so every sound can play at the same time.
				builder.SetMaxStreams(statusToRawResourceId.Count);
				_soundPool = builder.Build();
			}
			else
			{
				_soundPool = new SoundPool(statusToRawResourceId.Count, Stream.Music, 0);
			}

			// A sample counts as loaded once its callback arrives, matched by sample id, whatever
			// status value the callback reports. It is set before any load, since a load that
			// finishes while no listener is set reports to no one.
			_soundPool?.SetOnLoadCompleteListener(new SoundPoolLoadCompleteListener((sampleId, _) =>
			{
				foreach (var kvp in _soundIds.Where(kvp => kvp.Value == sampleId))
				{
					_soundLoaded[kvp.Key] = true;
				}
			}));

			foreach (var (status, resourceId) in statusToRawResourceId)
			{
				if (_soundPool != null)
				{
					var id = _soundPool.Load(context, resourceId, 1);
					_soundIds[status] = id;
				}

				// On SDK 23 and below, sounds are marked playable straight away instead of waiting
				// for the load callback.
				if ((int)Build.VERSION.SdkInt <= 23)
				{
					_soundLoaded[status] = true;
				}
				else
				{
					_soundLoaded[status] = false;
				}
			}
		}

		public void Play(AudioFilesType status) 
		{
			// Unknown statuses and sounds still loading are skipped silently.
			if (_soundIds.TryGetValue(status, out int soundId) && _soundLoaded.TryGetValue(status, out bool loaded) && loaded)
			{
				_soundPool.Play(soundId, 1, 1, 0, 0, 1);
			}
		}

		public void Release()
		{
			_soundPool?.Release();
			_soundPool = null;
			_soundIds.Clear();
			_soundLoaded.Clear();
		}
		
		private class SoundPoolLoadCompleteListener : Java.Lang.Object, SoundPool.IOnLoadCompleteListener
		{
			private readonly Action<int, int> _onLoaded;
			
			public SoundPoolLoadCompleteListener(Action<int, int> onLoaded)
			{
				_onLoaded = onLoaded;
			}
			
			public void OnLoadComplete(SoundPool soundPool, int sampleId, int status)
			{
				_onLoaded?.Invoke(sampleId, status); 
			}
		}
	}
}
