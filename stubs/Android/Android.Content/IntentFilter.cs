// Stands in for Android.Content.IntentFilter: the actions a registered BroadcastReceiver is handed.
using System.Collections.Generic;

namespace Android.Content
{
    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action) => actions.Add(action);

        public bool HasAction(string action) => actions.Contains(action);
    }
}
