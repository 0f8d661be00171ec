using Android.Views;
using System;

namespace AmazonPriceChecker_mono.Activities
{
    /// <summary>
    /// Raises EnterKey when Enter is released in the view, as a barcode scanner ends each scan.
    /// </summary>
    public class KeyListener : Java.Lang.Object, View.IOnKeyListener
    {
        public event EventHandler EnterKey;

        public bool OnKey(View v, Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Enter) return false;
            if (e.Action == KeyEventActions.Up)
                EnterKey?.Invoke(v, EventArgs.Empty);
            return true;
        }
    }
}
