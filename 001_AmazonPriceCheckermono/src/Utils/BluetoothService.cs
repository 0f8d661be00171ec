using Interface;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// Connects to a barcode scanner in Bluetooth BLE mode and hands each scanned code to the
    /// callback. The last scanner's name is kept so that the next start reconnects to it.
    /// </summary>
    public class BluetoothService
    {
        private const string LastScannerKey = "LastBLEScanner";
        private const int ScanTimeoutMs = 5000;

        private readonly Action<string> barcodeCallback;
        private readonly Dictionary<string, IDevice> discovered = new Dictionary<string, IDevice>();
        private IDevice connectedDevice;

        public event Action<string> BLEConnectionEstablished;
        public event Action<string> BLEConnectionLost;
        public event EventHandler<string> ConnectionStatusChanged;

        private static IAdapter Adapter => CrossBluetoothLE.Current.Adapter;

        public BluetoothService(Action<string> barcodeCallback)
        {
            this.barcodeCallback = barcodeCallback;
            Adapter.DeviceConnectionLost += (s, e) => OnDeviceLost(e.Device);
            Adapter.DeviceDisconnected += (s, e) => OnDeviceLost(e.Device);
        }

        public bool HasLastBLEScanner => !string.IsNullOrEmpty(LastScannerName);

        private static string LastScannerName
        {
            get => Xamarin.Essentials.Preferences.Get(LastScannerKey, string.Empty);
            set => Xamarin.Essentials.Preferences.Set(LastScannerKey, value ?? string.Empty);
        }

        /// <summary>
        /// The connected scanner's name, or empty.
        /// </summary>
        public string BLEScanner() => connectedDevice?.Name ?? string.Empty;

        /// <summary>
        /// Looks for BLE devices for a few seconds and lists the named ones.
        /// </summary>
        public async Task<(bool? IsSuccessful, string Message, List<string> DeviceNames)> SearchBLEPeripheralAsync()
        {
            if (!CrossBluetoothLE.Current.IsOn)
                return (false, "Bluetooth is off. Please turn on Bluetooth.", null);
            discovered.Clear();
            EventHandler<DeviceEventArgs> onDiscovered = (s, e) =>
            {
                if (!string.IsNullOrEmpty(e.Device?.Name))
                    discovered[e.Device.Name] = e.Device;
            };
            Adapter.DeviceDiscovered += onDiscovered;
            try
            {
                Adapter.ScanTimeout = ScanTimeoutMs;
                await Adapter.StartScanningForDevicesAsync();
            }
            finally
            {
                Adapter.DeviceDiscovered -= onDiscovered;
            }
            var names = discovered.Keys.ToList();
            if (names.Count == 0)
                return (false, "Can not find any BLE scanner.", names);
            return (true, string.Empty, names);
        }

        /// <summary>
        /// Reconnects to the last scanner when it is found; otherwise lists what was found so the
        /// user can pick one (IsConnected is then null).
        /// </summary>
        public async Task<(bool? IsConnected, string Message, List<string> PossibleBLEName)> ConnectToBLEScanner()
        {
            var (found, message, names) = await SearchBLEPeripheralAsync();
            if (found != true)
                return (false, message, names);
            if (HasLastBLEScanner && names.Contains(LastScannerName))
            {
                var (connected, connectMessage) = await ConnectToDeviceAsync(LastScannerName);
                return (connected, connectMessage, names);
            }
            return (null, string.Empty, names);
        }

        public async Task ConnectToLastBLEScannerAsync()
        {
            try
            {
                var (found, _, names) = await SearchBLEPeripheralAsync();
                if (found == true && names.Contains(LastScannerName))
                    await ConnectToDeviceAsync(LastScannerName);
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("ConnectToLastBLEScannerAsync", ex);
            }
        }

        /// <summary>
        /// Connects to a device found by the last search and listens to every characteristic that
        /// notifies: a scanner sends each code that way.
        /// </summary>
        public async Task<(bool IsConnected, string Message)> ConnectToDeviceAsync(string deviceName)
        {
            if (!discovered.TryGetValue(deviceName ?? string.Empty, out var device))
                return (false, $"BLE Scanner {deviceName} is not found");
            try
            {
                ConnectionStatusChanged?.Invoke(this, $"Connecting to {deviceName}...");
                await Adapter.ConnectToDeviceAsync(device);
                foreach (var service in await device.GetServicesAsync())
                {
                    foreach (var characteristic in await service.GetCharacteristicsAsync())
                    {
                        if (!characteristic.CanUpdate) continue;
                        characteristic.ValueUpdated += Characteristic_ValueUpdated;
                        await characteristic.StartUpdatesAsync();
                    }
                }
                connectedDevice = device;
                LastScannerName = deviceName;
                BLEConnectionEstablished?.Invoke(deviceName);
                return (true, $"BLE Scanner {deviceName} is connected");
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("ConnectToDeviceAsync", ex);
                return (false, $"Can not connect to {deviceName}: {ex.Message}");
            }
        }

        public async void DisconnectBLEDeviceAsync()
        {
            var device = connectedDevice;
            if (device == null) return;
            try
            {
                await Adapter.DisconnectDeviceAsync(device);
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("DisconnectBLEDeviceAsync", ex);
            }
        }

        private void Characteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            var value = e.Characteristic?.Value;
            if (value == null || value.Length == 0) return;
            var barcode = Encoding.ASCII.GetString(value).Trim('\r', '\n', ' ', '\0');
            if (!string.IsNullOrEmpty(barcode))
                barcodeCallback?.Invoke(barcode);
        }

        private void OnDeviceLost(IDevice device)
        {
            if (device == null || connectedDevice == null || device.Id != connectedDevice.Id) return;
            connectedDevice = null;
            BLEConnectionLost?.Invoke(device.Name);
        }
    }
}
