// Stands in for SocketMobile.Capture's CaptureHelper (Socket Mobile barcode scanner SDK): the link between
// the app and the paired scanners. Opening always succeeds on this machine; a scanner arrives, leaves or
// reads a barcode when the device calls Arrive, Remove or Decode, and the matching event is raised.
using System;
using System.Text;
using System.Threading.Tasks;

namespace SocketMobile.Capture
{
    public class CaptureHelper
    {
        /// <summary>The open call's result when the capture service is reached.</summary>
        public const long NoError = 0;

        public event EventHandler<DeviceArgs> DeviceArrival;

        public event EventHandler<DeviceArgs> DeviceRemoval;

        public event EventHandler<DecodedDataArgs> DecodedData;

        public bool DoNotUseWebSocket { get; set; }

        public bool IsOpen { get; private set; }

        public Task<long> OpenAsync(string appId, string developerId, string appKey)
        {
            IsOpen = true;
            return Task.FromResult(NoError);
        }

        public Task<long> CloseAsync()
        {
            IsOpen = false;
            return Task.FromResult(NoError);
        }

        /// <summary>A scanner connects (called by the device); nothing is raised while the helper is closed.</summary>
        public CaptureHelperDevice Arrive(string name, int batteryPercentage)
        {
            var device = new CaptureHelperDevice(name, batteryPercentage);
            if (IsOpen)
                DeviceArrival?.Invoke(this, new DeviceArgs(device));
            return device;
        }

        /// <summary>A scanner disconnects (called by the device).</summary>
        public void Remove(CaptureHelperDevice device)
        {
            if (IsOpen)
                DeviceRemoval?.Invoke(this, new DeviceArgs(device));
        }

        /// <summary>A scanner reads a barcode (called by the device).</summary>
        public void Decode(string data)
        {
            if (IsOpen)
                DecodedData?.Invoke(this, new DecodedDataArgs(new DecodedData(Encoding.UTF8.GetBytes(data))));
        }

        public class DeviceArgs : EventArgs
        {
            public DeviceArgs(CaptureHelperDevice device)
            {
                CaptureDevice = device;
            }

            public CaptureHelperDevice CaptureDevice { get; }
        }

        public class DecodedDataArgs : EventArgs
        {
            public DecodedDataArgs(DecodedData data)
            {
                DecodedData = data;
            }

            public DecodedData DecodedData { get; }
        }
    }

    /// <summary>A connected scanner: its name and battery level.</summary>
    public class CaptureHelperDevice
    {
        private readonly DeviceInfo info;
        private readonly int batteryPercentage;

        public CaptureHelperDevice(string name, int batteryPercentage)
        {
            info = new DeviceInfo { Name = name };
            this.batteryPercentage = batteryPercentage;
        }

        public DeviceInfo GetDeviceInfo() => info;

        public Task<BatteryLevelResult> GetBatteryLevelAsync() => Task.FromResult(new BatteryLevelResult { Percentage = batteryPercentage });

        public class DeviceInfo
        {
            public string Name { get; set; }
        }

        public class BatteryLevelResult
        {
            public int Percentage { get; set; }
        }
    }

    /// <summary>The bytes a scanner read.</summary>
    public class DecodedData
    {
        public DecodedData(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }

        public string DataToUTF8String => Encoding.UTF8.GetString(Data);
    }
}
