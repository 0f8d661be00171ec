using Android.App;
using Android.OS;
using Android.Widget;
using Interface;
using System.Threading.Tasks;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Registers a new account with the engine (user ID, e-mail, this device's key); the server
    /// sends the password, which is kept for signing in.
    /// </summary>
    [Activity(Label = "Registration", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RegistrationActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_registration);
            var txtUserId = FindViewById<EditText>(Resource.Id.txtRegisterUserId);
            var txtEmail = FindViewById<EditText>(Resource.Id.txtRegisterEmail);
            var tvResult = FindViewById<TextView>(Resource.Id.tvRegisterResult);
            var btnRegister = FindViewById<Button>(Resource.Id.btnRegister);
            txtEmail.Text = PreferenceClass.UserEmail;

            btnRegister.Click += async (s, e) =>
            {
                var userId = txtUserId.Text?.Trim();
                var email = txtEmail.Text?.Trim();
                if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(email) || !email.Contains("@"))
                {
                    this.ShowAlert("Please enter a user ID and a valid email address.");
                    return;
                }
                btnRegister.Enabled = false;
                string password = null, message = null;
                var registered = await Task.Run(() => StaticHolder.Engine.NewUserRegister(userId, email, PreferenceClass.DeviceKey, out password, out message));
                btnRegister.Enabled = true;
                tvResult.Text = message;
                if (registered)
                {
                    PreferenceClass.UserID = userId;
                    PreferenceClass.Password = password;
                    PreferenceClass.UserEmail = email;
                    this.ShowAlert(message, "Registration", () =>
                    {
                        SetResult(Result.Ok);
                        Finish();
                    });
                }
                else
                {
                    this.ShowAlert(message, "Registration Error");
                }
            };
        }
    }
}
