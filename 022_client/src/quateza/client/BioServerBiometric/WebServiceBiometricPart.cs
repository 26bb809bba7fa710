namespace quateza.client.BioServerBiometric {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="WebServiceBiometricPartSoap", Namespace="http://wwww.quateza.com/biometricserver/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResultBase))]
    public sealed class WebServiceBiometricPart : System.Web.Services.Protocols.SoapHttpClientProtocol {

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

        public WebServiceBiometricPart(string Url) {
            this.Url = Url;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public event EnrollDynamicProfile_v2CompletedEventHandler EnrollDynamicProfile_v2Completed;

        public event EnrollDynamicProfile_v1CompletedEventHandler EnrollDynamicProfile_v1Completed;

        public event ValidateDynamicProfile_v1CompletedEventHandler ValidateDynamicProfile_v1Completed;

        public event EnrollStaticProfile_v1CompletedEventHandler EnrollStaticProfile_v1Completed;

        public event EnrollStaticProfile_v2CompletedEventHandler EnrollStaticProfile_v2Completed;

        public event IdentifyUserBySignatureDynamicToDynamic_v1CompletedEventHandler IdentifyUserBySignatureDynamicToDynamic_v1Completed;

        public event IdentifyUserProfileBySignatureDynamicToDynamic_v1CompletedEventHandler IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed;

        public event VerifyUserProfileBySignatureDynamicToDynamic_v1CompletedEventHandler VerifyUserProfileBySignatureDynamicToDynamic_v1Completed;

        public event VerifyUserProfileBySignatureStaticToStatic_v1CompletedEventHandler VerifyUserProfileBySignatureStaticToStatic_v1Completed;

        public event VerifyUserProfileBySignatureDynamicToStatic_v1CompletedEventHandler VerifyUserProfileBySignatureDynamicToStatic_v1Completed;

        public event VerifyUserProfileBySignatureStaticToDynamic_v1CompletedEventHandler VerifyUserProfileBySignatureStaticToDynamic_v1Completed;

        public event VerifyUserBySignatureDynamicToDynamic_v1CompletedEventHandler VerifyUserBySignatureDynamicToDynamic_v1Completed;

        public event VerifyUserBySignatureDynamicToStatic_v1CompletedEventHandler VerifyUserBySignatureDynamicToStatic_v1Completed;

        public event VerifyUserBySignatureStaticToStatic_v1CompletedEventHandler VerifyUserBySignatureStaticToStatic_v1Completed;

        public event VerifyUserBySignatureStaticToDynamic_v1CompletedEventHandler VerifyUserBySignatureStaticToDynamic_v1Completed;

        public event IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1CompletedEventHandler IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed;

        public event IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1CompletedEventHandler IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed;

        public event VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1CompletedEventHandler VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed;

        public event VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1CompletedEventHandler VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed;

        public event VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1CompletedEventHandler VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed;

        public event VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1CompletedEventHandler VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed;

        public event VerifyUserBySignatureDynamicToDynamicSignedResponse_v1CompletedEventHandler VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed;

        public event VerifyUserBySignatureDynamicToStaticSignedResponse_v1CompletedEventHandler VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed;

        public event VerifyUserBySignatureStaticToStaticSignedResponse_v1CompletedEventHandler VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed;

        public event VerifyUserBySignatureStaticToDynamicSignedResponse_v1CompletedEventHandler VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed;

        public event EnrollDynamicProfile_v3CompletedEventHandler EnrollDynamicProfile_v3Completed;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollDynamicProfile_v2", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EnrollResultInfo_v1 EnrollDynamicProfile_v2(string profileId, string[] signatureDataContainerXmlStrArr, bool continuous) {
            object[] results = this.Invoke("EnrollDynamicProfile_v2", new object[] {
                        profileId,
                        signatureDataContainerXmlStrArr,
                        continuous});
            return ((EnrollResultInfo_v1)(results[0]));
        }
        
        public void EnrollDynamicProfile_v2Async(string profileId, string[] signatureDataContainerXmlStrArr, bool continuous) {
            this.EnrollDynamicProfile_v2Async(profileId, signatureDataContainerXmlStrArr, continuous, null);
        }
        
        public void EnrollDynamicProfile_v2Async(string profileId, string[] signatureDataContainerXmlStrArr, bool continuous, object userState) {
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
                this.EnrollDynamicProfile_v2Completed(this, new EnrollDynamicProfile_v2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollDynamicProfile_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EnrollResultInfo_v1 EnrollDynamicProfile_v1(string bioUserId, string profileName, string[] signatureDataContainerXmlStrArr, bool continuous) {
            object[] results = this.Invoke("EnrollDynamicProfile_v1", new object[] {
                        bioUserId,
                        profileName,
                        signatureDataContainerXmlStrArr,
                        continuous});
            return ((EnrollResultInfo_v1)(results[0]));
        }
        
        public void EnrollDynamicProfile_v1Async(string bioUserId, string profileName, string[] signatureDataContainerXmlStrArr, bool continuous) {
            this.EnrollDynamicProfile_v1Async(bioUserId, profileName, signatureDataContainerXmlStrArr, continuous, null);
        }
        
        public void EnrollDynamicProfile_v1Async(string bioUserId, string profileName, string[] signatureDataContainerXmlStrArr, bool continuous, object userState) {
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
                this.EnrollDynamicProfile_v1Completed(this, new EnrollDynamicProfile_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/ValidateDynamicProfile_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ValidateResultInfo_v1 ValidateDynamicProfile_v1(string[] arrayOfSignatureIds, string profileId, bool continuous) {
            object[] results = this.Invoke("ValidateDynamicProfile_v1", new object[] {
                        arrayOfSignatureIds,
                        profileId,
                        continuous});
            return ((ValidateResultInfo_v1)(results[0]));
        }
        
        public void ValidateDynamicProfile_v1Async(string[] arrayOfSignatureIds, string profileId, bool continuous) {
            this.ValidateDynamicProfile_v1Async(arrayOfSignatureIds, profileId, continuous, null);
        }
        
        public void ValidateDynamicProfile_v1Async(string[] arrayOfSignatureIds, string profileId, bool continuous, object userState) {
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
                this.ValidateDynamicProfile_v1Completed(this, new ValidateDynamicProfile_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollStaticProfile_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EnrollResultInfo_v1 EnrollStaticProfile_v1(string bioUserId, string profileName, byte[][] sigBmpArrLst, bool continuous) {
            object[] results = this.Invoke("EnrollStaticProfile_v1", new object[] {
                        bioUserId,
                        profileName,
                        sigBmpArrLst,
                        continuous});
            return ((EnrollResultInfo_v1)(results[0]));
        }
        
        public void EnrollStaticProfile_v1Async(string bioUserId, string profileName, byte[][] sigBmpArrLst, bool continuous) {
            this.EnrollStaticProfile_v1Async(bioUserId, profileName, sigBmpArrLst, continuous, null);
        }
        
        public void EnrollStaticProfile_v1Async(string bioUserId, string profileName, byte[][] sigBmpArrLst, bool continuous, object userState) {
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
                this.EnrollStaticProfile_v1Completed(this, new EnrollStaticProfile_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollStaticProfile_v2", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EnrollResultInfo_v1 EnrollStaticProfile_v2(string profileId, byte[][] sigBmpArrLst, bool continuous) {
            object[] results = this.Invoke("EnrollStaticProfile_v2", new object[] {
                        profileId,
                        sigBmpArrLst,
                        continuous});
            return ((EnrollResultInfo_v1)(results[0]));
        }
        
        public void EnrollStaticProfile_v2Async(string profileId, byte[][] sigBmpArrLst, bool continuous) {
            this.EnrollStaticProfile_v2Async(profileId, sigBmpArrLst, continuous, null);
        }
        
        public void EnrollStaticProfile_v2Async(string profileId, byte[][] sigBmpArrLst, bool continuous, object userState) {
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
                this.EnrollStaticProfile_v2Completed(this, new EnrollStaticProfile_v2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserBySignatureDynamicToDynamic_v1" +
            "", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IdentifyResultInfo_v1 IdentifyUserBySignatureDynamicToDynamic_v1(string signatureDataContainerXmlStr) {
            object[] results = this.Invoke("IdentifyUserBySignatureDynamicToDynamic_v1", new object[] {
                        signatureDataContainerXmlStr});
            return ((IdentifyResultInfo_v1)(results[0]));
        }
        
        public void IdentifyUserBySignatureDynamicToDynamic_v1Async(string signatureDataContainerXmlStr) {
            this.IdentifyUserBySignatureDynamicToDynamic_v1Async(signatureDataContainerXmlStr, null);
        }
        
        public void IdentifyUserBySignatureDynamicToDynamic_v1Async(string signatureDataContainerXmlStr, object userState) {
            if ((this.IdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted == null)) {
                this.IdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnIdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted);
            }
            this.InvokeAsync("IdentifyUserBySignatureDynamicToDynamic_v1", new object[] {
                        signatureDataContainerXmlStr}, this.IdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted, userState);
        }
        
        private void OnIdentifyUserBySignatureDynamicToDynamic_v1OperationCompleted(object arg) {
            if ((this.IdentifyUserBySignatureDynamicToDynamic_v1Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IdentifyUserBySignatureDynamicToDynamic_v1Completed(this, new IdentifyUserBySignatureDynamicToDynamic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserProfileBySignatureDynamicToDyna" +
            "mic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IdentifyResultInfo_v1 IdentifyUserProfileBySignatureDynamicToDynamic_v1(string signatureDataContainerXmlStr, string profileName) {
            object[] results = this.Invoke("IdentifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                        signatureDataContainerXmlStr,
                        profileName});
            return ((IdentifyResultInfo_v1)(results[0]));
        }
        
        public void IdentifyUserProfileBySignatureDynamicToDynamic_v1Async(string signatureDataContainerXmlStr, string profileName) {
            this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Async(signatureDataContainerXmlStr, profileName, null);
        }
        
        public void IdentifyUserProfileBySignatureDynamicToDynamic_v1Async(string signatureDataContainerXmlStr, string profileName, object userState) {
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
                this.IdentifyUserProfileBySignatureDynamicToDynamic_v1Completed(this, new IdentifyUserProfileBySignatureDynamicToDynamic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToDynam" +
            "ic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserProfileBySignatureDynamicToDynamic_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToDynamic_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr,
                        profileName});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureDynamicToDynamic_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
            this.VerifyUserProfileBySignatureDynamicToDynamic_v1Async(bioUserId, signatureDataContainerXmlStr, profileName, null);
        }
        
        public void VerifyUserProfileBySignatureDynamicToDynamic_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, object userState) {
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
                this.VerifyUserProfileBySignatureDynamicToDynamic_v1Completed(this, new VerifyUserProfileBySignatureDynamicToDynamic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToStati" +
            "c_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserProfileBySignatureStaticToStatic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToStatic_v1", new object[] {
                        bioUserId,
                        sigBmpArr,
                        profileName});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureStaticToStatic_v1Async(string bioUserId, byte[] sigBmpArr, string profileName) {
            this.VerifyUserProfileBySignatureStaticToStatic_v1Async(bioUserId, sigBmpArr, profileName, null);
        }
        
        public void VerifyUserProfileBySignatureStaticToStatic_v1Async(string bioUserId, byte[] sigBmpArr, string profileName, object userState) {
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
                this.VerifyUserProfileBySignatureStaticToStatic_v1Completed(this, new VerifyUserProfileBySignatureStaticToStatic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToStati" +
            "c_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserProfileBySignatureDynamicToStatic_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToStatic_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr,
                        profileName});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureDynamicToStatic_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName) {
            this.VerifyUserProfileBySignatureDynamicToStatic_v1Async(bioUserId, signatureDataContainerXmlStr, profileName, null);
        }
        
        public void VerifyUserProfileBySignatureDynamicToStatic_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, object userState) {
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
                this.VerifyUserProfileBySignatureDynamicToStatic_v1Completed(this, new VerifyUserProfileBySignatureDynamicToStatic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToDynam" +
            "ic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserProfileBySignatureStaticToDynamic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToDynamic_v1", new object[] {
                        bioUserId,
                        sigBmpArr,
                        profileName});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureStaticToDynamic_v1Async(string bioUserId, byte[] sigBmpArr, string profileName) {
            this.VerifyUserProfileBySignatureStaticToDynamic_v1Async(bioUserId, sigBmpArr, profileName, null);
        }
        
        public void VerifyUserProfileBySignatureStaticToDynamic_v1Async(string bioUserId, byte[] sigBmpArr, string profileName, object userState) {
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
                this.VerifyUserProfileBySignatureStaticToDynamic_v1Completed(this, new VerifyUserProfileBySignatureStaticToDynamic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToDynamic_v1" +
            "", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserBySignatureDynamicToDynamic_v1(string bioUserId, string signatureDataContainerXmlStr) {
            object[] results = this.Invoke("VerifyUserBySignatureDynamicToDynamic_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureDynamicToDynamic_v1Async(string bioUserId, string signatureDataContainerXmlStr) {
            this.VerifyUserBySignatureDynamicToDynamic_v1Async(bioUserId, signatureDataContainerXmlStr, null);
        }
        
        public void VerifyUserBySignatureDynamicToDynamic_v1Async(string bioUserId, string signatureDataContainerXmlStr, object userState) {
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
                this.VerifyUserBySignatureDynamicToDynamic_v1Completed(this, new VerifyUserBySignatureDynamicToDynamic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToStatic_v1" +
            "", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserBySignatureDynamicToStatic_v1(string bioUserId, string signatureDataContainerXmlStr) {
            object[] results = this.Invoke("VerifyUserBySignatureDynamicToStatic_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureDynamicToStatic_v1Async(string bioUserId, string signatureDataContainerXmlStr) {
            this.VerifyUserBySignatureDynamicToStatic_v1Async(bioUserId, signatureDataContainerXmlStr, null);
        }
        
        public void VerifyUserBySignatureDynamicToStatic_v1Async(string bioUserId, string signatureDataContainerXmlStr, object userState) {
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
                this.VerifyUserBySignatureDynamicToStatic_v1Completed(this, new VerifyUserBySignatureDynamicToStatic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToStatic_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserBySignatureStaticToStatic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr) {
            object[] results = this.Invoke("VerifyUserBySignatureStaticToStatic_v1", new object[] {
                        bioUserId,
                        sigBmpArr});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureStaticToStatic_v1Async(string bioUserId, byte[] sigBmpArr) {
            this.VerifyUserBySignatureStaticToStatic_v1Async(bioUserId, sigBmpArr, null);
        }
        
        public void VerifyUserBySignatureStaticToStatic_v1Async(string bioUserId, byte[] sigBmpArr, object userState) {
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
                this.VerifyUserBySignatureStaticToStatic_v1Completed(this, new VerifyUserBySignatureStaticToStatic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToDynamic_v1" +
            "", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultInfo_v1 VerifyUserBySignatureStaticToDynamic_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr) {
            object[] results = this.Invoke("VerifyUserBySignatureStaticToDynamic_v1", new object[] {
                        bioUserId,
                        sigBmpArr});
            return ((VerifyResultInfo_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureStaticToDynamic_v1Async(string bioUserId, byte[] sigBmpArr) {
            this.VerifyUserBySignatureStaticToDynamic_v1Async(bioUserId, sigBmpArr, null);
        }
        
        public void VerifyUserBySignatureStaticToDynamic_v1Async(string bioUserId, byte[] sigBmpArr, object userState) {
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
                this.VerifyUserBySignatureStaticToDynamic_v1Completed(this, new VerifyUserBySignatureStaticToDynamic_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserBySignatureDynamicToDynamicSig" +
            "nedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IdentifyResultSignedResponse_v1 IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                        signatureDataContainerXmlStr,
                        sigEncryptionCertRawDataSets,
                        signatureHashAlgorithm});
            return ((IdentifyResultSignedResponse_v1)(results[0]));
        }
        
        public void IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Async(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Async(signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
        }
        
        public void IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Async(string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new IdentifyUserBySignatureDynamicToDynamicSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/IdentifyUserProfileBySignatureDynamicToDyn" +
            "amicSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IdentifyResultSignedResponse_v1 IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                        signatureDataContainerXmlStr,
                        profileName,
                        sigEncryptionCertRawDataSets,
                        signatureHashAlgorithm});
            return ((IdentifyResultSignedResponse_v1)(results[0]));
        }
        
        public void IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Async(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Async(signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
        }
        
        public void IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Async(string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new IdentifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToDyna" +
            "micSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr,
                        profileName,
                        sigEncryptionCertRawDataSets,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Async(bioUserId, signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureDynamicToDynamicSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToStati" +
            "cSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1", new object[] {
                        bioUserId,
                        sigBmpArr,
                        profileName,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Async(bioUserId, sigBmpArr, profileName, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureStaticToStaticSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureDynamicToStati" +
            "cSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr,
                        profileName,
                        sigEncryptionCertRawDataSets,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Async(bioUserId, signatureDataContainerXmlStr, profileName, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, string profileName, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureDynamicToStaticSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserProfileBySignatureStaticToDynam" +
            "icSignedResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                        bioUserId,
                        sigBmpArr,
                        profileName,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Async(bioUserId, sigBmpArr, profileName, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, string profileName, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1Completed(this, new VerifyUserProfileBySignatureStaticToDynamicSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToDynamicSign" +
            "edResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserBySignatureDynamicToDynamicSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserBySignatureDynamicToDynamicSignedResponse_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr,
                        sigEncryptionCertRawDataSets,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Async(bioUserId, signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserBySignatureDynamicToDynamicSignedResponse_v1Completed(this, new VerifyUserBySignatureDynamicToDynamicSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureDynamicToStaticSigne" +
            "dResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserBySignatureDynamicToStaticSignedResponse_v1(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserBySignatureDynamicToStaticSignedResponse_v1", new object[] {
                        bioUserId,
                        signatureDataContainerXmlStr,
                        sigEncryptionCertRawDataSets,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureDynamicToStaticSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Async(bioUserId, signatureDataContainerXmlStr, sigEncryptionCertRawDataSets, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserBySignatureDynamicToStaticSignedResponse_v1Async(string bioUserId, string signatureDataContainerXmlStr, byte[][] sigEncryptionCertRawDataSets, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserBySignatureDynamicToStaticSignedResponse_v1Completed(this, new VerifyUserBySignatureDynamicToStaticSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToStaticSigned" +
            "Response_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserBySignatureStaticToStaticSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserBySignatureStaticToStaticSignedResponse_v1", new object[] {
                        bioUserId,
                        sigBmpArr,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureStaticToStaticSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Async(bioUserId, sigBmpArr, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserBySignatureStaticToStaticSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserBySignatureStaticToStaticSignedResponse_v1Completed(this, new VerifyUserBySignatureStaticToStaticSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/VerifyUserBySignatureStaticToDynamicSigne" +
            "dResponse_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VerifyResultSignedResponse_v1 VerifyUserBySignatureStaticToDynamicSignedResponse_v1(string bioUserId, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            object[] results = this.Invoke("VerifyUserBySignatureStaticToDynamicSignedResponse_v1", new object[] {
                        bioUserId,
                        sigBmpArr,
                        signatureHashAlgorithm});
            return ((VerifyResultSignedResponse_v1)(results[0]));
        }
        
        public void VerifyUserBySignatureStaticToDynamicSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm) {
            this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Async(bioUserId, sigBmpArr, signatureHashAlgorithm, null);
        }
        
        public void VerifyUserBySignatureStaticToDynamicSignedResponse_v1Async(string bioUserId, byte[] sigBmpArr, XmlDSigSignatureAlgorithm signatureHashAlgorithm, object userState) {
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
                this.VerifyUserBySignatureStaticToDynamicSignedResponse_v1Completed(this, new VerifyUserBySignatureStaticToDynamicSignedResponse_v1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/EnrollDynamicProfile_v3", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public EnrollResultInfo_v1 EnrollDynamicProfile_v3(string profileId, string requestId, string[] signatureDataContainerXmlStrArr, bool continuous) {
            object[] results = this.Invoke("EnrollDynamicProfile_v3", new object[] {
                        profileId,
                        requestId,
                        signatureDataContainerXmlStrArr,
                        continuous});
            return ((EnrollResultInfo_v1)(results[0]));
        }
        
        public void EnrollDynamicProfile_v3Async(string profileId, string requestId, string[] signatureDataContainerXmlStrArr, bool continuous) {
            this.EnrollDynamicProfile_v3Async(profileId, requestId, signatureDataContainerXmlStrArr, continuous, null);
        }
        
        public void EnrollDynamicProfile_v3Async(string profileId, string requestId, string[] signatureDataContainerXmlStrArr, bool continuous, object userState) {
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
                this.EnrollDynamicProfile_v3Completed(this, new EnrollDynamicProfile_v3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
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
}
