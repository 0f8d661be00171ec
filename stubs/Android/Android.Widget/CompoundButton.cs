// Stands in for Android.Widget.CompoundButton and its kinds (CheckBox, RadioButton, Switch, ToggleButton) and
// RadioGroup: a click toggles the checked state, and a change of state raises CheckedChange. A radio button
// checked in a group unchecks the others and raises the group's CheckedChange.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public abstract class CompoundButton : Button, ICheckable
    {
        private bool isChecked;
        private IOnCheckedChangeListener listener;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected CompoundButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                (Parent as RadioGroup)?.ChildChecked(this, value);
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            if (!Enabled)
                return false;
            Toggle();
            base.PerformClick();
            return true;
        }

        public ColorStateList ButtonTintList { get; set; }

        public void SetButtonDrawable(int resid)
        {
        }

        public void SetButtonDrawable(Android.Graphics.Drawables.Drawable d)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;

        protected internal override void ApplyXml(XmlAttributeSet xml)
        {
            base.ApplyXml(xml);
            if (xml.Android("checked") == "true")
                isChecked = true;
        }

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected CheckBox(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected RadioButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>A radio button is only checked by a click, never unchecked.</summary>
        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context)
        {
        }

        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string TextOn { get; set; }
        public string TextOff { get; set; }
    }

    public class RadioGroup : LinearLayout
    {
        private IOnCheckedChangeListener listener;
        private bool updating;

        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected RadioGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>The id of the checked radio button; -1 when none is.</summary>
        public int CheckedRadioButtonId { get; private set; } = -1;

        public void Check(int id)
        {
            if (id == -1)
            {
                ClearCheck();
                return;
            }
            if (FindViewById(id) is CompoundButton b)
                b.Checked = true;
        }

        public void ClearCheck()
        {
            updating = true;
            foreach (var b in Buttons())
                b.Checked = false;
            updating = false;
            SetChecked(-1);
        }

        private System.Collections.Generic.IEnumerable<RadioButton> Buttons()
        {
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is RadioButton r)
                    yield return r;
        }

        internal void ChildChecked(CompoundButton button, bool isChecked)
        {
            if (updating || !isChecked)
                return;
            updating = true;
            foreach (var b in Buttons())
                if (b != button)
                    b.Checked = false;
            updating = false;
            SetChecked(button.Id);
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            if (child is RadioButton r && r.Checked)
                ChildChecked(r, true);
        }

        private void SetChecked(int id)
        {
            if (CheckedRadioButtonId == id)
                return;
            CheckedRadioButtonId = id;
            listener?.OnCheckedChanged(this, id);
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public new event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(RadioGroup group, int checkedId);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) => CheckedId = checkedId;
            public int CheckedId { get; }
        }
    }
}
