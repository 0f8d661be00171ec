using System.IO;
using Interface;
using Xunit;

namespace Tests
{
    [Collection("device")]
    public class ProfitTests
    {
        [Fact]
        public void ProfitOfFbaAndMerchantOffersUsesTheFeesAndStorageCost()
        {
            // The media closing fee comes from the data folder's Config.xml.
            Directory.CreateDirectory(StaticHolder.DataPath);
            File.WriteAllText(Path.Combine(StaticHolder.DataPath, "Config.xml"),
                "<settings dt=\"2024-01-01\"><ClosingFee>1.35</ClosingFee><ConvertPoundToKg>0</ConvertPoundToKg></settings>");
            FBAFee.ReadConfigFile();
            PreferenceClass.CurrentCountry = StaticHolder.SupportedCountry.UnitedStates;
            PreferenceClass.PurchaseCost = 5m;
            PreferenceClass.ShippingToAmazon = 0.25m;
            PreferenceClass.MerchantShippingOption = 2;
            PreferenceClass.MerchantFixedCost = 1.8m;
            PreferenceClass.MerchantCostPerLB = 0.5m;
            var item = new ItemReturnInfo
            {
                Found = true,
                ItemWeight = 1m,
                FBAFullFillFee = 3m,
                OneMonthStorage = 0.10m,
                SixMonthsStroage = 0.40m,
                SaleCount = 100,
                UsedBuyBoxPrice = 30m,
            };
            StaticHolder.ReturnInfos = new[] { item };
            StaticHolder.SelectedWhichResultToDisplay = 0;

            // FBA: 30 - 3 fulfilment - 0.10 storage - 4.50 referral (15%) - 1.35 closing - 5 cost - 0.25 inbound = 15.80.
            var fba = StaticHolder.GetProfit(ItemOfferType.UsedBB, 0, FBAItemOfferType.None, out var price, out var error, false,
                isUsingFBAProfitCalculation: true);
            // Merchant: 30 - 4.50 referral - 2.30 shipping (1.8 + 0.5/lb) - 5 cost - 1.35 closing = 16.85.
            var merchant = item.CalculateProfitForOffer(false, 30m, out _);

            Assert.Equal(30m, price);
            Assert.True(fba.ProfitIsFromFBA);
            Assert.Equal(15.8m.ToString("F1"), fba.Value);
            Assert.Equal(16.8m.ToString("F1"), merchant.Value);
            Assert.Equal(fba.MFProfitDisplay, merchant.Value);
            // A slow seller (4 sales) stays 12 months: 12 x 0.10 plus six quarters of the 0.40 surcharge.
            item.SaleCount = 4;
            Assert.Equal(1.80m, item.GetStorageCost(1, out var months));
            Assert.Equal(12, months);
        }
    }
}
