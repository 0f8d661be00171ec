// Stands in for Android.App.Dialog, AlertDialog and AlertDialog.Builder: a dialog with a title, a message
// and buttons whose handlers run when the button is pressed.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public virtual void Show() => IsShowing = true;

        public virtual void Dismiss() => IsShowing = false;

        public virtual void Cancel() => Dismiss();
    }

    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public IEnumerable<string> ButtonTexts
        {
            get
            {
                foreach (var b in buttons.Values)
                    yield return b.Text;
            }
        }

        /// <summary>Presses the button with this text: its handler runs and the dialog closes.</summary>
        public bool PressButton(string text)
        {
            foreach (var pair in buttons)
            {
                if (pair.Value.Text == text)
                {
                    pair.Value.Handler?.Invoke(this, new DialogClickEventArgs((int)pair.Key));
                    Dismiss();
                    return true;
                }
            }
            return false;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Neutral, text, handler);

            private Builder SetButton(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons[type] = (text, handler);
                return this;
            }

            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
