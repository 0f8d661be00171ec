/*
 * Wraps Android speech recognition for spoken product searches. The constructor decides
 * availability and, if recognition is available, sends an ordered broadcast asking the recognizer
 * for its supported languages. The reply is posted back through MHandler, and CurrentLanguage
 * stays en-US unless the language passed in is listed. StartVoiceRecognitionActivity runs only
 * while IsRecognitionSessionActive is set. It replaces any previous SpeechRecognizer and sends
 * callbacks to the supplied listener, or, when no recognizer can be created, launches the system
 * recognizer activity, whose result GetVoiceResult reads.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Speech;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AmazonPriceChecker_mono.Utils
{
    public class GoogleVoiceRecognition
    {
        private readonly Activity mainActivity;
        public const int VoiceRecognitionRequestCode = 1234;

        private static string TAG = "VoiceRecognition";
        public Handler MHandler;
        private readonly string ctrLanguage;

        public string CurrentLanguage { get; set; } = "en-US";

        SpeechRecognizer speechRecognizer;
        Intent voiceIntent;
        private readonly IRecognitionListener _speechListener;

        public GoogleVoiceRecognition(Activity act, string currentLanguage, IRecognitionListener speechListener)
        {
            mainActivity = act;
            _speechListener = speechListener;
            // Created on the constructing thread, so receiver work posted to it runs on that
            // thread's looper.
            MHandler = new Handler();
            AvailableSpeechRecognizers = mainActivity.PackageManager?.QueryIntentActivities(new Intent(RecognizerIntent.ActionRecognizeSpeech), 0);
            if (AvailableSpeechRecognizers != null)
            {
                // Available if any activity handles the recognize-speech intent or the platform
                // reports a recognition service; the single | evaluates both checks.
                IsAvailable = AvailableSpeechRecognizers.Count != 0 | SpeechRecognizer.IsRecognitionAvailable(mainActivity);
            }

            ctrLanguage = currentLanguage;
            if (IsAvailable)
            {
                RefreshVoiceSettings();
            }
            else
            {
                Interface.StaticHolder.MainUI.ShowAlert("Voice recognition is not available. Please check permission for microphone or contact support@scanhelper.example");
                Interface.StaticHolder.ReportCrash($"GoogleVoiceRecognition: Count={AvailableSpeechRecognizers.Count}:IsRecognitionAvailable={SpeechRecognizer.IsRecognitionAvailable(mainActivity)}", new ApplicationException("Voice recognition is not available"));
            }
        }

        private void RefreshVoiceSettings()
        {
            try
            { 
                Intent detailsIntent = RecognizerIntent.GetVoiceDetailsIntent(mainActivity);
                if (detailsIntent != null)
                {
                    // The ordered broadcast delivers its final result extras to
                    // SupportedLanguageBroadcastReceiver, starting from Result.Ok.
                    mainActivity.SendOrderedBroadcast(detailsIntent, null, new SupportedLanguageBroadcastReceiver(this), null, Result.Ok, null, null);
                }
            }
            catch (Exception exc)
            {
                Interface.StaticHolder.ReportCrash("RefreshVoiceSettings", exc);
            }
        }

        public IList<Android.Content.PM.ResolveInfo> AvailableSpeechRecognizers { get; }
        public bool IsAvailable { get; set; }

        class SupportedLanguageBroadcastReceiver : BroadcastReceiver
        {
            readonly GoogleVoiceRecognition self;
            public SupportedLanguageBroadcastReceiver(GoogleVoiceRecognition s) { self = s; }

            public override void OnReceive(Context context, Intent intent)
            {
                // Passing false returns the existing extras without creating a bundle, so a reply
                // without extras returns early.
                Android.OS.Bundle extra = GetResultExtras(false);
                // A non-Ok result code is only logged; any extras are still read.
                if ((int)ResultCode != (int)Result.Ok)
                {
                    Log.Info(TAG, "On Receive Supported Language - Error code:" + ResultCode.ToString());
                }
                if (extra == null)
                {
                    Log.Info(TAG, "On Receive Supported Language - No extra" + ResultCode.ToString());
                    return;
                }

                // Supported languages are checked first, so a reply carrying both keys never
                // reaches the preference branch.
                if (extra.ContainsKey(RecognizerIntent.ExtraSupportedLanguages))
                {
                    self.MHandler.Post(() => { self.UpdateSupportedLanguages(extra.GetStringArrayList(RecognizerIntent.ExtraSupportedLanguages)); });
                    return;
                }

                if (extra.ContainsKey(RecognizerIntent.ExtraLanguagePreference))
                {
                    self.MHandler.Post(() => { self.UpdateLanguagePreference(extra.GetString(RecognizerIntent.ExtraLanguagePreference)); });
                    return;
                }
            }
        }

        public IList<string> SupportedLanguages { get; set; }

        /// <summary>
        /// Does nothing unless a caller has set IsRecognitionSessionActive.
        /// </summary>
        public void StartVoiceRecognitionActivity()
        {
            if (IsRecognitionSessionActive)
            {
                // Destroys the recognizer from any earlier start, so each start listens with a new
                // one.
                StopVoiceRecognition();

                speechRecognizer = SpeechRecognizer.CreateSpeechRecognizer(mainActivity);
                speechRecognizer?.SetRecognitionListener(_speechListener);
                voiceIntent = new Intent(RecognizerIntent.ActionRecognizeSpeech);
                voiceIntent.PutExtra(RecognizerIntent.ExtraLanguageModel, "free_form");
                voiceIntent.PutExtra(RecognizerIntent.ExtraPrompt, "Speak the product's name");
                voiceIntent.PutExtra("calling_package", "this package");
                // Up to five candidate transcriptions are requested; GetVoiceResult keeps only the
                // first.
                voiceIntent.PutExtra(RecognizerIntent.ExtraMaxResults, 5);
                voiceIntent.PutExtra(RecognizerIntent.ExtraLanguage, CurrentLanguage);

				if (speechRecognizer == null)
                {
                    // Fallback when no recognizer can be created: the result arrives in the
                    // activity's OnActivityResult under VoiceRecognitionRequestCode instead of
                    // through the listener.
                    mainActivity.StartActivityForResult(voiceIntent, VoiceRecognitionRequestCode);
					return;
                }
                else
                {
                    speechRecognizer.StartListening(voiceIntent);
					// The prompt sound plays only when listening through the SpeechRecognizer.
					Interface.StaticHolder.SoundEngine.PlaySound(Resource.Raw.prompt1);
				}
            }
        }

        public void StopVoiceRecognition()
        {
            if (speechRecognizer == null)
                return;

            // Setting the field to null afterwards makes later stop calls return at once and makes
            // the next start create a new recognizer.
            speechRecognizer.StopListening();
            speechRecognizer.Destroy();
            speechRecognizer = null;
        }

		public bool IsRecognitionSessionActive { get; set; }

        public string GetVoiceResult(Intent data)
        {
            var matches = data.GetStringArrayListExtra(RecognizerIntent.ExtraResults);
            var matchedList = matches.ToList();

            // The first entry is used; an empty list gives null.
            var result = matchedList.FirstOrDefault();
            return result;
        }


        public void SetLanguage(string lang)
        {
            // An unlisted language leaves CurrentLanguage unchanged, and so does any call made
            // before the supported list has arrived.
            if (SupportedLanguages != null && SupportedLanguages.Any((s) => s == lang))
                CurrentLanguage = lang;

        }
        /// <summary>
        /// Called from the broadcast reply; it applies the language passed to the constructor now
        /// that support can be checked.
        /// </summary>
        public void UpdateSupportedLanguages(IList<string> languages)
        {
            SupportedLanguages = languages;
            SetLanguage(ctrLanguage);
        }
        public void UpdateLanguagePreference(string language)
        {
        }
    }
}
