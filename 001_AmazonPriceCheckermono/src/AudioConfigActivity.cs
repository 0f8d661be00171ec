/*
 * Lets the user pick a sound for each scan outcome from spinners and saves the choices when
 * leaving through the back menu. Each spinner sits in _spinnerAudios at the integer of its
 * LookupReturnValue, and _audioArray holds the chosen audio value at the same index, loaded from
 * and written to PreferenceClass. OnCreate builds the spinners, selects the stored values and only
 * then attaches one shared listener. That listener ignores the first selection events, then plays
 * and records each pick, asking for confirmation when another outcome already uses the same sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using Interface;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "Audio", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class AudioConfigActivity : BaseMenuActivity
    {
        /// <summary>
        /// Sixteen slots, of which slots 0 to 14 are filled; slot 15 stays null, so every loop over
        /// the array skips null entries.
        /// </summary>
        private Spinner[] _spinnerAudios;

        // storing the initial value of the sound flags
        // so that we can preserve the values in each settings page.
        private int[] _audioArray;

        AudioOnClickListener _aocl;
        /// <summary>
        /// Set to the array length, 16, and compared with _spinnerInitializedCount in
        /// OnItemSelected to decide how many early selection events are ignored.
        /// </summary>
        private int _spinnerItemCount;
        private int _spinnerInitializedCount;
        
        /// <summary>
        /// True when any other non-null spinner shows the same list position as the one at
        /// spinnerId; IndexOf on a copy of the array excludes the spinner itself.
        /// </summary>
        bool CheckIfTaken(int spinnerId)
        {
            if (_spinnerAudios != null)
            {
                var spinnerList = _spinnerAudios.ToList();

                return _spinnerAudios.Any(s => s != null && spinnerList.IndexOf(s) != spinnerId && s.SelectedItemPosition == _spinnerAudios[spinnerId].SelectedItemPosition);
            }
            
            return false;
        }

        /// <summary>
        /// Uses the same filter as CheckIfTaken, but returns the labels of the conflicting outcomes
        /// by casting each index back to LookupReturnValue and passing it to GetAttributeValue; the
        /// list is empty when the spinners are not built.
        /// </summary>
        public List<string> GetUsedTheSameValue(int spinnerId)
        {
            if (_spinnerAudios != null)
            {
                var spinnerList = _spinnerAudios.ToList();

                var usedOps = _spinnerAudios.Where(s => s != null && spinnerList.IndexOf(s) != spinnerId && s.SelectedItemPosition == _spinnerAudios[spinnerId].SelectedItemPosition)
                    .Select(s => (LookupReturnValue)spinnerList.IndexOf(s));

                var result = usedOps.Select(s => this.GetAttributeValue(s));
                
                return result.ToList();

            }

            return new List<string>();
        }

        /// <summary>
        /// Stores the per-outcome audio values through PreferenceClass.
        /// </summary>
        public static void SaveChanges(int[] data, bool saveLocalAndRemote = true)
        {
            PreferenceClass.SetAudioSelectedIndexArray(data);
        }

        protected override void OnCreate(Bundle bundle)
        {

            try
            {
                base.OnCreate(bundle);

                // Sets the shared preference context only if nothing has set it yet.
                if (PreferenceClass.ApplicationContext == null)
                {
                    PreferenceClass.ApplicationContext = this;
                }

                _spinnerItemCount = 0;

                // Starting at 1 against a count of 16 means the listener swallows exactly 15
                // calls, one for each non-null spinner.
                _spinnerInitializedCount = 1;

                SetContentView(Resource.Layout.inAppAudio);

                _aocl = new AudioOnClickListener(this);

                // Loaded before LoadSpinnerValues, which reads it to pick each spinner's starting
                // position.
                _audioArray = GetAudioData();

                InitSpinners();

                LoadSpinnerValues();

                SetFonts();
                
                // The one listener is attached only after the stored selections are set.
                foreach (Spinner spinner in _spinnerAudios)
                {
                    if (spinner != null)
                        spinner.OnItemSelectedListener = _aocl;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is reported rather than thrown, which can leave the
                // screen partly built.
                StaticHolder.ReportCrash(nameof(AudioConfigActivity) + ":" + nameof(OnCreate), ex, 229, nameof(OnCreate));
            }

        }

        public static int[] GetAudioData()
        {
            var soundArray = PreferenceClass.GetAssociatedAudioFileArray();
            return soundArray;
        }


        /// <summary>
        /// Saves _audioArray as edited so far, confirms with a toast and returns Result.Ok with the
        /// incoming Intent.
        /// </summary>
        public override bool OnBackMenuPressed()
        {
            SaveChanges(_audioArray, true);

            Toast.MakeText(ApplicationContext, "Saved.", ToastLength.Short).Show();

            var data = Intent;
            
            SetResult(Result.Ok, data);

            return true;
        }

        private void InitSpinners()
        {
            _spinnerAudios = new Spinner[16];
            _spinnerAudios[0] = (Spinner)FindViewById(Resource.Id.spCamScan);
            _spinnerAudios[12] = (Spinner)FindViewById(Resource.Id.spInitScan);
            _spinnerAudios[1] = (Spinner)FindViewById(Resource.Id.spPSScan);
            _spinnerAudios[8] = (Spinner)FindViewById(Resource.Id.spWave1Scan);
            _spinnerAudios[5] = (Spinner)FindViewById(Resource.Id.spZoomScan);
            _spinnerAudios[7] = (Spinner)FindViewById(Resource.Id.spFlashScan);
            _spinnerAudios[9] = (Spinner)FindViewById(Resource.Id.spVibrate2Scan);
            _spinnerAudios[11] = (Spinner)FindViewById(Resource.Id.spInBoundScan);
            _spinnerAudios[13] = (Spinner)FindViewById(Resource.Id.spInPhaseScan);
            _spinnerAudios[10] = (Spinner)FindViewById(Resource.Id.spWave2Scan);
            _spinnerAudios[3] = (Spinner)FindViewById(Resource.Id.spBNScan);
            _spinnerAudios[6] = (Spinner)FindViewById(Resource.Id.spBadProdScan);
            _spinnerAudios[2] = (Spinner)FindViewById(Resource.Id.spRRScan);
            _spinnerAudios[4] = (Spinner)FindViewById(Resource.Id.spGoodProdScan);
            _spinnerAudios[14] = (Spinner)FindViewById(Resource.Id.spDelisted);
            // Length is 16 here even though only 15 spinners are assigned.
            _spinnerItemCount = _spinnerAudios.Length;

            spinnerValues = this.GetAudioSoundList();
            // One adapter serves every spinner, so a given position means the same sound entry in
            // all of them, which CheckIfTaken relies on.
            var spinnerValuesArrayAdapter = new ArrayAdapter<String>(
                                    this,
                                    Resource.Layout.SpinnerItemAudio,
                                    spinnerValues.Select(s => s.Description).ToArray());
            spinnerValuesArrayAdapter.SetDropDownViewResource(Resource.Layout.item_spinner_inside_mode);
            foreach (var e in _spinnerAudios)
            {
                if(e != null)
                    e.Adapter = spinnerValuesArrayAdapter;
            }
        }

        /// <summary>
        /// Sound entries in adapter order; position i in any spinner is spinnerValues[i].
        /// </summary>
        List<EnumModel<AudioFilesType>> spinnerValues;
        void LoadSpinnerValues()
        {
            for (var i = 0; i < _spinnerAudios.Length; i++)
            {
                if (_spinnerAudios[i] != null)
                {
                    // Stored values are audio enum integers, not positions, so each is looked up
                    // and converted to its list index; if none matches, model is null and IndexOf
                    // gives -1.
                    var model = spinnerValues.FirstOrDefault(s => (int)s.Value == _audioArray[i]);
                    var spinnerIndex = spinnerValues.IndexOf(model);

                    _spinnerAudios[i].SetSelection(spinnerIndex);
                }
            }
        }

        public void SetFonts()
        {
            // Set the font type for the labels.
            Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.txtSubHeader), "fonts/Roboto-Regular.ttf");
            Helper.SetCustomFont(FindViewById<TextView>(Resource.Id.btnBack), "fonts/Roboto-Medium.ttf");
        }

        /// <summary>
        /// Shared item-selected listener for all spinners; it reads and writes the activity's
        /// arrays directly.
        /// </summary>
        private class AudioOnClickListener : Java.Lang.Object, View.IOnClickListener, AdapterView.IOnItemSelectedListener
        {
            readonly AudioConfigActivity _activity;

            private const string ErrorMsg = "You can not have same sound for two scenarios";
            private bool _firstCall = true;

            public AudioOnClickListener(AudioConfigActivity aa)
            {
                _activity = aa;
            }

            public void OnClick(View v)
            {

            }

            /// <summary>
            /// For example, the first call finds 1 &lt; 16 and bumps the count to 2; the fifteenth
            /// bumps 15 to 16, and from then on every call is handled.
            /// </summary>
            public void OnItemSelected(AdapterView parent, View view, int position, long id)
            {
                if(_activity._spinnerInitializedCount < _activity._spinnerItemCount)
                {
                    _activity._spinnerInitializedCount++;
                    return;
                }

                // Each spinner's resource id maps to the LookupReturnValue whose integer is its
                // slot in InitSpinners, and that value then indexes both arrays, so the two
                // mappings must stay in step. An unmatched id falls back to Buy.
                var spinnerTypeIndex = LookupReturnValue.Buy;

                switch (parent.Id)
                {
                    case (Resource.Id.spCamScan):
                        spinnerTypeIndex = LookupReturnValue.Buy;
                        break;
                    case (Resource.Id.spInitScan):
                        spinnerTypeIndex = LookupReturnValue.FBABuy;
                        break;
                    case Resource.Id.spPSScan:
                        spinnerTypeIndex = LookupReturnValue.Reject;
                        break;
                    case Resource.Id.spWave1Scan:
                        spinnerTypeIndex = LookupReturnValue.NotFound;
                        break;
                    case Resource.Id.spWave2Scan:
                        spinnerTypeIndex = LookupReturnValue.Multiple;
                        break;
                    case Resource.Id.spBNScan:
                        spinnerTypeIndex = LookupReturnValue.ProgramError;
                        break;
                    case Resource.Id.spBadProdScan:
                        spinnerTypeIndex = LookupReturnValue.WatchListing;
                        break;
                    case Resource.Id.spZoomScan:
                        spinnerTypeIndex = LookupReturnValue.NoSellerListing;
                        break;
                    case Resource.Id.spFlashScan:
                        spinnerTypeIndex = LookupReturnValue.NoNewOffer;
                        break;
                    case Resource.Id.spVibrate2Scan:
                        spinnerTypeIndex = LookupReturnValue.NoUsedOffer;
                        break;
                    case Resource.Id.spInBoundScan:
                        spinnerTypeIndex = LookupReturnValue.NoFBAOffer;
                        break;
                    case Resource.Id.spInPhaseScan:
                        spinnerTypeIndex = LookupReturnValue.NoNonFBAOffer;
                        break;
                    case Resource.Id.spRRScan:
                        spinnerTypeIndex = LookupReturnValue.InvalidBarcode;
                        break;
                    case Resource.Id.spGoodProdScan:
                        spinnerTypeIndex = LookupReturnValue.InvalidLicense;
                        break;
                    case Resource.Id.spDelisted:
                        spinnerTypeIndex = LookupReturnValue.RestrictedItem;
                        break;

                }

                // A conflict only triggers a prompt; confirming it still lets the same sound be
                // assigned to several outcomes.
                if (_activity.CheckIfTaken((int)spinnerTypeIndex))
                {

                    var usedItems = _activity.GetUsedTheSameValue((int)spinnerTypeIndex);

                    var fisrtMsg = "This audio cue is already associated with {0}.  Continue?";
                    var usedItemsLabels = string.Empty;
                    var usedCounter = 1;

                    // Joins the labels with ", " except after the last one, so two labels A and B
                    // give "A, B".
                    foreach (var item in usedItems)
                    {
                        if (usedCounter == usedItems.Count)
                        {
                            usedItemsLabels += item;
                        }
                        else
                        {
                            usedItemsLabels += item + ", ";
                        }

                        usedCounter += 1;
                    }

                    fisrtMsg = string.Format(fisrtMsg, usedItemsLabels);

                    // On confirm, the spinner's current entry is played and stored; on cancel, the
                    // spinner is set back to the stored value and that sound is played.
                    _activity.ShowAlert(fisrtMsg, "Confirm action", () => 
                    {
                        var selectedAudioType = _activity.spinnerValues[_activity._spinnerAudios[(int)spinnerTypeIndex].SelectedItemPosition].Value;

                        StaticHolder.SoundEngine.PlaySound(selectedAudioType);

                        _activity._audioArray[(int)spinnerTypeIndex] = (int)selectedAudioType;
                    }, true, () => 
                    {
                        var previousAudioType = _activity._audioArray[(int)spinnerTypeIndex];
                        var model = _activity.spinnerValues.FirstOrDefault(s => (int)s.Value == previousAudioType);
                        var spinnerIndex = _activity.spinnerValues.IndexOf(model);

                        _activity._spinnerAudios[(int)spinnerTypeIndex].SetSelection(spinnerIndex);

                        StaticHolder.SoundEngine.PlaySound(model.Value);

                    });

                    _firstCall = false;

                    return;
                }

                {
                    // With no conflict, the picked entry is played and stored at once, without a
                    // dialog.
                    var config = _activity.spinnerValues[position].Value;
                    StaticHolder.SoundEngine.PlaySound(config);

                    _activity._audioArray[(int)spinnerTypeIndex] = (int)config;
                }
            }

            public void OnNothingSelected(AdapterView parent)
            {

            }
        }

    }

}
