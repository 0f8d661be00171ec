using Android.OS;
using Android.Speech;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Receives the outcome of one speech recognition attempt, as results or an error.
    /// </summary>
    public interface ISpeechListenerHandler
    {
        //When we're successful
        void OnHandleResults(Bundle bundle);

        //When we fail
        void OnHandleError(SpeechRecognizerError error);
    }
}
