namespace MFStorageWebApiProxy.DiscoverService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MFStorageWebApiProxy.DiscoverService.DiscoverServiceSoap")]
    public interface DiscoverServiceSoap
    {
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrlsRequest) of message GetLiveSearchUrlsRequest does not match the default value (GetLiveSearchUrls)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls", ReplyAction="*")]
        GetLiveSearchUrlsResponse GetLiveSearchUrls(GetLiveSearchUrlsRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrlsRequest) of message GetLiveSearchUrlsRequest does not match the default value (GetLiveSearchUrls)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLiveSearchUrlsResponse> GetLiveSearchUrlsAsync(GetLiveSearchUrlsRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrls_TestRequest) of message GetLiveSearchUrls_TestRequest does not match the default value (GetLiveSearchUrls_Test)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls_Test", ReplyAction="*")]
        GetLiveSearchUrls_TestResponse GetLiveSearchUrls_Test(GetLiveSearchUrls_TestRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrls_TestRequest) of message GetLiveSearchUrls_TestRequest does not match the default value (GetLiveSearchUrls_Test)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls_Test", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLiveSearchUrls_TestResponse> GetLiveSearchUrls_TestAsync(GetLiveSearchUrls_TestRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrls_EncryptAndLegacyRequest) of message GetLiveSearchUrls_EncryptAndLegacyRequest does not match the default value (GetLiveSearchUrls_EncryptAndLegacy)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls_EncryptAndLegacy", ReplyAction="*")]
        GetLiveSearchUrls_EncryptAndLegacyResponse GetLiveSearchUrls_EncryptAndLegacy(GetLiveSearchUrls_EncryptAndLegacyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrls_EncryptAndLegacyRequest) of message GetLiveSearchUrls_EncryptAndLegacyRequest does not match the default value (GetLiveSearchUrls_EncryptAndLegacy)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls_EncryptAndLegacy", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLiveSearchUrls_EncryptAndLegacyResponse> GetLiveSearchUrls_EncryptAndLegacyAsync(GetLiveSearchUrls_EncryptAndLegacyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrls_LegacyOnlyRequest) of message GetLiveSearchUrls_LegacyOnlyRequest does not match the default value (GetLiveSearchUrls_LegacyOnly)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls_LegacyOnly", ReplyAction="*")]
        GetLiveSearchUrls_LegacyOnlyResponse GetLiveSearchUrls_LegacyOnly(GetLiveSearchUrls_LegacyOnlyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetLiveSearchUrls_LegacyOnlyRequest) of message GetLiveSearchUrls_LegacyOnlyRequest does not match the default value (GetLiveSearchUrls_LegacyOnly)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLiveSearchUrls_LegacyOnly", ReplyAction="*")]
        System.Threading.Tasks.Task<GetLiveSearchUrls_LegacyOnlyResponse> GetLiveSearchUrls_LegacyOnlyAsync(GetLiveSearchUrls_LegacyOnlyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV12Request) of message GetDownloadDbUrlV12Request does not match the default value (GetDownloadDbUrlV12)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV12", ReplyAction="*")]
        GetDownloadDbUrlV12Response GetDownloadDbUrlV12(GetDownloadDbUrlV12Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV12Request) of message GetDownloadDbUrlV12Request does not match the default value (GetDownloadDbUrlV12)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV12", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDownloadDbUrlV12Response> GetDownloadDbUrlV12Async(GetDownloadDbUrlV12Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV125Request) of message GetDownloadDbUrlV125Request does not match the default value (GetDownloadDbUrlV125)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV125", ReplyAction="*")]
        GetDownloadDbUrlV125Response GetDownloadDbUrlV125(GetDownloadDbUrlV125Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV125Request) of message GetDownloadDbUrlV125Request does not match the default value (GetDownloadDbUrlV125)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV125", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDownloadDbUrlV125Response> GetDownloadDbUrlV125Async(GetDownloadDbUrlV125Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV125CARequest) of message GetDownloadDbUrlV125CARequest does not match the default value (GetDownloadDbUrlV125CA)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV125CA", ReplyAction="*")]
        GetDownloadDbUrlV125CAResponse GetDownloadDbUrlV125CA(GetDownloadDbUrlV125CARequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV125CARequest) of message GetDownloadDbUrlV125CARequest does not match the default value (GetDownloadDbUrlV125CA)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV125CA", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDownloadDbUrlV125CAResponse> GetDownloadDbUrlV125CAAsync(GetDownloadDbUrlV125CARequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV125UKRequest) of message GetDownloadDbUrlV125UKRequest does not match the default value (GetDownloadDbUrlV125UK)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV125UK", ReplyAction="*")]
        GetDownloadDbUrlV125UKResponse GetDownloadDbUrlV125UK(GetDownloadDbUrlV125UKRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV125UKRequest) of message GetDownloadDbUrlV125UKRequest does not match the default value (GetDownloadDbUrlV125UK)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV125UK", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDownloadDbUrlV125UKResponse> GetDownloadDbUrlV125UKAsync(GetDownloadDbUrlV125UKRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV13Request) of message GetDownloadDbUrlV13Request does not match the default value (GetDownloadDbUrlV13)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV13", ReplyAction="*")]
        GetDownloadDbUrlV13Response GetDownloadDbUrlV13(GetDownloadDbUrlV13Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlV13Request) of message GetDownloadDbUrlV13Request does not match the default value (GetDownloadDbUrlV13)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlV13", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDownloadDbUrlV13Response> GetDownloadDbUrlV13Async(GetDownloadDbUrlV13Request request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetListingUrlsRequest) of message GetListingUrlsRequest does not match the default value (GetListingUrls)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetListingUrls", ReplyAction="*")]
        GetListingUrlsResponse GetListingUrls(GetListingUrlsRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetListingUrlsRequest) of message GetListingUrlsRequest does not match the default value (GetListingUrls)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetListingUrls", ReplyAction="*")]
        System.Threading.Tasks.Task<GetListingUrlsResponse> GetListingUrlsAsync(GetListingUrlsRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetListingUrls_EncryptAndLegacyRequest) of message GetListingUrls_EncryptAndLegacyRequest does not match the default value (GetListingUrls_EncryptAndLegacy)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetListingUrls_EncryptAndLegacy", ReplyAction="*")]
        GetListingUrls_EncryptAndLegacyResponse GetListingUrls_EncryptAndLegacy(GetListingUrls_EncryptAndLegacyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetListingUrls_EncryptAndLegacyRequest) of message GetListingUrls_EncryptAndLegacyRequest does not match the default value (GetListingUrls_EncryptAndLegacy)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetListingUrls_EncryptAndLegacy", ReplyAction="*")]
        System.Threading.Tasks.Task<GetListingUrls_EncryptAndLegacyResponse> GetListingUrls_EncryptAndLegacyAsync(GetListingUrls_EncryptAndLegacyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetListingUrls_LegacyOnlyRequest) of message GetListingUrls_LegacyOnlyRequest does not match the default value (GetListingUrls_LegacyOnly)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetListingUrls_LegacyOnly", ReplyAction="*")]
        GetListingUrls_LegacyOnlyResponse GetListingUrls_LegacyOnly(GetListingUrls_LegacyOnlyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetListingUrls_LegacyOnlyRequest) of message GetListingUrls_LegacyOnlyRequest does not match the default value (GetListingUrls_LegacyOnly)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetListingUrls_LegacyOnly", ReplyAction="*")]
        System.Threading.Tasks.Task<GetListingUrls_LegacyOnlyResponse> GetListingUrls_LegacyOnlyAsync(GetListingUrls_LegacyOnlyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetHostUrlsByTypeRequest) of message GetHostUrlsByTypeRequest does not match the default value (GetHostUrlsByType)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHostUrlsByType", ReplyAction="*")]
        GetHostUrlsByTypeResponse GetHostUrlsByType(GetHostUrlsByTypeRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetHostUrlsByTypeRequest) of message GetHostUrlsByTypeRequest does not match the default value (GetHostUrlsByType)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetHostUrlsByType", ReplyAction="*")]
        System.Threading.Tasks.Task<GetHostUrlsByTypeResponse> GetHostUrlsByTypeAsync(GetHostUrlsByTypeRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlGeneric_USARequest) of message GetDownloadDbUrlGeneric_USARequest does not match the default value (GetDownloadDbUrlGeneric_USA)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlGeneric_USA", ReplyAction="*")]
        GetDownloadDbUrlGeneric_USAResponse GetDownloadDbUrlGeneric_USA(GetDownloadDbUrlGeneric_USARequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDownloadDbUrlGeneric_USARequest) of message GetDownloadDbUrlGeneric_USARequest does not match the default value (GetDownloadDbUrlGeneric_USA)
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetDownloadDbUrlGeneric_USA", ReplyAction="*")]
        System.Threading.Tasks.Task<GetDownloadDbUrlGeneric_USAResponse> GetDownloadDbUrlGeneric_USAAsync(GetDownloadDbUrlGeneric_USARequest request);
    }
}
