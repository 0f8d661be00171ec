/*
 * Gives the app's screens a shared header with a back button whose background, status bar and
 * navigation bar take the colour saved in preferences. BaseActivity reads intent extras that hide
 * the back button, retitle it, or record that the screen was opened from the splash screen; that
 * last flag decides how BackToMain returns to MainActivity. BaseActivity also adds touch handlers
 * that close the soft keyboard, and checks storage permission one request at a time through a
 * semaphore. BaseListActivity repeats the header and back wiring for list screens, and
 * BaseMenuActivity only calls its base.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Interface;
using Interface.Models;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The header views (headerLayout, layoutBack, imgArrow, tvBack) are looked up by id and may be
    /// absent from a layout, so each use outside the back click handler checks them for null first.
    /// </summary>
    [Activity]
    public class BaseActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        LinearLayout layoutBack;
        /// <summary>
        /// Names of boolean intent extras that OnStart reads: one retitles the back button, the
        /// other hides it.
        /// </summary>
        public const string SIMPLE_BACK_TITLE_KEY = "simpleBackButton";
        public const string HIDE_BACK__KEY = "hideBack";
        /// <summary>
        /// Set only by the outermost SetupHideKeyboard call, because the recursive calls pass null
        /// and leave the stored handler as it is.
        /// </summary>
        Action<object, EventArgs> KeyboardDismissHandler;
        protected RelativeLayout headerLayout;
        ImageView imgArrow;

        public const string FromSplashScreenKey = "fromSplashScreen";

        public bool FromSplashScreen { get; set; }

        /// <summary>
        /// Has a count of 1, so only one storage permission request from this activity is
        /// outstanding at a time.
        /// </summary>
        readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // A missing extra reads as false, which makes BackToMain take the ClearTop path.
            FromSplashScreen = Intent.GetBooleanExtra(FromSplashScreenKey, false);
        }
        protected override void OnStart()
        {
            base.OnStart();

            // OnStart runs each time the activity becomes visible, so this flag limits
            // LocateOutlets and the OnOutletLocated hook to the first start of each instance.
            if (!outletLocated)
            {
                outletLocated = true;
                this.LocateOutlets();
                OnOutletLocated();
            }
            headerLayout = FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            imgArrow = FindViewById<ImageView>(Resource.Id.imgArrow);
            // The back layout is cached after the first lookup, so its click wiring is done once;
            // removing the handler before adding it keeps a repeat from subscribing twice.
            if (layoutBack == null)
            {
                layoutBack = FindViewById<LinearLayout>(Resource.Id.layoutBack);
                if (layoutBack != null)
                {
                    var hideBack = Intent.GetBooleanExtra(HIDE_BACK__KEY, false);
                    if (hideBack)
                    {
                        // Invisible rather than Gone, so the header keeps its space and its
                        // layout.
                        layoutBack.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        layoutBack.Click -= tvBack_Click;
                        layoutBack.Click += tvBack_Click;
                    }
                }
            }
            var simpleBackButton = Intent.GetBooleanExtra(SIMPLE_BACK_TITLE_KEY, false);
            if (simpleBackButton)
            {
                var tvBack = FindViewById<TextView>(Resource.Id.tvBack);
                if (tvBack != null)
                {
                    tvBack.Text = "Back";
                }
            }
            if (headerLayout != null)
            {
                // The colour name is matched to an AppColorType member without regard to case; a
                // name that matches no member makes Enum.Parse throw.
                string appBackgroundColor = PreferenceClass.AppBackgroundColor;
                AppColor.AppColorType colorType = (AppColor.AppColorType)Enum.Parse(typeof(AppColor.AppColorType), appBackgroundColor, true);
                Android.Graphics.Color color = AppColor.GetColor(colorType);
                headerLayout.SetBackgroundColor(color);
                SetStatusBarAndNavigationColor(this, color);
            }
        }
        protected virtual void OnOutletLocated()
        {
        }

        bool outletLocated;
        /// <summary>
        /// Swaps in the black arrow, then restores the normal arrow and closes the activity only if
        /// OnBackMenuPressed returns true.
        /// </summary>
        async void tvBack_Click(object sender, EventArgs e)
        {
            imgArrow.SetImageResource(Resource.Drawable.Back_arrowblack);
            RunOnUiThread(() =>
            {
                imgArrow.SetImageResource(Resource.Drawable.Back_arrow);
                if (OnBackMenuPressed())
                    Finish();
            });
        }
        /// <summary>
        /// Subclasses override this to run their own step on back; returning false keeps the
        /// activity open when the header button is tapped. The system back key calls it too, but
        /// always goes on to base.OnBackPressed.
        /// </summary>
        public virtual bool OnBackMenuPressed()
        {
            return true;
        }
        public override void OnBackPressed()
        {
            OnBackMenuPressed();
            base.OnBackPressed();
        }

        /// <summary>
        /// From the splash screen, MainActivity is started in a cleared new task, and the method
        /// polls every 300 ms until MainActivity.Instance is set, so callers can use that instance
        /// after the await. Otherwise it returns to the MainActivity already in the stack.
        /// </summary>
        protected async Task BackToMain()
        {
            if (FromSplashScreen)
            {
                var intent = new Intent(this, typeof(MainActivity));
                intent.PutExtra(FromSplashScreenKey, true);
                var flags = ActivityFlags.ClearTask | ActivityFlags.NewTask;
                intent.SetFlags(flags);
                StartActivity(intent);
                while (MainActivity.Instance == null)
                {
                    await Task.Delay(300);
                }
            }
            else
            {
                BackToRootActivity();
            }
        }

        public void BackToRootActivity()
        {
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop finishes every activity above an existing MainActivity in the task, so the
            // user lands on it.
            intent.SetFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }
        /// <summary>
        /// Walks the view tree recursively. Each view that is not an input control, button, scroll
        /// view, image or the back controls gets a touch handler that, on finger up, hides the
        /// keyboard and calls the stored dismiss handler.
        /// </summary>
        public void SetupHideKeyboard(View view, Action<object, EventArgs> keyboardDismissHandler = null)
        {
            try
            {
                if (keyboardDismissHandler != null)
                    KeyboardDismissHandler = keyboardDismissHandler;
                var back = FindViewById<LinearLayout>(Resource.Id.layoutBack);
                var arrow = FindViewById<ImageView>(Resource.Id.imgArrow);
                if (!(view is EditText) && !(view is Button) && view != back && view != arrow && !(view is CheckBox) && !(view is RadioButton) && !(view is Spinner) && !(view is ScrollView) && !(view is ImageView))
                {
                    view.Touch += (object sender, View.TouchEventArgs e) =>
                    {
                        if (e.Event.Action == MotionEventActions.Up)
                        {
                            HideKeyBoard(null, true);
                            if (KeyboardDismissHandler != null)
                                KeyboardDismissHandler(null, new EventArgs());
                        }
                    };
                }
                //If a layout container, iterate over children and seed recursion.
                if (view is ViewGroup)
                    for (int i = 0; i < ((ViewGroup)view).ChildCount; i++)
                    {
                        var innerView = ((ViewGroup)view).GetChildAt(i);
                        SetupHideKeyboard(innerView);
                    }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("SetupHideKeyboard", ex, 188);
            }
        }
        /// <summary>
        /// Above Android 9 (P) it returns true without asking. Otherwise it checks write access
        /// and, if that is missing, requests it under the semaphore and returns whether access was
        /// granted.
        /// </summary>
        public async Task<bool> CheckStoragePermission()
        {
            if (Build.VERSION.SdkInt > BuildVersionCodes.P) return true;

            var writeStorageStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (writeStorageStatus != PermissionStatus.Granted)
            {
                await semaphoreSlim.WaitAsync();
                writeStorageStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
                semaphoreSlim.Release();
                if (writeStorageStatus != PermissionStatus.Granted)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Passes the results to Xamarin.Essentials so that an awaited Permissions.RequestAsync can
        /// complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public virtual void OnKeyboardHidden()
        {
        }
        /// <summary>
        /// Hides the keyboard through the window token of the given view, or of the focused view.
        /// If neither exists, nothing happens and OnKeyboardHidden is not called.
        /// </summary>
        public void HideKeyBoard(View focusedView = null, bool propogate = true)
        {
            var inputMethodManager = GetSystemService(InputMethodService) as InputMethodManager;
            var view = focusedView != null ? focusedView : CurrentFocus;
            if (inputMethodManager != null && view != null)
            {
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
                if (propogate)
                    OnKeyboardHidden();
            }
        }
        /// <summary>
        /// API 21 is the first level with SetStatusBarColor. Clearing TranslucentStatus and adding
        /// DrawsSystemBarBackgrounds are needed for the window to paint the bar colours itself.
        /// </summary>
        public static void SetStatusBarAndNavigationColor(Activity act, Color color)
        {
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Window window = act.Window;
                window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                window.SetStatusBarColor(color);
                window.SetNavigationBarColor(color);
            }
        }
    }

    /// <summary>
    /// Has the same header colour and back arrow as BaseActivity, but reads no intent extras, and
    /// the back button always finishes the activity.
    /// </summary>
    [Activity(Label = "BaseListActivity")]
    public class BaseListActivity : ListActivity
    {
        LinearLayout layoutBack;
        ImageView imgArrow;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
        protected override void OnStart()
        {
            base.OnStart();
            if (imgArrow == null)
                imgArrow = FindViewById<ImageView>(Resource.Id.imgArrow);
            if (layoutBack == null)
            {
                layoutBack = FindViewById<LinearLayout>(Resource.Id.layoutBack);
                if (layoutBack != null)
                {
                    layoutBack.Click -= tvBack_Click;
                    layoutBack.Click += tvBack_Click;
                }
            }
            var headerLayout = FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            if (headerLayout != null)
            {
                string appBackgroundColor = PreferenceClass.AppBackgroundColor;
                AppColor.AppColorType colorType = (AppColor.AppColorType)Enum.Parse(typeof(AppColor.AppColorType), appBackgroundColor, true);
                Android.Graphics.Color color = AppColor.GetColor(colorType);
                headerLayout.SetBackgroundColor(color);
                BaseActivity.SetStatusBarAndNavigationColor(this, color);
            }
        }
        async void tvBack_Click(object sender, EventArgs e)
        {
            imgArrow.SetImageResource(Resource.Drawable.Back_arrowblack);
            RunOnUiThread(() =>
            {
                imgArrow.SetImageResource(Resource.Drawable.Back_arrow);
                Finish();
            });
        }

    }
    [Activity]
    public class BaseMenuActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

        }
    }

}
