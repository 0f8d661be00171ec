/*
 * Runs the account screen, where the user enters a user ID, password and email, picks one of seven
 * countries, and can log in, check the account, email a lic.txt file, or back up and restore
 * settings. OnCreate binds the views, listeners, fonts and country radio group, and asks for phone
 * and storage permissions. OnStart then refills the fields from PreferenceClass and shows the
 * device key. Entered values are stored in PreferenceClass, and SaveChanges, ValidateAccount and
 * the email path read them back from there. Login runs the engine's UserLogin off the UI thread,
 * then either opens MainActivity on a cleared task stack when launched from the splash screen, or
 * closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text.Util;
using Android.Views.InputMethods;
using Android.Widget;
using Interface;
using WebApiLib;
using System.IO;
using Java.IO;
using Plugin.CurrentActivity;
using AmazonPriceChecker_mono.Utils;
using AmazonPriceChecker_mono.BackupRestore;
using Android.Views;
using static Android.Telephony.PhoneNumberUtils;
using Color = Android.Graphics.Color;

namespace AmazonPriceChecker_mono
{
	/// <summary>
	/// Exported lets outside intents start this activity, and the portrait lock means device
	/// rotation does not recreate it.
	/// </summary>
	[Activity(Exported = true, ScreenOrientation = ScreenOrientation.Portrait)]
	public class AccountActivity : BaseActivity, View.IOnClickListener, AdapterView.IOnItemSelectedListener
	{
		private EditText _userId;
		private EditText _pass;
		private EditText _email;
		private TextView _license;
		private TextView _error;
		private TextView _status;
		private Button _login;
		private Button btnBackup;
		private Button btnRestore;
        private Button _cancel;
        private Button _register;
        private Button _check;
        private Button _btnEmail;

        private AndroidX.AppCompat.Widget.AppCompatRadioButton rbUs;
        private AndroidX.AppCompat.Widget.AppCompatRadioButton rbCanada;
        private AndroidX.AppCompat.Widget.AppCompatRadioButton rbUk;
        private AndroidX.AppCompat.Widget.AppCompatRadioButton rbGermany;
        private AndroidX.AppCompat.Widget.AppCompatRadioButton rbFrance;
        private AndroidX.AppCompat.Widget.AppCompatRadioButton rbItaly;
        private AndroidX.AppCompat.Widget.AppCompatRadioButton rbSpain;

        private LinearLayout _statusLayout;

		/// <summary>
		/// Set from StaticHolder.Engine in OnCreate and used only by ValidateAccount; SaveChanges
		/// calls StaticHolder.Engine directly.
		/// </summary>
		private IEngine _engine;

		/// <summary>
		/// Static, so subscribers stay attached across screen instances; OnDestroy raises it with a
		/// null sender and null args.
		/// </summary>
		public static event EventHandler LoginClosed;
        /// <summary>
        /// Set to true only when the cancel button closes a screen that was not opened from the
        /// splash screen.
        /// </summary>
        public static bool NotFirstTimeLoad {
            get;
            set;
        }
        /// <summary>
        /// Taken from the "errorLogin" intent extra in OnCreate, defaulting to false when the extra
        /// is absent.
        /// </summary>
        private bool loginError;
        /// <summary>
        /// Request code that OnRequestPermissionsResult matches before it shows the device key.
        /// </summary>
        private const int REQUEST_PHONE_STATE_PERMISSION = 20;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Must run before any Xamarin.Essentials call, such as the Permissions calls in
			// RequestStoragePermission.
			Xamarin.Essentials.Platform.Init(this, bundle);
			// Set before FindViews, which already reads PreferenceClass.UserID and Password to
			// decide the cancel button's visibility.
			PreferenceClass.ApplicationContext = this;
			// Create your application here
			SetContentView(Resource.Layout.Account);

			// FindViews must come first because SetListeners and SetFonts dereference the fields
			// it fills.
			FindViews();
			SetListeners();
			SetFonts();

			_engine = StaticHolder.Engine;
			loginError = Intent.GetBooleanExtra("errorLogin", false);

			// If any one of the three permissions is missing, all three are requested together
			// under one request code.
			if (!PermissionHelper.HasPermissionFor(this, Android.Manifest.Permission.ReadPhoneState) ||
				!PermissionHelper.HasPermissionFor(this, Android.Manifest.Permission.ReadExternalStorage) ||
				!PermissionHelper.HasPermissionFor(this, Android.Manifest.Permission.WriteExternalStorage)) {
                PermissionHelper.AskPermissionFor(this, new string[] { Android.Manifest.Permission.ReadPhoneState, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage }, REQUEST_PHONE_STATE_PERMISSION);
            }

            // This overrides the visibility FindViews chose. With cancel hidden and OnBackPressed
            // doing nothing in this mode, saving is the only way forward.
            if (FromSplashScreen)
            {
                _cancel.Visibility = ViewStates.Gone;
            }

            // Keyboard chain: Next on the user ID moves focus to the password, Next on the
            // password moves it to the email, and Done on the email hides the keyboard.
            _userId.EditorAction += (s, e) => {
                        if (e.ActionId == ImeAction.Next) {
                            _pass.RequestFocus();
                        }
                    };

            _pass.EditorAction += (s, e) => {
                        if (e.ActionId == ImeAction.Next) {
                            _email.RequestFocus();
                        }
                    };

            _email.EditorAction += (s, e) => {
                        if (e.ActionId == ImeAction.Done) {
                            HideKeyBoard(null, true);
                        }
           };

            // The helper reports the resource id of the checked button, and the handler maps that
            // id to a SupportedCountry stored in PreferenceClass.CurrentCountry.
            var radioButtons = new List<RadioButton>() { rbUs, rbCanada, rbUk, rbGermany, rbFrance, rbItaly, rbSpain };
            var helper = new RadioButtonHelper(radioButtons);
            helper.RadioButtonChecked += (s, rbID) => {
                if (rbID == Resource.Id.rbUs) {
                    PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
                } else if (rbID == Resource.Id.rbCanada) {
                    PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.Canada;
                } else if (rbID == Resource.Id.rbUk) {
                    PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedKingdom;
                } else if (rbID == Resource.Id.rbSpain) {
                    PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.Spain;
                } else if (rbID == Resource.Id.rbFrance) {
                    PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.France;
                } else if (rbID == Resource.Id.rbItaly) {
                    PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.Italy;
                } else if (rbID == Resource.Id.rbGermany) {
                    PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.Germany;
                }
                // Set on every check, even when the same country is picked again, so MainActivity
                // sees a change flag either way.
                MainActivity.HasCountryChanges = true;
            };
            // Restores the stored country's button; if the stored value matches none of the seven,
            // no button is selected.
            if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedStates) {
                helper.SelectRadioButton(Resource.Id.rbUs);
            } else if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.Canada) {
                helper.SelectRadioButton(Resource.Id.rbCanada);
            } else if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedKingdom) {
                helper.SelectRadioButton(Resource.Id.rbUk);
            } else if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.Spain) {
                helper.SelectRadioButton(Resource.Id.rbSpain);
            } else if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.France) {
                helper.SelectRadioButton(Resource.Id.rbFrance);
            } else if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.Italy) {
                helper.SelectRadioButton(Resource.Id.rbItaly);
            } else if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.Germany) {
                helper.SelectRadioButton(Resource.Id.rbGermany);
            }

            var us = FindViewById<ImageView>(Resource.Id.us_flag);
            var canada = FindViewById<ImageView>(Resource.Id.canada_flag);
            var uk = FindViewById<ImageView>(Resource.Id.uk_flag);
            var germany = FindViewById<ImageView>(Resource.Id.germany_flag);
            var france = FindViewById<ImageView>(Resource.Id.france_flag);
            var italy = FindViewById<ImageView>(Resource.Id.italy_flag);
            var spain = FindViewById<ImageView>(Resource.Id.spain_flag);

            // Each flag image shares one handler, which checks the radio button matching the
            // flag's id.
            us.Click += Flag_Click;
            canada.Click += Flag_Click;
            uk.Click += Flag_Click;
            germany.Click += Flag_Click;
            france.Click += Flag_Click;
            italy.Click += Flag_Click;
            spain.Click += Flag_Click;
        }

        private void Flag_Click(object sender, EventArgs e)
        {
            // Ids outside the seven flags fall through the switch and change nothing.
            var imageView = sender as ImageView;
            switch (imageView.Id)
            {
                case Resource.Id.us_flag:
                    rbUs.Checked = true;
                    break;
                case Resource.Id.canada_flag:
                    rbCanada.Checked = true;
                    break;
                case Resource.Id.uk_flag:
                    rbUk.Checked = true;
                    break;
                case Resource.Id.germany_flag:
                    rbGermany.Checked = true;
                    break;
                case Resource.Id.france_flag:
                    rbFrance.Checked = true;
                    break;
                case Resource.Id.italy_flag:
                    rbItaly.Checked = true;
                    break;
                case Resource.Id.spain_flag:
                    rbSpain.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Only the first result is checked, which is READ_PHONE_STATE given the order used in
        /// OnCreate. For example, if phone is granted and storage is denied, the key is still
        /// shown.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) {
            if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                if (requestCode == REQUEST_PHONE_STATE_PERMISSION)
                    ShowLicenseKey();
            }
        }

        /// <summary>
        /// The key is written only while READ_PHONE_STATE is held; otherwise _license keeps its
        /// earlier text, and ValidateAccount sends that text to the engine.
        /// </summary>
        private void ShowLicenseKey() {
            if (PermissionHelper.HasPermissionFor(this, "android.permission.READ_PHONE_STATE")) {
                var key = PreferenceClass.DeviceKey;
                _license.SetText(key.ToCharArray(), 0, key.Length);
            }
           
        }

        /// <summary>
        /// Runs on every return to the screen, so InitiateFields replaces any unsaved edits with
        /// the stored values each time.
        /// </summary>
        protected override async void OnStart()
        {
			base.OnStart();
            SetThemeColor();
			InitiateFields();
            ShowLicenseKey();
#pragma warning disable CSE0003 // Use expression-bodied members
            await CheckStoragePermission();
#pragma warning restore CSE0003 // Use expression-bodied members
        }

        /// <summary>
        /// Requests storage write access only when the current status is not Granted; the outcome
        /// is not returned to the caller.
        /// </summary>
        private async Task RequestStoragePermission()
        {
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageWrite>();
			if (status != Xamarin.Essentials.PermissionStatus.Granted)
			{
				status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageWrite>();
			}
		}

        protected override async void OnResume() {
            base.OnResume();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The null check skips the raise when no handler is attached.
            if (LoginClosed != null)
                LoginClosed(null, null);
        }

        public override async void OnBackPressed()
        {
            // Passing true stops SaveChanges from calling Finish itself, so base.OnBackPressed
            // does the closing. When the fields are empty, SaveChanges returns false and the user
            // stays on the screen after the alert.
            if (!FromSplashScreen)
                if (await SaveChanges(true))
                    base.OnBackPressed();
        }

        /// <summary>
        /// Re-run in OnStart, so a theme color changed elsewhere is applied when the user comes
        /// back. Each button and radio gets its own newly created drawable or tint list.
        /// </summary>
        private void SetThemeColor() {
            var mainColor = ThemeHelper.GetMainThemeColor();
            BackgroundHelper.SetBackground(_login, ThemeHelper.CreateColoredRect(mainColor, 8));
            BackgroundHelper.SetBackground(_cancel, ThemeHelper.CreateColoredRect(mainColor, 8));
            BackgroundHelper.SetBackground(_register, ThemeHelper.CreateColoredRect(mainColor, 8));
            BackgroundHelper.SetBackground(_check, ThemeHelper.CreateColoredRect(mainColor, 8));
            BackgroundHelper.SetBackground(_btnEmail, ThemeHelper.CreateColoredRect(mainColor, 8));

            rbCanada.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
            rbFrance.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
            rbGermany.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
            rbItaly.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
            rbSpain.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
            rbUk.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
            rbUs.SupportButtonTintList = ThemeHelper.CreateColoredRadioButton(mainColor);
        }

        private async Task<bool> SaveChanges(bool fromBackButton = false)
		{
            // The check uses the raw text, so a whitespace-only user ID passes here and is saved
            // trimmed to empty.
            if (string.IsNullOrEmpty(_userId.Text) || string.IsNullOrEmpty(_pass.Text))
            {
                this.ShowAlert("Please enter user ID and password.");
                return false;
            }

            var newUserID = _userId.Text.Trim();
            var newPassword = _pass.Text;
            
            // Computed before SaveAccount overwrites the stored ID and password; after that call,
            // the comparison would always find them equal.
            var isDifferentUser = PreferenceClass.UserID != newUserID || PreferenceClass.Password != newPassword;
            HideKeyBoard(null, true);//close keyboard
            SaveAccount();
            // The login call runs on a pool thread so the UI thread is not blocked. It is tried
            // only when IsLogIn is false, so a user change made while logged in reaches only
            // ObtainLoginToken below.
            await Task.Run(async () => {
                if (!PreferenceClass.IsLogIn) {
                    var loginResult = await StaticHolder.Engine.UserLogin(PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey);
                    // A failed login just leaves IsLogIn false; the method still continues,
                    // navigates and returns true.
                    if (loginResult.status) {
                        PreferenceClass.IsLogIn = true;
                    }
                }
			});
            if (isDifferentUser)
                StaticHolder.Engine.ObtainLoginToken();
            // From the splash screen the app goes home; otherwise the screen closes, except on the
            // back-button path, where OnBackPressed closes it.
            if (FromSplashScreen)
                GoToHomeScreen();
            else if (!fromBackButton)
                Finish();
            return true;
		}

		private void GoToHomeScreen()
		{
			RunOnUiThread(() =>
			{
                var intent = new Intent(this, typeof(MainActivity));
				//Set the flag to CLEAR OUT the task stack when onwards
				//Important,if don't set up it might allow user to open app again from task manager by reentering credentials
				intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);

				StartActivity(intent);
			});
        }

        /// <summary>
		/// Check if there are whitespaces entered in userid, return true when there are no whitespaces.
		/// </summary>
		private bool CheckToWhiteSpace()
		{
			// Trimming first means only interior spaces fail: " bob " passes, "bo b" fails. Tabs
			// and other whitespace characters are not checked.
			if (_userId.Text.Trim().Contains(" "))
			{
				_status.Text = "No white space is allowed for User ID";
				_statusLayout.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.fail));
				return false;
			}

			return true;
		}

        /// <summary>
        /// The activity is the click listener for every registered view, and this switch routes by
        /// view id. Tapping a text field selects all of its text.
        /// </summary>
        public async void OnClick(View v)
		{
			switch (v.Id)
			{
				case Resource.Id.userid_et:
					_userId.SelectAll();
					break;
				case Resource.Id.password_et:
					_pass.SelectAll();
					break;
                case Resource.Id.email_et:
                    _email.SelectAll();
                    break;
				case Resource.Id.login_btn:
                    // Not awaited, so its alert or navigation can happen after OnClick has
                    // returned, and its bool result is discarded.
                    SaveChanges();
					break;
				case Resource.Id.register_btn:
					this.StartActivity(new Intent(this, typeof(RegistrationActivity)));
					break;
				case Resource.Id.cancel_btn:
                    // From the splash screen, cancel does nothing, which matches the button being
                    // hidden in that mode.
                    if (!FromSplashScreen) {
                        this.Finish();
                        NotFirstTimeLoad = true;
                    }
						
					break;
				case Resource.Id.check_btn:
					ValidateAccount();
					HideKeyBoard(null, true);
					break;
                case Resource.Id.btnEmail:
                    HideKeyBoard(null, true);//close keyboard
					_status.Text = string.Empty;
					_statusLayout.SetBackgroundDrawable(null);
                    PreferenceClass.UserID = _userId.Text.Trim();
                    PreferenceClass.Password = _pass.Text.Trim();
                    PreferenceClass.UserEmail = _email.Text.Trim();

                    _status.Text = string.Empty;
					_statusLayout.SetBackgroundDrawable(null);

					#region Save Account 
					PreferenceClass.UserID = _userId.Text.Trim();
					PreferenceClass.Password = _pass.Text.Trim();
					PreferenceClass.UserEmail = _email.Text.Trim();

					#endregion

					#region Create Back Up
					// The device file is written before the ApplicationPath check below, so it is
					// written even when no email is sent.
					DeviceFile.WriteDeviceFile(PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey, PreferenceClass.TitleSearch);

					#endregion
					// Without an application path there is no location for the attachment, so the
					// user is sent to enable permissions and nothing is mailed.
					if (string.IsNullOrEmpty(StaticHolder.ApplicationPath)) {
                       this.ShowAlert("Please go to Permissions and enable Phone and Storage permissions.", "Enable Permissions"); 
						return;
					}
                    var path = System.IO.Path.Combine(StaticHolder.ApplicationPath, "lic.txt");
                    // Uri.FromFile gives a file-scheme Uri for lic.txt in the application path;
                    // the mail is addressed to the email the user just entered.
                    var lFilePathUri = Android.Net.Uri.FromFile(new Java.IO.File(path));
                    this.SendEmail(PreferenceClass.UserEmail, "Please download attached lic.txt and import to Data Downloader", 
                                   "Your Account Info lic.txt is Attached", lFilePathUri);
                    break;
                case Resource.Id.btnBackup:
                    // Passes the manager's method as a delegate, so both buttons share one path
                    // for errors and alerts.
                    await RunBackupRestore(BackupRestoreManager.Instance.BackupDataToRemoteServer, "Backup completed.");
                    break;
                case Resource.Id.btnRestore:
                    await RunBackupRestore(BackupRestoreManager.Instance.RestoreFromRemoteServer, "Restore completed.");
                    break;
			}
		}

        /// <summary>Backs the settings up to the account, or restores them from it; says how it ended.</summary>
        private async Task RunBackupRestore(Func<Task> job, string done)
        {
            try
            {
                // Any exception from the job is caught, and its Message is shown under the same
                // title as the success text.
                await job();
                this.ShowAlert(done, "Backup/Restore");
            }
            catch (Exception ex)
            {
                this.ShowAlert(ex.Message, "Backup/Restore");
            }
        }

		/// <summary>
		/// Clears the old error first. A whitespace failure returns early, with CheckToWhiteSpace
		/// having already set the fail status.
		/// </summary>
		private bool ValidateAccount()
		{
			HandleErrorText(string.Empty);
			string errorMsg = string.Empty;

			if (!CheckToWhiteSpace())
				return false;

            // Called synchronously with trimmed ID, password and displayed license text. Only the
            // success flag and the error message are used, and the three remaining out values are
            // discarded.
            var status = _engine.ExistingUserChecking(_userId.Text.Trim(), _pass.Text.Trim(), _license.Text.Trim(),
                                                      out errorMsg, out _, out _, out _);
            Drawable drawable;

			if (status)
			{
				_status.Text = "Success";
				drawable = Resources.GetDrawable(Resource.Drawable.success);
			}
			else
			{
				_status.Text = "Fail";
				drawable = Resources.GetDrawable(Resource.Drawable.fail);
			}

			// Linkify with MatchOptions.All turns web addresses, email addresses, phone numbers
			// and map addresses in the engine's message into tappable links.
			HandleErrorText(errorMsg);
			_statusLayout.SetBackgroundDrawable(drawable);

			return status;
		}

        public void HandleErrorText(string msg)
		{
			_error.Text = msg;
			Linkify.AddLinks(_error, MatchOptions.All);
		}

		/// <summary>
		/// Both item-selection handlers are empty and exist only to satisfy
		/// AdapterView.IOnItemSelectedListener.
		/// </summary>
		public void OnItemSelected(AdapterView parent, View view, int position, long id) {
		}

		public void OnNothingSelected(AdapterView parent){
		}

		//Find all Custom UI elements
		private void FindViews()
		{
			_userId = FindViewById<EditText>(Resource.Id.userid_et);
			_pass = FindViewById<EditText>(Resource.Id.password_et);
            _email = FindViewById<EditText>(Resource.Id.email_et);

			_license = FindViewById<TextView>(Resource.Id.license_tv);
			_error = FindViewById<TextView>(Resource.Id.error_tv);
			_status = FindViewById<TextView>(Resource.Id.status_tv);

			_login = FindViewById<Button>(Resource.Id.login_btn);
			_cancel = FindViewById<Button>(Resource.Id.cancel_btn);
			_register = FindViewById<Button>(Resource.Id.register_btn);
			_check = FindViewById<Button>(Resource.Id.check_btn);
            _btnEmail = FindViewById<Button>(Resource.Id.btnEmail);
            btnBackup = FindViewById<Button>(Resource.Id.btnBackup);
            btnRestore = FindViewById<Button>(Resource.Id.btnRestore);

			_statusLayout = FindViewById<LinearLayout>(Resource.Id.statusLayout);

            rbUs = FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.rbUs);
            rbCanada = FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.rbCanada);
            rbUk = FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.rbUk);
            rbGermany = FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.rbGermany);
            rbFrance = FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.rbFrance);
            rbItaly = FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.rbItaly);
            rbSpain = FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.rbSpain);

            this.SetNewInputType(_userId);
            this.SetNewInputType(_pass);
            this.SetNewInputType(_email);
			// Cancel is hidden when both stored ID and password are blank, or when loginError is
			// set.
			_cancel.Visibility = (string.IsNullOrWhiteSpace(PreferenceClass.UserID) && string.IsNullOrWhiteSpace(PreferenceClass.Password)) || (loginError) ? ViewStates.Gone : ViewStates.Visible;
		}

		private void SetFonts() 
		{
			// Titles, status and error text get the Regular face, password label Medium, license
			// Bold, and the five themed buttons Light. The backup and restore buttons keep the
			// layout's font.
			Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.userid_tv), "fonts/Roboto-Regular.ttf", false);
			Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.password_tv), "fonts/Roboto-Medium.ttf", false);

			Helper.SetCustomFont(_status, "fonts/Roboto-Regular.ttf", false);
			Helper.SetCustomFont(_error, "fonts/Roboto-Regular.ttf", false);
			Helper.SetCustomFont(_license, "fonts/Roboto-Bold.ttf", false);

			Helper.SetCustomFont(_register, "fonts/Roboto-Light.ttf", false);
            Helper.SetCustomFont(_btnEmail, "fonts/Roboto-Light.ttf", false);
			Helper.SetCustomFont(_check, "fonts/Roboto-Light.ttf", false);
			Helper.SetCustomFont(_cancel, "fonts/Roboto-Light.ttf", false);
			Helper.SetCustomFont(_login, "fonts/Roboto-Light.ttf", false);


			Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.txtTitle), "fonts/Roboto-Regular.ttf", false);
			Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.txtTitle1), "fonts/Roboto-Regular.ttf", false);
			Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.txtTitle2), "fonts/Roboto-Regular.ttf", false);
			Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.txtTitle3), "fonts/Roboto-Regular.ttf", false);
		}

        private void SaveAccount() {
            // The password is trimmed here, so a password with surrounding spaces is stored
            // without them.
            PreferenceClass.UserID = _userId.Text.Trim();
            PreferenceClass.Password = _pass.Text.Trim();
            PreferenceClass.UserEmail = _email.Text.Trim();
#pragma warning disable CSE0003 // Use expression-bodied members
            (AccountManager.Instance.IdentifyUser()).DoNotAwaitAndHandleError();
#pragma warning restore CSE0003 // Use expression-bodied members
            // Set on every save, so MainActivity treats each saved account as a country change.
            MainActivity.HasCountryChanges = true;
        }

		private void SetListeners()
        {
            // The email field and the backup and restore buttons are routed to OnClick as well,
            // through their ids in the switch.
            _userId.SetOnClickListener(this);
            _pass.SetOnClickListener(this);
            _license.SetOnClickListener(this);
            _error.SetOnClickListener(this);
            _login.SetOnClickListener(this);
            _cancel.SetOnClickListener(this);
            _register.SetOnClickListener(this);
            _check.SetOnClickListener(this);
            _btnEmail.SetOnClickListener(this);
            btnBackup.SetOnClickListener(this);
            btnRestore.SetOnClickListener(this);
        }

		private void InitiateFields()
		{
            // Fields are reloaded from PreferenceClass, so the screen shows the last saved values
            // rather than the last typed ones.
            this._email.Text = PreferenceClass.UserEmail;
            this._userId.Text = PreferenceClass.UserID;
            this._pass.Text = PreferenceClass.Password;
			// Moves focus to the status layout, away from the three text fields.
			_statusLayout.RequestFocus();
        }
    }
}
