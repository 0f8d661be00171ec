using System.ComponentModel;
using System.Linq;
using CyvaNix.Controller;
using Interface;
using Xunit;

namespace Tests.CyvaNix
{
    [Collection("device")]
    public class ServerTransactionTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _servers;

        public ServerTransactionTests(ServerFixture servers) => _servers = servers;

        private ItemReturnInfo[] LookUp(string barcode, string password = "secret1")
        {
            PreferenceClass.ServerUrl = _servers.BaseUrl;
            new ServerTransaction().LookUp(new BackgroundWorker(), "seller@example.com", password, "device-1",
                barcode, barcode, out var info);
            return info;
        }

        [Fact]
        public void A_catalogue_barcode_gets_its_title_and_offers_from_the_live_service()
        {
            var item = Assert.Single(LookUp("9780306406157"));

            Assert.True(item.Found);
            Assert.Equal("0306406152", item.ASIN);
            Assert.StartsWith("Field Guide to Sample Data", item.Title);
            Assert.EndsWith("(PB)", item.Title);
            Assert.Equal(new[] { 4.98m, 5.44m, 6.49m, 8.74m, 9.95m }, item.UsedOffers.Select(o => o.LandedPrice).OrderBy(p => p));
            Assert.Equal(9.95m, Assert.Single(item.FBAOffers).LandedPrice);
            Assert.Equal(18.19m, Assert.Single(item.NewOffers).LandedPrice);
        }

        [Fact]
        public void A_barcode_the_live_service_does_not_know_is_not_found()
        {
            var item = Assert.Single(LookUp("9780000000002"));

            Assert.False(item.Found);
            Assert.Equal(LookupReturnValue.NotFound, item.Result);
        }

        [Fact]
        public void A_refused_account_gets_the_services_failure_instead_of_prices()
        {
            var item = Assert.Single(LookUp("9780306406157", password: "wrong"));

            Assert.Equal(LookupReturnValue.ProgramError, item.Result);
            Assert.StartsWith("Failed Code: ", item.OutputText);
            Assert.False(item.Found);
        }
    }
}
