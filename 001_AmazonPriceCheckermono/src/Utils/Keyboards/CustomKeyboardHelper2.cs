/*
 * Drives an XML-defined Android Keyboard shown in the activity's CustomKeyboardView. Each key
 * press becomes a KeyEvent dispatched to the activity, and the key pressed after CapsLock gets a
 * one-shot shift. The activity's system soft input is kept hidden at setup, and
 * ShowKeyboardWithAnimation also hides it for the chosen field before sliding the custom view in.
 * Enter hides the view and raises DoneButtonClicked after its own key event is sent.
 */
using System;
using Android.App;
using Android.Content;
using Android.InputMethodServices;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using CustomKeyboard;
using Java.Lang;

namespace AmazonPriceChecker_mono.Utils.Keyboards
{
    public class CustomKeyboardHelper2
    {
        readonly Activity act;
        Keyboard mKeyboard;
        CustomKeyboardView mKeyboardView;

        public event EventHandler<EventArgs> DoneButtonClicked;

        public CustomKeyboardHelper2(Activity act)
        {
            this.act = act;
            InitCustomKeyboard();
        }

        void InitCustomKeyboard()
        {
            mKeyboard = new Keyboard(act, Resource.Xml.qwerty);
            mKeyboardView = act.FindViewById<CustomKeyboardView>(Resource.Id.keyboardview);
            mKeyboardView.Keyboard = mKeyboard;

            // caps and isDone are captured by the Key handler below, so they keep their values
            // between presses for the life of this helper.
            bool caps = false;
            bool isDone = false;
            mKeyboardView.Key += (object sender, KeyboardView.KeyEventArgs e) =>
            {
                long eventTime = JavaSystem.CurrentTimeMillis();
                // metaState is read before caps is updated, so the key pressed while caps is on is
                // sent shifted and caps is then switched off. For example, CapsLock followed by A
                // sends the A key code with ShiftLeftOn and unshifts the keyboard.
                MetaKeyStates metaState = caps ? MetaKeyStates.ShiftLeftOn : MetaKeyStates.None;

                if (e.PrimaryCode.ToString() == "CapsLock")
                {
                    caps = !caps;
                    mKeyboard.SetShifted(caps);
                    mKeyboardView.InvalidateAllKeys();
                }
                else if (caps)
                {
                    caps = !caps;
                    mKeyboard.SetShifted(caps);
                    mKeyboardView.InvalidateAllKeys();
                }

                // Comma and Slash are always dispatched with ShiftLeftOn, whatever the caps state.
                if (e.PrimaryCode.ToString() == "Comma" || e.PrimaryCode.ToString() == "Slash")
                {
                    metaState = MetaKeyStates.ShiftLeftOn;
                }

                if (e.PrimaryCode.ToString() == "Enter")
                {
                    mKeyboardView.Visibility = ViewStates.Gone;
                    isDone = true;
                }

                // Every key, CapsLock and Enter included, is sent as a single down event stamped
                // with the current time.
                KeyEvent ekey = new KeyEvent(eventTime, eventTime, KeyEventActions.Down, e.PrimaryCode, 0, metaState, 0, 0, KeyEventFlags.SoftKeyboard | KeyEventFlags.KeepTouchMode);
                act.DispatchKeyEvent(ekey);

                // isDone is reset once handled, so only the Enter press raises
                // DoneButtonClicked.
                if (isDone)
                {
                    isDone = false;
                    DoneButtonClicked?.Invoke(null, EventArgs.Empty);
                }
            };

            act.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        public void ShowKeyboardWithAnimation(Android.Widget.EditText selectedTextField)
        {
            var inputMethodManager = (InputMethodManager)act.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(selectedTextField.WindowToken, HideSoftInputFlags.None);

            if (mKeyboardView.Visibility == ViewStates.Gone)
            {
                Animation animation = AnimationUtils.LoadAnimation(act, Resource.Animation.my_keyboard_show);
                mKeyboardView.ShowWithAnimation(animation);
            }
        }

        public void HideCustomKeyboard()
        {
            mKeyboardView.Visibility = ViewStates.Gone;
            mKeyboardView.Enabled = false;
        }
    }
}
