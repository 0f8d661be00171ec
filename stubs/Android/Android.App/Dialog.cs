// Stands in for Android.App.Dialog, AlertDialog (with its Builder) and ProgressDialog: a dialog keeps its
// title, message, buttons, list items and content view; Show puts it on the host's screen
// (ActivityHost.Dialogs) and Dismiss takes it off. A button, list item or choice is pressed by the host
// (PressButton, PressItem): its handler runs and, as on Android, the dialog closes (not for multi-choice).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private Window window;
        private IDialogInterfaceOnDismissListener dismissListener;
        private IDialogInterfaceOnCancelListener cancelListener;
        private IDialogInterfaceOnShowListener showListener;

        public Dialog(Context context)
        {
            Context = context;
            OwnerActivity = context as Activity;
        }

        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        public Context Context { get; }

        public Activity OwnerActivity { get; set; }

        public Window Window => window ?? (window = new Window(Context));

        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public virtual string Title { get; protected set; }

        public virtual void SetTitle(string title) => Title = title;

        public virtual void SetTitle(int titleId) => Title = Context.GetString(titleId);

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public bool RequestWindowFeature(int featureId) => true;

        public virtual void SetContentView(int layoutResID)
        {
            Window.ContentParent.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.ContentParent, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.ContentParent.RemoveAllViews();
            Window.ContentParent.AddView(view);
        }

        /// <summary>What the dialog shows below its title and message (its content or custom view).</summary>
        public View ContentView => Window.ContentParent.ChildCount > 0 ? Window.ContentParent : null;

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public virtual void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            OnCreate();
            ActivityHost.DialogShown(this);
            showListener?.OnShow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        internal bool Created { get; set; }

        private void OnCreate()
        {
            if (Created)
                return;
            Created = true;
            OnCreate(null);
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        public virtual void Hide() => ActivityHost.DialogGone(this);

        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            ActivityHost.DialogGone(this);
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (Cancelable)
                Cancel();
        }

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;
    }

    public class AlertDialog : Dialog
    {
        internal readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();
        private readonly Dictionary<DialogButtonType, Button> buttonViews = new Dictionary<DialogButtonType, Button>();

        protected internal AlertDialog(Context context) : base(context)
        {
        }

        protected AlertDialog(Context context, int themeResId) : base(context)
        {
        }

        public string Message { get; private set; }

        internal string[] Items { get; set; }
        internal EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }
        internal int CheckedItem { get; set; } = -1;
        internal bool[] CheckedItems { get; set; }
        internal EventHandler<DialogMultiChoiceClickEventArgs> MultiChoiceHandler { get; set; }
        internal IListAdapter ItemsAdapter { get; set; }
        internal View CustomView { get; set; }

        public ListView ListView { get; } = new ListView(Application.Context);

        public IEnumerable<string> ButtonTexts => buttons.Values.Select(b => b.Text);

        /// <summary>The list items the dialog shows (SetItems, single/multi choice, or an adapter's items).</summary>
        public IList<string> ItemTexts =>
            Items ?? (ItemsAdapter == null ? new string[0] : Enumerable.Range(0, ItemsAdapter.Count).Select(i => ItemsAdapter.GetItem(i)?.ToString() ?? ShownText(ItemsAdapter.GetView(i, null, ListView))).ToArray());

        /// <summary>The first text a row view shows (an adapter whose items are not its texts).</summary>
        private static string ShownText(View view) =>
            view is TextView text ? text.Text
            : view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).Select(i => ShownText(group.GetChildAt(i))).FirstOrDefault(t => !string.IsNullOrEmpty(t))
            : null;

        public int CheckedItemIndex => CheckedItem;

        public bool[] CheckedItemStates => CheckedItems;

        public void SetMessage(string message) => Message = message;

        public void SetView(View view)
        {
            CustomView = view;
            SetContentView(view);
        }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[(DialogButtonType)whichButton] = (text, handler);

        public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);

        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

        public void SetIcon(int iconId)
        {
        }

        /// <summary>The button's view: its text, enabled state and clicks are those of the dialog button.</summary>
        public Button GetButton(int whichButton)
        {
            var type = (DialogButtonType)whichButton;
            if (!buttons.ContainsKey(type))
                return null;
            if (!buttonViews.TryGetValue(type, out var b))
            {
                b = new Button(Context) { Text = buttons[type].Text };
                b.Click += (s, e) => Press(type);
                buttonViews[type] = b;
            }
            return b;
        }

        /// <summary>Presses the button with this text: its handler runs and the dialog closes (unless a click handler set on GetButton keeps it).</summary>
        public bool PressButton(string text)
        {
            foreach (var pair in buttons)
            {
                if (string.Equals(pair.Value.Text, text, StringComparison.OrdinalIgnoreCase))
                {
                    if (buttonViews.TryGetValue(pair.Key, out var view) && view.HasOnClickListeners)
                    {
                        if (view.Enabled)
                            view.PerformClick();
                        return true;
                    }
                    Press(pair.Key);
                    return true;
                }
            }
            return false;
        }

        private void Press(DialogButtonType type)
        {
            var handler = buttons[type].Handler;
            Dismiss();
            handler?.Invoke(this, new DialogClickEventArgs((int)type));
        }

        /// <summary>Presses list item n: a plain or single-choice list runs its handler (a plain one closes); a multi-choice list toggles it.</summary>
        public bool PressItem(int which)
        {
            if (which < 0 || which >= ItemTexts.Count)
                return false;
            if (CheckedItems != null)
            {
                CheckedItems[which] = !CheckedItems[which];
                MultiChoiceHandler?.Invoke(this, new DialogMultiChoiceClickEventArgs(which, CheckedItems[which]));
                return true;
            }
            var single = CheckedItem != -1;
            if (single)
                CheckedItem = which;
            else
                Dismiss();
            ItemsHandler?.Invoke(this, new DialogClickEventArgs(which));
            return true;
        }

        public class Builder : AlertDialogBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context, c => new AlertDialog(c))
            {
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }
        }
    }

    /// <summary>The fluent builder shared by Android's and AndroidX's AlertDialog.Builder.</summary>
    public abstract class AlertDialogBuilder<TBuilder, TDialog> : Java.Lang.Object
        where TBuilder : AlertDialogBuilder<TBuilder, TDialog> where TDialog : AlertDialog
    {
        private readonly TDialog dialog;

        protected AlertDialogBuilder(Context context, Func<Context, TDialog> make)
        {
            Context = context;
            dialog = make(context);
        }

        public Context Context { get; }

        private TBuilder Self => (TBuilder)this;

        public TBuilder SetTitle(string title)
        {
            dialog.SetTitle(title);
            return Self;
        }

        public TBuilder SetTitle(int titleId) => SetTitle(Context.GetString(titleId));

        public TBuilder SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());

        public TBuilder SetMessage(string message)
        {
            dialog.SetMessage(message);
            return Self;
        }

        public TBuilder SetMessage(int messageId) => SetMessage(Context.GetString(messageId));

        public TBuilder SetMessage(Java.Lang.ICharSequence message) => SetMessage(message?.ToString());

        public TBuilder SetIcon(int iconId) => Self;

        public TBuilder SetIcon(Android.Graphics.Drawables.Drawable icon) => Self;

        public TBuilder SetCancelable(bool cancelable)
        {
            dialog.SetCancelable(cancelable);
            return Self;
        }

        public TBuilder SetView(View view)
        {
            dialog.SetView(view);
            return Self;
        }

        public TBuilder SetView(int layoutResId)
        {
            dialog.SetView(LayoutInflater.From(Context).Inflate(layoutResId, null));
            return Self;
        }

        public TBuilder SetCustomTitle(View customTitleView) => Self;

        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Neutral, text, handler);
        public TBuilder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, Context.GetString(textId), handler);
        public TBuilder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, Context.GetString(textId), handler);
        public TBuilder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Neutral, Context.GetString(textId), handler);
        public TBuilder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => SetButton(DialogButtonType.Positive, text, Wrap(listener));
        public TBuilder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => SetButton(DialogButtonType.Negative, text, Wrap(listener));
        public TBuilder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => SetButton(DialogButtonType.Neutral, text, Wrap(listener));

        private static EventHandler<DialogClickEventArgs> Wrap(IDialogInterfaceOnClickListener listener) =>
            listener == null ? (EventHandler<DialogClickEventArgs>)null : (s, e) => listener.OnClick((IDialogInterface)s, e.Which);

        private TBuilder SetButton(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.buttons[type] = (text, handler);
            return Self;
        }

        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.Items = items;
            dialog.ItemsHandler = handler;
            return Self;
        }

        public TBuilder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(Context.Resources.GetStringArray(itemsId), handler);

        public TBuilder SetItems(Java.Lang.ICharSequence[] items, EventHandler<DialogClickEventArgs> handler) =>
            SetItems(items.Select(i => i.ToString()).ToArray(), handler);

        public TBuilder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.Items = items;
            dialog.CheckedItem = checkedItem < 0 ? int.MinValue : checkedItem;
            dialog.ItemsHandler = handler;
            return Self;
        }

        public TBuilder SetSingleChoiceItems(int itemsId, int checkedItem, EventHandler<DialogClickEventArgs> handler) =>
            SetSingleChoiceItems(Context.Resources.GetStringArray(itemsId), checkedItem, handler);

        public TBuilder SetSingleChoiceItems(IListAdapter adapter, int checkedItem, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.ItemsAdapter = adapter;
            dialog.CheckedItem = checkedItem < 0 ? int.MinValue : checkedItem;
            dialog.ItemsHandler = handler;
            return Self;
        }

        public TBuilder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
        {
            dialog.Items = items;
            dialog.CheckedItems = checkedItems ?? new bool[items.Length];
            dialog.MultiChoiceHandler = handler;
            return Self;
        }

        public TBuilder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.ItemsAdapter = adapter;
            dialog.ItemsHandler = handler;
            return Self;
        }

        public TBuilder SetOnDismissListener(IDialogInterfaceOnDismissListener listener)
        {
            dialog.SetOnDismissListener(listener);
            return Self;
        }

        public TBuilder SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
        {
            dialog.SetOnCancelListener(listener);
            return Self;
        }

        public TDialog Create() => dialog;

        public TDialog Show()
        {
            dialog.Show();
            return dialog;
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

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked)
        {
            Which = which;
            IsChecked = isChecked;
        }

        public int Which { get; }

        public bool IsChecked { get; }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    /// <summary>Stands in for Android.App.ProgressDialog: a message and progress, shown until dismissed.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public ProgressDialog(Context context, int theme) : base(context)
        {
        }

        public int Max { get; set; } = 100;

        public int Progress { get; set; }

        public bool Indeterminate { get; set; }

        public ProgressDialogStyle ProgressStyle { get; private set; }

        public void SetProgressStyle(ProgressDialogStyle style) => ProgressStyle = style;

        public void IncrementProgressBy(int diff) => Progress += diff;

        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, false);

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var d = new ProgressDialog(context) { Indeterminate = indeterminate };
            d.SetTitle(title);
            d.SetMessage(message);
            d.Show();
            return d;
        }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var d = Show(context, title, message, indeterminate);
            d.SetCancelable(cancelable);
            return d;
        }
    }
}
