// Stands in for Android.Widget.NumberPicker: a value between a minimum and a maximum (optionally shown with
// display texts); setting it from the host raises ValueChanged.
using System;
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    public class NumberPicker : LinearLayout
    {
        private int value;

        public NumberPicker(Context context) : base(context)
        {
        }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public string[] GetDisplayedValues() => displayed;

        public void SetDisplayedValues(string[] values) => displayed = values;

        private string[] displayed;

        public bool WrapSelectorWheel { get; set; } = true;

        public int Value
        {
            get => value;
            set => this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
        }

        /// <summary>A user's change of value: sets it and raises ValueChanged.</summary>
        public void Pick(int newValue)
        {
            var old = value;
            Value = newValue;
            if (old != value)
                ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, value));
        }

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int oldVal, int newVal)
            {
                OldVal = oldVal;
                NewVal = newVal;
            }

            public int OldVal { get; }

            public int NewVal { get; }
        }
    }
}
