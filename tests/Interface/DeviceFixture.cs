using System;
using System.IO;
using Android.App;
using Interface;
using Xunit;

// The app's generated Resource class that part 004 looks its drawables up in (the app itself is not built here):
// the one drawable its trigger categories name.
[assembly: Android.Runtime.ResourceDesigner("Tests.AppResource", IsApplication = true)]

namespace Tests
{
    public partial class AppResource
    {
        public partial class Drawable
        {
            public const int icon114 = 0x7f020001;
        }
    }

    /// <summary>
    /// The phone's storage in a temporary folder, with the app's context and main screen set as the
    /// app sets them. Part 004 keeps its paths and singletons in static state, so every test that
    /// touches it shares this one device and runs in the "device" collection, one at a time.
    /// </summary>
    public sealed class DeviceFixture : IDisposable
    {
        public DeviceFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
            Application.DataFolder = DataFolder;
            PreferenceClass.ApplicationContext = Application.Context;
            StaticHolder.MainUI = new Activity();
        }

        public string DataFolder { get; }

        public void Dispose()
        {
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }
}
