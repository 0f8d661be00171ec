// Stands in for Android.Content.Intent and ActivityFlags: an action, a target component, flags and extras.
using System.Collections.Generic;

namespace Android.Content
{
    [System.Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        public ComponentName Component { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            extras[name] = value;
            return this;
        }

        public long GetLongExtra(string name, long defaultValue) =>
            extras.TryGetValue(name, out var value) && value is long l ? l : defaultValue;
    }
}
