// Stands in for Android.Widget.TextView, EditText, Button and CheckedTextView: views that keep their text,
// hint, colours and text settings. Setting the text tells the text watchers (BeforeTextChanged, TextChanged,
// AfterTextChanged); OnEditorAction raises the editor action (the host's Enter on a text field).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        private readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        private ICharSequence text = new Java.Lang.String(string.Empty);
        private IOnEditorActionListener editorActionListener;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected TextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual string Text
        {
            get => text.ToString();
            set => SetText(value);
        }

        public ICharSequence TextFormatted
        {
            get => text;
            set => SetText(value);
        }

        public void SetText(string value) => SetText((ICharSequence)new Java.Lang.String(value ?? string.Empty));

        public void SetText(int resid) => SetText(Context.Resources.GetString(resid));

        public void SetText(string value, BufferType type) => SetText(value);

        public void SetText(ICharSequence value, BufferType type) => SetText(value);

        public void SetText(char[] value, int start, int len) => SetText(new string(value, start, len));

        public virtual void SetText(ICharSequence value)
        {
            value = value ?? new Java.Lang.String(string.Empty);
            var old = text.ToString();
            var now = value.ToString();
            foreach (var w in watchers.ToArray())
                w.BeforeTextChanged(text, 0, old.Length, now.Length);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, now.Length));
            text = value is IEditable || !(this is EditText) ? value : new SpannableStringBuilder(now);
            if (this is EditText)
                SelectionStart = SelectionEnd = now.Length;
            foreach (var w in watchers.ToArray())
                w.OnTextChanged(text, 0, old.Length, now.Length);
            OnTextChanged(text, 0, old.Length, now.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, now.Length));
            var editable = EditableText ?? new SpannableStringBuilder(now);
            foreach (var w in watchers.ToArray())
                w.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        public void Append(string more) => SetText(Text + more);

        public IEditable EditableText => text as IEditable;

        public int Length() => text.Length();

        public string Hint { get; set; }

        public ICharSequence HintFormatted
        {
            get => Hint == null ? null : new Java.Lang.String(Hint);
            set => Hint = value?.ToString();
        }

        public void SetHint(int resid) => Hint = Context.Resources.GetString(resid);

        public string Error { get; set; }

        public void SetError(string error, Drawable icon) => Error = error;

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public ColorStateList TextColors { get; private set; }

        public virtual void SetTextColor(Color color) => CurrentTextColor = color;

        public virtual void SetTextColor(ColorStateList colors)
        {
            TextColors = colors;
            if (colors != null)
                CurrentTextColor = new Color(colors.DefaultColor);
        }

        public void SetHintTextColor(Color color) => HintTextColor = color;

        public Color HintTextColor { get; private set; }

        public void SetLinkTextColor(Color color)
        {
        }

        public float TextSize { get; set; } = 14 * 3f;

        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = unit == ComplexUnitType.Px ? size : size * 3f;

        public Typeface Typeface { get; set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);

        public void SetTypeface(Typeface tf) => Typeface = tf;

        public GravityFlags Gravity { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public void SetRawInputType(InputTypes type) => InputType = type;

        public ImeAction ImeOptions { get; set; }

        public int MaxLines { get; set; } = int.MaxValue;

        public void SetMaxLines(int n) => MaxLines = n;

        public void SetLines(int n) => MaxLines = n;

        public void SetMinLines(int n)
        {
        }

        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;

        public void SetSingleLine() => SetSingleLine(true);

        public void SetMaxEms(int ems)
        {
        }

        public int LineCount => Text.Split('\n').Length;

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public PaintFlags PaintFlags { get; set; }

        public bool AllCaps { get; private set; }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public void SetHorizontallyScrolling(bool whether)
        {
        }

        public void SetTextIsSelectable(bool selectable)
        {
        }

        public void SetShadowLayer(float radius, float dx, float dy, Color color)
        {
        }

        public void SetLineSpacing(float add, float mult)
        {
        }

        public void SetCursorVisible(bool visible)
        {
        }

        public Text.Method.ITransformationMethod TransformationMethod { get; set; }

        public Text.Method.IMovementMethod MovementMethod { get; set; }

        public Text.Method.IKeyListener KeyListener { get; set; }

        public bool LinksClickable { get; set; }

        public IInputFilter[] GetFilters() => filters;

        public void SetFilters(IInputFilter[] value) => filters = value;

        private IInputFilter[] filters = new IInputFilter[0];

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        internal void Select(int start, int end)
        {
            SelectionStart = System.Math.Max(0, System.Math.Min(start, Text.Length));
            SelectionEnd = System.Math.Max(0, System.Math.Min(end, Text.Length));
        }

        public Drawable[] GetCompoundDrawables() => compound;

        private Drawable[] compound = new Drawable[4];

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            compound = new[] { left, top, right, bottom };

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) =>
            compound = new[] { Drawable(left), Drawable(top), Drawable(right), Drawable(bottom) };

        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            compound = new[] { left, top, right, bottom };

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) =>
            compound = new[] { start, top, end, bottom };

        private Drawable Drawable(int id) => id == 0 ? null : Context.Resources.GetDrawable(id);

        public int CompoundDrawablePadding { get; set; }

        public ActionMode.ICallback CustomSelectionActionModeCallback { get; set; }

        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);

        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;

        /// <summary>The editor action of the keyboard's action key; false when no one handles it.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            DoEditorAction(actionCode, null);
        }

        internal bool DoEditorAction(ImeAction actionCode, KeyEvent e)
        {
            if (editorActionListener != null && editorActionListener.OnEditorAction(this, actionCode, e))
                return true;
            if (EditorAction != null)
            {
                var args = new EditorActionEventArgs(true, actionCode, e);
                EditorAction(this, args);
                return args.Handled;
            }
            return false;
        }

        /// <summary>On a text field, Enter is the editor action (its ime option, else Done's "unspecified") before anything else.</summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (this is EditText && (keyCode == Keycode.Enter || keyCode == Keycode.NumpadEnter))
            {
                if (DoEditorAction(ImeOptions != 0 ? ImeOptions : ImeAction.Unspecified, e))
                    return true;
                if (MaxLines == 1)
                    return false;
            }
            if (this is EditText && keyCode == Keycode.Del)
            {
                if (Text.Length > 0)
                    SetText(Text.Substring(0, Text.Length - 1));
                return true;
            }
            if (this is EditText && e != null)
            {
                var c = e.UnicodeChar;
                if (c != 0 && c != '\n')
                {
                    SetText(Text + (char)c);
                    return true;
                }
            }
            return base.OnKeyDown(keyCode, e);
        }

        protected internal override void ApplyXml(XmlAttributeSet xml)
        {
            base.ApplyXml(xml);
            var t = xml.Android("text");
            if (t != null)
                SetText(xml.ResolveString(t));
            var h = xml.Android("hint");
            if (h != null)
                Hint = xml.ResolveString(h);
            var color = ResourceTable.ParseColor(xml.Android("textColor"));
            if (color.HasValue)
                CurrentTextColor = color.Value;
            switch (xml.Android("inputType"))
            {
                case null: break;
                case "number": InputType = InputTypes.ClassNumber; break;
                case "numberDecimal": InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
                case "phone": InputType = InputTypes.ClassPhone; break;
                case "textPassword": InputType = InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                case "none": InputType = InputTypes.Null; break;
                default: InputType = InputTypes.ClassText; break;
            }
            switch (xml.Android("imeOptions"))
            {
                case "actionGo": ImeOptions = ImeAction.Go; break;
                case "actionDone": ImeOptions = ImeAction.Done; break;
                case "actionSearch": ImeOptions = ImeAction.Search; break;
                case "actionNext": ImeOptions = ImeAction.Next; break;
                case "actionSend": ImeOptions = ImeAction.Send; break;
            }
            if (xml.Android("singleLine") == "true" || xml.Android("maxLines") == "1" || xml.Android("lines") == "1")
                MaxLines = 1;
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) => Editable = editable;
        public IEditable Editable { get; }
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4,
        ViewStart = 5,
        ViewEnd = 6,
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = FocusableInTouchMode = Clickable = true;
            SetText(string.Empty);
            MaxLines = 1;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = FocusableInTouchMode = Clickable = true;
            SetText(string.Empty);
            MaxLines = 1;
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected EditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public void SetSelection(int index) => Select(index, index);

        public void SetSelection(int start, int stop) => Select(start, stop);

        public void SelectAll() => Select(0, Text.Length);

        public bool ShowSoftInputOnFocus { get; set; } = true;
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IListAdapter Adapter { get; set; }

        public void SetAdapter(IListAdapter adapter) => Adapter = adapter;

        public int Threshold { get; set; } = 2;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = Focusable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = Focusable = true;
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs)
        {
        }

        protected Button(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class CheckedTextView : TextView, ICheckable
    {
        public CheckedTextView(Context context) : base(context)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }

        public void Toggle() => Checked = !Checked;
    }

    public interface ICheckable
    {
        bool Checked { get; set; }
        void Toggle();
    }
}
