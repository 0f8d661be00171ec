/*
 * Activity listing profit triggers through TriggerProfitAdapter2. Tapping a row opens
 * ProfitTriggerEditActivity2 with the row position passed as the string extra "TriggerIndex".
 * Reset asks for confirmation, then resets the ProfitTriggerSetManager singleton and refreshes the
 * list.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Adapters;
using Interface.Models;

namespace AmazonPriceChecker_mono
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "Profit Trigger")]
	public class ProfitTriggerActivity2 : BaseActivity
	{
		private ListView lvProfit;
		TriggerProfitAdapter2 adapter;
		bool isFirstLoad = true;
        
		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.activity_profit_trigger2);

			
			lvProfit = FindViewById<ListView>(Resource.Id.lvProfit);
			adapter = new TriggerProfitAdapter2(this);
			lvProfit.Adapter = adapter;
			lvProfit.ItemClick += (s,e) =>
            {
	            var intent = new Intent(this, typeof(ProfitTriggerEditActivity2));
	            intent.PutExtra("TriggerIndex", e.Position.ToString());
	            StartActivity(intent);
            };

            var btnReset = FindViewById<Button>(Resource.Id.btnReset);
            btnReset.Click += (s,e) => 
            {
	            
				this.ShowAlert("Do you want to reset Trigger Profit List?", () => {
					ProfitTriggerSetManager.Instance.Reset();
					RunOnUiThread(() => { adapter.NotifyDataSetChanged(); });
				});
            };

			var filterTypeValue = FindViewById<TextView>(Resource.Id.tvFilterName);
			// The header shows the current trigger set's name followed by " Triggers".
			filterTypeValue.Text = TriggerManager.Current.Name + " Triggers";
		}

		protected override void OnResume()
		{
			base.OnResume();
			// The first OnResume comes right after OnCreate has attached the adapter, so only
			// later resumes, such as returning from the edit screen, refresh the list.
			if (!isFirstLoad)
			{
				RunOnUiThread(() => { adapter.NotifyDataSetChanged(); });
			}
			isFirstLoad = false;
		}
	}
}
