// Stands in for AndroidX.AppCompat.App.AlertDialog: the same dialog as Android.App.AlertDialog (the host shows
// and presses it alike), with its own Builder.
using Android.Content;

namespace AndroidX.AppCompat.App
{
    public class AlertDialog : Android.App.AlertDialog
    {
        protected internal AlertDialog(Context context) : base(context)
        {
        }

        public new class Builder : Android.App.AlertDialogBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context, c => new AlertDialog(c))
            {
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }
        }
    }
}
