using System.Collections.Generic;
using System.Linq;
using Interface;
using MFStorageRestServiceClient;
using MFStorageTypes;
using MFStorageTypes.Response;
using Xunit;

namespace Tests.MFStorage
{
    /// <summary>
    /// The MF storage client as the app builds it (MfLocationLookupActivity, MfLocationReviewActivity, MFOrderHelper):
    /// a MfStorageManageClient over a MFStorageRestCaller, which finds the service through the discover service at the
    /// server setting.
    /// </summary>
    [Collection("device")]
    public class MfStorageClientTests : IClassFixture<ServerFixture>
    {
        private const string User = "seller@example.com";

        public MfStorageClientTests(ServerFixture servers) => PreferenceClass.ServerUrl = servers.BaseUrl;

        private static MfStorageManageClient Client(string password = "secret1") =>
            new MfStorageManageClient(new MFStorageRestCaller(User, password, string.Empty, "US"), User, password, string.Empty, "US");

        private static SkuLocationSave At(string ticket, string zone, int qty) =>
            new SkuLocationSave { MfTicketNumber = ticket, Zone = zone, Aisle = "1", Bay = "2", Shelf = "3", Qty = qty };

        [Fact]
        public void Saved_locations_of_a_ticket_are_found_until_their_quantity_is_removed()
        {
            var client = Client();

            var saved = client.SaveSkuLocation(new List<SkuLocationSave> { At("T-1001", "A", 1), At("T-1001", "A", 1), At("T-1001", "B", 1) });
            Assert.True(saved.IsSuccessful);
            Assert.True(saved.IsAllItemsProcessed);

            var found = client.GetSkuLocations("T-1001");
            Assert.True(found.IsSuccessful);
            Assert.True(found.IsAllItemsProcessed);
            Assert.Equal(new[] { ("A", 2), ("B", 1) }, found.SkuStockList.Select(s => (s.Zone, s.InStockQuantity)));

            Assert.True(client.RemoveAllQtyFromSkuLocation(At("T-1001", "A", 2)).IsSuccessful);
            Assert.Equal("B", Assert.Single(client.GetSkuLocations("T-1001").SkuStockList).Zone);
        }

        [Fact]
        public void An_unknown_ticket_comes_back_failed_and_a_wrong_password_is_not_successful()
        {
            var unknown = Client().GetSkuLocations("T-404");
            Assert.True(unknown.IsSuccessful);
            Assert.False(unknown.IsAllItemsProcessed);
            Assert.Empty(unknown.SkuStockList);
            var failed = Assert.Single(unknown.FailedItems);
            Assert.Equal("T-404", failed.MfTicketNumber);
            Assert.Equal(MFStorageFailedReasonEnum.MfTicketNumberNotFound, failed.FailedErrorCode);

            var denied = Client("wrong").GetSkuLocations("T-404");
            Assert.False(denied.IsSuccessful);
            Assert.False(string.IsNullOrEmpty(denied.ErrorMsgFriendly));
        }

        [Fact]
        public void Unshipped_orders_are_located_through_the_sku_map()
        {
            var client = Client();
            Assert.True(client.SetMfTicketNumberToSkuMap(new List<SkuMap>
            {
                new SkuMap { MfTicketNumber = "T-2001", MerchantSku = "FG-0306406152-VG", SkuPrefix = "FG", SkuPostFix = "VG" },
            }).IsAllItemsProcessed);
            client.SaveSkuLocation(new List<SkuLocationSave> { At("T-2001", "C", 1) });

            // As MFOrderHelper asks: the unshipped orders' SKUs and quantities.
            var orders = client.GetUnshippedOrders();
            Assert.True(orders.IsSuccessful);
            var located = client.GetOrderLocation(orders.OrderRowList
                .Select(o => new AmazonOrder { MerchantSku = o.SKU, OrderId = o.OrderId, Qty = o.QtyPurchased }).ToList());

            Assert.True(located.IsSuccessful);
            var location = Assert.Single(located.SkuLocationOrderList);
            Assert.Equal(("FG-0306406152-VG", "C", "FG", "VG"), (location.MerchantSku, location.Zone, location.SkuPrefix, location.SkuSuffix));
            var unmapped = Assert.Single(located.FailedItems);
            Assert.Equal("DVD-B00LOCAL01-G", unmapped.MerchantSku);
            Assert.Equal(MFStorageFailedReasonEnum.MerchantSkuNotFound, unmapped.FailedErrorCode);
        }
    }
}
