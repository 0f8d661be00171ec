/*
 * Provides a numeric keypad panel shared by any number of registered text boxes. A registered box
 * that is tapped, or that sends the Previous IME action, becomes FocusedControl. The system
 * keyboard is then hidden and the keypad shown, unless a BLE scanner is connected. Digit keys
 * append their label to FocusedControl, and the back key deletes one character. The extra key's
 * behaviour follows AddonButtonType: it can add the decimal separator, switch to letters, or add
 * "978". Go hides the keypad and raises GoClicked. Show and Hide report each change through
 * VisibiltyChanged.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using System.Globalization;
using Android.Views.InputMethods;
using Android.Content;

namespace AmazonPriceChecker_mono.Utils
{

    public class NumpadKeyboardHelper
    {


        public View _customKeyboardView;

        /// <summary>
        /// Static, so the array is shared by all instances. Each new instance fills it with its own
        /// activity's views and attaches its click handler to them.
        /// </summary>
        private static readonly View[] Mykeys = new View[10];
        private Activity activity;
        public View actualKeyboard;
        Button dotButton;

        public TextView FocusedControl { get; set; }
        public event EventHandler<EventArgs> GoClicked;
        public event EventHandler<EventArgs> AbcRequested;
        public event EventHandler<bool> VisibiltyChanged;

        AddonButtonType AddonButtonType { get; set; }
        List<TextView> TextBoxList = new List<TextView>();

        /// <summary>
        /// AddonButtonType is set after InitCustomKeyboard, which is fine because the extra key's
        /// handler reads it only when the key is clicked. The layout must contain hiddenView;
        /// withHiddenView only sets whether it is clickable.
        /// </summary>
        public NumpadKeyboardHelper(Activity act, View keyboardView = null, bool simpleKeyboard = false, bool withHiddenView = true, AddonButtonType addonButtonType = AddonButtonType.B_978)
        {
            this.activity = act;
            _customKeyboardView = keyboardView;
            InitCustomKeyboard(simpleKeyboard);
            var hiddenView = act.FindViewById(Resource.Id.hiddenView);
            if (withHiddenView)
                hiddenView.Clickable = true;
            else
                hiddenView.Clickable = false;

            AddonButtonType = addonButtonType;
        }

        /// <summary>
        /// Reads the panel's visibility; KeyboardView gives the inner keyboard layout found in
        /// InitCustomKeyboard.
        /// </summary>
        public bool IsVisible => this._customKeyboardView.Visibility == ViewStates.Visible;

        public View KeyboardView => this.actualKeyboard;

        public bool BlEScannerIsConnected { get; set; }

        /// <summary>
        /// The Contains check makes a second registration of the same box a no-op, so its handlers
        /// are never attached twice.
        /// </summary>
        public void AddCustomKeyboardFor(TextView textBox)
        {
            if(!TextBoxList.Contains(textBox))
            {
                TextBoxList.Add(textBox);
                textBox.Click += EditText1_Click;
                textBox.EditorAction += (s,e) => {
                    // The Previous action makes this box the target without clearing its text,
                    // unlike a tap.
                    if (e.ActionId == Android.Views.InputMethods.ImeAction.Previous)
                    {
                        FocusedControl = textBox;
                        if (!BlEScannerIsConnected)
                        {
                            HideABCKeyBoard();
                            Show();
                        }
                    }
                };
            }   
        }

        /// <summary>
        /// A tap clears the box before the keypad is shown, so typing starts from empty.
        /// </summary>
        void EditText1_Click(object sender, EventArgs e)
        {
            var editText1 = sender as TextView;
            editText1.RequestFocus();
            editText1.Text = string.Empty;

            FocusedControl = editText1;
            if (!BlEScannerIsConnected)
            {
                HideABCKeyBoard(editText1); Show();

            }
        }

        /// <summary>
        /// Hides the keypad first, then raises GoClicked with a null sender.
        /// </summary>
        void done_Clicked(object sender, EventArgs e)
        {
            this.Hide();
            GoClicked?.Invoke(null, EventArgs.Empty);
        }

        private void InitCustomKeyboard(bool simpleMode)
        {
            if (this._customKeyboardView == null)
            {
                this._customKeyboardView = activity.FindViewById(Resource.Id.customKeyboardViewInclude);
            }

            this.actualKeyboard = activity.FindViewById(Resource.Id.layoutKeyboard);

            Mykeys[0] = activity.FindViewById(Resource.Id.Number0);
            Mykeys[1] = activity.FindViewById(Resource.Id.Number1);
            Mykeys[2] = activity.FindViewById(Resource.Id.Number2);
            Mykeys[3] = activity.FindViewById(Resource.Id.Number3);
            Mykeys[4] = activity.FindViewById(Resource.Id.Number4);
            Mykeys[5] = activity.FindViewById(Resource.Id.Number5);
            Mykeys[6] = activity.FindViewById(Resource.Id.Number6);
            Mykeys[7] = activity.FindViewById(Resource.Id.Number7);
            Mykeys[8] = activity.FindViewById(Resource.Id.Number8);
            Mykeys[9] = activity.FindViewById(Resource.Id.Number9);

            for (int ii = 0; ii < 10; ii++)
            {
                Mykeys[ii].Click += KeyButton_Click;
            }

            View back, done;
            back = activity.FindViewById(Resource.Id.backButton);
            done = activity.FindViewById(Resource.Id.goButton);
            dotButton = activity.FindViewById<Button>(Resource.Id.dotButton);
            back.Click += backButton_Clicked;
            done.Click += done_Clicked;

            // Simple mode relabels Go as "Done" and makes the barcode, add and search buttons
            // invisible, so they still take up their space.
            if (simpleMode)
            {
                activity.FindViewById<Button>(Resource.Id.goButton).Text = "Done";
                activity.FindViewById<Button>(Resource.Id.barcodeButton).Visibility = ViewStates.Invisible;
                activity.FindViewById<Button>(Resource.Id.addButton).Visibility = ViewStates.Invisible;
                activity.FindViewById<Button>(Resource.Id.btnSearch).Visibility = ViewStates.Invisible;
            }

            // The extra key's action is chosen at click time. DecimalPoint appends the current
            // culture's separator only when the box is not empty and has no separator yet: "12"
            // becomes "12." under an en-US culture, while "" and "1.5" are left as they are. B_ABC
            // hides the keypad and raises AbcRequested. Any other type appends "978".
            dotButton.Click += (s, e) =>
            {
                if (AddonButtonType == AddonButtonType.DecimalPoint)
                {

                    string _decimalS = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    if (!string.IsNullOrEmpty(FocusedControl.Text) && !FocusedControl.Text.Contains(_decimalS))
                    {
                        SetTextToTextBox(_decimalS);
                    }
                }
                else if (AddonButtonType == AddonButtonType.B_ABC)
                {
                    this.Hide();
                    AbcRequested?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    SetTextToTextBox("978");
                }
            };
        }

        /// <summary>
        /// Enable10Button and Disable10Button switch the extra key on and off and set its text to
        /// black or light gray.
        /// </summary>
        public void Enable10Button()
        {
            dotButton.Enabled = true;
            dotButton.SetTextColor(Android.Graphics.Color.Black);
        }

        public void Disable10Button()
        {
            dotButton.Enabled = false;
            dotButton.SetTextColor(Android.Graphics.Color.LightGray);
        }

        /// <summary>
        /// Removes the character just before the cursor, or the first one when the cursor is at 0,
        /// and puts the cursor back where the removed character was.
        /// </summary>
        void backButton_Clicked(object sender, EventArgs e)
        {
            string text = FocusedControl.Text;
            if (text == null || string.IsNullOrEmpty(text))
            {
                return;
            }
            else if (text.Length > 1)
            {
                // For example, "1234" with the cursor at 2 removes index 1 and gives "134" with
                // the cursor at 1. With the cursor at 0 the first character goes and the cursor
                // stays at 0. A one-character text is always cleared.
                int curPos = FocusedControl.SelectionStart;

                string vals = FocusedControl.Text;
                int delChar = curPos - 1;
                if (delChar < 0)
                    delChar = 0;

                string Val1 = string.Empty;
                if (vals.Length > 0)
                    Val1 = vals.Remove(delChar, 1);

                int moveCursorTo = curPos - 1;
                if (moveCursorTo < 0)
                    moveCursorTo = 0;

                FocusedControl.Text = Val1;
                (FocusedControl as EditText)?.SetSelection(moveCursorTo);
            }
            else if (text.Length == 1)
            {
                text = string.Empty;
                FocusedControl.Text = text;
            }
        }

        /// <summary>
        /// The digit typed is the clicked button's own label text.
        /// </summary>
        void KeyButton_Click(object sender, EventArgs e)
        {

            var focused = sender as Button;
            SetTextToTextBox(focused.Text);
        }

        public void Hide()
        {
            this._customKeyboardView.Visibility = ViewStates.Gone;
            VisibiltyChanged?.Invoke(this, false);
        }

        /// <summary>
        /// Unknown keeps the current AddonButtonType. The extra key's label is set only for
        /// DecimalPoint and B_ABC; for other types it keeps whatever label it had.
        /// </summary>
        public void Show(AddonButtonType addonButtonType = AddonButtonType.Unknown)
        {
            if (addonButtonType != AddonButtonType.Unknown)
            {
                this.AddonButtonType = addonButtonType;
            }

            if (AddonButtonType == AddonButtonType.DecimalPoint)
            {
                dotButton.Text = ".";
            }
            else if (AddonButtonType == AddonButtonType.B_ABC)
            {
                dotButton.Text = "ABC";
            }

            this._customKeyboardView.Visibility = ViewStates.Visible;
            VisibiltyChanged?.Invoke(this, true);
        }

        public ViewStates Visibility => this._customKeyboardView.Visibility;

        /// <summary>
        /// Always appends at the end, wherever the cursor is, then moves the cursor to the end. For
        /// example, "97" with the cursor at 0 plus "8" gives "978" with the cursor at 3.
        /// </summary>
        void SetTextToTextBox(string newChar)
        {
            int cursorPosition = FocusedControl.SelectionStart;
            string currentStr = FocusedControl.Text;
            string newStr = currentStr + newChar;
            int newCursorPosition = cursorPosition + 1;

            FocusedControl.Text = newStr;
            var fraglength = FocusedControl.Text.Length;
            (FocusedControl as EditText)?.SetSelection(fraglength);
        }
        /// <summary>
        /// Falls back to the activity's current focus when no view is passed, and does nothing if
        /// there is no view or no input manager.
        /// </summary>
        void HideABCKeyBoard(View focusedView = null)
        {
            InputMethodManager imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            View view = focusedView ?? activity.CurrentFocus;
            if (imm != null && view != null)
            {
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        /// <summary>
        /// Makes an implicit show request, and only when some view has focus.
        /// </summary>
        void ShowABCKeyBoard()
        {
            InputMethodManager imm = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            if (imm != null && activity.CurrentFocus != null)
            {
                imm.ShowSoftInput(activity.CurrentFocus, ShowFlags.Implicit);
            }
        }

    }


}
