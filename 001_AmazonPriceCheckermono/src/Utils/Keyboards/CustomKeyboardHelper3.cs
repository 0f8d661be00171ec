/*
 * Runs a keyboard built from ordinary views in the activity layout. It finds the container and
 * each key view, gives all the keys one shared click listener, and slides the container in for a
 * given EditText. The listener reads the target field through a delegate at click time, so it
 * always edits whichever EditText was last passed to Show, and Show must run before any key is
 * tapped. Most keys append their button text and the delete key removes a character. The smiley
 * and symbol keys raise NumButtonClicked and the separate done button raises DoneButtonClicked,
 * both with the current field as sender.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AmazonPriceChecker_mono.Utils.Keyboards
{
    public class CustomKeyboardHelper3
    {
        public View _customKeyboardView;
        public readonly Activity act;
        EditText currentTextBox;

        public event EventHandler<EventArgs> DoneButtonClicked;
        public event EventHandler<EventArgs> NumButtonClicked;
        /// <summary>
        /// Starting offset, in pixels, below the resting position, from which Show slides the
        /// keyboard up.
        /// </summary>
        int keyboardHeight = 2000;

        public CustomKeyboardHelper3(Activity act)
        {
            this.act = act;
            InitCustomKeyboard();
        }


        /// <summary>
        /// This is async void, so callers cannot await it. The view is moved 2000 px down and made
        /// visible first, then after a 100 ms delay it animates back to TranslationY 0, which
        /// produces the slide-up.
        /// </summary>
        public async void Show(EditText currentTextBox)
        {
            this.currentTextBox = currentTextBox;
            _customKeyboardView.TranslationY = keyboardHeight;
            _customKeyboardView.Visibility = ViewStates.Visible;

            await Task.Delay(100);
            _customKeyboardView.Animate().TranslationY(0);
        }

        /// <summary>
        /// Hides immediately, without a reverse animation.
        /// </summary>
        public void Hide()
        {
            _customKeyboardView.Visibility = ViewStates.Gone;
        }

        void InitCustomKeyboard()
        {
            _customKeyboardView = act.FindViewById(Resource.Id.custom_keyboard);

            _customKeyArray = new List<View>()
            {
                act.FindViewById(Resource.Id.num_btn_1),
                act.FindViewById(Resource.Id.num_btn_2),
                act.FindViewById(Resource.Id.num_btn_3),
                act.FindViewById(Resource.Id.num_btn_4),
                act.FindViewById(Resource.Id.num_btn_5),
                act.FindViewById(Resource.Id.num_btn_6),
                act.FindViewById(Resource.Id.num_btn_7),
                act.FindViewById(Resource.Id.num_btn_8),
                act.FindViewById(Resource.Id.num_btn_9),
                act.FindViewById(Resource.Id.num_btn_0),
                act.FindViewById(Resource.Id.num_btn_q),
                act.FindViewById(Resource.Id.num_btn_w),
                act.FindViewById(Resource.Id.num_btn_e),
                act.FindViewById(Resource.Id.num_btn_r),
                act.FindViewById(Resource.Id.num_btn_t),
                act.FindViewById(Resource.Id.num_btn_y),
                act.FindViewById(Resource.Id.num_btn_u),
                act.FindViewById(Resource.Id.num_btn_i),
                act.FindViewById(Resource.Id.num_btn_o),
                act.FindViewById(Resource.Id.num_btn_p),
                act.FindViewById(Resource.Id.num_btn_a),
                act.FindViewById(Resource.Id.num_btn_s),
                act.FindViewById(Resource.Id.num_btn_d),
                act.FindViewById(Resource.Id.num_btn_f),
                act.FindViewById(Resource.Id.num_btn_g),
                act.FindViewById(Resource.Id.num_btn_h),
                act.FindViewById(Resource.Id.num_btn_j),
                act.FindViewById(Resource.Id.num_btn_k),
                act.FindViewById(Resource.Id.num_btn_l),
                act.FindViewById(Resource.Id.num_btn_z),
                act.FindViewById(Resource.Id.num_btn_x),
                act.FindViewById(Resource.Id.num_btn_c),
                act.FindViewById(Resource.Id.num_btn_v),
                act.FindViewById(Resource.Id.num_btn_b),
                act.FindViewById(Resource.Id.num_btn_n),
                act.FindViewById(Resource.Id.num_btn_m),
                act.FindViewById(Resource.Id.num_btn_space),
                act.FindViewById(Resource.Id.num_btn_smily),
                act.FindViewById(Resource.Id.num_btn_del),
                act.FindViewById(Resource.Id.num_btn_minus),
                act.FindViewById(Resource.Id.num_btn_sym),
            };

            // The done key is not in _customKeyArray, so it gets this handler instead of the
            // shared listener.
            var num_btn_done = act.FindViewById(Resource.Id.num_btn_done);

            num_btn_done.Click += (s, e) =>
            {
                DoneButtonClicked?.Invoke(currentTextBox, EventArgs.Empty);
            };

            // Both lambdas read currentTextBox when they are invoked, not here, so a later Show
            // retargets the listener without rebuilding it.
            var listener = new CustomKeyClickListener(() => { return currentTextBox; }, () =>
            {
                NumButtonClicked?.Invoke(currentTextBox, EventArgs.Empty);
            });

            foreach (var keyView in _customKeyArray)
            {
                keyView.SetOnClickListener(listener);
            }
        }

        private List<View> _customKeyArray = new List<View>();
    }


    /// <summary>
    /// Shared click handler for every key view. It edits the field returned by getTxtControl on
    /// each click, so it holds no reference to the helper.
    /// </summary>
    public class CustomKeyClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly Func<EditText> getTxtControl;
        private readonly Action onImeTap;

        private EditText TxtControl { get => getTxtControl(); }

        public CustomKeyClickListener(Func<EditText> getTxtControl, Action onImeTap)
        {
            this.getTxtControl = getTxtControl;
            this.onImeTap = onImeTap;
        }

        public void OnClick(View v)
        {
            switch (v.Id)
            {
                // Delete does nothing on empty text and clears a single character whatever the
                // cursor position. Longer text loses the character before the cursor.
                case Resource.Id.num_btn_del:
                    var text = TxtControl.Text;
                    if (string.IsNullOrEmpty(text))
                        return;
                    if (text.Length > 1)
                    {
                        var selection = TxtControl.SelectionStart;

                        var textVal = TxtControl.Text;
                        // Example: "abc" with the cursor at 2 removes index 1, giving "ac" with
                        // the cursor at 1. With the cursor at 0 both indexes clamp to 0, so "abc"
                        // becomes "bc".
                        int startVal = selection - 1;
                        startVal = startVal < 0 ? 0 : startVal;

                        string backspaceString = string.Empty;
                        if (textVal.Length > 0)
                        {
                            backspaceString = textVal.Remove(startVal, 1);
                        }

                        int newSelectionIndex = selection - 1;
                        newSelectionIndex = newSelectionIndex < 0 ? 0 : newSelectionIndex;

                        TxtControl.Text = backspaceString;
                        TxtControl.SetSelection(newSelectionIndex, newSelectionIndex);
                    }
                    else if (text.Length == 1)
                    {
                        text = string.Empty;
                        TxtControl.Text = text;
                    }
                    break;
                case Resource.Id.num_btn_space:
                    SetTextToTextBox(" ");
                    break;
                case Resource.Id.num_btn_minus:
                    SetTextToTextBox("-");
                    break;
                case Resource.Id.num_btn_smily:
                case Resource.Id.num_btn_sym:
                    onImeTap?.Invoke();
                    break;
                default:
                    // Any key not handled above must be a Button, and its caption is the text
                    // inserted.
                    var btn = (Button)v;
                    var value = btn.Text;
                    SetTextToTextBox(value);
                    break;
            }
        }

        /// <summary>
        /// Always appends newChar to the end of the text, then places the cursor one past its old
        /// position, capped at the new length. Example: "ab" with the cursor at 0 plus "c" gives
        /// "abc" with the cursor at 1, and with the cursor at 2 it lands at 3.
        /// </summary>
        void SetTextToTextBox(string newChar)
        {
            int selectionIndex = TxtControl.SelectionStart;
            var oldText = TxtControl.Text;

            string newText = oldText + newChar;
            int newSelectionIndex = selectionIndex + 1;
            TxtControl.Text = newText;
            if (TxtControl.Text.Length > 0)
            {
                if (newSelectionIndex <= TxtControl.Text.Length)
                {
                    TxtControl.SetSelection(newSelectionIndex);
                }
                else
                {
                    TxtControl.SetSelection(TxtControl.Text.Length);
                }
            }
        }
    }
}
