using Android.App;
using Android.OS;
using Android.Widget;
using Interface;
using System.Text;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The profit breakdown of the item shown on the main screen: the price the profit is
    /// worked out from, the fees (storage among them), shipping and purchase cost, and the profit.
    /// </summary>
    [Activity(Label = "Profit Calculation", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ProfitCalculationActivity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_profit_calculation);
            FindViewById<Button>(Resource.Id.btnProfitCalcClose).Click += (s, e) => Finish();

            var infos = StaticHolder.ReturnInfos;
            var index = StaticHolder.SelectedWhichResultToDisplay;
            if (infos == null || index < 0 || index >= infos.Length)
            {
                Finish();
                return;
            }
            var item = infos[index];
            var profit = MainActivity.profitValue;
            var currency = StaticHolder.CurrencySymbol;

            FindViewById<TextView>(Resource.Id.tvProfitCalcTitle).Text = item.Title;
            var sb = new StringBuilder();
            sb.AppendLine($"ASIN: {item.ASIN}");
            // The price the profit is worked out at: the offer selected on the main screen.
            StaticHolder.GetProfit(MainActivity.LastSelectedItemType, MainActivity.SelectedCellIndexToHighlight, MainActivity.LastSelectedFbaType, out var price, out _);
            sb.AppendLine($"Price: {currency}{price:0.00}");
            sb.AppendLine($"Referral fee: {currency}{item.ReferralFeeAmount:0.00}");
            sb.AppendLine($"Closing fee: {currency}{item.VariableClosingFee:0.00}");
            sb.AppendLine($"FBA fulfillment fee: {currency}{item.FBAFullFillFee:0.00}");
            sb.AppendLine($"Storage fee: {currency}{item.GetStorageCost(PreferenceClass.StorageOption, out _):0.00}");
            sb.AppendLine($"Shipping: {currency}{item.CalculatedShipping:0.00}");
            sb.AppendLine($"Weight: {item.ItemWeight:0.00} lb");
            sb.AppendLine($"Purchase cost: {currency}{PreferenceClass.PurchaseCost:0.00}");
            if (profit != null)
            {
                sb.AppendLine($"Profit ({profit.ProfitCalcType}): {profit.ValueDisplay}");
                if (!string.IsNullOrEmpty(profit.FBAProfitDisplay))
                    sb.AppendLine($"FBA profit: {profit.FBAProfitDisplay}");
                if (!string.IsNullOrEmpty(profit.MFProfitDisplay))
                    sb.AppendLine($"MF profit: {profit.MFProfitDisplay}");
            }
            FindViewById<TextView>(Resource.Id.tvProfitCalcDetails).Text = sb.ToString();
        }
    }
}
