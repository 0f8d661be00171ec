/*
 * Shows the trigger categories from the shared TriggerManager as a portrait list. Tapping a
 * category stores it in the static TriggerManager.Current and then starts CategoryActivity, so the
 * choice is handed over through that property rather than through an intent extra.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Interface.Models;
using AmazonPriceChecker_mono;

namespace AmazonPriceChecker_mono
{
	[Activity(Label = "Advanced Triggers", Exported = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait )]
    public class AdvancedTriggerActivity : BaseListActivity
    {
		CategoryBinder _binder;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			// RequestWindowFeature has to run before SetContentView, because Android throws if the
			// window feature is requested after content is set.
			RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

            // Create your application here
            SetContentView(Resource.Layout.advtrigger_settings);

            var title = (TextView)FindViewById(Resource.Id.title);
            title.Text = "Advanced Triggers";

            // load the type list
			IList<Interface.Models.CategoryModel> categories = Interface.Models.TriggerManager.Instance.CategoryList;

			_binder = new CategoryBinder(this, categories);
            ListAdapter = _binder;
        }

        protected override void OnListItemClick(ListView l, Android.Views.View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // The row position indexes CategoryList directly, which matches the adapter built from
            // that same list in OnCreate.
            var category = Interface.Models.TriggerManager.Instance.CategoryList[position];

            var intent = new Android.Content.Intent(this, typeof(CategoryActivity));

			// Set before StartActivity so the value is already in place when CategoryActivity
			// starts.
			Interface.Models.TriggerManager.Current = category;

            StartActivity(intent);
        }

    }
}
