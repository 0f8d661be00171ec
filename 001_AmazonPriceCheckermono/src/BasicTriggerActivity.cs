/*
 * Shows the trigger categories as a list, opens the criteria screen for a tapped category, offers
 * a reset of the basic trigger criteria while a CriteriaGroup exists, and lets the user pick the
 * sound for the Buy result. Tapping a row stores the category in TriggerManager.Current before
 * CriteriaActivity starts, because that screen reads it on creation. The audio spinner is filled
 * and preselected from stored preferences first. Only afterwards does it get its listener, which
 * plays each newly chosen sound and writes the choice back to preferences.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;
using System.Collections.Generic;
using Android.Graphics;
using Android.Hardware;
using Android.Content;
using System.Linq;
using Android.Content.PM;
using Android.Media;
using System.Threading.Tasks;

namespace AmazonPriceChecker_mono
{
    [Activity(Label = "Basic Triggers", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class BasicTriggerActivity : BaseListActivity
    {
        #region Fields

        /// <summary>
        /// Shared category list from TriggerManager. List positions index straight into it, so the
        /// adapter and the click handler must see the same list.
        /// </summary>
        IList<CategoryModel> _categories;
        CategoryBinder _binder;

        Spinner _spinnerAudios;
        private int[] _audioArray;
        /// <summary>
        /// Entries are kept in spinner order, so a spinner position maps back to its AudioFilesType
        /// through this list.
        /// </summary>
        private List<EnumModel<AudioFilesType>> spinnerValues;
        AudioOnClickListener _aocl;
        #endregion

        #region Override Event Handlers
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _categories = TriggerManager.Instance.CategoryList;

            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.basic_trigger);
            var title = (TextView)FindViewById(Resource.Id.activity_title);
            title.Text = "Basic Triggers";
            _binder = new CategoryBinder(this, _categories);
            ListAdapter = _binder;

            var btnReset = FindViewById<Button>(Resource.Id.appbar_played_reset);

            btnReset.Visibility = ViewStates.Visible;
            btnReset.Visibility = StaticHolder.Engine.CriteriaGroup != null ? ViewStates.Visible : ViewStates.Gone;

            // After the user confirms, stores the default criteria to preferences and swaps in a
            // new in-memory CriteriaGroup. Nothing happens while no group exists.
            btnReset.Click += (s, e) =>
            {
                this.ShowAlert("Do you want to reset Basic Trigger Data?", "Confirm Action", () =>
                {
                    if (StaticHolder.Engine.CriteriaGroup != null)
                    {
                        StaticHolder.Engine.CriteriaGroup.SaveDefaultCriteriaToPreference();
                        StaticHolder.Engine.CriteriaGroup = new CriteriaGroupsClass();
                    }
                });
            };

            InitAudioBuySpinner();
        }
        #endregion

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            var category = _categories[position];
            Intent intent = new Intent(this, typeof(CriteriaActivity));
            TriggerManager.Current = category;

            StartActivity(intent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        class AudioOnClickListener: Java.Lang.Object, View.IOnClickListener, AdapterView.IOnItemSelectedListener
        {
            private readonly BasicTriggerActivity _activity;

            public AudioOnClickListener(BasicTriggerActivity aa)
            {
                _activity = aa;
            }

            public void OnClick(View v)
            {
            }

            public void OnItemSelected(AdapterView parent, View view, int position, long id)
            {
                var tab = LookupReturnValue.Buy;
                var item = _activity.spinnerValues[position].Value;
                StaticHolder.SoundEngine.PlaySound(item);
                // Only the Buy slot of the per-result audio array changes, and then the whole
                // array is persisted.
                _activity._audioArray [(int) tab] = (int)item;
                PreferenceClass.SetAudioSelectedIndexArray(_activity._audioArray);
            }

            public void OnNothingSelected(AdapterView parent)
            {
            }
        }

        private async void InitAudioBuySpinner()
        {
            var layout = FindViewById<LinearLayout>(Resource.Id.layoutTemple);
            layout.Visibility = ViewStates.Visible;

            _spinnerAudios = (Spinner)FindViewById(Resource.Id.audio_spinner);
            spinnerValues = this.GetAudioSoundList();
            var adapter =
                new ArrayAdapter(this, Resource.Layout.item_trigger, 
                spinnerValues.Select(s => s.Description).ToArray());
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            _spinnerAudios.Adapter = adapter;

            _aocl = new AudioOnClickListener(this);

            _audioArray = PreferenceClass.GetAssociatedAudioFileArray();

            // Finds the entry whose value matches the stored first slot. If none matches, item is
            // the default and IndexOf yields -1.
            var item = spinnerValues.FirstOrDefault(s => (int)s.Value == _audioArray[0]);
            var i = spinnerValues.IndexOf(item);

            _spinnerAudios.SetSelection(i);
            // The listener is attached 300 ms after the selection above, so that selection is in
            // place before any callback can play a sound or rewrite preferences.
            await Task.Delay(300);
            _spinnerAudios.OnItemSelectedListener = _aocl;
        }
    }
}
