using System.IO;
using Android.App;
using Interface;
using Xunit;

namespace Tests
{
    [Collection("device")]
    public class PreferenceClassTests
    {
        [Fact]
        public void SettingsPersistInSharedPreferencesAcrossARestart()
        {
            PreferenceClass.UserID = "  seller@example.com ";
            PreferenceClass.IsLogIn = true;
            PreferenceClass.ShippingToAmazon = 0.42m;
            PreferenceClass.ShouldShowGridLineForChart = false;
            PreferenceClass.TripProfit = 12.75m;
            PreferenceClass.PersistValues();

            // A restarted app: a new application context over the same storage.
            PreferenceClass.ApplicationContext = new Application();

            Assert.Equal("seller@example.com", PreferenceClass.UserID);
            Assert.True(PreferenceClass.IsLogIn);
            Assert.Equal(0.42m, PreferenceClass.ShippingToAmazon);
            Assert.False(PreferenceClass.ShouldShowGridLineForChart);
            // A negative trip profit is the "not read yet" mark, so the getter reads the stored one.
            PreferenceClass.TripProfit = -1;
            Assert.Equal(12.75m, PreferenceClass.TripProfit);
            var file = Path.Combine(Application.DataFolder, "data", Application.AppPackageName, "shared_prefs", "ASTPREF.xml");
            Assert.Contains("seller@example.com", File.ReadAllText(file));
        }
    }
}
