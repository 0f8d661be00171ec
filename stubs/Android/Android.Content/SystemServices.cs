// Stands in for the system services a context hands out by name (Context.GetSystemService): one instance of
// each per process, as on a phone.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public abstract partial class Context
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";
        public const string AudioService = "audio";
        public const string SensorService = "sensor";
        public const string PowerService = "power";
        public const string ClipboardService = "clipboard";
        public const string NotificationService = "notification";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";
    }

    internal static class SystemServices
    {
        private static readonly Dictionary<string, Java.Lang.Object> Shared = new Dictionary<string, Java.Lang.Object>();

        public static Java.Lang.Object Get(string name, Context context)
        {
            if (name == Context.LayoutInflaterService)
                return Android.Views.LayoutInflater.From(context);
            lock (Shared)
            {
                if (!Shared.TryGetValue(name, out var service))
                {
                    service = Make(name);
                    if (service != null)
                        Shared[name] = service;
                }
                return service;
            }
        }

        public static Java.Lang.Object Get(Type type, Context context)
        {
            foreach (var name in new[] { Context.InputMethodService, Context.AudioService, Context.SensorService, Context.PowerService,
                         Context.ClipboardService, Context.NotificationService, Context.VibratorService, Context.WindowService })
            {
                var s = Get(name, context);
                if (type.IsInstanceOfType(s))
                    return s;
            }
            return null;
        }

        private static Java.Lang.Object Make(string name)
        {
            switch (name)
            {
                case Context.InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case Context.AudioService: return new Android.Media.AudioManager();
                case Context.SensorService: return Android.Hardware.SensorManager.Instance;
                case Context.PowerService: return new Android.OS.PowerManager();
                case Context.ClipboardService: return new ClipboardManager();
                case Context.NotificationService: return Android.App.NotificationManager.Instance;
                case Context.VibratorService: return new Android.OS.Vibrator();
                case Context.WindowService: return Android.Views.WindowManagerImpl.Instance;
                default: return null;
            }
        }
    }
}
