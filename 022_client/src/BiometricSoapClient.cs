#pragma warning disable 1591

using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;
using quateza.client.BioServerBiometric;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Web.Services.WebServiceBindingAttribute(Name="WebServiceBiometricPartSoap", Namespace="http://wwww.quateza.com/biometricserver/")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(ResultBase))]
public sealed class BiometricSoapClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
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
    
    public BiometricSoapClient(string url) {
        this.SetServiceUrl(url);
        if ((this.checkInUrlSettingDefective(this.GetServiceUrl()) == true)) {
            this.SetUseDefaultCredentials(true);
            this.useDefaultCredentialsSetExplicitly = false;
        }
        else {
            this.useDefaultCredentialsSetExplicitly = true;
        }
    }
    
    public string GetServiceUrl() {
        return this.Url;
    }
    
    public void SetServiceUrl(string value) {
        if ((((this.checkInUrlSettingDefective(this.Url) == true) 
                    && (this.useDefaultCredentialsSetExplicitly == false)) 
                    && (this.checkInUrlSettingDefective(value) == false))) {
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
    
    private static void AddCompletedHandler<T>(ref T field, T handler) where T : class {
        T current = field;
        T previous;
        do {
            previous = current;
            T combined = (T)(object)System.Delegate.Combine((System.Delegate)(object)previous, (System.Delegate)(object)handler);
            current = System.Threading.Interlocked.CompareExchange(ref field, combined, previous);
        } while (current != previous);
    }
    
    private static void RemoveCompletedHandler<T>(ref T field, T handler) where T : class {
        T current = field;
        T previous;
        do {
            previous = current;
            T reduced = (T)(object)System.Delegate.Remove((System.Delegate)(object)previous, (System.Delegate)(object)handler);
            current = System.Threading.Interlocked.CompareExchange(ref field, reduced, previous);
        } while (current != previous);
    }
    
    public void AddEnrollDynamicProfileV2Completed(EnrollDynamicProfileV2CompletedEventHandler handler) {
        AddCompletedHandler(ref this.EnrollDynamicProfile_v2Completed, handler);
    }
    
    public void RemoveEnrollDynamicProfileV2Completed(EnrollDynamicProfileV2CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.EnrollDynamicProfile_v2Completed, handler);
    }
    
    public void AddEnrollDynamicProfileV1Completed(EnrollDynamicProfileV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.EnrollDynamicProfile_v1Completed, handler);
    }
    
    public void RemoveEnrollDynamicProfileV1Completed(EnrollDynamicProfileV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.EnrollDynamicProfile_v1Completed, handler);
    }
    
    public void AddValidateDynamicProfileV1Completed(ValidateDynamicProfileV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.ValidateDynamicProfile_v1Completed, handler);
    }
    
    public void RemoveValidateDynamicProfileV1Completed(ValidateDynamicProfileV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.ValidateDynamicProfile_v1Completed, handler);
    }
    
    public void AddEnrollStaticProfileV1Completed(EnrollStaticProfileV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.EnrollStaticProfile_v1Completed, handler);
    }
    
    public void RemoveEnrollStaticProfileV1Completed(EnrollStaticProfileV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.EnrollStaticProfile_v1Completed, handler);
    }
    
    public void AddEnrollStaticProfileV2Completed(EnrollStaticProfileV2CompletedEventHandler handler) {
        AddCompletedHandler(ref this.EnrollStaticProfile_v2Completed, handler);
    }
    
    public void RemoveEnrollStaticProfileV2Completed(EnrollStaticProfileV2CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.EnrollStaticProfile_v2Completed, handler);
    }
    
    public void AddIdentifyUserBySignatureDynamicToDynamicV1Completed(IdentifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.IdentifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void RemoveIdentifyUserBySignatureDynamicToDynamicV1Completed(IdentifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.IdentifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void AddIdentifyUserProfileBySignatureDynamicToDynamicV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void RemoveIdentifyUserProfileBySignatureDynamicToDynamicV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureDynamicToDynamicV1Completed(VerifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureDynamicToDynamicV1Completed(VerifyUserProfileBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureStaticToStaticV1Completed(VerifyUserProfileBySignatureStaticToStaticV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToStatic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureStaticToStaticV1Completed(VerifyUserProfileBySignatureStaticToStaticV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToStatic_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureDynamicToStaticV1Completed(VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToStatic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureDynamicToStaticV1Completed(VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToStatic_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureStaticToDynamicV1Completed(VerifyUserProfileBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureStaticToDynamicV1Completed(VerifyUserProfileBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureDynamicToDynamicV1Completed(VerifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureDynamicToDynamicV1Completed(VerifyUserBySignatureDynamicToDynamicV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureDynamicToDynamic_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureDynamicToStaticV1Completed(VerifyUserBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureDynamicToStatic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureDynamicToStaticV1Completed(VerifyUserBySignatureDynamicToStaticV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureDynamicToStatic_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureStaticToStaticV1Completed(VerifyUserBySignatureStaticToStaticV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureStaticToStatic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureStaticToStaticV1Completed(VerifyUserBySignatureStaticToStaticV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureStaticToStatic_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureStaticToDynamicV1Completed(VerifyUserBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureStaticToDynamic_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureStaticToDynamicV1Completed(VerifyUserBySignatureStaticToDynamicV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureStaticToDynamic_v1Completed, handler);
    }
    
    public void AddIdentifyUserBySignatureDynamicToDynamicSignedV1Completed(IdentifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void RemoveIdentifyUserBySignatureDynamicToDynamicSignedV1Completed(IdentifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void AddIdentifyUserProfileBySignatureDynamicToDynamicSignedV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void RemoveIdentifyUserProfileBySignatureDynamicToDynamicSignedV1Completed(IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureDynamicToDynamicSignedV1Completed(VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureDynamicToDynamicSignedV1Completed(VerifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureStaticToStaticSignedV1Completed(VerifyUserProfileBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureStaticToStaticSignedV1Completed(VerifyUserProfileBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureDynamicToStaticSignedV1Completed(VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureDynamicToStaticSignedV1Completed(VerifyUserProfileBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserProfileBySignatureStaticToDynamicSignedV1Completed(VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserProfileBySignatureStaticToDynamicSignedV1Completed(VerifyUserProfileBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureDynamicToDynamicSignedV1Completed(VerifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureDynamicToDynamicSignedV1Completed(VerifyUserBySignatureDynamicToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureDynamicToStaticSignedV1Completed(VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureDynamicToStaticSignedV1Completed(VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureStaticToStaticSignedV1Completed(VerifyUserBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureStaticToStaticSignedV1Completed(VerifyUserBySignatureStaticToStaticSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed, handler);
    }
    
    public void AddVerifyUserBySignatureStaticToDynamicSignedV1Completed(VerifyUserBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        AddCompletedHandler(ref this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void RemoveVerifyUserBySignatureStaticToDynamicSignedV1Completed(VerifyUserBySignatureStaticToDynamicSignedResponseV1CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed, handler);
    }
    
    public void AddEnrollDynamicProfileV3Completed(EnrollDynamicProfileV3CompletedEventHandler handler) {
        AddCompletedHandler(ref this.EnrollDynamicProfile_v3Completed, handler);
    }
    
    public void RemoveEnrollDynamicProfileV3Completed(EnrollDynamicProfileV3CompletedEventHandler handler) {
        RemoveCompletedHandler(ref this.EnrollDynamicProfile_v3Completed, handler);
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollDynamicProfile_v2", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.EnrollResultInfo_v1 EnrollDynamicProfile_v2(string profileId, string[] signatureDataContainerXmlStrArr, bool continuous) {
        object[] results = this.Invoke("EnrollDynamicProfile_v2", new object[] {
                    profileId,
                    signatureDataContainerXmlStrArr,
                    continuous});
        return ((quateza.client.BioServerBiometric.EnrollResultInfo_v1)(results[0]));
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
            this.EnrollDynamicProfile_v2Completed(this, new EnrollCompletedEventArgs2(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollDynamicProfile_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.EnrollResultInfo_v1 EnrollDynamicProfile_v1(string bioUserId, string profileName, string[] signatureDataContainerXmlStrArr, bool continuous) {
        object[] results = this.Invoke("EnrollDynamicProfile_v1", new object[] {
                    bioUserId,
                    profileName,
                    signatureDataContainerXmlStrArr,
                    continuous});
        return ((quateza.client.BioServerBiometric.EnrollResultInfo_v1)(results[0]));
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
            this.EnrollDynamicProfile_v1Completed(this, new EnrollCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/ValidateDynamicProfile_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.ValidateResultInfo_v1 ValidateDynamicProfile_v1(string[] arrayOfSignatureIds, string profileId, bool continuous) {
        object[] results = this.Invoke("ValidateDynamicProfile_v1", new object[] {
                    arrayOfSignatureIds,
                    profileId,
                    continuous});
        return ((quateza.client.BioServerBiometric.ValidateResultInfo_v1)(results[0]));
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
            this.ValidateDynamicProfile_v1Completed(this, new ValidateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollStaticProfile_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.EnrollResultInfo_v1 EnrollStaticProfile_v1(string bioUserId, string profileName, byte[][] sigBmpArrLst, bool continuous) {
        object[] results = this.Invoke("EnrollStaticProfile_v1", new object[] {
                    bioUserId,
                    profileName,
                    sigBmpArrLst,
                    continuous});
        return ((quateza.client.BioServerBiometric.EnrollResultInfo_v1)(results[0]));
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
            this.EnrollStaticProfile_v1Completed(this, new EnrollCompletedEventArgs4(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollStaticProfile_v2", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.EnrollResultInfo_v1 EnrollStaticProfile_v2(string profileId, byte[][] sigBmpArrLst, bool continuous) {
        object[] results = this.Invoke("EnrollStaticProfile_v2", new object[] {
                    profileId,
                    sigBmpArrLst,
                    continuous});
        return ((quateza.client.BioServerBiometric.EnrollResultInfo_v1)(results[0]));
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
            this.EnrollStaticProfile_v2Completed(this, new EnrollCompletedEventArgs3(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserBySignatureDynamicToDynamic_v" +
        "1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.IdentifyResultInfo_v1 IdentifyUserBySignatureDynamicToDynamic_v1(string signatureDataContainerXmlStr) {
        object[] results = this.Invoke("IdentifyUserBySignatureDynamicToDynamic_v1", new object[] {
                    signatureDataContainerXmlStr});
        return ((quateza.client.BioServerBiometric.IdentifyResultInfo_v1)(results[0]));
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
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserProfileBySignatureDynamicToD" +
        "ynamic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.IdentifyResultInfo_v1 IdentifyUserProfileBySignatureDynamicToDynamic_v1(string signatureDataContainerXmlStr, string profileName) {
        object[] results = this.Invoke("IdentifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                    signatureDataContainerXmlStr,
                    profileName});
        return ((quateza.client.BioServerBiometric.IdentifyResultInfo_v1)(results[0]));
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
            this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed(this, new IdentifyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToDy" +
        "namic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserProfileBySignatureDynamicToDynamic_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
            this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed(this, new VerifyCompletedEventArgs7(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToStat" +
        "ic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserProfileBySignatureStaticToStatic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToStatic_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
            this.VerifyUserProfileBySignatureStaticToStatic_v1Completed(this, new VerifyCompletedEventArgs4(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToSt" +
        "atic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserProfileBySignatureDynamicToStatic_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToStatic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToDyn" +
        "amic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserProfileBySignatureStaticToDynamic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToDynamic_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
            this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed(this, new VerifyCompletedEventArgs2(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToDynamic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserBySignatureDynamicToDynamic_v1(string bioUserId, string signatureDataContainerXmlStr) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToDynamic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
            this.VerifyUserBySignatureDynamicToDynamic_v1Completed(this, new VerifyResultCompletedEventArgs2(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToStat" +
        "ic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserBySignatureDynamicToStatic_v1(string bioUserId, string signatureDataContainerXmlStr) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToStatic_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
            this.VerifyUserBySignatureDynamicToStatic_v1Completed(this, new VerifyCompletedEventArgs8(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToStatic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserBySignatureStaticToStatic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToStatic_v1", new object[] {
                    bioUserId,
                    sigBmpArr});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
            this.VerifyUserBySignatureStaticToStatic_v1Completed(this, new VerifyCompletedEventArgs6(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToDynamic_v1" +
        "", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 VerifyUserBySignatureStaticToDynamic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToDynamic_v1", new object[] {
                    bioUserId,
                    sigBmpArr});
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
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
            this.VerifyUserBySignatureStaticToDynamic_v1Completed(this, new VerifyCompletedEventArgs3(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserBySignatureDynamicToDynamicS" +
        "ignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.IdentifyResultSignedResponse_v1 IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.IdentifyResultSignedResponse_v1)(results[0]));
    }
    
    public void IdentifyUserBySignatureDynamicToDynamicSignedV1Async(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.IdentifyUserBySignatureDynamicToDynamicSignedV1Async(signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void IdentifyUserBySignatureDynamicToDynamicSignedV1Async(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
            this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new IdentifyCompletedEventArgs2(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserProfileBySignatureDynamicT" +
        "oDynamicSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.IdentifyResultSignedResponse_v1 IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.IdentifyResultSignedResponse_v1)(results[0]));
    }
    
    public void IdentifyUserProfileBySignatureDynamicToDynamicSignedV1Async(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.IdentifyUserProfileBySignatureDynamicToDynamicSignedV1Async(signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void IdentifyUserProfileBySignatureDynamicToDynamicSignedV1Async(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToD" +
        "ynamicSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureDynamicToDynamicSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureDynamicToDynamicSignedV1Async(bioUserId, signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureDynamicToDynamicSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
            this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new VerifyCompletedEventArgs5(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToSt" +
        "aticSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureStaticToStaticSignedV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureStaticToStaticSignedV1Async(bioUserId, sigBmpArr, profileName, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureStaticToStaticSignedV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
            this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed(this, new VerifySignedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToSt" +
        "aticSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    profileName,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureDynamicToStaticSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureDynamicToStaticSignedV1Async(bioUserId, signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureDynamicToStaticSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToD" +
        "ynamicSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    profileName,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserProfileBySignatureStaticToDynamicSignedV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserProfileBySignatureStaticToDynamicSignedV1Async(bioUserId, sigBmpArr, profileName, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserProfileBySignatureStaticToDynamicSignedV1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
            this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed(this, new VerifyResultCompletedEventArgs3(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToDynamicS" +
        "ignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserBySignatureDynamicToDynamicSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureDynamicToDynamicSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureDynamicToDynamicSignedV1Async(bioUserId, signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureDynamicToDynamicSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
            this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new VerifyResultCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToStaticSi" +
        "gnedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserBySignatureDynamicToStaticSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    signatureDataContainerXmlStr,
                    sigEncryptionCertRawDataSets,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureDynamicToStaticSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureDynamicToStaticSignedV1Async(bioUserId, signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureDynamicToStaticSignedV1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToStaticSigned" +
        "Response_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserBySignatureStaticToStaticSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToStaticSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureStaticToStaticSignedV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureStaticToStaticSignedV1Async(bioUserId, sigBmpArr, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureStaticToStaticSignedV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
            this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed(this, new VerifyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToDynamicSi" +
        "gnedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 VerifyUserBySignatureStaticToDynamicSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        object[] results = this.Invoke("VerifyUserBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                    bioUserId,
                    sigBmpArr,
                    signatureHashAlgorithm});
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
    
    public void VerifyUserBySignatureStaticToDynamicSignedV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
        this.VerifyUserBySignatureStaticToDynamicSignedV1Async(bioUserId, sigBmpArr, signatureHashAlgorithm, null);
    }
    
    public void VerifyUserBySignatureStaticToDynamicSignedV1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
            this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed(this, new VerifySignedCompletedEventArgs2(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollDynamicProfile_v3", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public quateza.client.BioServerBiometric.EnrollResultInfo_v1 EnrollDynamicProfile_v3(string profileId, string requestId, string[] signatureDataContainerXmlStrArr, bool continuous) {
        object[] results = this.Invoke("EnrollDynamicProfile_v3", new object[] {
                    profileId,
                    requestId,
                    signatureDataContainerXmlStrArr,
                    continuous});
        return ((quateza.client.BioServerBiometric.EnrollResultInfo_v1)(results[0]));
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
            this.EnrollDynamicProfile_v3Completed(this, new EnrollOperationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public void CancelAsyncOperation(object userState) {
        this.CancelAsync(userState);
    }

    private bool checkInUrlSettingDefective(string url)
    {
        if (null == url || url == String.Empty)
            return false;
        Uri urlToUsedInConstructor = new Uri(url);
        if (urlToUsedInConstructor.Port >= 1024 && String.Compare(urlToUsedInConstructor.Host, "localhost", StringComparison.OrdinalIgnoreCase) == 0)
            return true;
        return false;
    }
}

#pragma warning restore 1591
