// The LiveQuery web reference (LiveQuery.asmx) as 002's ServerTransaction.cs calls it: a WCF client over
// SOAP 1.1 with the XmlSerializer wire format of the asmx service, keeping the old proxy's Url, Timeout
// and AllowAutoRedirect.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace CyvaNix.com.syvovia3.www
{
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "CyvaNix.com.syvovia3.www.LiveQuerySoap")]
    [XmlSerializerFormat(SupportFaults = true)]
    public interface LiveQuerySoap
    {
        [OperationContract(Action = "http://tempuri.org/LivePriceQuery5AbbrJson", ReplyAction = "*")]
        string LivePriceQuery5AbbrJson(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string inputBarcode, LivePriceQueryVersion version, RankPriceTrendSetting trendSetting, BuyBackSetting buyBackSetting,
            FairPriceSetting fairPriceSetting);

        [OperationContract(Action = "http://tempuri.org/LivePriceQuery5Lite", ReplyAction = "*")]
        LivePriceQueryResult5 LivePriceQuery5Lite(string marketCode, string userId, string password, string fbascanDevice,
            string inputBarcode, LivePriceQueryVersion version, RankPriceTrendSetting trendSetting, BuyBackSetting buyBackSetting,
            FairPriceSetting fairPriceSetting, bool returnWeight, bool returnImage, bool returnFees, bool returnRank);

        [OperationContract(Action = "http://tempuri.org/LiveChartInfoRed", ReplyAction = "*")]
        string LiveChartInfoRed(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string asin, RankPriceTrendSetting trendSetting, int cacheDurationInMinutes);

        [OperationContract(Action = "http://tempuri.org/LiveChartInfo", ReplyAction = "*")]
        LiveChartResult LiveChartInfo(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string asin, RankPriceTrendSetting trendSetting);

        [OperationContract(Action = "http://tempuri.org/TitleSearch", ReplyAction = "*")]
        TitleSearchResult TitleSearch(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string title, string mediaType);

        [OperationContract(Action = "http://tempuri.org/LiveCheckRestriction", ReplyAction = "*")]
        RestrictionResult LiveCheckRestriction(string marketCode, string userId, string password, string fbascanDevice, string asin,
            bool checkUsed, bool checkNew, bool checkCollectible);

        [OperationContract(Action = "http://tempuri.org/LiveBuyBackInfo", ReplyAction = "*")]
        LiveBuyBackResult LiveBuyBackInfo(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string inputBarcode, BuyBackSetting buyBackSetting);

        [OperationContract(Action = "http://tempuri.org/LiveBuyBackInfoPut", ReplyAction = "*")]
        bool LiveBuyBackInfoPut(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string inputBarcode, BuyBackData buyBackData);

        [OperationContract(Action = "http://tempuri.org/SbybAddToCart", ReplyAction = "*")]
        SbybCartResult SbybAddToCart(string marketCode, string userId, string password, string fbascanDevice, string inputBarcode);

        [OperationContract(Action = "http://tempuri.org/BooksRunAddToCart", ReplyAction = "*")]
        BooksRunCartResult BooksRunAddToCart(string marketCode, string userId, string password, string fbascanDevice, string inputBarcode);

        [OperationContract(Action = "http://tempuri.org/ZFAddToCart", ReplyAction = "*")]
        ZFCartResult ZFAddToCart(string marketCode, string userId, string password, string fbascanDevice, string inputBarcode, string cartId);

        [OperationContract(Action = "http://tempuri.org/SbybCheckoutCart", ReplyAction = "*")]
        SbybCartResult SbybCheckoutCart(string marketCode, string userId, string password, string fbascanDevice, BuyBackCartItem[] cartItems);

        [OperationContract(Action = "http://tempuri.org/BooksRunCheckoutCart", ReplyAction = "*")]
        BooksRunCartResult BooksRunCheckoutCart(string marketCode, string userId, string password, string fbascanDevice, BuyBackCartItem[] cartItems);

        [OperationContract(Action = "http://tempuri.org/ZFCheckoutCart", ReplyAction = "*")]
        ZFCartResult ZFCheckoutCart(string marketCode, string userId, string password, string fbascanDevice, string cartId);

        [OperationContract(Action = "http://tempuri.org/InsertNotFound", ReplyAction = "*")]
        void InsertNotFound(string[] barcodes);

        [OperationContract(Action = "http://tempuri.org/ExistingFbaScanLogin", ReplyAction = "*")]
        ExistingFbaScanLoginResult ExistingFbaScanLogin(string userId, string password, string deviceCode);

        [OperationContract(Action = "http://tempuri.org/RegisterFbaScanAccount", ReplyAction = "*")]
        RegisterFbaScanAccountResult RegisterFbaScanAccount(string userId, string email, string deviceCode);

        [OperationContract(Action = "http://tempuri.org/UserScoutlyLogin", ReplyAction = "*")]
        ScoutlyLoginOutResult UserScoutlyLogin(string userId, string deviceKey, bool forceLogin, DateTime currentUtc, string signature);

        [OperationContract(Action = "http://tempuri.org/UserScoutlyLogout", ReplyAction = "*")]
        ScoutlyLoginOutResult UserScoutlyLogout(string userId, DateTime currentUtc, string signature);

        [OperationContract(Action = "http://tempuri.org/ActivateUserLitePlanSubscription", ReplyAction = "*")]
        UserPlanResult ActivateUserLitePlanSubscription(string userId, string password, DateTime modifiedDate, string signature);

        [OperationContract(Action = "http://tempuri.org/ActivateUserProPlanSubscription", ReplyAction = "*")]
        UserPlanResult ActivateUserProPlanSubscription(string userId, string password, DateTime modifiedDate, string signature);

        [OperationContract(Action = "http://tempuri.org/TerminateUserLitePlanSubscription", ReplyAction = "*")]
        UserPlanResult TerminateUserLitePlanSubscription(string userId, string password, DateTime modifiedDate, string signature);

        [OperationContract(Action = "http://tempuri.org/TerminateUserProPlanSubscription", ReplyAction = "*")]
        UserPlanResult TerminateUserProPlanSubscription(string userId, string password, DateTime modifiedDate, string signature);

        [OperationContract(Action = "http://tempuri.org/RemoveUserPlan", ReplyAction = "*")]
        string RemoveUserPlan(string userId, string password, DateTime modifiedDate, string signature);

        [OperationContract(Action = "http://tempuri.org/HasAcitveIosSubscription", ReplyAction = "*")]
        bool HasAcitveIosSubscription(string userId);

        [OperationContract(Action = "http://tempuri.org/GetLatestAppVersion", ReplyAction = "*")]
        string GetLatestAppVersion(byte programTypeId);

        [OperationContract(Action = "http://tempuri.org/EmailManual", ReplyAction = "*")]
        string EmailManual(string userId, string password, string email);
    }

    public class LiveQuery : LiveQuerySoap
    {
        /// <summary>One channel factory per redirect setting; each call opens a channel to the current Url.</summary>
        private static readonly ConcurrentDictionary<bool, ChannelFactory<LiveQuerySoap>> Factories =
            new ConcurrentDictionary<bool, ChannelFactory<LiveQuerySoap>>();

        /// <summary>The address of the LiveQuery.asmx to call.</summary>
        public string Url { get; set; }

        /// <summary>Milliseconds a call may take (the asmx proxy's default: 100 seconds).</summary>
        public int Timeout { get; set; } = 100000;

        /// <summary>Whether an HTTP redirect from the service is followed.</summary>
        public bool AllowAutoRedirect { get; set; }

        public string LivePriceQuery5AbbrJson(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string inputBarcode, LivePriceQueryVersion version, RankPriceTrendSetting trendSetting, BuyBackSetting buyBackSetting,
            FairPriceSetting fairPriceSetting) =>
            Call(c => c.LivePriceQuery5AbbrJson(marketCode, userId, password, fbascanDevice, programTypeId, inputBarcode, version,
                trendSetting, buyBackSetting, fairPriceSetting));

        public LivePriceQueryResult5 LivePriceQuery5Lite(string marketCode, string userId, string password, string fbascanDevice,
            string inputBarcode, LivePriceQueryVersion version, RankPriceTrendSetting trendSetting, BuyBackSetting buyBackSetting,
            FairPriceSetting fairPriceSetting, bool returnWeight, bool returnImage, bool returnFees, bool returnRank) =>
            Call(c => c.LivePriceQuery5Lite(marketCode, userId, password, fbascanDevice, inputBarcode, version, trendSetting,
                buyBackSetting, fairPriceSetting, returnWeight, returnImage, returnFees, returnRank));

        public string LiveChartInfoRed(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string asin, RankPriceTrendSetting trendSetting, int cacheDurationInMinutes) =>
            Call(c => c.LiveChartInfoRed(marketCode, userId, password, fbascanDevice, programTypeId, asin, trendSetting, cacheDurationInMinutes));

        public LiveChartResult LiveChartInfo(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string asin, RankPriceTrendSetting trendSetting) =>
            Call(c => c.LiveChartInfo(marketCode, userId, password, fbascanDevice, programTypeId, asin, trendSetting));

        public TitleSearchResult TitleSearch(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string title, string mediaType) =>
            Call(c => c.TitleSearch(marketCode, userId, password, fbascanDevice, programTypeId, title, mediaType));

        public RestrictionResult LiveCheckRestriction(string marketCode, string userId, string password, string fbascanDevice, string asin,
            bool checkUsed, bool checkNew, bool checkCollectible) =>
            Call(c => c.LiveCheckRestriction(marketCode, userId, password, fbascanDevice, asin, checkUsed, checkNew, checkCollectible));

        public LiveBuyBackResult LiveBuyBackInfo(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string inputBarcode, BuyBackSetting buyBackSetting) =>
            Call(c => c.LiveBuyBackInfo(marketCode, userId, password, fbascanDevice, programTypeId, inputBarcode, buyBackSetting));

        public bool LiveBuyBackInfoPut(string marketCode, string userId, string password, string fbascanDevice, byte programTypeId,
            string inputBarcode, BuyBackData buyBackData) =>
            Call(c => c.LiveBuyBackInfoPut(marketCode, userId, password, fbascanDevice, programTypeId, inputBarcode, buyBackData));

        public SbybCartResult SbybAddToCart(string marketCode, string userId, string password, string fbascanDevice, string inputBarcode) =>
            Call(c => c.SbybAddToCart(marketCode, userId, password, fbascanDevice, inputBarcode));

        public BooksRunCartResult BooksRunAddToCart(string marketCode, string userId, string password, string fbascanDevice, string inputBarcode) =>
            Call(c => c.BooksRunAddToCart(marketCode, userId, password, fbascanDevice, inputBarcode));

        public ZFCartResult ZFAddToCart(string marketCode, string userId, string password, string fbascanDevice, string inputBarcode, string cartId) =>
            Call(c => c.ZFAddToCart(marketCode, userId, password, fbascanDevice, inputBarcode, cartId));

        public SbybCartResult SbybCheckoutCart(string marketCode, string userId, string password, string fbascanDevice, BuyBackCartItem[] cartItems) =>
            Call(c => c.SbybCheckoutCart(marketCode, userId, password, fbascanDevice, cartItems));

        public BooksRunCartResult BooksRunCheckoutCart(string marketCode, string userId, string password, string fbascanDevice, BuyBackCartItem[] cartItems) =>
            Call(c => c.BooksRunCheckoutCart(marketCode, userId, password, fbascanDevice, cartItems));

        public ZFCartResult ZFCheckoutCart(string marketCode, string userId, string password, string fbascanDevice, string cartId) =>
            Call(c => c.ZFCheckoutCart(marketCode, userId, password, fbascanDevice, cartId));

        public void InsertNotFound(string[] barcodes) =>
            Call(c =>
            {
                c.InsertNotFound(barcodes);
                return true;
            });

        public ExistingFbaScanLoginResult ExistingFbaScanLogin(string userId, string password, string deviceCode) =>
            Call(c => c.ExistingFbaScanLogin(userId, password, deviceCode));

        public RegisterFbaScanAccountResult RegisterFbaScanAccount(string userId, string email, string deviceCode) =>
            Call(c => c.RegisterFbaScanAccount(userId, email, deviceCode));

        public ScoutlyLoginOutResult UserScoutlyLogin(string userId, string deviceKey, bool forceLogin, DateTime currentUtc, string signature) =>
            Call(c => c.UserScoutlyLogin(userId, deviceKey, forceLogin, currentUtc, signature));

        public ScoutlyLoginOutResult UserScoutlyLogout(string userId, DateTime currentUtc, string signature) =>
            Call(c => c.UserScoutlyLogout(userId, currentUtc, signature));

        public UserPlanResult ActivateUserLitePlanSubscription(string userId, string password, DateTime modifiedDate, string signature) =>
            Call(c => c.ActivateUserLitePlanSubscription(userId, password, modifiedDate, signature));

        public UserPlanResult ActivateUserProPlanSubscription(string userId, string password, DateTime modifiedDate, string signature) =>
            Call(c => c.ActivateUserProPlanSubscription(userId, password, modifiedDate, signature));

        public UserPlanResult TerminateUserLitePlanSubscription(string userId, string password, DateTime modifiedDate, string signature) =>
            Call(c => c.TerminateUserLitePlanSubscription(userId, password, modifiedDate, signature));

        public UserPlanResult TerminateUserProPlanSubscription(string userId, string password, DateTime modifiedDate, string signature) =>
            Call(c => c.TerminateUserProPlanSubscription(userId, password, modifiedDate, signature));

        public string RemoveUserPlan(string userId, string password, DateTime modifiedDate, string signature) =>
            Call(c => c.RemoveUserPlan(userId, password, modifiedDate, signature));

        public bool HasAcitveIosSubscription(string userId) => Call(c => c.HasAcitveIosSubscription(userId));

        /// <summary>The newest version of the program the service knows (DataLog.CheckForUpdate).</summary>
        public string GetLatestAppVersion(byte programTypeId) => Call(c => c.GetLatestAppVersion(programTypeId));

        /// <summary>E-mails the manual to the address for the account: empty when sent, else why not (DataLog.EmailManual).</summary>
        public string EmailManual(string userId, string password, string email) => Call(c => c.EmailManual(userId, password, email));

        private T Call<T>(Func<LiveQuerySoap, T> call)
        {
            var factory = Factories.GetOrAdd(AllowAutoRedirect, CreateFactory);
            var channel = factory.CreateChannel(new EndpointAddress(Url));
            var client = (IClientChannel)channel;
            client.OperationTimeout = TimeSpan.FromMilliseconds(Timeout);
            try
            {
                var result = call(channel);
                client.Close();
                return result;
            }
            catch
            {
                client.Abort();
                throw;
            }
        }

        private static ChannelFactory<LiveQuerySoap> CreateFactory(bool allowAutoRedirect)
        {
            var binding = new BasicHttpBinding
            {
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max,
            };
            var factory = new ChannelFactory<LiveQuerySoap>(binding, (EndpointAddress)null);
            factory.Endpoint.EndpointBehaviors.Add(new RedirectBehavior(allowAutoRedirect));
            return factory;
        }

        /// <summary>Sets the HTTP handler's AllowAutoRedirect, as the asmx proxy's property did.</summary>
        private sealed class RedirectBehavior : IEndpointBehavior
        {
            private readonly bool _allowAutoRedirect;

            public RedirectBehavior(bool allowAutoRedirect) => _allowAutoRedirect = allowAutoRedirect;

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) =>
                bindingParameters.Add(new Func<HttpClientHandler, HttpMessageHandler>(handler =>
                {
                    handler.AllowAutoRedirect = _allowAutoRedirect;
                    return handler;
                }));

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
            }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
            {
            }

            public void Validate(ServiceEndpoint endpoint)
            {
            }
        }
    }
}
