using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using System;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// A ViewPager whose swiping can be turned off, so that the pages are changed by code only.
    /// </summary>
    public class CustomViewPager : ViewPager
    {
        private bool swipeable = true;

        public CustomViewPager(Context context) : base(context) { }
        public CustomViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CustomViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetSwipeable(bool swipeable)
        {
            this.swipeable = swipeable;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return swipeable && base.OnTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return swipeable && base.OnInterceptTouchEvent(ev);
        }
    }
}
