// Stands in for Android.Content.IDialogInterface and its button constants.
namespace Android.Content
{
    public interface IDialogInterface
    {
        void Dismiss();
        void Cancel();
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }
}
