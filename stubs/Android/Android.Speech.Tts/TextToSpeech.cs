// Stands in for Android.Speech.Tts.TextToSpeech: the speech engine, ready as soon as it is made (OnInit on
// the UI queue). What it is asked to say is logged and kept in Spoken for the host.
using System.Collections.Generic;
using Android.Content;
using Java.Util;

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Error = -1,
        Success = 0,
    }

    public enum QueueMode
    {
        Flush = 0,
        Add = 1,
    }

    public enum LanguageAvailableResult
    {
        MissingData = -1,
        NotSupported = -2,
        Available = 0,
        CountryAvailable = 1,
        CountryVarAvailable = 2,
    }

    public class TextToSpeech : Java.Lang.Object
    {
        /// <summary>Everything spoken so far, oldest first; the host may read and clear it.</summary>
        public static readonly List<string> Spoken = new List<string>();

        public TextToSpeech(Context context, IOnInitListener listener)
        {
            if (listener != null)
                Android.OS.Looper.MainLooper.Enqueue(null, () => listener.OnInit(OperationResult.Success), 0);
        }

        public Locale Language { get; private set; } = Locale.Default;

        public float SpeechRate { get; private set; } = 1;

        public LanguageAvailableResult IsLanguageAvailable(Locale loc) => LanguageAvailableResult.CountryAvailable;

        public LanguageAvailableResult SetLanguage(Locale loc)
        {
            Language = loc;
            return LanguageAvailableResult.CountryAvailable;
        }

        public OperationResult SetSpeechRate(float rate)
        {
            SpeechRate = rate;
            return OperationResult.Success;
        }

        public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
        {
            lock (Spoken)
                Spoken.Add(text);
            Android.Util.Log.Info("TextToSpeech", text);
            return OperationResult.Success;
        }

        public OperationResult Speak(string text, QueueMode queueMode, Android.OS.Bundle @params, string utteranceId) =>
            Speak(text, queueMode, (IDictionary<string, string>)null);

        public bool IsSpeaking => false;

        public OperationResult Stop() => OperationResult.Success;

        public void Shutdown()
        {
        }

        public interface IOnInitListener
        {
            void OnInit(OperationResult status);
        }

        public static class Engine
        {
            public const string ActionInstallTtsData = "android.speech.tts.engine.INSTALL_TTS_DATA";
            public const string ActionCheckTtsData = "android.speech.tts.engine.CHECK_TTS_DATA";
        }
    }
}
