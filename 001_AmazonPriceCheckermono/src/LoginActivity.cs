/*
 * Logs the user in from stored or typed credentials and opens MainActivity on success. The click
 * handler trims and checks the fields, then runs SaveChanges to store the account and request a
 * login token when the credentials changed. It then awaits the engine's login call with the device
 * key. A failure shows the returned message and re-enables the button that SaveChanges disabled.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Interface;
using Android.Content;
using WebApiLib;
using Android.Graphics;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using AmazonPriceChecker_mono.Utils;
using Android.Content.PM;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// NoHistory keeps this screen out of the back stack once the user moves on to MainActivity.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Exported = true, NoHistory = true)]
    public class LoginActivity : BaseActivity
    {
        public Button btnLogin;

        public EditText txtUser;
        public EditText txtPassword;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Always replaces the shared preference context with this activity.
            PreferenceClass.ApplicationContext = this;
            SetContentView(Resource.Layout.login);

            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);

            txtUser = FindViewById<EditText>(Resource.Id.txtUser);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);

            SetThemeColor();

            txtUser.Text = PreferenceClass.UserID;
            txtPassword.Text = PreferenceClass.Password;

            btnLogin.Click += new EventHandler(async delegate (object s, EventArgs e)
            {
                // Trimmed values are written back to the fields, so every later read of Text,
                // including in SaveChanges and the login call, sees trimmed input.
                txtUser.Text = txtUser.Text.Trim();
                txtPassword.Text = txtPassword.Text.Trim();
                
                if (string.IsNullOrEmpty(txtUser.Text) || string.IsNullOrEmpty(txtPassword.Text))
                {
                    this.ShowAlert("Please enter valid user name and password");
                    btnLogin.Enabled = true;
                    return;
                }

                // SaveChanges runs on the UI thread before the login request is sent, and its
                // exceptions are only reported.
                RunOnUiThread(() => {

                    try
                    {
                        SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        StaticHolder.ReportCrash("OnCreate: btnLogin.Click ", ex, 60, nameof(OnCreate));
                    }
                });
                
                (var result, string message) = await StaticHolder.Engine.UserLogin(txtUser.Text, txtPassword.Text, PreferenceClass.DeviceKey);

                if (result)
                {
                    // The account is saved again after success, which also restarts user
                    // identification in the background.
                    PreferenceClass.IsLogIn = true;

                    SaveAccount();

                    var intent = new Intent(this, typeof(MainActivity));
                    this.StartActivity(intent);
                }
                else
                {
                    this.ShowAlert(message, "Login Error");
                    // Re-enabled here because SaveChanges disabled it before the request.
                    btnLogin.Enabled = true;
                }
            });
        }

        /// <summary>
        /// Disables the login button up front; uniqueUserName is true when the entered name or
        /// password differs from the stored ones, and only then is a new login token requested.
        /// </summary>
        private bool SaveChanges()
        {
            btnLogin.Enabled = false;
            bool uniqueUserName;
            if (!string.IsNullOrEmpty(txtUser.Text) && !string.IsNullOrEmpty(txtPassword.Text))
            {
                var userName = txtUser.Text.Trim();
                var password = txtPassword.Text;

                uniqueUserName = PreferenceClass.UserID != userName || PreferenceClass.Password != password;
            }
            else
            {
                this.ShowAlert("Please enter valid user name and password");
                btnLogin.Enabled = true;
                return false;
            }

            HideKeyBoard(null, true);

            SaveAccount();

            if (uniqueUserName)
            {
                StaticHolder.Engine.ObtainLoginToken();
            }

            return true;
        }

        /// <summary>
        /// Stores trimmed credentials and starts user identification on the thread pool without
        /// waiting; any exception thrown synchronously there is swallowed.
        /// </summary>
        private void SaveAccount()
        {
            PreferenceClass.UserID = txtUser.Text?.Trim();
            PreferenceClass.Password = txtPassword.Text?.Trim();

            Task.Run(() =>
            {
                try
                {
                    AccountManager.Instance.IdentifyUser().DoNotAwaitAndHandleError();
                }
                catch (Exception)
                {

                }
            });
        }

        /// <summary>
        /// Gives the login button a background drawn in the main theme color.
        /// </summary>
        private void SetThemeColor()
        {
            var mainColor = ThemeHelper.GetMainThemeColor();
            
            BackgroundHelper.SetBackground(btnLogin, ThemeHelper.CreateColoredRect(mainColor, 8));
        }
    }
}
