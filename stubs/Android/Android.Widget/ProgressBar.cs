// Stands in for Android.Widget.ProgressBar: keeps its progress (0..Max, Max from android:max) for the screen.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ProgressBar : View
    {
        private int progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Max { get; set; } = 100;

        public bool Indeterminate { get; set; }

        public int Progress
        {
            get => progress;
            set => progress = Math.Max(0, Math.Min(Max, value));
        }

        protected internal override void ApplyXml(XmlAttributeSet xml)
        {
            base.ApplyXml(xml);
            if (int.TryParse(xml.Android("max"), out var max))
                Max = max;
        }
    }
}
