using Android.App;
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono.DataGrid.MfLocation;
using System.Linq;

namespace AmazonPriceChecker_mono.Activities
{
    /// <summary>
    /// The MF locations the user deleted from the review list: tapping one puts it back for
    /// upload, Clear forgets them all.
    /// </summary>
    [Activity(Label = "Deleted Locations", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MfLocationDelletedActivity : BaseActivity
    {
        private ListView listView;
        private TextView tvCount;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_mf_location_deleted);
            listView = FindViewById<ListView>(Resource.Id.lvDeletedLocations);
            tvCount = FindViewById<TextView>(Resource.Id.tvDeletedCount);
            listView.ItemClick += (s, e) =>
            {
                var manager = MFLocationDataManager.Instance;
                var item = manager.DeletedLocationList[e.Position];
                manager.DeletedLocationList.RemoveAt(e.Position);
                manager.LocationList.Add(item);
                manager.SaveLocationList();
                manager.SaveDeletedLocationList();
                Toast.MakeText(this, $"{item.MfTicket} is restored", ToastLength.Short).Show();
                ShowList();
            };
            FindViewById<Button>(Resource.Id.btnClearDeleted).Click += (s, e) =>
            {
                MFLocationDataManager.Instance.DeletedLocationList.Clear();
                MFLocationDataManager.Instance.SaveDeletedLocationList();
                ShowList();
            };
            ShowList();
        }

        private void ShowList()
        {
            var rows = MFLocationDataManager.Instance.DeletedLocationList
                .Select(i => $"{i.MfTicket}  {i.Zone}-{i.Aisle}-{i.Bay}-{i.Shelf}").ToList();
            tvCount.Text = $"{rows.Count} deleted";
            listView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, rows);
        }
    }
}
