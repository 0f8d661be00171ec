using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// Makes radio buttons that do not share a RadioGroup behave as one group: checking one
    /// unchecks the others and reports the checked button's id.
    /// </summary>
    public class RadioButtonHelper
    {
        private readonly List<RadioButton> radioButtons;

        public event EventHandler<int> RadioButtonChecked;

        public RadioButtonHelper(IEnumerable<RadioButton> radioButtons)
        {
            this.radioButtons = radioButtons.Where(rb => rb != null).ToList();
            foreach (var radioButton in this.radioButtons)
                radioButton.CheckedChange += RadioButton_CheckedChange;
        }

        private bool selecting;

        /// <summary>
        /// Checks the button with this id (and unchecks the others) without reporting it: the
        /// screen shows a choice already made.
        /// </summary>
        public void SelectRadioButton(int id)
        {
            selecting = true;
            try
            {
                foreach (var radioButton in radioButtons)
                    radioButton.Checked = radioButton.Id == id;
            }
            finally
            {
                selecting = false;
            }
        }

        private void RadioButton_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!e.IsChecked || selecting) return;
            var checkedButton = (RadioButton)sender;
            foreach (var radioButton in radioButtons)
            {
                if (radioButton != checkedButton && radioButton.Checked)
                    radioButton.Checked = false;
            }
            RadioButtonChecked?.Invoke(this, checkedButton.Id);
        }
    }
}
