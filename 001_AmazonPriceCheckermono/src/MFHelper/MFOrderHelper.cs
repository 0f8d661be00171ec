/*
 * Fetches the seller's unshipped orders from the storage service, looks up a warehouse location
 * for each SKU, and returns pick rows sorted so located items come first. Both remote calls run
 * through Task.Run off the calling thread. A failure of either call is returned as ErrorDetails
 * instead of being thrown. The API client is rebuilt from PreferenceClass on every fetch, so
 * changed credentials or marketplace take effect on the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Interface;
using MFStorageRestServiceClient;
using MFStorageTypes;
using MFStorageTypes.Response;
using MFStorageTypes.Response.Order;
using MFStorageWebApiInterfaces;
using MFStorageWebApiProxy;
using OrderRow = MFStorageTypes.Response.Order.OrderRow;

namespace AmazonPriceChecker_mono.MFHelper
{
    public class MFOrderHelper
    {
        /// <summary>
        /// Shared instance; constructing it builds a client from the preferences current at that
        /// moment.
        /// </summary>
        public static MFOrderHelper Instance { get; } = new MFOrderHelper();
        
        MfStorageManageClient apiClient;

        public MFOrderHelper()
        {
            apiClient = CreateAPIClient();
        }

        MfStorageManageClient CreateAPIClient ()
        {
            string userId = PreferenceClass.UserID;
            string password = PreferenceClass.Password;

            IMFStorageManage web =
                 new MFStorageRestCaller(PreferenceClass.UserID, PreferenceClass.Password, string.Empty, PreferenceClass.MarketPlaceID);


            MfStorageManageClient client = new MfStorageManageClient(web, userId, password,
                        string.Empty, PreferenceClass.MarketPlaceID);

            return client;
        }

        public async Task<ServerResult<List<OrderItemRow>>> GetMFUnshippedOrders(Activity act)
        {
            // Rebuilt here instead of reusing the constructor's client, so each fetch uses the
            // latest stored preferences.
            apiClient = CreateAPIClient();

            GetUnshippedOrdersResponse response = await Task.Run (() => { return apiClient.GetUnshippedOrders(); });



            if (response.IsSuccessful)
            {
                List<OrderRow> unshippedOrders = response.OrderRowList.ToList();

                // The location lookup takes the SKU, order id and quantity of each order line.
                var amazonOrders = unshippedOrders.Select(i => new AmazonOrder()
                {
                    MerchantSku = i.SKU,
                    OrderId = i.OrderId,
                    Qty = i.QtyPurchased
                }).ToList();

                var res =await Task.Run(() =>
                {
                    return apiClient.GetOrderLocation(amazonOrders);
                });


                // If the location call fails, the orders already fetched are discarded and only
                // its error code and friendly message are returned.
                if(res.IsSuccessful)
                {
                    //create a list of OrderItemRows 
                    var list = unshippedOrders.Select(s => new OrderItemRow
                    {
                        SKU = s.SKU,
                        OrderId = s.OrderId,
                        OrderItemId = s.OrderItemId,
                        ASIN = s.AmznAsin,
                        QtyPurchased = s.QtyPurchased,
                        ShipPostalCode = s.ShipPostalCode,
                        ShipState = s.ShipState,
                        ShipCity = s.ShipCity,
                        ShipServiceLevel = s.ShipServiceLevel,
                        ProductName = s.ProductName,
                        ShipCountry =  s.ShipCountry
                    }).ToList();

                    list.ForEach(row =>
                    {
                        // The first location whose MerchantSku equals the row's SKU wins; a null
                        // location list leaves every row without a location.
                        var loc = res.SkuLocationOrderList?.FirstOrDefault(l => l.MerchantSku == row.SKU);
                        if(loc != null)
                        {
                            row.Zone = loc.Zone;
                            row.Aisle = loc.Aisle;
                            row.Bay = loc.Bay;
                            row.Shelf = loc.Shelf;

                            row.SkuPrefix = loc.SkuPrefix;
                            row.SkuSuffix = loc.SkuSuffix;
                        }
                    });

                    // Located rows are ordered by OrderId, then Zone, Aisle, Bay and Shelf
                    // compared as strings; e.g. two lines of one order in zones B and A come out A
                    // then B.
                    var ordersWithLocation = list.Where(r => r.HasLocation)
                        .OrderBy(r => r.OrderId)
                        .ThenBy(r => r.Zone)
                        .ThenBy(r => r.Aisle)
                        .ThenBy(r => r.Bay)
                        .ThenBy(r => r.Shelf).ToList();

                    // Rows with no location keep their original order and are appended after all
                    // located rows.
                    var ordersWithNoLocation = list.Where(r => !r.HasLocation).ToList();

                    
                    var orderItemRows = ordersWithLocation.ToList();

                    orderItemRows.AddRange(ordersWithNoLocation);


                    return new ServerResult<List<OrderItemRow>>
                    {
                        Result = orderItemRows
                    };
                }
                else 
                {
                    return new ServerResult<List<OrderItemRow>>
                    {
                        Error = new ErrorDetails
                        {
                            Code = res.ErrorCode,
                            Message = res.ErrorMsgFriendly
                        }
                    };
                }
                
            }
            else
            {
                // Failure of the first call skips the location lookup entirely.
                return new ServerResult<List<OrderItemRow>>
                {
                    Error = new ErrorDetails
                    {
                        Message = response.ErrorMsgFriendly,
                        Code = response.ErrorCode
                    }
                };
              }
        }
    }
}
