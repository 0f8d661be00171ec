using System;
using System.IO;
using Android.App;
using Interface;
using Xunit;

namespace Tests
{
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
            // Part 004 looks its drawables up in the app's generated Resource class: load the app beside it.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(AmazonPriceChecker_mono.Resource).TypeHandle);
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
