// Stands in for Android.App.Application: the app's process-wide context. Its static DataFolder and
// AppPackageName are the host's settings: where the phone's storage lives on this machine, and the package
// whose private folder the app uses. Registered IActivityLifecycleCallbacks hear of every activity's lifecycle.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        private static Context context;
        private readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() : base((Context)null)
        {
            context = this;
        }

        public Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
            context = this;
        }

        /// <summary>The running application; a plain one is made if the host has created none.</summary>
        public static Context Context => context ?? new Application();

        /// <summary>The phone's storage on this machine.</summary>
        public static string DataFolder { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), ".device");

        public static string AppPackageName { get; set; } = "com.example.app";

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public virtual void OnTrimMemory(TrimMemory level)
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (callbacks)
                callbacks.Add(callback);
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (callbacks)
                callbacks.Remove(callback);
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] all;
            lock (callbacks)
                all = callbacks.ToArray();
            foreach (var c in all)
                call(c);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public enum TrimMemory
    {
        Complete = 80,
        Moderate = 60,
        Background = 40,
        UiHidden = 20,
        RunningCritical = 15,
        RunningLow = 10,
        RunningModerate = 5,
    }
}
