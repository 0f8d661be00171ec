using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// A roomy box to type or edit a search text (the "text" extra); Search returns the text in
    /// the "text" extra with Ok.
    /// </summary>
    [Activity(Label = "Search", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MultilineSearchBoxActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_multiline_search);
            var txtSearch = FindViewById<EditText>(Resource.Id.txtMultilineSearch);
            txtSearch.Text = Intent.GetStringExtra("text") ?? string.Empty;
            txtSearch.SetSelection(txtSearch.Text.Length);

            FindViewById<Button>(Resource.Id.btnMultilineSearch).Click += (s, e) =>
            {
                var text = (txtSearch.Text ?? string.Empty).Replace("\n", " ").Trim();
                if (string.IsNullOrEmpty(text)) return;
                var data = new Intent();
                data.PutExtra("text", text);
                SetResult(Result.Ok, data);
                Finish();
            };
            FindViewById<Button>(Resource.Id.btnMultilineClear).Click += (s, e) => txtSearch.Text = string.Empty;
        }
    }
}
