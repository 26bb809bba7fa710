using quateza.client.BioServerBiometric;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Web.Services.WebServiceBindingAttribute(Name="WebServiceBiometricPartSoap", Namespace="http://www.vendor.example/biometricserver/")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(ResultBase))]
public sealed class BioServerBiometricClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback EnrollDynamicProfile_v2OperationCompleted;
    
    private System.Threading.SendOrPostCallback EnrollDynamicProfile_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback ValidateDynamicProfile_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback EnrollStaticProfile_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback EnrollStaticProfile_v2OperationCompleted;
    
    private System.Threading.SendOrPostCallback IdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback IdentifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureStaticToStatic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureDynamicToStatic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureStaticToDynamic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureDynamicToDynamic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureDynamicToStatic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureStaticToStatic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureStaticToDynamic_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureDynamicToStaticSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureStaticToStaticSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback VerifyUserBySignatureStaticToDynamicSignedResponse_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback EnrollDynamicProfile_v3OperationCompleted;
    
    private bool useDefaultCredentialsSetExplicitly;
    
    private EnrollDynamicProfileV2CompletedEventHandler EnrollDynamicProfile_v2Completed;
    
    private EnrollDynamicProfileV1CompletedEventHandler EnrollDynamicProfile_v1Completed;
    
    private ValidateDynamicProfileV1CompletedEventHandler ValidateDynamicProfile_v1Completed;
    
    private EnrollStaticProfileV1CompletedEventHandler EnrollStaticProfile_v1Completed;
    
    private EnrollStaticProfileV2CompletedEventHandler EnrollStaticProfile_v2Completed;
    
    private IdentifyUserBySignatureDynamicToDynamicV1CompletedEventHandler IdentifyUserBySignatureDynamicToDynamic_v1Completed;
    
    private IdentifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed;
    
    private VerifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler VerifyUserProfileBySignatureDynamicToDynamic_v1Completed;
    
    private VerifyUserProfileBySignatureStaticToStaticV1CompletedEventHandler VerifyUserProfileBySignatureStaticToStatic_v1Completed;
    
    private VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventHandler VerifyUserProfileBySignatureDynamicToStatic_v1Completed;
    
    private VerifyUserProfileBySignatureStaticToDynamicV1CompletedEventHandler VerifyUserProfileBySignatureStaticToDynamic_v1Completed;
    
    private VerifyUserBySignatureDynamicToDynamicV1CompletedEventHandler VerifyUserBySignatureDynamicToDynamic_v1Completed;
    
    private VerifyUserBySignatureDynamicToStaticV1CompletedEventHandler VerifyUserBySignatureDynamicToStatic_v1Completed;
    
    private VerifyUserBySignatureStaticToStaticV1CompletedEventHandler VerifyUserBySignatureStaticToStatic_v1Completed;
    
    private VerifyUserBySignatureStaticToDynamicV1CompletedEventHandler VerifyUserBySignatureStaticToDynamic_v1Completed;
    
    private IdentifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed;
    
    private IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed;
    
    private VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed;
    
    private VerifyUserProfileBySignatureStaticToStaticSignedResponseV1CompletedEventHandler VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed;
    
    private VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed;
    
    private VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed;
    
    private VerifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed;
    
    private VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed;
    
    private VerifyUserBySignatureStaticToStaticSignedResponseV1CompletedEventHandler VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed;
    
    private VerifyUserBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed;

    private EnrollDynamicProfileV3CompletedEventHandler EnrollDynamicProfile_v3Completed;
    
    public BioServerBiometricClient(string url) {
        this.Url = url;
        if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
            this.UseDefaultCredentials = true;
            this.useDefaultCredentialsSetExplicitly = false;
        }
        else {
            this.useDefaultCredentialsSetExplicitly = true;
        }
    }
    
    public string GetUrl() {
        return this.Url;
    }
    
    public void SetUrl(string value) {
        if ((((this.IsLocalFileSystemWebService(this.Url) == true) 
                    && (this.useDefaultCredentialsSetExplicitly == false)) 
                    && (this.IsLocalFileSystemWebService(value) == false))) {
            this.UseDefaultCredentials = false;
        }
        this.Url = value;
    }
    
    public bool GetUseDefaultCredentials() {
        return this.UseDefaultCredentials;
    }
    
    public void SetUseDefaultCredentials(bool value) {
        this.UseDefaultCredentials = value;
        this.useDefaultCredentialsSetExplicitly = true;
    }

    private static void CombineHandler<T>(ref T field, T value) where T : class
    {
        T current = field;
        T previous;
        do
        {
            previous = current;
            T combined = (T)(object)System.Delegate.Combine(previous as System.Delegate, value as System.Delegate);
            current = System.Threading.Interlocked.CompareExchange(ref field, combined, previous);
        } while (current != previous);
    }

    private static void RemoveHandler<T>(ref T field, T value) where T : class
    {
        T current = field;
        T previous;
        do
        {
            previous = current;
            T reduced = (T)(object)System.Delegate.Remove(previous as System.Delegate, value as System.Delegate);
            current = System.Threading.Interlocked.CompareExchange(ref field, reduced, previous);
        } while (current != previous);
    }

    public void AddEnrollDynamicProfileV2Completed(EnrollDynamicProfileV2CompletedEventHandler handler) {
        CombineHandler(ref this.EnrollDynamicProfile_v2Completed, handler);
    }

    public void RemoveEnrollDynamicProfileV2Completed(EnrollDynamicProfileV2CompletedEventHandler handler) {
        RemoveHandler(ref this.EnrollDynamicProfile_v2Completed, handler);
    }

    public void AddEnrollDynamicProfileV1Completed(EnrollDynamicProfileV1CompletedEventHandler handler) {
        CombineHandler(ref this.EnrollDynamicProfile_v1Completed, handler);
    }

    public void RemoveEnrollDynamicProfileV1Completed(EnrollDynamicProfileV1CompletedEventHandler handler) {
        RemoveHandler(ref this.EnrollDynamicProfile_v1Completed, handler);
    }

    public void AddValidateDynamicProfileV1Completed(ValidateDynamicProfileV1CompletedEventHandler handler) {
        CombineHandler(ref this.ValidateDynamicProfile_v1Completed, handler);
    }

    public void RemoveValidateDynamicProfileV1Completed(ValidateDynamicProfileV1CompletedEventHandler handler) {
        RemoveHandler(ref this.ValidateDynamicProfile_v1Completed, handler);
    }

    public void AddEnrollStaticProfileV1Completed(EnrollStaticProfileV1CompletedEventHandler handler) {
        CombineHandler(ref this.EnrollStaticProfile_v1Completed, handler);
    }

    public void RemoveEnrollStaticProfileV1Completed(EnrollStaticProfileV1CompletedEventHandler handler) {
        RemoveHandler(ref this.EnrollStaticProfile_v1Completed, handler);
    }

    public void AddEnrollStaticProfileV2Completed(EnrollStaticProfileV2CompletedEventHandler handler) {
        CombineHandler(ref this.EnrollStaticProfile_v2Completed, handler);
    }

    public void RemoveEnrollStaticProfileV2Completed(EnrollStaticProfileV2CompletedEventHandler handler) {
        RemoveHandler(ref this.EnrollStaticProfile_v2Completed, handler);
    }

    public void AddIdentifyUserBySignatureDynamicToDynamicV1Completed(IdentifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        CombineHandler(ref this.IdentifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void RemoveIdentifyUserBySignatureDynamicToDynamicV1Completed(IdentifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveHandler(ref this.IdentifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void AddIdentifyUserProfileBySignatureDynamicToDynamicV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        CombineHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void RemoveIdentifyUserProfileBySignatureDynamicToDynamicV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureDynamicToDynamicV1Completed(VerifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureDynamicToDynamicV1Completed(VerifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureStaticToStaticV1Completed(VerifyUserProfileBySignatureStaticToStaticV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureStaticToStatic_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureStaticToStaticV1Completed(VerifyUserProfileBySignatureStaticToStaticV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureStaticToStatic_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureDynamicToStaticV1Completed(VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureDynamicToStatic_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureDynamicToStaticV1Completed(VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureDynamicToStatic_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureStaticToDynamicV1Completed(VerifyUserProfileBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureStaticToDynamicV1Completed(VerifyUserProfileBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureDynamicToDynamicV1Completed(VerifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureDynamicToDynamicV1Completed(VerifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureDynamicToStaticV1Completed(VerifyUserBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureDynamicToStatic_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureDynamicToStaticV1Completed(VerifyUserBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureDynamicToStatic_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureStaticToStaticV1Completed(VerifyUserBySignatureStaticToStaticV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureStaticToStatic_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureStaticToStaticV1Completed(VerifyUserBySignatureStaticToStaticV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureStaticToStatic_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureStaticToDynamicV1Completed(VerifyUserBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureStaticToDynamic_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureStaticToDynamicV1Completed(VerifyUserBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureStaticToDynamic_v1Completed, handler);
    }

    public void AddIdentifyUserBySignatureDynamicToDynamicSignedResponseV1Completed(IdentifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void RemoveIdentifyUserBySignatureDynamicToDynamicSignedResponseV1Completed(IdentifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void AddIdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void RemoveIdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Completed(VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Completed(VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureStaticToStaticSignedResponseV1Completed(VerifyUserProfileBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureStaticToStaticSignedResponseV1Completed(VerifyUserProfileBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureDynamicToStaticSignedResponseV1Completed(VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureDynamicToStaticSignedResponseV1Completed(VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserProfileBySignatureStaticToDynamicSignedResponseV1Completed(VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserProfileBySignatureStaticToDynamicSignedResponseV1Completed(VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureDynamicToDynamicSignedResponseV1Completed(VerifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureDynamicToDynamicSignedResponseV1Completed(VerifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureDynamicToStaticSignedResponseV1Completed(VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureDynamicToStaticSignedResponseV1Completed(VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureStaticToStaticSignedResponseV1Completed(VerifyUserBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureStaticToStaticSignedResponseV1Completed(VerifyUserBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }

    public void AddVerifyUserBySignatureStaticToDynamicSignedResponseV1Completed(VerifyUserBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        CombineHandler(ref this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }

    public void RemoveVerifyUserBySignatureStaticToDynamicSignedResponseV1Completed(VerifyUserBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveHandler(ref this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }

    public void AddEnrollDynamicProfileV3Completed(EnrollDynamicProfileV3CompletedEventHandler handler) {
        CombineHandler(ref this.EnrollDynamicProfile_v3Completed, handler);
    }

    public void RemoveEnrollDynamicProfileV3Completed(EnrollDynamicProfileV3CompletedEventHandler handler) {
        RemoveHandler(ref this.EnrollDynamicProfile_v3Completed, handler);
    }

    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/EnrollDynamicProfile_v2", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public EnrollResultInfo_v1 EnrollDynamicProfile_v2(string profileId, string[] signatureDataContainerXmlStrArr, bool continuous) {
        object[] results = this.Invoke("EnrollDynamicProfile_v2", new object[] {
                    profileId,
                    signatureDataContainerXmlStrArr,
                    continuous});
        return ((EnrollResultInfo_v1)(results[0]));
    }
    
    public void EnrollDynamicProfileV2Async(string profileId, string[] signatureDataContainerXmlStrArr, bool continuous) {
        this.EnrollDynamicProfileV2Async(profileId, signatureDataContainerXmlStrArr, continuous, null);
    }
    
    public void EnrollDynamicProfileV2Async(string profileId, string[] signatureDataContainerXmlStrArr, bool continuous, object userState) {
        if ((this.EnrollDynamicProfile_v2OperationCompleted == null)) {
            this.EnrollDynamicProfile_v2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnrollDynamicProfile_v2OperationCompleted);
        }
        this.InvokeAsync("EnrollDynamicProfile_v2", new object[] {
                    profileId,
                    signatureDataContainerXmlStrArr,
                    continuous}, this.EnrollDynamicProfile_v2OperationCompleted, userState);
    }
    
    private void OnEnrollDynamicProfile_v2OperationCompleted(object arg) {
        if ((this.EnrollDynamicProfile_v2Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.EnrollDynamicProfile_v2Completed(this, new EnrollDynamicProfileV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/EnrollDynamicProfile_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public EnrollResultInfo_v1 EnrollDynamicProfile_v1(string bioUserId, string profileName, string[] signatureDataContainerXmlStrArr, bool continuous) {
        object[] results = this.Invoke("EnrollDynamicProfile_v1", new object[] {
                    bioUserId,
                    profileName,
                    signatureDataContainerXmlStrArr,
                    continuous});
        return ((EnrollResultInfo_v1)(results[0]));
    }
    
    public void EnrollDynamicProfileV1Async(string bioUserId, string profileName, string[] signatureDataContainerXmlStrArr, bool continuous) {
        this.EnrollDynamicProfileV1Async(bioUserId, profileName, signatureDataContainerXmlStrArr, continuous, null);
    }
    
    public void EnrollDynamicProfileV1Async(string bioUserId, string profileName, string[] signatureDataContainerXmlStrArr, bool continuous, object userState) {
        if ((this.EnrollDynamicProfile_v1OperationCompleted == null)) {
            this.EnrollDynamicProfile_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnrollDynamicProfile_v1OperationCompleted);
        }
        this.InvokeAsync("EnrollDynamicProfile_v1", new object[] {
                    bioUserId,
                    profileName,
                    signatureDataContainerXmlStrArr,
                    continuous}, this.EnrollDynamicProfile_v1OperationCompleted, userState);
    }
    
    private void OnEnrollDynamicProfile_v1OperationCompleted(object arg) {
        if ((this.EnrollDynamicProfile_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.EnrollDynamicProfile_v1Completed(this, new EnrollDynamicProfileV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/ValidateDynamicProfile_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ValidateResultInfo_v1 ValidateDynamicProfile_v1(string[] arrayOfSignatureIds, string profileId, bool continuous) {
        object[] results = this.Invoke("ValidateDynamicProfile_v1", new object[] {
                    arrayOfSignatureIds,
                    profileId,
                    continuous});
        return ((ValidateResultInfo_v1)(results[0]));
    }
    
    public void ValidateDynamicProfileV1Async(string[] arrayOfSignatureIds, string profileId, bool continuous) {
        this.ValidateDynamicProfileV1Async(arrayOfSignatureIds, profileId, continuous, null);
    }
    
    public void ValidateDynamicProfileV1Async(string[] arrayOfSignatureIds, string profileId, bool continuous, object userState) {
        if ((this.ValidateDynamicProfile_v1OperationCompleted == null)) {
            this.ValidateDynamicProfile_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateDynamicProfile_v1OperationCompleted);
        }
        this.InvokeAsync("ValidateDynamicProfile_v1", new object[] {
                    arrayOfSignatureIds,
                    profileId,
                    continuous}, this.ValidateDynamicProfile_v1OperationCompleted, userState);
    }
    
    private void OnValidateDynamicProfile_v1OperationCompleted(object arg) {
        if ((this.ValidateDynamicProfile_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.ValidateDynamicProfile_v1Completed(this, new ValidateDynamicProfileV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/EnrollStaticProfile_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public EnrollResultInfo_v1 EnrollStaticProfile_v1(string bioUserId, string profileName, byte[][] sigBmpArrLst, bool continuous) {
        object[] results = this.Invoke("EnrollStaticProfile_v1", new object[] {
                    bioUserId,
                    profileName,
                    sigBmpArrLst,
                    continuous});
        return ((EnrollResultInfo_v1)(results[0]));
    }
    
    public void EnrollStaticProfileV1Async(string bioUserId, string profileName, byte[][] sigBmpArrLst, bool continuous) {
        this.EnrollStaticProfileV1Async(bioUserId, profileName, sigBmpArrLst, continuous, null);
    }
    
    public void EnrollStaticProfileV1Async(string bioUserId, string profileName, byte[][] sigBmpArrLst, bool continuous, object userState) {
        if ((this.EnrollStaticProfile_v1OperationCompleted == null)) {
            this.EnrollStaticProfile_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnrollStaticProfile_v1OperationCompleted);
        }
        this.InvokeAsync("EnrollStaticProfile_v1", new object[] {
                    bioUserId,
                    profileName,
                    sigBmpArrLst,
                    continuous}, this.EnrollStaticProfile_v1OperationCompleted, userState);
    }
    
    private void OnEnrollStaticProfile_v1OperationCompleted(object arg) {
        if ((this.EnrollStaticProfile_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.EnrollStaticProfile_v1Completed(this, new EnrollStaticProfileV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/EnrollStaticProfile_v2", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public EnrollResultInfo_v1 EnrollStaticProfile_v2(string profileId, byte[][] sigBmpArrLst, bool continuous) {
        object[] results = this.Invoke("EnrollStaticProfile_v2", new object[] {
                    profileId,
                    sigBmpArrLst,
                    continuous});
        return ((EnrollResultInfo_v1)(results[0]));
    }
    
    public void EnrollStaticProfileV2Async(string profileId, byte[][] sigBmpArrLst, bool continuous) {
        this.EnrollStaticProfileV2Async(profileId, sigBmpArrLst, continuous, null);
    }
    
    public void EnrollStaticProfileV2Async(string profileId, byte[][] sigBmpArrLst, bool continuous, object userState) {
        if ((this.EnrollStaticProfile_v2OperationCompleted == null)) {
            this.EnrollStaticProfile_v2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnrollStaticProfile_v2OperationCompleted);
        }
        this.InvokeAsync("EnrollStaticProfile_v2", new object[] {
                    profileId,
                    sigBmpArrLst,
                    continuous}, this.EnrollStaticProfile_v2OperationCompleted, userState);
    }
    
    private void OnEnrollStaticProfile_v2OperationCompleted(object arg) {
        if ((this.EnrollStaticProfile_v2Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.EnrollStaticProfile_v2Completed(this, new EnrollStaticProfileV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/IdentifyUserBySignatureDynamicToDynamic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public IdentifyResultInfo_v1 IdentifyUserBySignatureDynamicToDynamic_v1(string signatureDataContainerXmlStr) {
        object[] results = this.Invoke("IdentifyUserBySignatureDynamicToDynamic_v1", new object[] {
                    signatureDataContainerXmlStr});
        return ((IdentifyResultInfo_v1)(results[0]));
    }
    
    public void IdentifyUserBySignatureDynamicToDynamicV1Async(string signatureDataContainerXmlStr) {
        this.IdentifyUserBySignatureDynamicToDynamicV1Async(signatureDataContainerXmlStr, null);
    }
    
    public void IdentifyUserBySignatureDynamicToDynamicV1Async(string signatureDataContainerXmlStr, object userState) {
        if ((this.IdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted == null)) {
            this.IdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnIdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted);
        }
        this.InvokeAsync("IdentifyUserBySignatureDynamicToDynamic_v1", new object[] {
                    signatureDataContainerXmlStr}, this.IdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted, userState);
    }
    
    private void OnIdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted(object arg) {
        if ((this.IdentifyUserBySignatureDynamicToDynamic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.IdentifyUserBySignatureDynamicToDynamic_v1Completed(this, new IdentifyUserBySignatureDynamicToDynamicV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/IdentifyUserProfileBySignatureDynamicToDynamic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public IdentifyResultInfo_v1 IdentifyUserProfileBySignatureDynamicToDynamic_v1(string signatureDataContainerXmlStr, string profileName) {
        object[] results = this.Invoke("IdentifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                    signatureDataContainerXmlStr,
                    profileName});
        return ((IdentifyResultInfo_v1)(results[0]));
    }
    
    public void IdentifyUserProfileBySignatureDynamicToDynamicV1Async(string signatureDataContainerXmlStr, string profileName) {
        this.IdentifyUserProfileBySignatureDynamicToDynamicV1Async(signatureDataContainerXmlStr, profileName, null);
    }
    
    public void IdentifyUserProfileBySignatureDynamicToDynamicV1Async(string signatureDataContainerXmlStr, string profileName, object userState) {
        if ((this.IdentifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted == null)) {
            this.IdentifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnIdentifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted);
        }
        this.InvokeAsync("IdentifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                    signatureDataContainerXmlStr,
                    profileName}, this.IdentifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted, userState);
    }
    
    private void OnIdentifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted(object arg) {
        if ((this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed(this, new IdentifyUserProfileBySignatureDynamicToDynamicV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureDynamicToDynamic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserProfileBySignatureDynamicToDynamic_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureDynamicToDynamicV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
        this.VerifyUserProfileBySignatureDynamicToDynamicV1Async(bioUserId, signatureDataContainerXmlStr, profileName, null);
    }
    
    public void VerifyUserProfileBySignatureDynamicToDynamicV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, object userState) {
        if ((this.VerifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName}, this.VerifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureDynamicToDynamic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed(this, new VerifyUserProfileBySignatureDynamicToDynamicV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureStaticToStatic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserProfileBySignatureStaticToStatic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToStatic_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureStaticToStaticV1Async(string bioUserId, byte[] sigBmpArr, string profileName) {
        this.VerifyUserProfileBySignatureStaticToStaticV1Async(bioUserId, sigBmpArr, profileName, null);
    }
    
    public void VerifyUserProfileBySignatureStaticToStaticV1Async(string bioUserId, byte[] sigBmpArr, string profileName, object userState) {
        if ((this.VerifyUserProfileBySignatureStaticToStatic_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureStaticToStatic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureStaticToStatic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureStaticToStatic_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName}, this.VerifyUserProfileBySignatureStaticToStatic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureStaticToStatic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureStaticToStatic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureStaticToStatic_v1Completed(this, new VerifyUserProfileBySignatureStaticToStaticV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureDynamicToStatic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserProfileBySignatureDynamicToStatic_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToStatic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureDynamicToStaticV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
        this.VerifyUserProfileBySignatureDynamicToStaticV1Async(bioUserId, signatureDataContainerXmlStr, profileName, null);
    }
    
    public void VerifyUserProfileBySignatureDynamicToStaticV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, object userState) {
        if ((this.VerifyUserProfileBySignatureDynamicToStatic_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureDynamicToStatic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureDynamicToStatic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureDynamicToStatic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName}, this.VerifyUserProfileBySignatureDynamicToStatic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureDynamicToStatic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureDynamicToStatic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureDynamicToStatic_v1Completed(this, new VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureStaticToDynamic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserProfileBySignatureStaticToDynamic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToDynamic_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureStaticToDynamicV1Async(string bioUserId, byte[] sigBmpArr, string profileName) {
        this.VerifyUserProfileBySignatureStaticToDynamicV1Async(bioUserId, sigBmpArr, profileName, null);
    }
    
    public void VerifyUserProfileBySignatureStaticToDynamicV1Async(string bioUserId, byte[] sigBmpArr, string profileName, object userState) {
        if ((this.VerifyUserProfileBySignatureStaticToDynamic_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureStaticToDynamic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureStaticToDynamic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureStaticToDynamic_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName}, this.VerifyUserProfileBySignatureStaticToDynamic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureStaticToDynamic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed(this, new VerifyUserProfileBySignatureStaticToDynamicV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureDynamicToDynamic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserBySignatureDynamicToDynamic_v1(string bioUserId, string signatureDataContainerXmlStr) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToDynamic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureDynamicToDynamicV1Async(string bioUserId, string signatureDataContainerXmlStr) {
        this.VerifyUserBySignatureDynamicToDynamicV1Async(bioUserId, signatureDataContainerXmlStr, null);
    }
    
    public void VerifyUserBySignatureDynamicToDynamicV1Async(string bioUserId, string signatureDataContainerXmlStr, object userState) {
        if ((this.VerifyUserBySignatureDynamicToDynamic_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureDynamicToDynamic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureDynamicToDynamic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureDynamicToDynamic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr}, this.VerifyUserBySignatureDynamicToDynamic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureDynamicToDynamic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureDynamicToDynamic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureDynamicToDynamic_v1Completed(this, new VerifyUserBySignatureDynamicToDynamicV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureDynamicToStatic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserBySignatureDynamicToStatic_v1(string bioUserId, string signatureDataContainerXmlStr) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToStatic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureDynamicToStaticV1Async(string bioUserId, string signatureDataContainerXmlStr) {
        this.VerifyUserBySignatureDynamicToStaticV1Async(bioUserId, signatureDataContainerXmlStr, null);
    }
    
    public void VerifyUserBySignatureDynamicToStaticV1Async(string bioUserId, string signatureDataContainerXmlStr, object userState) {
        if ((this.VerifyUserBySignatureDynamicToStatic_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureDynamicToStatic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureDynamicToStatic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureDynamicToStatic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr}, this.VerifyUserBySignatureDynamicToStatic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureDynamicToStatic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureDynamicToStatic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureDynamicToStatic_v1Completed(this, new VerifyUserBySignatureDynamicToStaticV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureStaticToStatic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserBySignatureStaticToStatic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToStatic_v1", new object[] {
                    bioUserId,
                    sigBmpArr});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureStaticToStaticV1Async(string bioUserId, byte[] sigBmpArr) {
        this.VerifyUserBySignatureStaticToStaticV1Async(bioUserId, sigBmpArr, null);
    }
    
    public void VerifyUserBySignatureStaticToStaticV1Async(string bioUserId, byte[] sigBmpArr, object userState) {
        if ((this.VerifyUserBySignatureStaticToStatic_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureStaticToStatic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureStaticToStatic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureStaticToStatic_v1", new object[] {
                    bioUserId,
                    sigBmpArr}, this.VerifyUserBySignatureStaticToStatic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureStaticToStatic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureStaticToStatic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureStaticToStatic_v1Completed(this, new VerifyUserBySignatureStaticToStaticV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureStaticToDynamic_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultInfo_v1 VerifyUserBySignatureStaticToDynamic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToDynamic_v1", new object[] {
                    bioUserId,
                    sigBmpArr});
        return ((VerifyResultInfo_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureStaticToDynamicV1Async(string bioUserId, byte[] sigBmpArr) {
        this.VerifyUserBySignatureStaticToDynamicV1Async(bioUserId, sigBmpArr, null);
    }
    
    public void VerifyUserBySignatureStaticToDynamicV1Async(string bioUserId, byte[] sigBmpArr, object userState) {
        if ((this.VerifyUserBySignatureStaticToDynamic_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureStaticToDynamic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureStaticToDynamic_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureStaticToDynamic_v1", new object[] {
                    bioUserId,
                    sigBmpArr}, this.VerifyUserBySignatureStaticToDynamic_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureStaticToDynamic_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureStaticToDynamic_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureStaticToDynamic_v1Completed(this, new VerifyUserBySignatureStaticToDynamicV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public IdentifyResultSignedResponse_v1 IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((IdentifyResultSignedResponse_v1)(results[0]));
    }
    
    public void IdentifyUserBySignatureDynamicToDynamicSignedResponseV1Async(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.IdentifyUserBySignatureDynamicToDynamicSignedResponseV1Async(signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void IdentifyUserBySignatureDynamicToDynamicSignedResponseV1Async(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted == null)) {
            this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnIdentifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm}, this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnIdentifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted(object arg) {
        if ((this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new IdentifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public IdentifyResultSignedResponse_v1 IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((IdentifyResultSignedResponse_v1)(results[0]));
    }
    
    public void IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Async(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Async(signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Async(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted == null)) {
            this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnIdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm}, this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnIdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted(object arg) {
        if ((this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureDynamicToDynamicSignedResponse" +
        "_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Async(bioUserId, signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm}, this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureStaticToStaticSignedRespon" +
        "se_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureStaticToStaticSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureStaticToStaticSignedResponseV1Async(bioUserId, sigBmpArr, profileName, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureStaticToStaticSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureStaticToStaticSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName,
                    signatureHashAlgorithm}, this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureStaticToStaticSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureStaticToStaticSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureDynamicToStaticSigned" +
        "Response_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1Async(bioUserId, signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm}, this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserProfileBySignatureStaticToDynamicSigned" +
        "Response_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1Async(bioUserId, sigBmpArr, profileName, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName,
                    signatureHashAlgorithm}, this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureDynamicToDynamicSignedRespon" +
        "se_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserBySignatureDynamicToDynamicSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureDynamicToDynamicSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureDynamicToDynamicSignedResponseV1Async(bioUserId, signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureDynamicToDynamicSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm}, this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureDynamicToDynamicSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new VerifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureDynamicToStaticSignedRespon" +
        "se_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserBySignatureDynamicToStaticSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureDynamicToStaticSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureDynamicToStaticSignedResponseV1Async(bioUserId, signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureDynamicToStaticSignedResponseV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureDynamicToStaticSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm}, this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureDynamicToStaticSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed(this, new VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureStaticToStaticSignedResponse_v" +
        "1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserBySignatureStaticToStaticSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureStaticToStaticSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureStaticToStaticSignedResponseV1Async(bioUserId, sigBmpArr, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureStaticToStaticSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserBySignatureStaticToStaticSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureStaticToStaticSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureStaticToStaticSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureStaticToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    signatureHashAlgorithm}, this.VerifyUserBySignatureStaticToStaticSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureStaticToStaticSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed(this, new VerifyUserBySignatureStaticToStaticSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/VerifyUserBySignatureStaticToDynamicSignedRespon" +
        "se_v1", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public VerifyResultSignedResponse_v1 VerifyUserBySignatureStaticToDynamicSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    signatureHashAlgorithm});
        return ((VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureStaticToDynamicSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureStaticToDynamicSignedResponseV1Async(bioUserId, sigBmpArr, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureStaticToDynamicSignedResponseV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
        if ((this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1OperationCompleted == null)) {
            this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnVerifyUserBySignatureStaticToDynamicSignedResponse_v1OperationCompleted);
        }
        this.InvokeAsync("VerifyUserBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    signatureHashAlgorithm}, this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1OperationCompleted, userState);
    }
    
    private void OnVerifyUserBySignatureStaticToDynamicSignedResponse_v1OperationCompleted(object arg) {
        if ((this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed(this, new VerifyUserBySignatureStaticToDynamicSignedResponseV1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/biometricserver/EnrollDynamicProfile_v3", RequestNamespace="http://www.vendor.example/biometricserver/", ResponseNamespace="http://www.vendor.example/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public EnrollResultInfo_v1 EnrollDynamicProfile_v3(string profileId, string requestId, string[] signatureDataContainerXmlStrArr, bool continuous) {
        object[] results = this.Invoke("EnrollDynamicProfile_v3", new object[] {
                    profileId,
                    requestId,
                    signatureDataContainerXmlStrArr,
                    continuous});
        return ((EnrollResultInfo_v1)(results[0]));
    }
    
    public void EnrollDynamicProfileV3Async(string profileId, string requestId, string[] signatureDataContainerXmlStrArr, bool continuous) {
        this.EnrollDynamicProfileV3Async(profileId, requestId, signatureDataContainerXmlStrArr, continuous, null);
    }
    
    public void EnrollDynamicProfileV3Async(string profileId, string requestId, string[] signatureDataContainerXmlStrArr, bool continuous, object userState) {
        if ((this.EnrollDynamicProfile_v3OperationCompleted == null)) {
            this.EnrollDynamicProfile_v3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnEnrollDynamicProfile_v3OperationCompleted);
        }
        this.InvokeAsync("EnrollDynamicProfile_v3", new object[] {
                    profileId,
                    requestId,
                    signatureDataContainerXmlStrArr,
                    continuous}, this.EnrollDynamicProfile_v3OperationCompleted, userState);
    }
    
    private void OnEnrollDynamicProfile_v3OperationCompleted(object arg) {
        if ((this.EnrollDynamicProfile_v3Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.EnrollDynamicProfile_v3Completed(this, new EnrollDynamicProfileV3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public void CancelOperation(object userState) {
        base.CancelAsync(userState);
    }
    
    private bool IsLocalFileSystemWebService(string url) {
        if (((url == null) 
                    || (url == string.Empty))) {
            return false;
        }
        System.Uri wsUri = new System.Uri(url);
        if (((wsUri.Port >= 1024) 
                    && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
            return true;
        }
        return false;
    }
}
