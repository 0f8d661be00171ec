/*
 * An ImageView that toggles between a locked and an unlocked icon on each click. Every constructor
 * runs Init, so a new button shows unlocked with the click handler attached, and the IsLocked
 * setter redraws the icon just as a click does.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AmazonPriceChecker_mono.Utils.UI
{
    public class ToggleLockButton : ImageView
    {
        private bool locked;
        public bool IsLocked
        {
            get { return locked; }
            // Setting the property redraws at once, even when the value is unchanged.
            set { locked = value; SetImage(); }
        }
        public ToggleLockButton(Context context) : base(context)
        {
            Init();
        }

        public ToggleLockButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ToggleLockButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public ToggleLockButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        protected ToggleLockButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        private void Init()
        {
            SetImageResource(Resource.Drawable.ic_unlocked);
            Click += ToggleLockButton_Click;
        }

        private void ToggleLockButton_Click(object sender, EventArgs e)
        {
            // Flips the backing field rather than IsLocked, so SetImage is called here to redraw.
            locked = !locked;
            SetImage();
        }
        
        private void SetImage()
        {
            if (locked)
                SetImageResource(Resource.Drawable.ic_lock);
            else
                SetImageResource(Resource.Drawable.ic_unlocked);
        }
    }
}
