using Android.App;
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono.Adapters;
using AmazonPriceChecker_mono.Utils;
using AndroidX.RecyclerView.Widget;
using Interface;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// Edits what a repeated scan of the same barcode does (live scan in a country, open a custom
    /// link, speak the result), stored in the custom scan action setting.
    /// </summary>
    [Activity(Label = "Repeat Scanning", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class RepeatScanActionActivity : BaseActivity
    {
        private RepeatScanAdapter adapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_repeat_scan_action);
            var items = JsonConvert.DeserializeObject<List<RepeatScanItem>>(PreferenceClass.CustomScanActionData) ?? new List<RepeatScanItem>();
            adapter = new RepeatScanAdapter(items, CustomLinksHelper.GetLinkList());
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.rvRepeatScan);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            recyclerView.SetAdapter(adapter);
            FindViewById<Button>(Resource.Id.btnRepeatScanSave).Click += (s, e) =>
            {
                Save();
                Finish();
            };
        }

        public override bool OnBackMenuPressed()
        {
            Save();
            return true;
        }

        private void Save()
        {
            PreferenceClass.CustomScanActionData = JsonConvert.SerializeObject(adapter.Items);
            Toast.MakeText(this, "Saved.", ToastLength.Short).Show();
        }
    }
}
