// Stands in for the part of Android that runs an app: the process start (the [Application] class and its
// OnCreate), the activity stack and its lifecycle, the UI thread's queue, and what is on the screen (activities,
// dialogs, popups, toasts). The device (stubs/Device) and tests drive the app through this class:
//   ActivityHost.StartApp(appAssembly)          make this thread the UI thread, create the application
//   ActivityHost.StartActivity("Name", extras)  what `am start` does; StartLauncher() the MainLauncher activity
//   ActivityHost.Pump()                         run the UI queue until it is idle
//   Current, Stack, Dialogs, Popups, TakeToasts()
//   FindView("idName"), Tap(view), TypeText(view, text), Key(Keycode), ClickItem(list, n), HoldItem(list, n), PressDialogButton(text),
//   PressDialogItem(n), Back(), Menu(title)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static class ActivityHost
    {
        private static readonly List<Activity> stack = new List<Activity>();
        private static readonly List<Dialog> dialogs = new List<Dialog>();
        private static readonly List<object> popups = new List<object>();
        private static readonly List<Intent> outside = new List<Intent>();
        private static readonly List<Service> services = new List<Service>();
        private static Assembly appAssembly;

        /// <summary>The app's assembly (its activities, its Resource class, its resources beside it).</summary>
        public static Assembly AppAssembly
        {
            get
            {
                if (appAssembly != null)
                    return appAssembly;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!assembly.IsDynamic && assembly.GetCustomAttributes<ResourceDesignerAttribute>().Any(a => a.IsApplication))
                        return assembly;
                }
                return null;
            }
            set
            {
                appAssembly = value;
                ResourceTable.Reset();
            }
        }

        public static Application Application { get; private set; }

        /// <summary>The activity on top (the one the user sees), or null.</summary>
        public static Activity Current
        {
            get
            {
                lock (stack)
                    return stack.LastOrDefault(a => !a.IsFinishing);
            }
        }

        public static IReadOnlyList<Activity> Stack
        {
            get
            {
                lock (stack)
                    return stack.ToList();
            }
        }

        /// <summary>Dialogs showing, oldest first.</summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get
            {
                lock (dialogs)
                    return dialogs.ToList();
            }
        }

        /// <summary>Popup menus and popup windows showing, oldest first.</summary>
        public static IReadOnlyList<object> Popups
        {
            get
            {
                lock (popups)
                    return popups.ToList();
            }
        }

        /// <summary>Intents for things outside the app (a web page, an e-mail, a share), as the app sent them.</summary>
        public static IReadOnlyList<Intent> OutsideIntents
        {
            get
            {
                lock (outside)
                    return outside.ToList();
            }
        }

        /// <summary>The pending request for an outside result (speech recognition ...): the host answers it with DeliverOutsideResult.</summary>
        public static (Activity Caller, int RequestCode, Intent Intent)? PendingOutsideRequest { get; private set; }

        /// <summary>Makes the calling thread the UI thread and creates the app's [Application] class (OnCreate).</summary>
        public static Application StartApp(Assembly app)
        {
            AppAssembly = app;
            Looper.PrepareMainLooper();
            var type = app.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null)
                       ?? typeof(Application);
            Application = (Application)Create(type);
            Application.OnCreate();
            return Application;
        }

        private static object Create(Type type)
        {
            var plain = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (plain != null)
                return plain.Invoke(null);
            var jni = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (jni != null)
                return jni.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer });
            throw new MissingMethodException(type.FullName + " has no constructor the host can call");
        }

        /// <summary>The app's activities by their [Activity] attribute.</summary>
        public static IEnumerable<(Type Type, ActivityAttribute Attribute)> Activities =>
            (AppAssembly?.GetTypes() ?? new Type[0])
            .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => (t, t.GetCustomAttribute<ActivityAttribute>()))
            .Where(p => p.Item2 != null);

        /// <summary>An activity type by class name, full name or its [Activity(Name=...)], ignoring case.</summary>
        public static Type FindActivity(string name) =>
            Activities.Select(a => a.Type).FirstOrDefault(t =>
                string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(t.GetCustomAttribute<ActivityAttribute>().Name, name, StringComparison.OrdinalIgnoreCase));

        public static Type LauncherActivity => Activities.FirstOrDefault(a => a.Attribute.MainLauncher).Type;

        public static void StartLauncher()
        {
            var launcher = LauncherActivity ?? throw new InvalidOperationException("The app has no MainLauncher activity");
            Launch(new Intent(Application, launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask), null, -1);
        }

        /// <summary>What `am start` does: the activity by name, string extras (numbers and true/false are read as such by the getters).</summary>
        public static void StartActivity(string name, IDictionary<string, string> extras = null)
        {
            var type = FindActivity(name) ?? throw new ArgumentException("No activity " + name);
            var intent = new Intent(Application, type);
            foreach (var e in extras ?? new Dictionary<string, string>())
                intent.PutExtra(e.Key, e.Value);
            Launch(intent, null, -1);
        }

        /// <summary>Runs the UI queue until idle (see Looper.Pump).</summary>
        public static int Pump(int quietMillis = 100, int maxMillis = 10000) => Looper.MainLooper.Pump(quietMillis, maxMillis);

        // ---- activity lifecycle ----

        internal static void Launch(Intent intent, Activity caller, int requestCode)
        {
            Looper.MainLooper.Enqueue(null, () => DoLaunch(intent, caller, requestCode), 0);
        }

        private static void DoLaunch(Intent intent, Activity caller, int requestCode)
        {
            var type = intent.Component;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                lock (outside)
                    outside.Add(intent);
                Android.Util.Log.Info("ActivityHost", "Outside the app: " + intent);
                if (requestCode >= 0 && caller != null)
                    PendingOutsideRequest = (caller, requestCode, intent);
                return;
            }

            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var previous = Current;

            if ((intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0)
            {
                foreach (var a in Stack)
                    a.IsFinishing = true;
            }
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0 || attribute?.LaunchMode == LaunchMode.SingleTask || attribute?.LaunchMode == LaunchMode.SingleInstance)
            {
                // A single-task or single-instance activity that exists is brought back with the new intent, as with ClearTop and SingleTop.
                var existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var a in Stack.SkipWhile(a => a != existing).Skip(1))
                        a.IsFinishing = true;
                    if ((intent.Flags & ActivityFlags.SingleTop) != 0 || (attribute != null && attribute.LaunchMode != LaunchMode.Multiple))
                    {
                        if (previous != existing)
                            previous?.Pause();
                        existing.DoNewIntent(intent);
                        existing.Intent = intent;
                        Bring(existing, previous);
                        Sweep();
                        return;
                    }
                    existing.IsFinishing = true;
                }
            }
            else if (previous != null && previous.GetType() == type
                     && ((intent.Flags & ActivityFlags.SingleTop) != 0 || attribute?.LaunchMode == LaunchMode.SingleTop))
            {
                previous.Pause();
                previous.DoNewIntent(intent);
                previous.Intent = intent;
                previous.Resume();
                return;
            }

            previous?.Pause();
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            activity.Title = attribute?.Label;
            activity.NoHistory = attribute?.NoHistory == true || (intent.Flags & ActivityFlags.NoHistory) != 0;
            if (requestCode >= 0 && caller != null)
            {
                activity.CallerForResult = caller;
                activity.RequestCode = requestCode;
            }
            lock (stack)
                stack.Add(activity);
            activity.DoCreate(null);
            activity.State = LifecycleState.Created;
            Application?.Dispatch(c => c.OnActivityCreated(activity, null));
            if (activity.IsFinishing)
            {
                Sweep();
                return;
            }
            activity.DoStart();
            activity.State = LifecycleState.Started;
            Application?.Dispatch(c => c.OnActivityStarted(activity));
            activity.Resume();
            if (previous != null && previous != activity)
            {
                previous.Stop();
                if (previous.NoHistory)
                    previous.IsFinishing = true;
            }
            Sweep();
        }

        private static void Bring(Activity target, Activity previous)
        {
            if (target.State == LifecycleState.Stopped)
            {
                target.DoRestart();
                target.DoStart();
                target.State = LifecycleState.Started;
                Application?.Dispatch(c => c.OnActivityStarted(target));
            }
            target.Resume();
            if (previous != null && previous != target)
                previous.Stop();
        }

        private static void Pause(this Activity a)
        {
            if (a.State != LifecycleState.Resumed)
                return;
            a.DoPause();
            a.State = LifecycleState.Paused;
            Application?.Dispatch(c => c.OnActivityPaused(a));
            a.DoWindowFocusChanged(false);
        }

        private static void Resume(this Activity a)
        {
            a.DoResume();
            a.State = LifecycleState.Resumed;
            Application?.Dispatch(c => c.OnActivityResumed(a));
            a.DoWindowFocusChanged(true);
        }

        private static void Stop(this Activity a)
        {
            if (a.State == LifecycleState.Stopped || a.State == LifecycleState.Destroyed)
                return;
            a.Pause();
            a.DoStop();
            a.State = LifecycleState.Stopped;
            Application?.Dispatch(c => c.OnActivityStopped(a));
        }

        private static void Destroy(this Activity a)
        {
            if (a.State == LifecycleState.Destroyed)
                return;
            a.Stop();
            a.DoDestroy();
            a.State = LifecycleState.Destroyed;
            a.IsDestroyed = true;
            Application?.Dispatch(c => c.OnActivityDestroyed(a));
            foreach (var d in Dialogs.Where(d => d.Context == a))
                DialogGone(d);
        }

        /// <summary>Destroys finishing activities; the top one left is brought back with any result for it.</summary>
        private static void Sweep()
        {
            var finishing = Stack.Where(a => a.IsFinishing).ToList();
            if (finishing.Count == 0)
                return;
            var top = Current;
            foreach (var f in finishing)
                f.Pause();
            foreach (var f in finishing)
            {
                if (f.CallerForResult != null && !f.CallerForResult.IsFinishing)
                    f.CallerForResult.DoActivityResult(f.RequestCode, f.ResultCode, f.ResultData);
            }
            if (top != null && top.State != LifecycleState.Resumed)
                Bring(top, null);
            foreach (var f in finishing)
            {
                f.Destroy();
                lock (stack)
                    stack.Remove(f);
            }
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Looper.MainLooper.Enqueue(null, Sweep, 0);
        }

        internal static void FinishAll()
        {
            foreach (var a in Stack)
                a.IsFinishing = true;
            Looper.MainLooper.Enqueue(null, Sweep, 0);
        }

        internal static void MoveToBack() => Looper.MainLooper.Enqueue(null, () => Current?.Stop(), 0);

        internal static void Recreate(Activity activity) => Looper.MainLooper.Enqueue(null, () =>
        {
            var intent = activity.Intent;
            activity.IsFinishing = true;
            DoLaunch(intent, activity.CallerForResult, activity.RequestCode);
        }, 0);

        /// <summary>Answers the pending outside request (e.g. the speech recogniser's phrases) with a result.</summary>
        public static bool DeliverOutsideResult(Result resultCode, Intent data)
        {
            var pending = PendingOutsideRequest;
            if (pending == null)
                return false;
            PendingOutsideRequest = null;
            Looper.MainLooper.Enqueue(null, () => pending.Value.Caller.DoActivityResult(pending.Value.RequestCode, resultCode, data), 0);
            return true;
        }

        internal static void GrantPermissions(Activity activity, string[] permissions, int requestCode) =>
            Looper.MainLooper.Enqueue(null, () => activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => Permission.Granted).ToArray()), 0);

        // ---- services ----

        internal static ComponentName StartService(Intent intent, Context context)
        {
            if (intent.Component == null || !typeof(Service).IsAssignableFrom(intent.Component))
                return null;
            Looper.MainLooper.Enqueue(null, () =>
            {
                var service = services.FirstOrDefault(s => s.GetType() == intent.Component);
                if (service == null)
                {
                    service = (Service)Create(intent.Component);
                    services.Add(service);
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, services.Count);
            }, 0);
            return new ComponentName(Application.AppPackageName, intent.Component.FullName);
        }

        internal static bool StopService(Intent intent)
        {
            var service = services.FirstOrDefault(s => s.GetType() == intent.Component);
            if (service == null)
                return false;
            services.Remove(service);
            service.OnDestroy();
            return true;
        }

        // ---- dialogs, popups, toasts ----

        internal static void DialogShown(Dialog dialog)
        {
            lock (dialogs)
                if (!dialogs.Contains(dialog))
                    dialogs.Add(dialog);
        }

        internal static void DialogGone(Dialog dialog)
        {
            lock (dialogs)
                dialogs.Remove(dialog);
        }

        internal static void PopupShown(object popup)
        {
            lock (popups)
                if (!popups.Contains(popup))
                    popups.Add(popup);
        }

        internal static void PopupGone(object popup)
        {
            lock (popups)
                popups.Remove(popup);
        }

        /// <summary>Toasts shown since the last call.</summary>
        public static IList<string> TakeToasts()
        {
            lock (Toast.Shown)
            {
                var all = Toast.Shown.ToList();
                Toast.Shown.Clear();
                return all;
            }
        }

        // ---- input ----

        /// <summary>The top window's root view: a popup window, a dialog, or the current activity.</summary>
        public static View TopView
        {
            get
            {
                var popup = Popups.OfType<PopupWindow>().LastOrDefault();
                if (popup?.ContentView != null)
                    return popup.ContentView;
                var dialog = Dialogs.LastOrDefault();
                if (dialog != null)
                    return dialog.Window.DecorView;
                return Current?.Window.DecorView;
            }
        }

        /// <summary>The view with this id name (resources.txt) in the top window, else in the activity; null when none has it.</summary>
        public static View FindView(string idName)
        {
            var id = ResourceTable.IdOf("id", idName);
            if (id == 0)
                return null;
            // A view that is shown comes first (a list row's button before the same id in a row that is hidden).
            var found = Shown(TopView, id) ?? TopView?.FindViewById(id);
            return found ?? Current?.FindViewById(id);
        }

        private static View Shown(View view, int id)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return null;
            if (view.Id == id)
                return view;
            (view as AdapterView)?.EnsureItemViews();
            for (int i = 0; view is ViewGroup group && i < group.ChildCount; i++)
            {
                var found = Shown(group.GetChildAt(i), id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static string IdName(View view) => view.Id == View.NoId ? null : ResourceTable.NameOf(view.Id);

        /// <summary>A tap: a touch down and up through the view's touch handling (a click when nothing consumes it).</summary>
        public static void Tap(View view)
        {
            Current?.OnUserInteraction();
            var now = System.Environment.TickCount;
            var down = MotionEvent.Obtain(now, now, MotionEventActions.Down, view.Width / 2f, view.Height / 2f, 0);
            var up = MotionEvent.Obtain(now, now + 50, MotionEventActions.Up, view.Width / 2f, view.Height / 2f, 0);
            // As on a phone, a touch that the view does not take (an icon inside a clickable row cell) goes to the view around it.
            while (!view.DispatchTouchEvent(down) && view.Parent is View parent)
                view = parent;
            view.DispatchTouchEvent(up);
        }

        /// <summary>Focuses a text field and sets its text, as typing into it does.</summary>
        public static void TypeText(View view, string text)
        {
            view.RequestFocus();
            if (view is TextView tv)
                tv.Text = text;
        }

        /// <summary>A key pressed and released, through the current activity's DispatchKeyEvent.</summary>
        public static void Key(Keycode code)
        {
            var activity = Current;
            if (activity == null)
                return;
            activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, code));
            activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, code));
        }

        /// <summary>Text typed as key events, one character after another (how a wedge barcode scanner types), then Enter.</summary>
        public static void KeyText(string text, bool enter = true)
        {
            foreach (var c in text)
                Key(KeyEvent.KeycodeFor(c));
            if (enter)
                Key(Keycode.Enter);
        }

        /// <summary>Clicks item n of a list or grid, or selects it in a spinner.</summary>
        public static bool ClickItem(AdapterView list, int position)
        {
            list.EnsureItemViews();
            if (position < 0 || position >= list.Count)
                return false;
            if (list is AbsSpinner spinner)
            {
                spinner.SetSelection(position);
                return true;
            }
            // A list does not click a row that its adapter disables.
            if (list.RawAdapter is IListAdapter adapter && !adapter.IsEnabled(position))
                return false;
            var view = list.GetChildAt(position);
            // A row that takes its own clicks (its adapter's handler on the row view) gets the tap, not the list, as on Android.
            if (view != null && view.HasOnClickListeners)
                return view.PerformClick();
            return list.PerformItemClick(view, position, list.GetItemIdAtPosition(position));
        }

        /// <summary>A long press on the item at the position; false when there is none or nothing handles it.</summary>
        public static bool HoldItem(AdapterView list, int position)
        {
            list.EnsureItemViews();
            return position >= 0 && position < list.Count && list.PerformItemLongClick(list.GetChildAt(position), position, list.GetItemIdAtPosition(position));
        }

        /// <summary>The back key: closes the top popup or dialog, else goes to the activity.</summary>
        public static void Back()
        {
            var popup = Popups.LastOrDefault();
            if (popup != null)
            {
                (popup as PopupMenu)?.Dismiss();
                (popup as PopupWindow)?.Dismiss();
                return;
            }
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                dialog.OnBackPressed();
                return;
            }
            Key(Keycode.Back);
        }

        /// <summary>Presses a button (by its text) of the top dialog.</summary>
        public static bool PressDialogButton(string text) => Dialogs.LastOrDefault() is AlertDialog a && a.PressButton(text);

        public static bool PressDialogItem(int which) => Dialogs.LastOrDefault() is AlertDialog a && a.PressItem(which);

        /// <summary>The current activity's options menu, made (OnCreateOptionsMenu, OnPrepareOptionsMenu) when first asked for.</summary>
        public static IMenu OptionsMenu(Activity activity)
        {
            if (activity.OptionsMenu == null)
            {
                var menu = new Menu();
                if (activity.OnCreateOptionsMenu(menu))
                    activity.OptionsMenu = menu;
            }
            if (activity.OptionsMenu != null)
                activity.OnPrepareOptionsMenu(activity.OptionsMenu);
            return activity.OptionsMenu;
        }

        internal static void OpenOptionsMenu(Activity activity) => OptionsMenu(activity);

        /// <summary>Chooses an item, by its title, of the top popup menu, else of the current activity's options menu.</summary>
        public static bool Menu(string title)
        {
            if (Popups.LastOrDefault() is PopupMenu popup)
                return popup.Choose(title);
            var activity = Current;
            var menu = activity == null ? null : OptionsMenu(activity) as Menu;
            var item = menu?.Items.FirstOrDefault(i => string.Equals(i.TitleFormatted, title, StringComparison.OrdinalIgnoreCase) && i.IsVisible);
            if (item == null || !item.IsEnabled)
                return false;
            activity.OnMenuItemSelected(0, item);
            return true;
        }

        /// <summary>Forgets every activity, dialog and popup (between tests); the activities are destroyed first, so that
        /// none of an earlier run stays hooked to the app's singletons (the watch, the engine's events). The run's process
        /// ends with it: its [Application] hears none of this, as work it would start (a delayed "gone to the background"
        /// for the watch) would reach the next run's shared state.</summary>
        public static void Reset()
        {
            Application = null;
            foreach (var a in Stack.Reverse())
                a.Destroy();
            lock (stack)
                stack.Clear();
            lock (dialogs)
                dialogs.Clear();
            lock (popups)
                popups.Clear();
            lock (outside)
                outside.Clear();
            services.Clear();
            Android.Hardware.SensorManager.Reset();
            PendingOutsideRequest = null;
        }
    }
}
