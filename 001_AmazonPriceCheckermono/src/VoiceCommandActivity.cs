/*
 * Listens for a spoken command as soon as it opens, and turns the recognized text into a result
 * for the calling activity. Text can arrive through OnActivityResult (request code 1234) or
 * through the ISpeechListenerHandler callbacks. In each case it is cleaned up and passed to
 * HandleCommand. HandleCommand either returns a live-search flag or a custom-link index via
 * SetResult, starts listening again, or shows an alert and then listens again. The
 * IsRecognitionSessionActive flag on the shared GoogleVoiceRecognition instance decides whether
 * listener results are still acted on. Cancelling clears that flag and closes the screen.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using Interface;

namespace AmazonPriceChecker_mono
{
    [Activity]
    public class VoiceCommandActivity : BaseActivity, ISpeechListenerHandler
    {
        ImageView _voiceCancel;
        TextView _voiceRecogResult;
        MainActivity.SpeechListener _speechListener;
        GoogleVoiceRecognition googleVoiceFeature;

        /// <summary>
        /// Intent extra keys the caller reads from this activity's result.
        /// </summary>
        public const string LINK_FROM_VOICE_COMMAND = "LINK_FROM_VOICE_COMMAND";
        public const string LIVE_SEARCH_COMMAND = "LIVE_SEARCH_COMMAND";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_voicecommand);

            _voiceCancel = FindViewById<ImageView>(Resource.Id.voiceCancel);
            _voiceRecogResult = FindViewById<TextView>(Resource.Id.voiceRecogResult);
            _speechListener = new MainActivity.SpeechListener(this);
            // The recognizer receives the activity's listener, which forwards callbacks back to
            // OnHandleResults and OnHandleError.
            googleVoiceFeature = new GoogleVoiceRecognition(this, StaticHolder.CurrentCultureInfo(), _speechListener);
            googleVoiceFeature.SetLanguage(StaticHolder.CurrentCultureInfo());
            StartVoiceRecog();
            _voiceCancel.Click += delegate
            {
                googleVoiceFeature.IsRecognitionSessionActive = false;
                googleVoiceFeature.StopVoiceRecognition();
                Finish();
            };
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        /// <summary>
        /// Only an OK result with request code 1234 is handled. The text is trimmed and '-' and '+'
        /// are removed before matching.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                if (requestCode == 1234)
                {
                    googleVoiceFeature.StopVoiceRecognition();
                    string voiceRecogResult = googleVoiceFeature.GetVoiceResult(data);

                    string commandReceived = voiceRecogResult.Trim();
                    System.Console.WriteLine("voice recog result:" + commandReceived);
                    string replaceResult = commandReceived.Replace("-", string.Empty).Replace("+", string.Empty);
                    HandleCommand(replaceResult);
                }
            }
        }
        /// <summary>
        /// Returns without starting recognition when it is unavailable or when RECORD_AUDIO is
        /// missing. In the second case it requests the permission with code 121 instead.
        /// </summary>
        void StartVoiceRecog()
        {
            try
            {
                if (!googleVoiceFeature.IsAvailable)
                {
                    Toast.MakeText(this, "Voice Recognition might not be supported on this device.", ToastLength.Long).Show();
                    return;
                }

                if (!PermissionHelper.HasPermissionFor(this, Android.Manifest.Permission.RecordAudio))
                {
                    PermissionHelper.AskPermissionFor(this, Android.Manifest.Permission.RecordAudio, 121);
                    return;
                }

                googleVoiceFeature.IsRecognitionSessionActive = true;
                googleVoiceFeature.StartVoiceRecognitionActivity();
            }
            catch (Java.Lang.SecurityException ex)
            {
                this.ShowAlert("The voice recognition is not available on this device. Please install 3rd party Voice typing app from Google Play Store.", "Error");
                StaticHolder.ReportCrash("VoiceCommandActivity.StartVoiceRecog", ex, 107, nameof(StartVoiceRecog));
            }
            catch (System.Exception ex)
            {
                StaticHolder.ReportCrash("VoiceCommandActivity.StartVoiceRecog", ex, 111, nameof(StartVoiceRecog));
            }
        }

        /// <summary>
        /// Any recognizer error restarts a session, so listening continues until a command is
        /// accepted or the user cancels.
        /// </summary>
        public void OnHandleError(SpeechRecognizerError error)
        {
            System.Console.WriteLine("speech error" + error.ToString());
            googleVoiceFeature.IsRecognitionSessionActive = true;
            googleVoiceFeature.StartVoiceRecognitionActivity();
        }

        /// <summary>
        /// Results arriving after the session flag was cleared, for example after cancel or an
        /// accepted command, are ignored.
        /// </summary>
        public void OnHandleResults(Bundle results)
        {
            if (googleVoiceFeature.IsRecognitionSessionActive)
            {
                var matches = results.GetStringArrayList(SpeechRecognizer.ResultsRecognition);
                string voiceRecogResult = string.Empty;
                if (matches != null && matches.Count != 0)
                {
                    voiceRecogResult = matches.FirstOrDefault();
                }
                System.Console.WriteLine("voice recog result:::" + voiceRecogResult);
                // Keeps only ASCII letters, digits and spaces: "live search." becomes "live
                // search", while "live-search" becomes "livesearch" and no longer matches the
                // live-search phrase.
                Regex rgx = new Regex("[^a-zA-Z0-9 ]");
                string strResult = rgx.Replace(voiceRecogResult, "").Trim();
                // The sound plays for every handled result, including empty ones that just restart
                // listening.
                StaticHolder.SoundEngine.PlaySound(AudioFilesType.Voice);
                if (!string.IsNullOrEmpty(strResult))
                {
                    googleVoiceFeature.IsRecognitionSessionActive = false;
                    googleVoiceFeature.StopVoiceRecognition();
                    HandleCommand(strResult);
                }
                else
                {
                    googleVoiceFeature.IsRecognitionSessionActive = true;
                    googleVoiceFeature.StartVoiceRecognitionActivity();
                }
            }
        }

        /// <summary>
        /// Matching is case-insensitive. "live search" or "life search" anywhere in the text is
        /// accepted, but "voice command" must be the whole text.
        /// </summary>
        private void HandleCommand(string command)
        {
            _voiceRecogResult.Text = command;
            string cmd = command.ToLower();
            if (cmd.Contains("live search") || cmd.Contains("life search"))
            {
                var result = new Intent();
                result.PutExtra(LIVE_SEARCH_COMMAND, true);
                SetResult(Result.Ok, result);
                Finish();
            }
            else if (cmd == "voice command")
            {

                googleVoiceFeature.IsRecognitionSessionActive = true;
                googleVoiceFeature.StartVoiceRecognitionActivity();
            }
            else
            {
                // Picks the first custom link whose lowercase text contains the command, and
                // selectedLink is its index. With links "Keepa" and "CamelCamelCamel", the command
                // "camel" gives index 1. An empty command matches the first link, index 0. An
                // empty link list always ends in the alert.
                var linkList = CustomLinksHelper.GetLinkList();
                var lowerCaseList = linkList.Select(c => c.ToLower()).ToList();
                bool isFound = false;
                int selectedLink = 0;
                foreach (var link in lowerCaseList)
                {
                    if (link.Contains(cmd))
                    {
                        isFound = true;
                        break;

                    }
                    selectedLink++;
                }
                if (!isFound)
                {
                    // When the alert is dismissed, the shown text is cleared and listening
                    // restarts.
                    this.ShowAlert("We can't perform \"" + command + "\" on the voice command screen. Please try again.", "", () =>
                    {
                        _voiceRecogResult.Text = string.Empty;
                        googleVoiceFeature.IsRecognitionSessionActive = true;
                        googleVoiceFeature.StartVoiceRecognitionActivity();
                    });
                }
                else
                {
                    var result = new Intent();
                    result.PutExtra("selectedLink", selectedLink);
                    result.PutExtra(LINK_FROM_VOICE_COMMAND, true);
                    SetResult(Result.Ok, result);
                    Finish();
                }
            }
        }
    }
}
