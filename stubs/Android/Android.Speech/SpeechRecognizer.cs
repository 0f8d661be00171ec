// Stands in for Android.Speech: the speech recogniser and RecognizerIntent. Nothing listens to a microphone;
// the host says a phrase (SpeechRecognizer.Say): a recogniser that is listening hands it to its listener as
// the results, else a pending "recognize speech" activity request (StartActivityForResult) gets it as
// ExtraResults.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Speech
{
    public enum SpeechRecognizerError
    {
        NetworkTimeout = 1,
        Network = 2,
        Audio = 3,
        Server = 4,
        Client = 5,
        SpeechTimeout = 6,
        NoMatch = 7,
        RecognizerBusy = 8,
        InsufficientPermissions = 9,
    }

    public interface IRecognitionListener
    {
        void OnBeginningOfSpeech();
        void OnBufferReceived(byte[] buffer);
        void OnEndOfSpeech();
        void OnError(SpeechRecognizerError error);
        void OnEvent(int eventType, Bundle @params);
        void OnPartialResults(Bundle partialResults);
        void OnReadyForSpeech(Bundle @params);
        void OnResults(Bundle results);
        void OnRmsChanged(float rmsdB);
    }

    public static class RecognizerIntent
    {
        public const string ActionRecognizeSpeech = Intent.ActionRecognizeSpeech;
        public const string ExtraResults = Intent.ExtraResults;
        public const string ExtraPrompt = Intent.ExtraPrompt;
        public const string ExtraMaxResults = Intent.ExtraMaxResults;
        public const string ExtraLanguageModel = Intent.ExtraLanguageModel;
        public const string ExtraLanguage = Intent.ExtraLanguage;
        public const string ExtraLanguagePreference = Intent.ExtraLanguagePreference;
        public const string ExtraSupportedLanguages = Intent.ExtraSupportedLanguages;
        public const string ExtraPartialResults = "android.speech.extra.PARTIAL_RESULTS";
        public const string LanguageModelFreeForm = "free_form";
        public const string LanguageModelWebSearch = "web_search";

        public static Intent GetVoiceDetailsIntent(Context context) => Intent.GetVoiceDetailsIntent(context);
    }

    public class SpeechRecognizer : Java.Lang.Object
    {
        public const string ResultsRecognition = "results_recognition";
        public const string ConfidenceScores = "confidence_scores";

        private static SpeechRecognizer listening;
        private IRecognitionListener listener;

        private SpeechRecognizer()
        {
        }

        public static bool IsRecognitionAvailable(Context context) => true;

        public static SpeechRecognizer CreateSpeechRecognizer(Context context) => new SpeechRecognizer();

        public void SetRecognitionListener(IRecognitionListener l) => listener = l;

        public void StartListening(Intent recognizerIntent)
        {
            listening = this;
            var l = listener;
            if (l != null)
                Android.OS.Looper.MainLooper.Enqueue(null, () => l.OnReadyForSpeech(new Bundle()), 0);
        }

        public void StopListening()
        {
            if (listening == this)
                listening = null;
        }

        public void Cancel() => StopListening();

        public void Destroy() => StopListening();

        /// <summary>The host says a phrase: to the listening recogniser, else to a pending recognise-speech request. False when nothing listens.</summary>
        public static bool Say(string phrase)
        {
            var r = listening;
            if (r?.listener != null)
            {
                listening = null;
                var l = r.listener;
                Android.OS.Looper.MainLooper.Enqueue(null, () =>
                {
                    l.OnBeginningOfSpeech();
                    l.OnEndOfSpeech();
                    var results = new Bundle();
                    results.PutStringArrayList(ResultsRecognition, new List<string> { phrase });
                    results.PutFloatArray(ConfidenceScores, new[] { 1f });
                    l.OnResults(results);
                }, 0);
                return true;
            }
            var pending = ActivityHost.PendingOutsideRequest;
            if (pending?.Intent.Action == RecognizerIntent.ActionRecognizeSpeech)
            {
                var data = new Intent();
                data.PutStringArrayListExtra(RecognizerIntent.ExtraResults, new List<string> { phrase });
                return ActivityHost.DeliverOutsideResult(Result.Ok, data);
            }
            return false;
        }
    }
}
