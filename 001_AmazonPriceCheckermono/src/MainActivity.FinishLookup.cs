using System.Collections.Generic;
using System.Threading.Tasks;
using AmazonPriceChecker_mono.Utils;
using Interface;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity
    {
        /// <summary>
        /// Shows the results FinishLookup stored: a missing result becomes one error item, several
        /// results open the picker, and a single result is displayed.
        /// </summary>
        private void FinishLookupUI()
        {
            StopLiveSearchButtonFlashing();
            if (_itemreturninfos == null || _itemreturninfos.Length == 0 || _itemreturninfos[0] == null)
            {
                _itemreturninfos = new ItemReturnInfo[]
                {
                    new ItemReturnInfo
                    {
                        InputBarcode = StaticHolder.UpcInput,
                        Result = LookupReturnValue.ProgramError,
                        OutputText = "Program Error"
                    }
                };
                StaticHolder.ReturnInfos = _itemreturninfos;
            }

            if (_itemreturninfos.Length > 1)
                ShowMultipleItems(_itemreturninfos[0].ASIN, _itemreturninfos.Length);
            else
                DoDisplayResult(_itemreturninfos[0]);
        }

        /// <summary>
        /// Looks for BLE scanners nearby; the names found are offered to the user.
        /// </summary>
        public Task<(bool? IsSuccessful, string Message, List<string> DeviceNames)> SearchBLEPeripheral()
        {
            return _bluetoothService.SearchBLEPeripheralAsync();
        }

        /// <summary>
        /// A short vibration as feedback for a tap, when vibration is turned on.
        /// </summary>
        public void Vibrate()
        {
            StaticHolder.SoundEngine?.PlayVibrate();
        }
    }
}
