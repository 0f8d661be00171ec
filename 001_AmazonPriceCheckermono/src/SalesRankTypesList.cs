using Android.App;
using Android.OS;
using Android.Text;
using Android.Widget;
using Interface;
using Interface.Models;
using System.Collections.Generic;
using System.Linq;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The sales-rank colours per category: tapping a category lets the user edit the rank up
    /// to which each colour is shown; they are saved with the categories.
    /// </summary>
    [Activity(Label = "Sales Rank Color", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SalesRankTypesList : BaseActivity
    {
        /// <summary>The ids of the rank fields, band by band (the default bands are five).</summary>
        private static readonly int[] RankFieldIds = { Resource.Id.etSalesRank1, Resource.Id.etSalesRank2, Resource.Id.etSalesRank3, Resource.Id.etSalesRank4, Resource.Id.etSalesRank5 };

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_sales_rank_types);
            var categories = TriggerManager.Instance.CategoryList.ToList();
            var listView = FindViewById<ListView>(Resource.Id.lvSalesRankTypes);
            listView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, categories.Select(c => c.Name).ToList());
            listView.ItemClick += (s, e) => EditCategory(categories, categories[e.Position]);
        }

        private void EditCategory(List<CategoryModel> categories, CategoryModel category)
        {
            var layout = new LinearLayout(this) { Orientation = Orientation.Vertical };
            var fields = new List<(SalesRankModel model, EditText field)>();
            foreach (var rankColor in category.SalesRankColors)
            {
                layout.AddView(new TextView(this) { Text = $"{rankColor.Label} ({rankColor.ColorName}) up to rank:" });
                var field = new EditText(this) { Text = rankColor.Rank.ToString(), InputType = InputTypes.ClassNumber };
                field.Id = fields.Count < RankFieldIds.Length ? RankFieldIds[fields.Count] : Android.Views.View.NoId;
                layout.AddView(field);
                fields.Add((rankColor, field));
            }
            new AlertDialog.Builder(this)
                .SetTitle(category.Name)
                .SetView(layout)
                .SetPositiveButton("Save", (s, e) =>
                {
                    foreach (var (model, field) in fields)
                    {
                        if (ulong.TryParse(field.Text, out var rank))
                            model.Rank = rank;
                    }
                    TriggerManager.Instance.SaveCategories(categories);
                    Toast.MakeText(this, "Saved.", ToastLength.Short).Show();
                })
                .SetNegativeButton("Cancel", (s, e) => { })
                .Show();
        }
    }
}
