#pragma warning disable 1591

namespace MFStorageWebApiProxy.DiscoverService {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    public partial class DiscoverServiceSoapClient : System.ServiceModel.ClientBase<DiscoverServiceSoap>, DiscoverServiceSoap {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public DiscoverServiceSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(DiscoverServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), DiscoverServiceSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DiscoverServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(DiscoverServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DiscoverServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(DiscoverServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DiscoverServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLiveSearchUrlsResponse DiscoverServiceSoap.GetLiveSearchUrls(GetLiveSearchUrlsRequest request) {
            return base.Channel.GetLiveSearchUrls(request);
        }
        
        public ArrayOfString GetLiveSearchUrls() {
            GetLiveSearchUrlsRequest inValue = new GetLiveSearchUrlsRequest();
            inValue.Body = new GetLiveSearchUrlsRequestBody();
            GetLiveSearchUrlsResponse retVal = ((DiscoverServiceSoap)(this)).GetLiveSearchUrls(inValue);
            return retVal.Body.GetLiveSearchUrlsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLiveSearchUrlsResponse> DiscoverServiceSoap.GetLiveSearchUrlsAsync(GetLiveSearchUrlsRequest request) {
            return base.Channel.GetLiveSearchUrlsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLiveSearchUrlsResponse> GetLiveSearchUrlsAsync() {
            GetLiveSearchUrlsRequest inValue = new GetLiveSearchUrlsRequest();
            inValue.Body = new GetLiveSearchUrlsRequestBody();
            return ((DiscoverServiceSoap)(this)).GetLiveSearchUrlsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLiveSearchUrls_TestResponse DiscoverServiceSoap.GetLiveSearchUrls_Test(GetLiveSearchUrls_TestRequest request) {
            return base.Channel.GetLiveSearchUrls_Test(request);
        }
        
        public ArrayOfString GetLiveSearchUrls_Test() {
            GetLiveSearchUrls_TestRequest inValue = new GetLiveSearchUrls_TestRequest();
            inValue.Body = new GetLiveSearchUrls_TestRequestBody();
            GetLiveSearchUrls_TestResponse retVal = ((DiscoverServiceSoap)(this)).GetLiveSearchUrls_Test(inValue);
            return retVal.Body.GetLiveSearchUrls_TestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLiveSearchUrls_TestResponse> DiscoverServiceSoap.GetLiveSearchUrls_TestAsync(GetLiveSearchUrls_TestRequest request) {
            return base.Channel.GetLiveSearchUrls_TestAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLiveSearchUrls_TestResponse> GetLiveSearchUrls_TestAsync() {
            GetLiveSearchUrls_TestRequest inValue = new GetLiveSearchUrls_TestRequest();
            inValue.Body = new GetLiveSearchUrls_TestRequestBody();
            return ((DiscoverServiceSoap)(this)).GetLiveSearchUrls_TestAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLiveSearchUrls_EncryptAndLegacyResponse DiscoverServiceSoap.GetLiveSearchUrls_EncryptAndLegacy(GetLiveSearchUrls_EncryptAndLegacyRequest request) {
            return base.Channel.GetLiveSearchUrls_EncryptAndLegacy(request);
        }
        
        public ArrayOfString GetLiveSearchUrls_EncryptAndLegacy() {
            GetLiveSearchUrls_EncryptAndLegacyRequest inValue = new GetLiveSearchUrls_EncryptAndLegacyRequest();
            inValue.Body = new GetLiveSearchUrls_EncryptAndLegacyRequestBody();
            GetLiveSearchUrls_EncryptAndLegacyResponse retVal = ((DiscoverServiceSoap)(this)).GetLiveSearchUrls_EncryptAndLegacy(inValue);
            return retVal.Body.GetLiveSearchUrls_EncryptAndLegacyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLiveSearchUrls_EncryptAndLegacyResponse> DiscoverServiceSoap.GetLiveSearchUrls_EncryptAndLegacyAsync(GetLiveSearchUrls_EncryptAndLegacyRequest request) {
            return base.Channel.GetLiveSearchUrls_EncryptAndLegacyAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLiveSearchUrls_EncryptAndLegacyResponse> GetLiveSearchUrls_EncryptAndLegacyAsync() {
            GetLiveSearchUrls_EncryptAndLegacyRequest inValue = new GetLiveSearchUrls_EncryptAndLegacyRequest();
            inValue.Body = new GetLiveSearchUrls_EncryptAndLegacyRequestBody();
            return ((DiscoverServiceSoap)(this)).GetLiveSearchUrls_EncryptAndLegacyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetLiveSearchUrls_LegacyOnlyResponse DiscoverServiceSoap.GetLiveSearchUrls_LegacyOnly(GetLiveSearchUrls_LegacyOnlyRequest request) {
            return base.Channel.GetLiveSearchUrls_LegacyOnly(request);
        }
        
        public ArrayOfString GetLiveSearchUrls_LegacyOnly() {
            GetLiveSearchUrls_LegacyOnlyRequest inValue = new GetLiveSearchUrls_LegacyOnlyRequest();
            inValue.Body = new GetLiveSearchUrls_LegacyOnlyRequestBody();
            GetLiveSearchUrls_LegacyOnlyResponse retVal = ((DiscoverServiceSoap)(this)).GetLiveSearchUrls_LegacyOnly(inValue);
            return retVal.Body.GetLiveSearchUrls_LegacyOnlyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLiveSearchUrls_LegacyOnlyResponse> DiscoverServiceSoap.GetLiveSearchUrls_LegacyOnlyAsync(GetLiveSearchUrls_LegacyOnlyRequest request) {
            return base.Channel.GetLiveSearchUrls_LegacyOnlyAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLiveSearchUrls_LegacyOnlyResponse> GetLiveSearchUrls_LegacyOnlyAsync() {
            GetLiveSearchUrls_LegacyOnlyRequest inValue = new GetLiveSearchUrls_LegacyOnlyRequest();
            inValue.Body = new GetLiveSearchUrls_LegacyOnlyRequestBody();
            return ((DiscoverServiceSoap)(this)).GetLiveSearchUrls_LegacyOnlyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDownloadDbUrlV12Response DiscoverServiceSoap.GetDownloadDbUrlV12(GetDownloadDbUrlV12Request request) {
            return base.Channel.GetDownloadDbUrlV12(request);
        }
        
        public ServerUrl2[] GetDownloadDbUrlV12() {
            GetDownloadDbUrlV12Request inValue = new GetDownloadDbUrlV12Request();
            inValue.Body = new GetDownloadDbUrlV12RequestBody();
            GetDownloadDbUrlV12Response retVal = ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV12(inValue);
            return retVal.Body.GetDownloadDbUrlV12Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDownloadDbUrlV12Response> DiscoverServiceSoap.GetDownloadDbUrlV12Async(GetDownloadDbUrlV12Request request) {
            return base.Channel.GetDownloadDbUrlV12Async(request);
        }
        
        public System.Threading.Tasks.Task<GetDownloadDbUrlV12Response> GetDownloadDbUrlV12Async() {
            GetDownloadDbUrlV12Request inValue = new GetDownloadDbUrlV12Request();
            inValue.Body = new GetDownloadDbUrlV12RequestBody();
            return ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV12Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDownloadDbUrlV125Response DiscoverServiceSoap.GetDownloadDbUrlV125(GetDownloadDbUrlV125Request request) {
            return base.Channel.GetDownloadDbUrlV125(request);
        }
        
        public ServerUrl2[] GetDownloadDbUrlV125() {
            GetDownloadDbUrlV125Request inValue = new GetDownloadDbUrlV125Request();
            inValue.Body = new GetDownloadDbUrlV125RequestBody();
            GetDownloadDbUrlV125Response retVal = ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV125(inValue);
            return retVal.Body.GetDownloadDbUrlV125Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDownloadDbUrlV125Response> DiscoverServiceSoap.GetDownloadDbUrlV125Async(GetDownloadDbUrlV125Request request) {
            return base.Channel.GetDownloadDbUrlV125Async(request);
        }
        
        public System.Threading.Tasks.Task<GetDownloadDbUrlV125Response> GetDownloadDbUrlV125Async() {
            GetDownloadDbUrlV125Request inValue = new GetDownloadDbUrlV125Request();
            inValue.Body = new GetDownloadDbUrlV125RequestBody();
            return ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV125Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDownloadDbUrlV125CAResponse DiscoverServiceSoap.GetDownloadDbUrlV125CA(GetDownloadDbUrlV125CARequest request) {
            return base.Channel.GetDownloadDbUrlV125CA(request);
        }
        
        public ServerUrl2[] GetDownloadDbUrlV125CA() {
            GetDownloadDbUrlV125CARequest inValue = new GetDownloadDbUrlV125CARequest();
            inValue.Body = new GetDownloadDbUrlV125CARequestBody();
            GetDownloadDbUrlV125CAResponse retVal = ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV125CA(inValue);
            return retVal.Body.GetDownloadDbUrlV125CAResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDownloadDbUrlV125CAResponse> DiscoverServiceSoap.GetDownloadDbUrlV125CAAsync(GetDownloadDbUrlV125CARequest request) {
            return base.Channel.GetDownloadDbUrlV125CAAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDownloadDbUrlV125CAResponse> GetDownloadDbUrlV125CAAsync() {
            GetDownloadDbUrlV125CARequest inValue = new GetDownloadDbUrlV125CARequest();
            inValue.Body = new GetDownloadDbUrlV125CARequestBody();
            return ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV125CAAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDownloadDbUrlV125UKResponse DiscoverServiceSoap.GetDownloadDbUrlV125UK(GetDownloadDbUrlV125UKRequest request) {
            return base.Channel.GetDownloadDbUrlV125UK(request);
        }
        
        public ServerUrl2[] GetDownloadDbUrlV125UK() {
            GetDownloadDbUrlV125UKRequest inValue = new GetDownloadDbUrlV125UKRequest();
            inValue.Body = new GetDownloadDbUrlV125UKRequestBody();
            GetDownloadDbUrlV125UKResponse retVal = ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV125UK(inValue);
            return retVal.Body.GetDownloadDbUrlV125UKResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDownloadDbUrlV125UKResponse> DiscoverServiceSoap.GetDownloadDbUrlV125UKAsync(GetDownloadDbUrlV125UKRequest request) {
            return base.Channel.GetDownloadDbUrlV125UKAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDownloadDbUrlV125UKResponse> GetDownloadDbUrlV125UKAsync() {
            GetDownloadDbUrlV125UKRequest inValue = new GetDownloadDbUrlV125UKRequest();
            inValue.Body = new GetDownloadDbUrlV125UKRequestBody();
            return ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV125UKAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDownloadDbUrlV13Response DiscoverServiceSoap.GetDownloadDbUrlV13(GetDownloadDbUrlV13Request request) {
            return base.Channel.GetDownloadDbUrlV13(request);
        }
        
        public ServerUrl2[] GetDownloadDbUrlV13() {
            GetDownloadDbUrlV13Request inValue = new GetDownloadDbUrlV13Request();
            inValue.Body = new GetDownloadDbUrlV13RequestBody();
            GetDownloadDbUrlV13Response retVal = ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV13(inValue);
            return retVal.Body.GetDownloadDbUrlV13Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDownloadDbUrlV13Response> DiscoverServiceSoap.GetDownloadDbUrlV13Async(GetDownloadDbUrlV13Request request) {
            return base.Channel.GetDownloadDbUrlV13Async(request);
        }
        
        public System.Threading.Tasks.Task<GetDownloadDbUrlV13Response> GetDownloadDbUrlV13Async() {
            GetDownloadDbUrlV13Request inValue = new GetDownloadDbUrlV13Request();
            inValue.Body = new GetDownloadDbUrlV13RequestBody();
            return ((DiscoverServiceSoap)(this)).GetDownloadDbUrlV13Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetListingUrlsResponse DiscoverServiceSoap.GetListingUrls(GetListingUrlsRequest request) {
            return base.Channel.GetListingUrls(request);
        }
        
        public ArrayOfString GetListingUrls() {
            GetListingUrlsRequest inValue = new GetListingUrlsRequest();
            inValue.Body = new GetListingUrlsRequestBody();
            GetListingUrlsResponse retVal = ((DiscoverServiceSoap)(this)).GetListingUrls(inValue);
            return retVal.Body.GetListingUrlsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetListingUrlsResponse> DiscoverServiceSoap.GetListingUrlsAsync(GetListingUrlsRequest request) {
            return base.Channel.GetListingUrlsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetListingUrlsResponse> GetListingUrlsAsync() {
            GetListingUrlsRequest inValue = new GetListingUrlsRequest();
            inValue.Body = new GetListingUrlsRequestBody();
            return ((DiscoverServiceSoap)(this)).GetListingUrlsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetListingUrls_EncryptAndLegacyResponse DiscoverServiceSoap.GetListingUrls_EncryptAndLegacy(GetListingUrls_EncryptAndLegacyRequest request) {
            return base.Channel.GetListingUrls_EncryptAndLegacy(request);
        }
        
        public ArrayOfString GetListingUrls_EncryptAndLegacy() {
            GetListingUrls_EncryptAndLegacyRequest inValue = new GetListingUrls_EncryptAndLegacyRequest();
            inValue.Body = new GetListingUrls_EncryptAndLegacyRequestBody();
            GetListingUrls_EncryptAndLegacyResponse retVal = ((DiscoverServiceSoap)(this)).GetListingUrls_EncryptAndLegacy(inValue);
            return retVal.Body.GetListingUrls_EncryptAndLegacyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetListingUrls_EncryptAndLegacyResponse> DiscoverServiceSoap.GetListingUrls_EncryptAndLegacyAsync(GetListingUrls_EncryptAndLegacyRequest request) {
            return base.Channel.GetListingUrls_EncryptAndLegacyAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetListingUrls_EncryptAndLegacyResponse> GetListingUrls_EncryptAndLegacyAsync() {
            GetListingUrls_EncryptAndLegacyRequest inValue = new GetListingUrls_EncryptAndLegacyRequest();
            inValue.Body = new GetListingUrls_EncryptAndLegacyRequestBody();
            return ((DiscoverServiceSoap)(this)).GetListingUrls_EncryptAndLegacyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetListingUrls_LegacyOnlyResponse DiscoverServiceSoap.GetListingUrls_LegacyOnly(GetListingUrls_LegacyOnlyRequest request) {
            return base.Channel.GetListingUrls_LegacyOnly(request);
        }
        
        public ArrayOfString GetListingUrls_LegacyOnly() {
            GetListingUrls_LegacyOnlyRequest inValue = new GetListingUrls_LegacyOnlyRequest();
            inValue.Body = new GetListingUrls_LegacyOnlyRequestBody();
            GetListingUrls_LegacyOnlyResponse retVal = ((DiscoverServiceSoap)(this)).GetListingUrls_LegacyOnly(inValue);
            return retVal.Body.GetListingUrls_LegacyOnlyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetListingUrls_LegacyOnlyResponse> DiscoverServiceSoap.GetListingUrls_LegacyOnlyAsync(GetListingUrls_LegacyOnlyRequest request) {
            return base.Channel.GetListingUrls_LegacyOnlyAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetListingUrls_LegacyOnlyResponse> GetListingUrls_LegacyOnlyAsync() {
            GetListingUrls_LegacyOnlyRequest inValue = new GetListingUrls_LegacyOnlyRequest();
            inValue.Body = new GetListingUrls_LegacyOnlyRequestBody();
            return ((DiscoverServiceSoap)(this)).GetListingUrls_LegacyOnlyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetHostUrlsByTypeResponse DiscoverServiceSoap.GetHostUrlsByType(GetHostUrlsByTypeRequest request) {
            return base.Channel.GetHostUrlsByType(request);
        }
        
        public ArrayOfString GetHostUrlsByType(int hostType) {
            GetHostUrlsByTypeRequest inValue = new GetHostUrlsByTypeRequest();
            inValue.Body = new GetHostUrlsByTypeRequestBody();
            inValue.Body.hostType = hostType;
            GetHostUrlsByTypeResponse retVal = ((DiscoverServiceSoap)(this)).GetHostUrlsByType(inValue);
            return retVal.Body.GetHostUrlsByTypeResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetHostUrlsByTypeResponse> DiscoverServiceSoap.GetHostUrlsByTypeAsync(GetHostUrlsByTypeRequest request) {
            return base.Channel.GetHostUrlsByTypeAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetHostUrlsByTypeResponse> GetHostUrlsByTypeAsync(int hostType) {
            GetHostUrlsByTypeRequest inValue = new GetHostUrlsByTypeRequest();
            inValue.Body = new GetHostUrlsByTypeRequestBody();
            inValue.Body.hostType = hostType;
            return ((DiscoverServiceSoap)(this)).GetHostUrlsByTypeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDownloadDbUrlGeneric_USAResponse DiscoverServiceSoap.GetDownloadDbUrlGeneric_USA(GetDownloadDbUrlGeneric_USARequest request) {
            return base.Channel.GetDownloadDbUrlGeneric_USA(request);
        }
        
        public ServerUrl2[] GetDownloadDbUrlGeneric_USA(byte dbVersion, bool isLoadBalance) {
            GetDownloadDbUrlGeneric_USARequest inValue = new GetDownloadDbUrlGeneric_USARequest();
            inValue.Body = new GetDownloadDbUrlGeneric_USARequestBody();
            inValue.Body.dbVersion = dbVersion;
            inValue.Body.isLoadBalance = isLoadBalance;
            GetDownloadDbUrlGeneric_USAResponse retVal = ((DiscoverServiceSoap)(this)).GetDownloadDbUrlGeneric_USA(inValue);
            return retVal.Body.GetDownloadDbUrlGeneric_USAResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDownloadDbUrlGeneric_USAResponse> DiscoverServiceSoap.GetDownloadDbUrlGeneric_USAAsync(GetDownloadDbUrlGeneric_USARequest request) {
            return base.Channel.GetDownloadDbUrlGeneric_USAAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDownloadDbUrlGeneric_USAResponse> GetDownloadDbUrlGeneric_USAAsync(byte dbVersion, bool isLoadBalance) {
            GetDownloadDbUrlGeneric_USARequest inValue = new GetDownloadDbUrlGeneric_USARequest();
            inValue.Body = new GetDownloadDbUrlGeneric_USARequestBody();
            inValue.Body.dbVersion = dbVersion;
            inValue.Body.isLoadBalance = isLoadBalance;
            return ((DiscoverServiceSoap)(this)).GetDownloadDbUrlGeneric_USAAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.DiscoverServiceSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.DiscoverServiceSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.DiscoverServiceSoap)) {
                return new System.ServiceModel.EndpointAddress("http://localhost/HostUrlService/DiscoverService.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.DiscoverServiceSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://localhost/HostUrlService/DiscoverService.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            DiscoverServiceSoap,
            
            DiscoverServiceSoap12,
        }
    }
}
#pragma warning restore 1591
