// Stands in for Android.InputMethodServices.Keyboard and KeyboardView: an on-screen keyboard from a keyboard XML
// resource; its keys (android:codes, android:keyLabel) are kept, and pressing one (PressKey) raises Key.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;

namespace Android.InputMethodServices
{
    public class Keyboard : Java.Lang.Object
    {
        public Keyboard(Context context, int xmlLayoutResId)
        {
            var xml = ResourceTable.LoadXml(xmlLayoutResId);
            foreach (var key in xml?.Descendants().Where(e => e.Name.LocalName == "Key") ?? Enumerable.Empty<System.Xml.Linq.XElement>())
            {
                var a = new XmlAttributeSet(key);
                var codes = (a.Android("codes") ?? string.Empty).Split(',').Select(c => int.TryParse(c.Trim(), out var n) ? n : 0).ToArray();
                Keys.Add(new Key { Codes = codes, Label = a.ResolveString(a.Android("keyLabel")) });
            }
        }

        public IList<Key> Keys { get; } = new List<Key>();

        public bool IsShifted { get; private set; }

        public bool SetShifted(bool shiftState)
        {
            var changed = IsShifted != shiftState;
            IsShifted = shiftState;
            return changed;
        }

        public class Key : Java.Lang.Object
        {
            public int[] Codes { get; set; }
            public string Label { get; set; }
        }
    }

    public class KeyboardView : View
    {
        public KeyboardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Keyboard Keyboard { get; set; }

        public bool PreviewEnabled { get; set; }

        public void InvalidateAllKeys()
        {
        }

        public bool GetLocalVisibleRect(Android.Graphics.Rect r)
        {
            r.Set(0, 0, Width, Height);
            return IsShown;
        }

        /// <summary>The host presses a key of the keyboard by its code.</summary>
        public void PressKey(int primaryCode)
        {
            Key?.Invoke(this, new KeyEventArgs((Keycode)primaryCode, new[] { primaryCode }));
        }

        public event EventHandler<KeyEventArgs> Key;

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(Keycode primaryCode, int[] keyCodes)
            {
                PrimaryCode = primaryCode;
                KeyCodes = keyCodes;
            }

            public Keycode PrimaryCode { get; }

            public int[] KeyCodes { get; }
        }
    }
}
