/*
 * Records named app events through TrackEvent2. It always writes the event name to the Android
 * debug log under one tag and, only when no debugger is attached, also sends the name and
 * properties to App Center Analytics.
 */
using Android.Util;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using System.Diagnostics;

namespace Interface
{
    public class AppLoger
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            return;
        }

        public static void TrackEvent2(string name, IDictionary<string, string> properties = null)
        {
            if (!Debugger.IsAttached)
            {
                Log.Debug("Garvolor", "Event tracked: " + name);
                Analytics.TrackEvent(name, properties);
            }
            else
            {
                Log.Debug("Garvolor", "Event tracked: " + name);
            }
        }
    }
}
