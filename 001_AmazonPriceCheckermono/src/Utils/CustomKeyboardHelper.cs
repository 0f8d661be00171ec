/*
 * Replaces the system keyboard for one EditText with an on-screen panel of digit, letter and
 * command keys. The constructor switches the window to pan mode and hides the system keyboard.
 * InitCustomKeyboard must then be called to find the key views and attach their listeners. Tapping
 * the field slides the panel in. The Done button hides the panel and finishes the activity. The
 * key listeners can raise DoneTapped through OnDoneTap.
 */
using System;
using Android.Widget;
using Android.App;
using AmazonPriceChecker_mono.Utils.Keyboards;
using System.Collections.Generic;
using Android.Views;
using Android.Content;
using Android.Views.InputMethods;
using System.Threading.Tasks;

namespace AmazonPriceChecker_mono.Utils
{
    public class CustomKeyboardHelper
    {
        /// <summary>
        /// Forty slots: digits k_0 to k_9 at 0 to 9, then the 30 named keys at 10 to 39.
        /// </summary>
        Android.Views.View[] _customKeyArray = new Android.Views.View[40];
        readonly Activity act;

        readonly EditText txt;
        Android.Views.View customKeyboardView;

        readonly List<string> keys = new List<string> {
            "a",
            "b",
            "c",
            "d",
            "e",
            "f",
            "g",
            "h",
            "i",
            "j",
            "k",
            "l",
            "m",
            "n",
            "o",
            "p",
            "q",
            "r",
            "s",
            "t",
            "u",
            "v" ,
            "w",
            "x",
            "y",
            "z",
            "space",
            "done",
            "back",
            "dash",
        };

        /// <summary>
        /// Starting offset, in pixels, from which the panel slides up into place.
        /// </summary>
        int keyboardHeight = 2000;

        public event EventHandler<EventArgs> DoneTapped;

        public CustomKeyboardHelper(Activity act, EditText txt)
        {
            this.act = act;
            this.txt = txt;

            act.Window.SetSoftInputMode(SoftInput.AdjustPan);
            txt.SetNewInputType();
            HideKeyBoard(txt);

        }

        public void InitCustomKeyboard()
        {
            customKeyboardView = act.FindViewById(Resource.Id.customKeyboardViewInclude);

            Button delete, done;


            // Views are found by resource name through GetIdentifier. Every k_ id must exist in
            // the layout, because each of the 40 slots gets a listener below.
            for (int i = 0; i < 10; i++)
            {
                int id = act.Resources.GetIdentifier("k_" + i, "id", act.PackageName);
                _customKeyArray[i] = act.FindViewById(id);
                
            }


            for (int i = 0; i < keys.Count; i++)
            {
                int id = act.Resources.GetIdentifier("k_" + keys[i], "id", act.PackageName);
                _customKeyArray[i + 10] = act.FindViewById(id);
            }

            for (int ii = 0; ii < 40; ii++)
            {
                // Each key reads the field through a callback and is handed OnDoneTap as its done
                // action.
                _customKeyArray[ii].SetOnClickListener(
                    new CustomKeyClickListener(() => { return txt; }, OnDoneTap));
            }

            // The system keyboard is hidden on every tap. The panel is shown only when the field
            // has focus and the panel is not already visible.
            txt.Click += (object s, EventArgs e) =>
            {

                HideKeyBoard(txt);
                if (txt.HasFocus && customKeyboardView.Visibility != ViewStates.Visible)
                {
                    ShowCustomKeyboard();

                }
            };

            delete = act.FindViewById<Button>(Resource.Id.btnDelete);
            done = act.FindViewById<Button>(Resource.Id.btnDone);
            delete.Click += (object s, EventArgs e) =>
            {
                txt.Text = string.Empty;
            };
            // Hides the panel and closes the activity; DoneTapped is not raised on this path.
            done.Click += (object s, EventArgs e) =>
            {
                HideCustomKeyboard();
                act.Finish();
                return;
            };


        }


        /// <summary>
        /// Places the panel keyboardHeight pixels lower, makes it visible, waits 200 ms, then
        /// animates it up to an offset of 0.
        /// </summary>
        public async void ShowCustomKeyboard()
        {

            customKeyboardView.TranslationY = keyboardHeight;
            customKeyboardView.Visibility = ViewStates.Visible;
            await Task.Delay(200);
            customKeyboardView.Animate().TranslationY(0);
        }

        void HideCustomKeyboard()
        {

            customKeyboardView.Visibility = ViewStates.Gone;

        }

        /// <summary>
        /// Uses the current focus when no view is passed, and does nothing when there is neither a
        /// view nor an input manager.
        /// </summary>
        public void HideKeyBoard(View focusedView = null, bool propogate = true)
        {
            InputMethodManager imm = (InputMethodManager)act.GetSystemService(Context.InputMethodService);

           View view = focusedView ?? act.CurrentFocus;
            if (imm != null && view != null)
            {
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        public void OnDoneTap()
        {
            DoneTapped?.Invoke(null, EventArgs.Empty);
        }
    }
}
