using Android.App;
using Android.OS;
using Android.Widget;
using Interface;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Asks for the e-mail address the manual and feedback go to; OK saves it and returns Ok.
    /// </summary>
    [Activity(Label = "Email", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class InputEmailActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_input_email);
            var txtEmail = FindViewById<EditText>(Resource.Id.txtInputEmail);
            txtEmail.Text = PreferenceClass.UserEmail;

            FindViewById<Button>(Resource.Id.btnInputEmailOk).Click += (s, e) =>
            {
                var email = txtEmail.Text?.Trim();
                if (string.IsNullOrEmpty(email) || !email.Contains("@"))
                {
                    this.ShowAlert("Please enter a valid email address.", "Email");
                    return;
                }
                PreferenceClass.UserEmail = email;
                SetResult(Result.Ok);
                Finish();
            };
            FindViewById<Button>(Resource.Id.btnInputEmailCancel).Click += (s, e) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }
    }
}
