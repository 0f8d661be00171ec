/*
 * Chooses the sound or vibration played after a lookup, based on the watch list, the indication
 * preferences and the result's trigger and restriction flags. MakeAudioSound picks the path.
 * DoAudioNotification plays a sound for the lookup result unless sound, indications or the item's
 * restriction turn it off. Selection state is read from StaticHolder; the instance holds none of
 * its own.
 */
using Interface;
using System;

namespace AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget
{
    public class SoundHelper
    {
        public SoundHelper() { }

        /// <summary>
        /// A watched barcode always plays the watch-list sound, even with indications off.
        /// Otherwise nothing plays unless ShowIndication is on. Items with no trigger, an empty
        /// name or a special-price result go to DoAudioNotification, and the rest use the trigger's
        /// own sound.
        /// </summary>
        public async void MakeAudioSound(ItemReturnInfo returnInfo, string Barcode)
        {
            var itemResult = returnInfo.ItemResult;

            if (StaticHolder.HistoryManager.IsFavorite(Barcode))
            {
                StaticHolder.SoundEngine.PlaySound(LookupReturnValue.WatchListing);
            }
            else if (PreferenceClass.ShowIndication) //We want to do sound and vibration only when show indication is ON
            {
                if (itemResult.TriggerUsed == null || returnInfo.Result == LookupReturnValue.EmptyName)
                {
                    if (!StaticHolder.HistoryManager.IsFavorite(Barcode))
                    {
                        DoAudioNotification(returnInfo);
                    }
                }
                else if (Util.IsSpecialPriceCase(returnInfo.Result))
                {
                    DoAudioNotification(returnInfo);
                }
                else
                {// For normal/condition items we need to do some special case
                    // A selection index past the end of ReturnInfos is reported with the array
                    // length, the index and the first entry's barcode and ASIN. It is then reset
                    // to 0 so the lookup below stays in range.
                    if (StaticHolder.ReturnInfos.Length <= StaticHolder.SelectedWhichResultToDisplay)
                    {
                        StaticHolder.ReportCrash("DoDisplayResult5: " + StaticHolder.UpcInput, new IndexOutOfRangeException(string.Format("{0}:{1}:{2}:{3}", StaticHolder.ReturnInfos.Length, StaticHolder.SelectedWhichResultToDisplay, StaticHolder.ReturnInfos[0].InputBarcode, StaticHolder.ReturnInfos[0].ASIN)));
                        StaticHolder.SelectedWhichResultToDisplay = 0;
                    }

                    if (StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result == LookupReturnValue.RestrictedItem && !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].OutputText))
                    {
                        DoAudioNotification(returnInfo);
                    }

                    // TriggerUsed is non-null on this branch, because the null case was taken
                    // above, so its AudioSound can be cast directly.
                    if (!returnInfo.ItemResult.RestrictedItem)
                    {
                        if (PreferenceClass.Vibration)
                        {
                            StaticHolder.SoundEngine.PlayVibrate();
                        }
                        if (!PreferenceClass.VoiceOnly)
                        {
                            StaticHolder.SoundEngine.PlaySound((AudioFilesType)itemResult.TriggerUsed.AudioSound);
                        }
                    }
                }
            }
        }

        private void DoAudioNotification(ItemReturnInfo returnInfo)
        {
            // Returns without sound when sound is disabled, indications are off or the item result
            // is restricted. Otherwise the sound played is keyed by the lookup result.
            if (PreferenceClass.DisableSound || !PreferenceClass.ShowIndication) return;
            if (returnInfo.ItemResult.RestrictedItem)
            {
                return;
            }
            if (!PreferenceClass.VoiceOnly)
            {
                StaticHolder.SoundEngine.PlaySound(returnInfo.Result);
            }
            else
            {//play voice
                // Voice-only mode plays only the Buttons sound. Because && binds tighter than ||,
                // the test reads as Both, or Restricted/Manual together with
                // ItemResult.RestrictedItem.
                if (returnInfo.RestrictedItem == RestrictionType.Both || (returnInfo.RestrictedItem == RestrictionType.Restricted || returnInfo.RestrictedItem == RestrictionType.Manual) && returnInfo.ItemResult.RestrictedItem)
                {
                    StaticHolder.SoundEngine.PlaySound(LookupReturnValue.Buttons);
                }
            }
        }

    }
}
