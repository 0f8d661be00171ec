using Android.App;
using Android.OS;
using Android.Widget;
using AmazonPriceChecker_mono.Adapters;
using Interface;
using System.Linq;

namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The buyback cart: the chosen offers with their total; Checkout sends each vendor's items
    /// through the engine, takes them out of the cart and opens the vendor's cart pages.
    /// </summary>
    [Activity(Label = "Buyback Cart", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class BuybackCartActivity : BaseActivity
    {
        private BuyBackItemAdapter adapter;
        private TextView tvTotal;
        private Button btnCheckout;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_buyback_cart);
            tvTotal = FindViewById<TextView>(Resource.Id.tvBuybackCartTotal);
            btnCheckout = FindViewById<Button>(Resource.Id.btnBuybackCheckout);
            adapter = new BuyBackItemAdapter(this, () => BuyBackCart.Instance.Items);
            adapter.ItemDeleted += (s, e) => Refresh();
            FindViewById<ListView>(Resource.Id.lvBuybackCart).Adapter = adapter;
            btnCheckout.Click += (s, e) => Checkout();
            Refresh();
        }

        private void Refresh()
        {
            RunOnUiThread(() =>
            {
                var items = BuyBackCart.Instance.Items;
                tvTotal.Text = $"{items.Count} items, {StaticHolder.CurrencySymbol}{items.Sum(i => i.BuybackPrice):0.00}";
                btnCheckout.Enabled = items.Count > 0;
                adapter.NotifyDataSetChanged();
            });
        }

        private async void Checkout()
        {
            btnCheckout.Enabled = false;
            foreach (var vendor in BuyBackCart.Instance.Items.Select(i => i.VendorType).Distinct().ToList())
            {
                var vendorItems = BuyBackCart.Instance.GetItems(vendor);
                var (success, message, checkoutUrls) = await StaticHolder.Engine.CheckoutBuybackCartAsync(vendor, vendorItems,
                    (accepted, status, item) => RunOnUiThread(() => Toast.MakeText(this, status, ToastLength.Short).Show()));
                if (success)
                {
                    BuyBackCart.Instance.RemoveItems(vendorItems);
                    // The vendor's cart pages finish the sale in the browser.
                    foreach (var url in checkoutUrls ?? new System.Collections.Generic.List<string>())
                        this.OpenWebBrowser(url);
                }
                else
                    this.ShowAlert(message, "Checkout " + vendor.DescriptionAttr());
            }
            Refresh();
        }
    }
}
