// Stands in for Android.App.Activity: a screen of the app. The host (ActivityHost) makes it from an Intent,
// runs its lifecycle (OnCreate, OnStart, OnResume, OnPause, OnStop, OnDestroy), hands it results, keys,
// touches, the back key and options-menu choices. SetContentView inflates the layout into the window's content;
// FindViewById looks there (null for an id the layout lacks).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Activity : ContextThemeWrapper
    {
        private Window window;

        public Activity() : base(Application.Context)
        {
        }

        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Intent Intent { get; set; } = new Intent();

        public Application Application => Application.Context as Application;

        public Window Window => window ?? (window = new Window(this));

        public IWindowManager WindowManager => Android.Views.WindowManagerImpl.Instance;

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual MenuInflater MenuInflater => new MenuInflater(this);

        public string Title { get; set; }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get => Title == null ? null : new Java.Lang.String(Title);
            set => Title = value?.ToString();
        }

        public void SetTitle(int titleId) => Title = GetString(titleId);

        public ActionBar ActionBar { get; } = new ActionBar();

        public ScreenOrientation RequestedOrientation { get; set; }

        public View CurrentFocus => Window.DecorView.FindFocus();

        public Activity Parent => null;

        public ComponentName CallingActivity => CallerForResult == null ? null : new ComponentName(PackageName, CallerForResult.GetType().FullName);

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; internal set; }

        public bool HasWindowFocus => ActivityHost.Current == this;

        // ---- state the host keeps ----

        internal Activity CallerForResult { get; set; }
        internal int RequestCode { get; set; } = -1;
        internal Result ResultCode { get; set; } = Result.Canceled;
        internal Intent ResultData { get; set; }
        internal LifecycleState State { get; set; }
        internal IMenu OptionsMenu { get; set; }
        internal bool NoHistory { get; set; }

        // ---- lifecycle ----

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        protected virtual void OnUserLeaveHint()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        }

        public virtual void OnAttachedToWindow()
        {
        }

        public virtual void OnUserInteraction()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        internal void DoCreate(Bundle state)
        {
            OnCreate(state);
            OnPostCreate(state);
        }

        internal void DoStart() => OnStart();
        internal void DoRestart() => OnRestart();

        internal void DoResume()
        {
            OnResume();
            OnPostResume();
        }

        internal void DoPause() => OnPause();
        internal void DoStop() => OnStop();
        internal void DoDestroy() => OnDestroy();
        internal void DoNewIntent(Intent intent) => OnNewIntent(intent);
        internal void DoActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void DoWindowFocusChanged(bool hasFocus) => OnWindowFocusChanged(hasFocus);

        // ---- content ----

        public virtual void SetContentView(int layoutResID)
        {
            Window.ContentParent.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Window.ContentParent, true);
        }

        public virtual void SetContentView(View view)
        {
            Window.ContentParent.RemoveAllViews();
            Window.ContentParent.AddView(view);
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Window.ContentParent.RemoveAllViews();
            Window.ContentParent.AddView(view, @params);
        }

        public void AddContentView(View view, ViewGroup.LayoutParams @params) => Window.ContentParent.AddView(view, @params);

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        // ---- starting others, results ----

        public override void StartActivity(Intent intent) => ActivityHost.Launch(intent, this, -1);

        public void StartActivity(Intent intent, Bundle options) => StartActivity(intent);

        public override void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityHost.Launch(intent, this, requestCode);

        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
            ResultData = null;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish() => ActivityHost.Finish(this);

        public void FinishAffinity() => ActivityHost.FinishAll();

        public void FinishAndRemoveTask() => Finish();

        public bool MoveTaskToBack(bool nonRoot)
        {
            ActivityHost.MoveToBack();
            return true;
        }

        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        public void Recreate() => ActivityHost.Recreate(this);

        public virtual void OnBackPressed() => Finish();

        public void RequestPermissions(string[] permissions, int requestCode) => ActivityHost.GrantPermissions(this, permissions, requestCode);

        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        // ---- threads ----

        /// <summary>Runs the action now on the UI thread; from another thread it is posted to the UI queue.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Enqueue(null, action, 0);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        // ---- input ----

        /// <summary>A key goes to the focused view first, then to OnKeyDown/OnKeyUp (Back ends in OnBackPressed).</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            OnUserInteraction();
            var focus = CurrentFocus;
            if (focus != null && focus.DispatchKeyEvent(e))
                return true;
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
                return true;
            return false;
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                OnBackPressed();
                return true;
            }
            return false;
        }

        public virtual bool OnKeyLongPress(Keycode keyCode, KeyEvent e) => false;

        /// <summary>A touch goes to the view under it (the host hands it the view's own DispatchTouchEvent); here only OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            OnUserInteraction();
            return OnTouchEvent(ev);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        // ---- options menu ----

        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);

        public virtual void InvalidateOptionsMenu() => OptionsMenu = null;

        public void OpenOptionsMenu() => ActivityHost.OpenOptionsMenu(this);

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        public void RegisterForContextMenu(View view)
        {
        }

        // ---- dialogs kept by the old managed-dialog API ----

        public void ShowDialog(int id)
        {
        }

        public ISharedPreferences GetPreferences(FileCreationMode mode) => GetSharedPreferences(GetType().Name, mode);
    }

    internal enum LifecycleState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    /// <summary>Stands in for Android.App.ActionBar: a title bar that keeps its title and whether it shows.</summary>
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d)
        {
        }
    }
}
