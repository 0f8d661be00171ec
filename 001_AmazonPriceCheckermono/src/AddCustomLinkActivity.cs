/*
 * Collects a name and URL for a custom link and appends it to the stored custom link list. The
 * eight shortcut buttons append their text to the URL field. Save validates the input, rejects a
 * duplicate name, stores the full list and closes with Result.Ok, while Cancel closes with
 * Result.Canceled.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using WebApiLib;
using System;
using AmazonPriceChecker_mono.Utils;
using System.Linq;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "AddCustomLinkActivity")]
    public class AddCustomLinkActivity : Activity
    {
        private EditText txtName;
        private EditText txtUrl;
        private ScrollView scrollView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityAddCustomLink);

            txtName = FindViewById<EditText>(Resource.Id.txtName);
            txtUrl = FindViewById<EditText>(Resource.Id.txtUrl);
            scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);

            // FullScroll can move focus away from the URL field, so focus is requested back; this
            // flag lets the focus event that follows reset and return early instead of scrolling
            // again.
            bool scrolled = false;

            txtUrl.FocusChange += (s, e) =>
            {
                if (scrolled && e.HasFocus)
                {
                    scrolled = false;
                    return;
                }

                if (e.HasFocus)
                {
                    scrolled = true;
                    scrollView.FullScroll(FocusSearchDirection.Down);
                    txtUrl.RequestFocus();
                }
            };

            SubscribeToButtonClick();
        }

        private void SubscribeToButtonClick()
        {
            // Buttons are looked up by resource name, button1 through button8, so the layout needs
            // all eight ids for the Click subscriptions to succeed.
            for(int i = 1; i <= 8; i ++)
            {
                int resId = Resources.GetIdentifier(string.Format("button{0}", i), "id", this.PackageName);

                FindViewById<Button>(resId).Click += button_Click;
            }

            FindViewById<Button>(Resource.Id.btnSave).Click += btnSaveClick;
            FindViewById<Button>(Resource.Id.btnCancel).Click += btnCancelClick;
        }

        private void button_Click(object sender, EventArgs e)
        {
            var currentButton = (sender as Button);

            txtUrl.Text += currentButton.Text;

            // Moves the cursor to the end so further typing continues after the appended text.
            txtUrl.SetSelection(txtUrl.Text.Length);
        }

        private void btnSaveClick(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                this.ShowAlert("Please type the Name for custom link");
                return;
            }

            if (string.IsNullOrWhiteSpace(txtUrl.Text))
            {
                this.ShowAlert("Please type the URL for custom link");
                return;
            }

            var existingLinks = CustomLinksHelper.GetCustomLinks();

            // The name check is exact and case-sensitive against the names already saved.
            if (existingLinks.Any(s => s.Name == txtName.Text))
            {
                this.ShowAlert("Custom link with same name already exists, please choose other name", "Error");

                return;
            }

            // Line breaks are removed so the stored name and URL stay on a single line.
            var name = txtName.Text.Trim().Replace("\n", string.Empty).Replace("\r", string.Empty);
            var url = txtUrl.Text.Trim().Replace("\n", string.Empty).Replace("\r", string.Empty);

            CustomLink customLink = new CustomLink() { Name = name, Url = url };

            existingLinks.Add(customLink);

            // The whole list, the old links plus the new one, is saved back in one call.
            CustomLinksHelper.SaveCustomLinks(existingLinks);

            this.SetResult(Result.Ok);

            Finish();
        }

        private void btnCancelClick(object sender, EventArgs e)
        {
            this.SetResult(Result.Canceled);
            Finish();
        }

    }

    
}
