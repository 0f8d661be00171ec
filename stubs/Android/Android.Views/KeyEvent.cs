// Stands in for Android.Views.KeyEvent: a key going down or up, with the character it types (the host types
// barcodes from a wedge scanner as key events).
using System;

namespace Android.Views
{
    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
        Multiple = 2,
    }

    [Flags]
    public enum MetaKeyStates
    {
        None = 0,
        ShiftOn = 1,
        AltOn = 2,
        CtrlOn = 4096,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
            EventTime = DownTime = Environment.TickCount;
        }

        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat, MetaKeyStates metaState = 0)
            : this(action, code)
        {
            DownTime = downTime;
            EventTime = eventTime;
            RepeatCount = repeat;
            MetaState = metaState;
        }

        public KeyEvent(long downTime, long eventTime, KeyEventActions action, Keycode code, int repeat, MetaKeyStates metaState,
            int deviceId, int scancode, KeyEventFlags flags) : this(downTime, eventTime, action, code, repeat, metaState)
        {
            DeviceId = deviceId;
            Flags = flags;
        }

        public KeyEventFlags Flags { get; }

        /// <summary>A key event that types the given text at once (Android's ACTION_MULTIPLE).</summary>
        public KeyEvent(long time, string characters, int deviceId, int flags) : this(KeyEventActions.Multiple, Keycode.Unknown)
        {
            Characters = characters;
            DeviceId = deviceId;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }

        public long DownTime { get; }

        public long EventTime { get; }

        public int RepeatCount { get; }

        public MetaKeyStates MetaState { get; }

        public string Characters { get; }

        public int DeviceId { get; set; }

        public int ScanCode => (int)KeyCode;

        public bool IsShiftPressed => (MetaState & MetaKeyStates.ShiftOn) != 0;

        public bool IsCtrlPressed => (MetaState & MetaKeyStates.CtrlOn) != 0;

        public bool IsAltPressed => (MetaState & MetaKeyStates.AltOn) != 0;

        public int UnicodeChar => GetUnicodeChar(MetaState);

        public char DisplayLabel => char.ToUpperInvariant((char)GetUnicodeChar(MetaKeyStates.None));

        /// <summary>The character the key types on a US keyboard; 0 for keys that type none.</summary>
        public int GetUnicodeChar(MetaKeyStates metaState)
        {
            var shift = (metaState & MetaKeyStates.ShiftOn) != 0;
            var code = (int)KeyCode;
            if (code >= (int)Keycode.Num0 && code <= (int)Keycode.Num9)
                return '0' + code - (int)Keycode.Num0;
            if (code >= (int)Keycode.Numpad0 && code <= (int)Keycode.Numpad9)
                return '0' + code - (int)Keycode.Numpad0;
            if (code >= (int)Keycode.A && code <= (int)Keycode.Z)
                return (shift ? 'A' : 'a') + code - (int)Keycode.A;
            switch (KeyCode)
            {
                case Keycode.Space: return ' ';
                case Keycode.Period: case Keycode.NumpadDot: return '.';
                case Keycode.Comma: return ',';
                case Keycode.Minus: case Keycode.NumpadSubtract: return shift ? '_' : '-';
                case Keycode.Plus: case Keycode.NumpadAdd: return '+';
                case Keycode.Slash: return '/';
                case Keycode.Star: return '*';
                case Keycode.Pound: return '#';
                case Keycode.At: return '@';
                case Keycode.Equals: return '=';
                case Keycode.Enter: case Keycode.NumpadEnter: return '\n';
                case Keycode.Tab: return '\t';
                default: return 0;
            }
        }

        public int GetUnicodeChar(int metaState) => GetUnicodeChar((MetaKeyStates)metaState);

        /// <summary>The key that types this character, for the host's typing.</summary>
        public static Keycode KeycodeFor(char c)
        {
            if (c >= '0' && c <= '9')
                return Keycode.Num0 + (c - '0');
            if (c >= 'a' && c <= 'z')
                return Keycode.A + (c - 'a');
            if (c >= 'A' && c <= 'Z')
                return Keycode.A + (c - 'A');
            switch (c)
            {
                case ' ': return Keycode.Space;
                case '.': return Keycode.Period;
                case ',': return Keycode.Comma;
                case '-': return Keycode.Minus;
                case '+': return Keycode.Plus;
                case '/': return Keycode.Slash;
                case '*': return Keycode.Star;
                case '#': return Keycode.Pound;
                case '@': return Keycode.At;
                case '=': return Keycode.Equals;
                case '\n': return Keycode.Enter;
                case '\t': return Keycode.Tab;
                default: return Keycode.Unknown;
            }
        }

        public static bool IsModifierKey(Keycode keyCode) =>
            keyCode == Keycode.ShiftLeft || keyCode == Keycode.ShiftRight || keyCode == Keycode.AltLeft || keyCode == Keycode.AltRight
            || keyCode == Keycode.CtrlLeft || keyCode == Keycode.CtrlRight || keyCode == Keycode.Sym;
    }
}

namespace Android.Views
{
    [System.Flags]
    public enum KeyEventFlags
    {
        WokeHere = 1,
        SoftKeyboard = 2,
        KeepTouchMode = 4,
        FromSystem = 8,
        EditorAction = 16,
    }

}
