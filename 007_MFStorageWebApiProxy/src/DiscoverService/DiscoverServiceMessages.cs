#pragma warning disable 1591

namespace MFStorageWebApiProxy.DiscoverService {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ArrayOfString", Namespace="http://tempuri.org/", ItemName="string")]
    public class ArrayOfString : System.Collections.Generic.List<string> {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerUrl2", Namespace="http://tempuri.org/")]
    public partial class ServerUrl2 : object {
        
        private string AmazonServiceUrlField;
        
        private string DownloadUrlField;
        
        private string DisplayTextField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string AmazonServiceUrl {
            get {
                return this.AmazonServiceUrlField;
            }
            set {
                this.AmazonServiceUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string DownloadUrl {
            get {
                return this.DownloadUrlField;
            }
            set {
                this.DownloadUrlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string DisplayText {
            get {
                return this.DisplayTextField;
            }
            set {
                this.DisplayTextField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrlsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrls", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrlsRequestBody Body;
        
        public GetLiveSearchUrlsRequest() {
        }
        
        public GetLiveSearchUrlsRequest(GetLiveSearchUrlsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetLiveSearchUrlsRequestBody {
        
        public GetLiveSearchUrlsRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrlsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrlsResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrlsResponseBody Body;
        
        public GetLiveSearchUrlsResponse() {
        }
        
        public GetLiveSearchUrlsResponse(GetLiveSearchUrlsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetLiveSearchUrlsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetLiveSearchUrlsResult;
        
        public GetLiveSearchUrlsResponseBody() {
        }
        
        public GetLiveSearchUrlsResponseBody(ArrayOfString GetLiveSearchUrlsResult) {
            this.GetLiveSearchUrlsResult = GetLiveSearchUrlsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrls_TestRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrls_Test", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrls_TestRequestBody Body;
        
        public GetLiveSearchUrls_TestRequest() {
        }
        
        public GetLiveSearchUrls_TestRequest(GetLiveSearchUrls_TestRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetLiveSearchUrls_TestRequestBody {
        
        public GetLiveSearchUrls_TestRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrls_TestResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrls_TestResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrls_TestResponseBody Body;
        
        public GetLiveSearchUrls_TestResponse() {
        }
        
        public GetLiveSearchUrls_TestResponse(GetLiveSearchUrls_TestResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetLiveSearchUrls_TestResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetLiveSearchUrls_TestResult;
        
        public GetLiveSearchUrls_TestResponseBody() {
        }
        
        public GetLiveSearchUrls_TestResponseBody(ArrayOfString GetLiveSearchUrls_TestResult) {
            this.GetLiveSearchUrls_TestResult = GetLiveSearchUrls_TestResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrls_EncryptAndLegacyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrls_EncryptAndLegacy", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrls_EncryptAndLegacyRequestBody Body;
        
        public GetLiveSearchUrls_EncryptAndLegacyRequest() {
        }
        
        public GetLiveSearchUrls_EncryptAndLegacyRequest(GetLiveSearchUrls_EncryptAndLegacyRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetLiveSearchUrls_EncryptAndLegacyRequestBody {
        
        public GetLiveSearchUrls_EncryptAndLegacyRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrls_EncryptAndLegacyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrls_EncryptAndLegacyResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrls_EncryptAndLegacyResponseBody Body;
        
        public GetLiveSearchUrls_EncryptAndLegacyResponse() {
        }
        
        public GetLiveSearchUrls_EncryptAndLegacyResponse(GetLiveSearchUrls_EncryptAndLegacyResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetLiveSearchUrls_EncryptAndLegacyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetLiveSearchUrls_EncryptAndLegacyResult;
        
        public GetLiveSearchUrls_EncryptAndLegacyResponseBody() {
        }
        
        public GetLiveSearchUrls_EncryptAndLegacyResponseBody(ArrayOfString GetLiveSearchUrls_EncryptAndLegacyResult) {
            this.GetLiveSearchUrls_EncryptAndLegacyResult = GetLiveSearchUrls_EncryptAndLegacyResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrls_LegacyOnlyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrls_LegacyOnly", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrls_LegacyOnlyRequestBody Body;
        
        public GetLiveSearchUrls_LegacyOnlyRequest() {
        }
        
        public GetLiveSearchUrls_LegacyOnlyRequest(GetLiveSearchUrls_LegacyOnlyRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetLiveSearchUrls_LegacyOnlyRequestBody {
        
        public GetLiveSearchUrls_LegacyOnlyRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLiveSearchUrls_LegacyOnlyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLiveSearchUrls_LegacyOnlyResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetLiveSearchUrls_LegacyOnlyResponseBody Body;
        
        public GetLiveSearchUrls_LegacyOnlyResponse() {
        }
        
        public GetLiveSearchUrls_LegacyOnlyResponse(GetLiveSearchUrls_LegacyOnlyResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetLiveSearchUrls_LegacyOnlyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetLiveSearchUrls_LegacyOnlyResult;
        
        public GetLiveSearchUrls_LegacyOnlyResponseBody() {
        }
        
        public GetLiveSearchUrls_LegacyOnlyResponseBody(ArrayOfString GetLiveSearchUrls_LegacyOnlyResult) {
            this.GetLiveSearchUrls_LegacyOnlyResult = GetLiveSearchUrls_LegacyOnlyResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV12Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV12", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV12RequestBody Body;
        
        public GetDownloadDbUrlV12Request() {
        }
        
        public GetDownloadDbUrlV12Request(GetDownloadDbUrlV12RequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetDownloadDbUrlV12RequestBody {
        
        public GetDownloadDbUrlV12RequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV12Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV12Response", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV12ResponseBody Body;
        
        public GetDownloadDbUrlV12Response() {
        }
        
        public GetDownloadDbUrlV12Response(GetDownloadDbUrlV12ResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDownloadDbUrlV12ResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ServerUrl2[] GetDownloadDbUrlV12Result;
        
        public GetDownloadDbUrlV12ResponseBody() {
        }
        
        public GetDownloadDbUrlV12ResponseBody(ServerUrl2[] GetDownloadDbUrlV12Result) {
            this.GetDownloadDbUrlV12Result = GetDownloadDbUrlV12Result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV125Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV125", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV125RequestBody Body;
        
        public GetDownloadDbUrlV125Request() {
        }
        
        public GetDownloadDbUrlV125Request(GetDownloadDbUrlV125RequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetDownloadDbUrlV125RequestBody {
        
        public GetDownloadDbUrlV125RequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV125Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV125Response", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV125ResponseBody Body;
        
        public GetDownloadDbUrlV125Response() {
        }
        
        public GetDownloadDbUrlV125Response(GetDownloadDbUrlV125ResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDownloadDbUrlV125ResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ServerUrl2[] GetDownloadDbUrlV125Result;
        
        public GetDownloadDbUrlV125ResponseBody() {
        }
        
        public GetDownloadDbUrlV125ResponseBody(ServerUrl2[] GetDownloadDbUrlV125Result) {
            this.GetDownloadDbUrlV125Result = GetDownloadDbUrlV125Result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV125CARequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV125CA", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV125CARequestBody Body;
        
        public GetDownloadDbUrlV125CARequest() {
        }
        
        public GetDownloadDbUrlV125CARequest(GetDownloadDbUrlV125CARequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetDownloadDbUrlV125CARequestBody {
        
        public GetDownloadDbUrlV125CARequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV125CAResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV125CAResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV125CAResponseBody Body;
        
        public GetDownloadDbUrlV125CAResponse() {
        }
        
        public GetDownloadDbUrlV125CAResponse(GetDownloadDbUrlV125CAResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDownloadDbUrlV125CAResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ServerUrl2[] GetDownloadDbUrlV125CAResult;
        
        public GetDownloadDbUrlV125CAResponseBody() {
        }
        
        public GetDownloadDbUrlV125CAResponseBody(ServerUrl2[] GetDownloadDbUrlV125CAResult) {
            this.GetDownloadDbUrlV125CAResult = GetDownloadDbUrlV125CAResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV125UKRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV125UK", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV125UKRequestBody Body;
        
        public GetDownloadDbUrlV125UKRequest() {
        }
        
        public GetDownloadDbUrlV125UKRequest(GetDownloadDbUrlV125UKRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetDownloadDbUrlV125UKRequestBody {
        
        public GetDownloadDbUrlV125UKRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV125UKResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV125UKResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV125UKResponseBody Body;
        
        public GetDownloadDbUrlV125UKResponse() {
        }
        
        public GetDownloadDbUrlV125UKResponse(GetDownloadDbUrlV125UKResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDownloadDbUrlV125UKResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ServerUrl2[] GetDownloadDbUrlV125UKResult;
        
        public GetDownloadDbUrlV125UKResponseBody() {
        }
        
        public GetDownloadDbUrlV125UKResponseBody(ServerUrl2[] GetDownloadDbUrlV125UKResult) {
            this.GetDownloadDbUrlV125UKResult = GetDownloadDbUrlV125UKResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV13Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV13", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV13RequestBody Body;
        
        public GetDownloadDbUrlV13Request() {
        }
        
        public GetDownloadDbUrlV13Request(GetDownloadDbUrlV13RequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetDownloadDbUrlV13RequestBody {
        
        public GetDownloadDbUrlV13RequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlV13Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlV13Response", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlV13ResponseBody Body;
        
        public GetDownloadDbUrlV13Response() {
        }
        
        public GetDownloadDbUrlV13Response(GetDownloadDbUrlV13ResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDownloadDbUrlV13ResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ServerUrl2[] GetDownloadDbUrlV13Result;
        
        public GetDownloadDbUrlV13ResponseBody() {
        }
        
        public GetDownloadDbUrlV13ResponseBody(ServerUrl2[] GetDownloadDbUrlV13Result) {
            this.GetDownloadDbUrlV13Result = GetDownloadDbUrlV13Result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetListingUrlsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetListingUrls", Namespace="http://tempuri.org/", Order=0)]
        public GetListingUrlsRequestBody Body;
        
        public GetListingUrlsRequest() {
        }
        
        public GetListingUrlsRequest(GetListingUrlsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetListingUrlsRequestBody {
        
        public GetListingUrlsRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetListingUrlsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetListingUrlsResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetListingUrlsResponseBody Body;
        
        public GetListingUrlsResponse() {
        }
        
        public GetListingUrlsResponse(GetListingUrlsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetListingUrlsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetListingUrlsResult;
        
        public GetListingUrlsResponseBody() {
        }
        
        public GetListingUrlsResponseBody(ArrayOfString GetListingUrlsResult) {
            this.GetListingUrlsResult = GetListingUrlsResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetListingUrls_EncryptAndLegacyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetListingUrls_EncryptAndLegacy", Namespace="http://tempuri.org/", Order=0)]
        public GetListingUrls_EncryptAndLegacyRequestBody Body;
        
        public GetListingUrls_EncryptAndLegacyRequest() {
        }
        
        public GetListingUrls_EncryptAndLegacyRequest(GetListingUrls_EncryptAndLegacyRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetListingUrls_EncryptAndLegacyRequestBody {
        
        public GetListingUrls_EncryptAndLegacyRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetListingUrls_EncryptAndLegacyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetListingUrls_EncryptAndLegacyResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetListingUrls_EncryptAndLegacyResponseBody Body;
        
        public GetListingUrls_EncryptAndLegacyResponse() {
        }
        
        public GetListingUrls_EncryptAndLegacyResponse(GetListingUrls_EncryptAndLegacyResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetListingUrls_EncryptAndLegacyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetListingUrls_EncryptAndLegacyResult;
        
        public GetListingUrls_EncryptAndLegacyResponseBody() {
        }
        
        public GetListingUrls_EncryptAndLegacyResponseBody(ArrayOfString GetListingUrls_EncryptAndLegacyResult) {
            this.GetListingUrls_EncryptAndLegacyResult = GetListingUrls_EncryptAndLegacyResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetListingUrls_LegacyOnlyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetListingUrls_LegacyOnly", Namespace="http://tempuri.org/", Order=0)]
        public GetListingUrls_LegacyOnlyRequestBody Body;
        
        public GetListingUrls_LegacyOnlyRequest() {
        }
        
        public GetListingUrls_LegacyOnlyRequest(GetListingUrls_LegacyOnlyRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class GetListingUrls_LegacyOnlyRequestBody {
        
        public GetListingUrls_LegacyOnlyRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetListingUrls_LegacyOnlyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetListingUrls_LegacyOnlyResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetListingUrls_LegacyOnlyResponseBody Body;
        
        public GetListingUrls_LegacyOnlyResponse() {
        }
        
        public GetListingUrls_LegacyOnlyResponse(GetListingUrls_LegacyOnlyResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetListingUrls_LegacyOnlyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetListingUrls_LegacyOnlyResult;
        
        public GetListingUrls_LegacyOnlyResponseBody() {
        }
        
        public GetListingUrls_LegacyOnlyResponseBody(ArrayOfString GetListingUrls_LegacyOnlyResult) {
            this.GetListingUrls_LegacyOnlyResult = GetListingUrls_LegacyOnlyResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHostUrlsByTypeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHostUrlsByType", Namespace="http://tempuri.org/", Order=0)]
        public GetHostUrlsByTypeRequestBody Body;
        
        public GetHostUrlsByTypeRequest() {
        }
        
        public GetHostUrlsByTypeRequest(GetHostUrlsByTypeRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetHostUrlsByTypeRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int hostType;
        
        public GetHostUrlsByTypeRequestBody() {
        }
        
        public GetHostUrlsByTypeRequestBody(int hostType) {
            this.hostType = hostType;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetHostUrlsByTypeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetHostUrlsByTypeResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetHostUrlsByTypeResponseBody Body;
        
        public GetHostUrlsByTypeResponse() {
        }
        
        public GetHostUrlsByTypeResponse(GetHostUrlsByTypeResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetHostUrlsByTypeResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ArrayOfString GetHostUrlsByTypeResult;
        
        public GetHostUrlsByTypeResponseBody() {
        }
        
        public GetHostUrlsByTypeResponseBody(ArrayOfString GetHostUrlsByTypeResult) {
            this.GetHostUrlsByTypeResult = GetHostUrlsByTypeResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlGeneric_USARequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlGeneric_USA", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlGeneric_USARequestBody Body;
        
        public GetDownloadDbUrlGeneric_USARequest() {
        }
        
        public GetDownloadDbUrlGeneric_USARequest(GetDownloadDbUrlGeneric_USARequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDownloadDbUrlGeneric_USARequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public byte dbVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool isLoadBalance;
        
        public GetDownloadDbUrlGeneric_USARequestBody() {
        }
        
        public GetDownloadDbUrlGeneric_USARequestBody(byte dbVersion, bool isLoadBalance) {
            this.dbVersion = dbVersion;
            this.isLoadBalance = isLoadBalance;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDownloadDbUrlGeneric_USAResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDownloadDbUrlGeneric_USAResponse", Namespace="http://tempuri.org/", Order=0)]
        public GetDownloadDbUrlGeneric_USAResponseBody Body;
        
        public GetDownloadDbUrlGeneric_USAResponse() {
        }
        
        public GetDownloadDbUrlGeneric_USAResponse(GetDownloadDbUrlGeneric_USAResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDownloadDbUrlGeneric_USAResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public ServerUrl2[] GetDownloadDbUrlGeneric_USAResult;
        
        public GetDownloadDbUrlGeneric_USAResponseBody() {
        }
        
        public GetDownloadDbUrlGeneric_USAResponseBody(ServerUrl2[] GetDownloadDbUrlGeneric_USAResult) {
            this.GetDownloadDbUrlGeneric_USAResult = GetDownloadDbUrlGeneric_USAResult;
        }
    }
}
#pragma warning restore 1591
