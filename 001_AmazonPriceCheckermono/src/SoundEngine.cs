using Android.Content;
using Android.Media;
using Android.OS;
using Interface;
using System;
using System.Reflection;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Plays the app's sounds: a chosen audio file, the sound the user assigned to a lookup
    /// outcome (Audio settings), a raw resource, and the vibration.
    /// </summary>
    public class SoundEngine : ISoundEngine
    {
        private readonly Context context;

        public SoundEngine(Context context)
        {
            this.context = context.ApplicationContext ?? context;
        }

        public void PlaySound(AudioFilesType audioFile)
        {
            // The sound files are raw resources named after the audio type ("Beep2" -> beep2).
            var field = typeof(Resource.Raw).GetField(audioFile.ToString(),
                BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field != null)
                PlaySound((int)field.GetValue(null));
        }

        /// <summary>
        /// Outcomes that have a slot in the Audio settings play the sound chosen there.
        /// </summary>
        public void PlaySound(LookupReturnValue result)
        {
            var audioArray = PreferenceClass.GetAssociatedAudioFileArray();
            var index = (int)result;
            if (index >= 0 && index < audioArray.Length)
                PlaySound((AudioFilesType)audioArray[index]);
        }

        public void PlaySound(int rawResourceId)
        {
            try
            {
                var player = MediaPlayer.Create(context, rawResourceId);
                if (player == null) return;
                player.Completion += (s, e) => player.Release();
                player.Start();
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("SoundEngine.PlaySound", ex);
            }
        }

        public void PlayVibrate()
        {
            if (!PreferenceClass.Vibration) return;
            var vibrator = context.GetSystemService(Context.VibratorService) as Vibrator;
            vibrator?.Vibrate(300);
        }
    }
}
