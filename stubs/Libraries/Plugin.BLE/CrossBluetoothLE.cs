// Stands in for Plugin.BLE (CrossBluetoothLE and its adapter): the stand-in phone has no Bluetooth hardware, so a
// scan finds nothing unless the host has put a device in range (Adapter.DevicesInRange). Such a device's
// characteristics can send values (Characteristic.Update), as a scanner in BLE mode sends each scanned code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new BluetoothLE();

        private sealed class BluetoothLE : IBluetoothLE
        {
            public bool IsOn => true;

            public IAdapter Adapter { get; } = new Adapter();
        }
    }

    /// <summary>The phone's Bluetooth adapter: scans report the devices the host put in range.</summary>
    public class Adapter : IAdapter
    {
        private readonly List<IDevice> connected = new List<IDevice>();

        /// <summary>Devices a scan finds (the host supplies them).</summary>
        public List<IDevice> DevicesInRange { get; } = new List<IDevice>();

        public int ScanTimeout { get; set; } = 10000;

        public IReadOnlyList<IDevice> ConnectedDevices => connected;

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;

        public event EventHandler<DeviceEventArgs> DeviceDisconnected;

        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        public Task StartScanningForDevicesAsync()
        {
            foreach (var device in DevicesInRange.ToArray())
                DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        public Task ConnectToDeviceAsync(IDevice device)
        {
            if (!DevicesInRange.Contains(device))
                throw new InvalidOperationException($"Device {device?.Name} is out of range");
            if (!connected.Contains(device))
                connected.Add(device);
            return Task.CompletedTask;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            if (connected.Remove(device))
                DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        /// <summary>A connected device goes out of range.</summary>
        public void LoseConnection(IDevice device)
        {
            DevicesInRange.Remove(device);
            if (connected.Remove(device))
                DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = device, ErrorMessage = "Connection lost" });
        }
    }

    /// <summary>A device the host puts in range, with its services.</summary>
    public class Device : IDevice
    {
        public Device(string name, params IService[] services)
        {
            Name = name;
            Services = new List<IService>(services);
        }

        public Guid Id { get; } = Guid.NewGuid();

        public string Name { get; }

        public List<IService> Services { get; }

        public Task<IReadOnlyList<IService>> GetServicesAsync() => Task.FromResult<IReadOnlyList<IService>>(Services.ToArray());
    }

    public class Service : IService
    {
        public Service(params ICharacteristic[] characteristics) => Characteristics = new List<ICharacteristic>(characteristics);

        public Guid Id { get; } = Guid.NewGuid();

        public List<ICharacteristic> Characteristics { get; }

        public Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync() =>
            Task.FromResult<IReadOnlyList<ICharacteristic>>(Characteristics.ToArray());
    }

    public class Characteristic : ICharacteristic
    {
        private bool updating;

        public Guid Id { get; } = Guid.NewGuid();

        public bool CanUpdate { get; set; } = true;

        public byte[] Value { get; private set; }

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public Task StartUpdatesAsync()
        {
            updating = true;
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync()
        {
            updating = false;
            return Task.CompletedTask;
        }

        /// <summary>The device sends a value: kept, and raised to listeners once updates are started.</summary>
        public void Update(byte[] value)
        {
            Value = value;
            if (updating)
                ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs { Characteristic = this });
        }
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IBluetoothLE
    {
        bool IsOn { get; }

        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        int ScanTimeout { get; set; }

        IReadOnlyList<IDevice> ConnectedDevices { get; }

        event EventHandler<DeviceEventArgs> DeviceDiscovered;

        event EventHandler<DeviceEventArgs> DeviceDisconnected;

        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;

        Task StartScanningForDevicesAsync();

        Task ConnectToDeviceAsync(IDevice device);

        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }

        string Name { get; }

        Task<IReadOnlyList<IService>> GetServicesAsync();
    }

    public interface IService
    {
        Guid Id { get; }

        Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync();
    }

    public interface ICharacteristic
    {
        Guid Id { get; }

        bool CanUpdate { get; }

        byte[] Value { get; }

        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        Task StartUpdatesAsync();

        Task StopUpdatesAsync();
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    public class DeviceEventArgs : System.EventArgs
    {
        public Contracts.IDevice Device { get; set; }
    }

    public class DeviceErrorEventArgs : DeviceEventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public Contracts.ICharacteristic Characteristic { get; set; }
    }
}
