// Stands in for Android.Speech.Tts.TextToSpeech: the speech engine, ready as soon as it is made.
using Android.Content;

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Error = -1,
        Success = 0,
    }

    public class TextToSpeech : Java.Lang.Object
    {
        public TextToSpeech(Context context, IOnInitListener listener)
        {
            listener?.OnInit(OperationResult.Success);
        }

        public interface IOnInitListener
        {
            void OnInit(OperationResult status);
        }
    }
}
