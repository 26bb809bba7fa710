using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;
using quateza.client.BioServerUserProfile;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Web.Services.WebServiceBindingAttribute(Name="WebServiceUserAndProfileSoap", Namespace="http://wwww.quateza.com/biometricserver/")]
public sealed class BioServerUserProfileClient : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback User_Add_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_GetInfosFromAllUsers_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_GetInfosFromUserRange_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_GetInfosFromUserFilteredRange_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_ReturnNumberUsers_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_GetInfosFromFilteredUsers_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_GetInfo_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_Delete_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_ChangeUserAttributes_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_Suspend_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_Resume_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_TurnOffValidation_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_TurnOnValidation_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_ResetStatistics_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback User_GetInfosFromAllProfiles_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_GetInfo_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_GetInfo_v2OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_Add_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_Suspend_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_Resume_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_Delete_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_ResetStatistics_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback Profile_GetInfosFromAllSignatures_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback ProfileHistory_GetInfosFromAllSignatures_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback DynamicSignature_GetInfo_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback DynamicSignature_GetImage_v1OperationCompleted;
    
    private System.Threading.SendOrPostCallback StaticSignature_GetImage_v1OperationCompleted;
    
    private bool useDefaultCredentialsSetExplicitly;
    
    private UserAddCompletedEventHandler User_Add_v1Completed;
    
    private UserInfosFromAllUsersCompletedEventHandler User_GetInfosFromAllUsers_v1Completed;
    
    private UserInfosFromUserRangeCompletedEventHandler User_GetInfosFromUserRange_v1Completed;
    
    private UserInfosFromUserFilteredRangeCompletedEventHandler User_GetInfosFromUserFilteredRange_v1Completed;
    
    private UserReturnNumberUsersCompletedEventHandler User_ReturnNumberUsers_v1Completed;
    
    private UserInfosFromFilteredUsersCompletedEventHandler User_GetInfosFromFilteredUsers_v1Completed;
    
    private UserInfoCompletedEventHandler User_GetInfo_v1Completed;
    
    private UserDeleteCompletedEventHandler User_Delete_v1Completed;
    
    private UserChangeAttributesCompletedEventHandler User_ChangeUserAttributes_v1Completed;
    
    private UserSuspendCompletedEventHandler User_Suspend_v1Completed;
    
    private UserResumeCompletedEventHandler User_Resume_v1Completed;
    
    private UserTurnOffValidationCompletedEventHandler User_TurnOffValidation_v1Completed;
    
    private UserTurnOnValidationCompletedEventHandler User_TurnOnValidation_v1Completed;
    
    private UserResetStatisticsCompletedEventHandler User_ResetStatistics_v1Completed;
    
    private UserInfosFromAllProfilesCompletedEventHandler User_GetInfosFromAllProfiles_v1Completed;
    
    private ProfileInfoCompletedEventHandler Profile_GetInfo_v1Completed;
    
    private ProfileInfoV2CompletedEventHandler Profile_GetInfo_v2Completed;
    
    private ProfileAddCompletedEventHandler Profile_Add_v1Completed;
    
    private ProfileSuspendCompletedEventHandler Profile_Suspend_v1Completed;
    
    private ProfileResumeCompletedEventHandler Profile_Resume_v1Completed;
    
    private ProfileDeleteCompletedEventHandler Profile_Delete_v1Completed;
    
    private ProfileResetStatisticsCompletedEventHandler Profile_ResetStatistics_v1Completed;
    
    private ProfileSignaturesCompletedEventHandler Profile_GetInfosFromAllSignatures_v1Completed;
    
    private ProfileHistorySignaturesCompletedEventHandler ProfileHistory_GetInfosFromAllSignatures_v1Completed;
    
    private DynamicSignatureInfoCompletedEventHandler DynamicSignature_GetInfo_v1Completed;
    
    private DynamicSignatureImageCompletedEventHandler DynamicSignature_GetImage_v1Completed;
    
    private StaticSignatureImageCompletedEventHandler StaticSignature_GetImage_v1Completed;
    
    public BioServerUserProfileClient(string url) {
        this.SetUrl(url);
        if ((this.IsLocalFileSystemWebService(this.GetUrl()) == true)) {
            this.SetUseDefaultCredentials(true);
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
    
    public void AddUserAddCompleted(UserAddCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Add_v1Completed, handler, true);
    }
    
    public void RemoveUserAddCompleted(UserAddCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Add_v1Completed, handler, false);
    }
    
    public void AddUserInfosFromAllUsersCompleted(UserInfosFromAllUsersCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromAllUsers_v1Completed, handler, true);
    }
    
    public void RemoveUserInfosFromAllUsersCompleted(UserInfosFromAllUsersCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromAllUsers_v1Completed, handler, false);
    }
    
    public void AddUserInfosFromUserRangeCompleted(UserInfosFromUserRangeCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromUserRange_v1Completed, handler, true);
    }
    
    public void RemoveUserInfosFromUserRangeCompleted(UserInfosFromUserRangeCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromUserRange_v1Completed, handler, false);
    }
    
    public void AddUserInfosFromUserFilteredRangeCompleted(UserInfosFromUserFilteredRangeCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromUserFilteredRange_v1Completed, handler, true);
    }
    
    public void RemoveUserInfosFromUserFilteredRangeCompleted(UserInfosFromUserFilteredRangeCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromUserFilteredRange_v1Completed, handler, false);
    }
    
    public void AddUserReturnNumberUsersCompleted(UserReturnNumberUsersCompletedEventHandler handler) {
        UpdateHandler(ref this.User_ReturnNumberUsers_v1Completed, handler, true);
    }
    
    public void RemoveUserReturnNumberUsersCompleted(UserReturnNumberUsersCompletedEventHandler handler) {
        UpdateHandler(ref this.User_ReturnNumberUsers_v1Completed, handler, false);
    }
    
    public void AddUserInfosFromFilteredUsersCompleted(UserInfosFromFilteredUsersCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromFilteredUsers_v1Completed, handler, true);
    }
    
    public void RemoveUserInfosFromFilteredUsersCompleted(UserInfosFromFilteredUsersCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromFilteredUsers_v1Completed, handler, false);
    }
    
    public void AddUserInfoCompleted(UserInfoCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfo_v1Completed, handler, true);
    }
    
    public void RemoveUserInfoCompleted(UserInfoCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfo_v1Completed, handler, false);
    }
    
    public void AddUserDeleteCompleted(UserDeleteCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Delete_v1Completed, handler, true);
    }
    
    public void RemoveUserDeleteCompleted(UserDeleteCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Delete_v1Completed, handler, false);
    }
    
    public void AddUserChangeAttributesCompleted(UserChangeAttributesCompletedEventHandler handler) {
        UpdateHandler(ref this.User_ChangeUserAttributes_v1Completed, handler, true);
    }
    
    public void RemoveUserChangeAttributesCompleted(UserChangeAttributesCompletedEventHandler handler) {
        UpdateHandler(ref this.User_ChangeUserAttributes_v1Completed, handler, false);
    }
    
    public void AddUserSuspendCompleted(UserSuspendCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Suspend_v1Completed, handler, true);
    }
    
    public void RemoveUserSuspendCompleted(UserSuspendCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Suspend_v1Completed, handler, false);
    }
    
    public void AddUserResumeCompleted(UserResumeCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Resume_v1Completed, handler, true);
    }
    
    public void RemoveUserResumeCompleted(UserResumeCompletedEventHandler handler) {
        UpdateHandler(ref this.User_Resume_v1Completed, handler, false);
    }
    
    public void AddUserTurnOffValidationCompleted(UserTurnOffValidationCompletedEventHandler handler) {
        UpdateHandler(ref this.User_TurnOffValidation_v1Completed, handler, true);
    }
    
    public void RemoveUserTurnOffValidationCompleted(UserTurnOffValidationCompletedEventHandler handler) {
        UpdateHandler(ref this.User_TurnOffValidation_v1Completed, handler, false);
    }
    
    public void AddUserTurnOnValidationCompleted(UserTurnOnValidationCompletedEventHandler handler) {
        UpdateHandler(ref this.User_TurnOnValidation_v1Completed, handler, true);
    }
    
    public void RemoveUserTurnOnValidationCompleted(UserTurnOnValidationCompletedEventHandler handler) {
        UpdateHandler(ref this.User_TurnOnValidation_v1Completed, handler, false);
    }
    
    public void AddUserResetStatisticsCompleted(UserResetStatisticsCompletedEventHandler handler) {
        UpdateHandler(ref this.User_ResetStatistics_v1Completed, handler, true);
    }
    
    public void RemoveUserResetStatisticsCompleted(UserResetStatisticsCompletedEventHandler handler) {
        UpdateHandler(ref this.User_ResetStatistics_v1Completed, handler, false);
    }
    
    public void AddUserInfosFromAllProfilesCompleted(UserInfosFromAllProfilesCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromAllProfiles_v1Completed, handler, true);
    }
    
    public void RemoveUserInfosFromAllProfilesCompleted(UserInfosFromAllProfilesCompletedEventHandler handler) {
        UpdateHandler(ref this.User_GetInfosFromAllProfiles_v1Completed, handler, false);
    }
    
    public void AddProfileInfoCompleted(ProfileInfoCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_GetInfo_v1Completed, handler, true);
    }
    
    public void RemoveProfileInfoCompleted(ProfileInfoCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_GetInfo_v1Completed, handler, false);
    }
    
    public void AddProfileInfoV2Completed(ProfileInfoV2CompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_GetInfo_v2Completed, handler, true);
    }
    
    public void RemoveProfileInfoV2Completed(ProfileInfoV2CompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_GetInfo_v2Completed, handler, false);
    }
    
    public void AddProfileAddCompleted(ProfileAddCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Add_v1Completed, handler, true);
    }
    
    public void RemoveProfileAddCompleted(ProfileAddCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Add_v1Completed, handler, false);
    }
    
    public void AddProfileSuspendCompleted(ProfileSuspendCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Suspend_v1Completed, handler, true);
    }
    
    public void RemoveProfileSuspendCompleted(ProfileSuspendCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Suspend_v1Completed, handler, false);
    }
    
    public void AddProfileResumeCompleted(ProfileResumeCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Resume_v1Completed, handler, true);
    }
    
    public void RemoveProfileResumeCompleted(ProfileResumeCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Resume_v1Completed, handler, false);
    }
    
    public void AddProfileDeleteCompleted(ProfileDeleteCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Delete_v1Completed, handler, true);
    }
    
    public void RemoveProfileDeleteCompleted(ProfileDeleteCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_Delete_v1Completed, handler, false);
    }
    
    public void AddProfileResetStatisticsCompleted(ProfileResetStatisticsCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_ResetStatistics_v1Completed, handler, true);
    }
    
    public void RemoveProfileResetStatisticsCompleted(ProfileResetStatisticsCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_ResetStatistics_v1Completed, handler, false);
    }
    
    public void AddProfileSignaturesCompleted(ProfileSignaturesCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_GetInfosFromAllSignatures_v1Completed, handler, true);
    }
    
    public void RemoveProfileSignaturesCompleted(ProfileSignaturesCompletedEventHandler handler) {
        UpdateHandler(ref this.Profile_GetInfosFromAllSignatures_v1Completed, handler, false);
    }
    
    public void AddProfileHistorySignaturesCompleted(ProfileHistorySignaturesCompletedEventHandler handler) {
        UpdateHandler(ref this.ProfileHistory_GetInfosFromAllSignatures_v1Completed, handler, true);
    }
    
    public void RemoveProfileHistorySignaturesCompleted(ProfileHistorySignaturesCompletedEventHandler handler) {
        UpdateHandler(ref this.ProfileHistory_GetInfosFromAllSignatures_v1Completed, handler, false);
    }
    
    public void AddDynamicSignatureInfoCompleted(DynamicSignatureInfoCompletedEventHandler handler) {
        UpdateHandler(ref this.DynamicSignature_GetInfo_v1Completed, handler, true);
    }
    
    public void RemoveDynamicSignatureInfoCompleted(DynamicSignatureInfoCompletedEventHandler handler) {
        UpdateHandler(ref this.DynamicSignature_GetInfo_v1Completed, handler, false);
    }
    
    public void AddDynamicSignatureImageCompleted(DynamicSignatureImageCompletedEventHandler handler) {
        UpdateHandler(ref this.DynamicSignature_GetImage_v1Completed, handler, true);
    }
    
    public void RemoveDynamicSignatureImageCompleted(DynamicSignatureImageCompletedEventHandler handler) {
        UpdateHandler(ref this.DynamicSignature_GetImage_v1Completed, handler, false);
    }
    
    public void AddStaticSignatureImageCompleted(StaticSignatureImageCompletedEventHandler handler) {
        UpdateHandler(ref this.StaticSignature_GetImage_v1Completed, handler, true);
    }
    
    public void RemoveStaticSignatureImageCompleted(StaticSignatureImageCompletedEventHandler handler) {
        UpdateHandler(ref this.StaticSignature_GetImage_v1Completed, handler, false);
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_Add_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase User_Add_v1(string bioUserId, string displayName, BioUserStatus bioUserStatus) {
        object[] results = this.Invoke("User_Add_v1", new object[] {
                    bioUserId,
                    displayName,
                    bioUserStatus});
        return ((ResultBase)(results[0]));
    }
    
    public void UserAddAsync(string bioUserId, string displayName, BioUserStatus bioUserStatus) {
        this.UserAddAsync(bioUserId, displayName, bioUserStatus, null);
    }
    
    public void UserAddAsync(string bioUserId, string displayName, BioUserStatus bioUserStatus, object userState) {
        if ((this.User_Add_v1OperationCompleted == null)) {
            this.User_Add_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_Add_v1OperationCompleted);
        }
        this.InvokeAsync("User_Add_v1", new object[] {
                    bioUserId,
                    displayName,
                    bioUserStatus}, this.User_Add_v1OperationCompleted, userState);
    }
    
    private void OnUser_Add_v1OperationCompleted(object arg) {
        if ((this.User_Add_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_Add_v1Completed(this, new UserAddCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_GetInfosFromAllUsers_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public UserInfosResult_v1 User_GetInfosFromAllUsers_v1() {
        object[] results = this.Invoke("User_GetInfosFromAllUsers_v1", new object[0]);
        return ((UserInfosResult_v1)(results[0]));
    }
    
    public void User_GetInfosFromAllUsers_v1Async() {
        this.User_GetInfosFromAllUsers_v1Async(null);
    }
    
    public void User_GetInfosFromAllUsers_v1Async(object userState) {
        if ((this.User_GetInfosFromAllUsers_v1OperationCompleted == null)) {
            this.User_GetInfosFromAllUsers_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_GetInfosFromAllUsers_v1OperationCompleted);
        }
        this.InvokeAsync("User_GetInfosFromAllUsers_v1", new object[0], this.User_GetInfosFromAllUsers_v1OperationCompleted, userState);
    }
    
    private void OnUser_GetInfosFromAllUsers_v1OperationCompleted(object arg) {
        if ((this.User_GetInfosFromAllUsers_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_GetInfosFromAllUsers_v1Completed(this, new UserInfosFromAllUsersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_GetInfosFromUserRange_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public UserInfosResult_v1 User_GetInfosFromUserRange_v1(int numberFirst, int numberLast) {
        object[] results = this.Invoke("User_GetInfosFromUserRange_v1", new object[] {
                    numberFirst,
                    numberLast});
        return ((UserInfosResult_v1)(results[0]));
    }
    
    public void User_GetInfosFromUserRange_v1Async(int numberFirst, int numberLast) {
        this.User_GetInfosFromUserRange_v1Async(numberFirst, numberLast, null);
    }
    
    public void User_GetInfosFromUserRange_v1Async(int numberFirst, int numberLast, object userState) {
        if ((this.User_GetInfosFromUserRange_v1OperationCompleted == null)) {
            this.User_GetInfosFromUserRange_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_GetInfosFromUserRange_v1OperationCompleted);
        }
        this.InvokeAsync("User_GetInfosFromUserRange_v1", new object[] {
                    numberFirst,
                    numberLast}, this.User_GetInfosFromUserRange_v1OperationCompleted, userState);
    }
    
    private void OnUser_GetInfosFromUserRange_v1OperationCompleted(object arg) {
        if ((this.User_GetInfosFromUserRange_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_GetInfosFromUserRange_v1Completed(this, new UserInfosFromUserRangeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_GetInfosFromUserFilteredRange_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public UserInfosResult_v1 User_GetInfosFromUserFilteredRange_v1(string strFilterUser, int numberFirst, int numberLast) {
        object[] results = this.Invoke("User_GetInfosFromUserFilteredRange_v1", new object[] {
                    strFilterUser,
                    numberFirst,
                    numberLast});
        return ((UserInfosResult_v1)(results[0]));
    }
    
    public void User_GetInfosFromUserFilteredRange_v1Async(string strFilterUser, int numberFirst, int numberLast) {
        this.User_GetInfosFromUserFilteredRange_v1Async(strFilterUser, numberFirst, numberLast, null);
    }
    
    public void User_GetInfosFromUserFilteredRange_v1Async(string strFilterUser, int numberFirst, int numberLast, object userState) {
        if ((this.User_GetInfosFromUserFilteredRange_v1OperationCompleted == null)) {
            this.User_GetInfosFromUserFilteredRange_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_GetInfosFromUserFilteredRange_v1OperationCompleted);
        }
        this.InvokeAsync("User_GetInfosFromUserFilteredRange_v1", new object[] {
                    strFilterUser,
                    numberFirst,
                    numberLast}, this.User_GetInfosFromUserFilteredRange_v1OperationCompleted, userState);
    }
    
    private void OnUser_GetInfosFromUserFilteredRange_v1OperationCompleted(object arg) {
        if ((this.User_GetInfosFromUserFilteredRange_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_GetInfosFromUserFilteredRange_v1Completed(this, new UserInfosFromUserFilteredRangeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_ReturnNumberUsers_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public UserCountResult_v1 User_ReturnNumberUsers_v1(string strFilterUser) {
        object[] results = this.Invoke("User_ReturnNumberUsers_v1", new object[] {
                    strFilterUser});
        return ((UserCountResult_v1)(results[0]));
    }
    
    public void User_ReturnNumberUsers_v1Async(string strFilterUser) {
        this.User_ReturnNumberUsers_v1Async(strFilterUser, null);
    }
    
    public void User_ReturnNumberUsers_v1Async(string strFilterUser, object userState) {
        if ((this.User_ReturnNumberUsers_v1OperationCompleted == null)) {
            this.User_ReturnNumberUsers_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_ReturnNumberUsers_v1OperationCompleted);
        }
        this.InvokeAsync("User_ReturnNumberUsers_v1", new object[] {
                    strFilterUser}, this.User_ReturnNumberUsers_v1OperationCompleted, userState);
    }
    
    private void OnUser_ReturnNumberUsers_v1OperationCompleted(object arg) {
        if ((this.User_ReturnNumberUsers_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_ReturnNumberUsers_v1Completed(this, new UserReturnNumberUsersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_GetInfosFromFilteredUsers_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public UserInfosResult_v1 User_GetInfosFromFilteredUsers_v1(string strFilterUser) {
        object[] results = this.Invoke("User_GetInfosFromFilteredUsers_v1", new object[] {
                    strFilterUser});
        return ((UserInfosResult_v1)(results[0]));
    }
    
    public void User_GetInfosFromFilteredUsers_v1Async(string strFilterUser) {
        this.User_GetInfosFromFilteredUsers_v1Async(strFilterUser, null);
    }
    
    public void User_GetInfosFromFilteredUsers_v1Async(string strFilterUser, object userState) {
        if ((this.User_GetInfosFromFilteredUsers_v1OperationCompleted == null)) {
            this.User_GetInfosFromFilteredUsers_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_GetInfosFromFilteredUsers_v1OperationCompleted);
        }
        this.InvokeAsync("User_GetInfosFromFilteredUsers_v1", new object[] {
                    strFilterUser}, this.User_GetInfosFromFilteredUsers_v1OperationCompleted, userState);
    }
    
    private void OnUser_GetInfosFromFilteredUsers_v1OperationCompleted(object arg) {
        if ((this.User_GetInfosFromFilteredUsers_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_GetInfosFromFilteredUsers_v1Completed(this, new UserInfosFromFilteredUsersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_GetInfo_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public UserInfoResult_v1 User_GetInfo_v1(string bioUserId) {
        object[] results = this.Invoke("User_GetInfo_v1", new object[] {
                    bioUserId});
        return ((UserInfoResult_v1)(results[0]));
    }
    
    public void User_GetInfo_v1Async(string bioUserId) {
        this.User_GetInfo_v1Async(bioUserId, null);
    }
    
    public void User_GetInfo_v1Async(string bioUserId, object userState) {
        if ((this.User_GetInfo_v1OperationCompleted == null)) {
            this.User_GetInfo_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_GetInfo_v1OperationCompleted);
        }
        this.InvokeAsync("User_GetInfo_v1", new object[] {
                    bioUserId}, this.User_GetInfo_v1OperationCompleted, userState);
    }
    
    private void OnUser_GetInfo_v1OperationCompleted(object arg) {
        if ((this.User_GetInfo_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_GetInfo_v1Completed(this, new UserInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_Delete_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase User_Delete_v1(string bioUserId) {
        object[] results = this.Invoke("User_Delete_v1", new object[] {
                    bioUserId});
        return ((ResultBase)(results[0]));
    }
    
    public void User_Delete_v1Async(string bioUserId) {
        this.User_Delete_v1Async(bioUserId, null);
    }
    
    public void User_Delete_v1Async(string bioUserId, object userState) {
        if ((this.User_Delete_v1OperationCompleted == null)) {
            this.User_Delete_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_Delete_v1OperationCompleted);
        }
        this.InvokeAsync("User_Delete_v1", new object[] {
                    bioUserId}, this.User_Delete_v1OperationCompleted, userState);
    }
    
    private void OnUser_Delete_v1OperationCompleted(object arg) {
        if ((this.User_Delete_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_Delete_v1Completed(this, new UserDeleteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_ChangeUserAttributes_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase User_ChangeUserAttributes_v1(string bioUserId, string newDisplayName) {
        object[] results = this.Invoke("User_ChangeUserAttributes_v1", new object[] {
                    bioUserId,
                    newDisplayName});
        return ((ResultBase)(results[0]));
    }
    
    public void User_ChangeUserAttributes_v1Async(string bioUserId, string newDisplayName) {
        this.User_ChangeUserAttributes_v1Async(bioUserId, newDisplayName, null);
    }
    
    public void User_ChangeUserAttributes_v1Async(string bioUserId, string newDisplayName, object userState) {
        if ((this.User_ChangeUserAttributes_v1OperationCompleted == null)) {
            this.User_ChangeUserAttributes_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_ChangeUserAttributes_v1OperationCompleted);
        }
        this.InvokeAsync("User_ChangeUserAttributes_v1", new object[] {
                    bioUserId,
                    newDisplayName}, this.User_ChangeUserAttributes_v1OperationCompleted, userState);
    }
    
    private void OnUser_ChangeUserAttributes_v1OperationCompleted(object arg) {
        if ((this.User_ChangeUserAttributes_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_ChangeUserAttributes_v1Completed(this, new UserChangeAttributesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_Suspend_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase User_Suspend_v1(string bioUserId) {
        object[] results = this.Invoke("User_Suspend_v1", new object[] {
                    bioUserId});
        return ((ResultBase)(results[0]));
    }
    
    public void User_Suspend_v1Async(string bioUserId) {
        this.User_Suspend_v1Async(bioUserId, null);
    }
    
    public void User_Suspend_v1Async(string bioUserId, object userState) {
        if ((this.User_Suspend_v1OperationCompleted == null)) {
            this.User_Suspend_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_Suspend_v1OperationCompleted);
        }
        this.InvokeAsync("User_Suspend_v1", new object[] {
                    bioUserId}, this.User_Suspend_v1OperationCompleted, userState);
    }
    
    private void OnUser_Suspend_v1OperationCompleted(object arg) {
        if ((this.User_Suspend_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_Suspend_v1Completed(this, new UserSuspendCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_Resume_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase User_Resume_v1(string bioUserId) {
        object[] results = this.Invoke("User_Resume_v1", new object[] {
                    bioUserId});
        return ((ResultBase)(results[0]));
    }
    
    public void User_Resume_v1Async(string bioUserId) {
        this.User_Resume_v1Async(bioUserId, null);
    }
    
    public void User_Resume_v1Async(string bioUserId, object userState) {
        if ((this.User_Resume_v1OperationCompleted == null)) {
            this.User_Resume_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_Resume_v1OperationCompleted);
        }
        this.InvokeAsync("User_Resume_v1", new object[] {
                    bioUserId}, this.User_Resume_v1OperationCompleted, userState);
    }
    
    private void OnUser_Resume_v1OperationCompleted(object arg) {
        if ((this.User_Resume_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_Resume_v1Completed(this, new UserResumeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_TurnOffValidation_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase User_TurnOffValidation_v1(string bioUserId) {
        object[] results = this.Invoke("User_TurnOffValidation_v1", new object[] {
                    bioUserId});
        return ((ResultBase)(results[0]));
    }
    
    public void User_TurnOffValidation_v1Async(string bioUserId) {
        this.User_TurnOffValidation_v1Async(bioUserId, null);
    }
    
    public void User_TurnOffValidation_v1Async(string bioUserId, object userState) {
        if ((this.User_TurnOffValidation_v1OperationCompleted == null)) {
            this.User_TurnOffValidation_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_TurnOffValidation_v1OperationCompleted);
        }
        this.InvokeAsync("User_TurnOffValidation_v1", new object[] {
                    bioUserId}, this.User_TurnOffValidation_v1OperationCompleted, userState);
    }
    
    private void OnUser_TurnOffValidation_v1OperationCompleted(object arg) {
        if ((this.User_TurnOffValidation_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_TurnOffValidation_v1Completed(this, new UserTurnOffValidationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_TurnOnValidation_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ValidateResultInfo_v1 User_TurnOnValidation_v1(string bioUserId) {
        object[] results = this.Invoke("User_TurnOnValidation_v1", new object[] {
                    bioUserId});
        return ((ValidateResultInfo_v1)(results[0]));
    }
    
    public void User_TurnOnValidation_v1Async(string bioUserId) {
        this.User_TurnOnValidation_v1Async(bioUserId, null);
    }
    
    public void User_TurnOnValidation_v1Async(string bioUserId, object userState) {
        if ((this.User_TurnOnValidation_v1OperationCompleted == null)) {
            this.User_TurnOnValidation_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_TurnOnValidation_v1OperationCompleted);
        }
        this.InvokeAsync("User_TurnOnValidation_v1", new object[] {
                    bioUserId}, this.User_TurnOnValidation_v1OperationCompleted, userState);
    }
    
    private void OnUser_TurnOnValidation_v1OperationCompleted(object arg) {
        if ((this.User_TurnOnValidation_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_TurnOnValidation_v1Completed(this, new UserTurnOnValidationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_ResetStatistics_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase User_ResetStatistics_v1(string bioUserId) {
        object[] results = this.Invoke("User_ResetStatistics_v1", new object[] {
                    bioUserId});
        return ((ResultBase)(results[0]));
    }
    
    public void User_ResetStatistics_v1Async(string bioUserId) {
        this.User_ResetStatistics_v1Async(bioUserId, null);
    }
    
    public void User_ResetStatistics_v1Async(string bioUserId, object userState) {
        if ((this.User_ResetStatistics_v1OperationCompleted == null)) {
            this.User_ResetStatistics_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_ResetStatistics_v1OperationCompleted);
        }
        this.InvokeAsync("User_ResetStatistics_v1", new object[] {
                    bioUserId}, this.User_ResetStatistics_v1OperationCompleted, userState);
    }
    
    private void OnUser_ResetStatistics_v1OperationCompleted(object arg) {
        if ((this.User_ResetStatistics_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_ResetStatistics_v1Completed(this, new UserResetStatisticsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/User_GetInfosFromAllProfiles_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ProfileInfosResult_v1 User_GetInfosFromAllProfiles_v1(string bioUserId) {
        object[] results = this.Invoke("User_GetInfosFromAllProfiles_v1", new object[] {
                    bioUserId});
        return ((ProfileInfosResult_v1)(results[0]));
    }
    
    public void User_GetInfosFromAllProfiles_v1Async(string bioUserId) {
        this.User_GetInfosFromAllProfiles_v1Async(bioUserId, null);
    }
    
    public void User_GetInfosFromAllProfiles_v1Async(string bioUserId, object userState) {
        if ((this.User_GetInfosFromAllProfiles_v1OperationCompleted == null)) {
            this.User_GetInfosFromAllProfiles_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUser_GetInfosFromAllProfiles_v1OperationCompleted);
        }
        this.InvokeAsync("User_GetInfosFromAllProfiles_v1", new object[] {
                    bioUserId}, this.User_GetInfosFromAllProfiles_v1OperationCompleted, userState);
    }
    
    private void OnUser_GetInfosFromAllProfiles_v1OperationCompleted(object arg) {
        if ((this.User_GetInfosFromAllProfiles_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.User_GetInfosFromAllProfiles_v1Completed(this, new UserInfosFromAllProfilesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_GetInfo_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ProfileInfoResult_v1 Profile_GetInfo_v1(string profileId) {
        object[] results = this.Invoke("Profile_GetInfo_v1", new object[] {
                    profileId});
        return ((ProfileInfoResult_v1)(results[0]));
    }
    
    public void Profile_GetInfo_v1Async(string profileId) {
        this.Profile_GetInfo_v1Async(profileId, null);
    }
    
    public void Profile_GetInfo_v1Async(string profileId, object userState) {
        if ((this.Profile_GetInfo_v1OperationCompleted == null)) {
            this.Profile_GetInfo_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_GetInfo_v1OperationCompleted);
        }
        this.InvokeAsync("Profile_GetInfo_v1", new object[] {
                    profileId}, this.Profile_GetInfo_v1OperationCompleted, userState);
    }
    
    private void OnProfile_GetInfo_v1OperationCompleted(object arg) {
        if ((this.Profile_GetInfo_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_GetInfo_v1Completed(this, new ProfileInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_GetInfo_v2", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ProfileInfoResult_v1 Profile_GetInfo_v2(string bioUserId, string profileName, ProfileType profileType) {
        object[] results = this.Invoke("Profile_GetInfo_v2", new object[] {
                    bioUserId,
                    profileName,
                    profileType});
        return ((ProfileInfoResult_v1)(results[0]));
    }
    
    public void Profile_GetInfo_v2Async(string bioUserId, string profileName, ProfileType profileType) {
        this.Profile_GetInfo_v2Async(bioUserId, profileName, profileType, null);
    }
    
    public void Profile_GetInfo_v2Async(string bioUserId, string profileName, ProfileType profileType, object userState) {
        if ((this.Profile_GetInfo_v2OperationCompleted == null)) {
            this.Profile_GetInfo_v2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_GetInfo_v2OperationCompleted);
        }
        this.InvokeAsync("Profile_GetInfo_v2", new object[] {
                    bioUserId,
                    profileName,
                    profileType}, this.Profile_GetInfo_v2OperationCompleted, userState);
    }
    
    private void OnProfile_GetInfo_v2OperationCompleted(object arg) {
        if ((this.Profile_GetInfo_v2Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_GetInfo_v2Completed(this, new ProfileInfoV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_Add_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ProfileInfoResult_v1 Profile_Add_v1(string bioUserId, string profileName, ProfileType profileType) {
        object[] results = this.Invoke("Profile_Add_v1", new object[] {
                    bioUserId,
                    profileName,
                    profileType});
        return ((ProfileInfoResult_v1)(results[0]));
    }
    
    public void Profile_Add_v1Async(string bioUserId, string profileName, ProfileType profileType) {
        this.Profile_Add_v1Async(bioUserId, profileName, profileType, null);
    }
    
    public void Profile_Add_v1Async(string bioUserId, string profileName, ProfileType profileType, object userState) {
        if ((this.Profile_Add_v1OperationCompleted == null)) {
            this.Profile_Add_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_Add_v1OperationCompleted);
        }
        this.InvokeAsync("Profile_Add_v1", new object[] {
                    bioUserId,
                    profileName,
                    profileType}, this.Profile_Add_v1OperationCompleted, userState);
    }
    
    private void OnProfile_Add_v1OperationCompleted(object arg) {
        if ((this.Profile_Add_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_Add_v1Completed(this, new ProfileAddCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_Suspend_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase Profile_Suspend_v1(string profileId) {
        object[] results = this.Invoke("Profile_Suspend_v1", new object[] {
                    profileId});
        return ((ResultBase)(results[0]));
    }
    
    public void Profile_Suspend_v1Async(string profileId) {
        this.Profile_Suspend_v1Async(profileId, null);
    }
    
    public void Profile_Suspend_v1Async(string profileId, object userState) {
        if ((this.Profile_Suspend_v1OperationCompleted == null)) {
            this.Profile_Suspend_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_Suspend_v1OperationCompleted);
        }
        this.InvokeAsync("Profile_Suspend_v1", new object[] {
                    profileId}, this.Profile_Suspend_v1OperationCompleted, userState);
    }
    
    private void OnProfile_Suspend_v1OperationCompleted(object arg) {
        if ((this.Profile_Suspend_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_Suspend_v1Completed(this, new ProfileSuspendCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_Resume_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase Profile_Resume_v1(string profileId) {
        object[] results = this.Invoke("Profile_Resume_v1", new object[] {
                    profileId});
        return ((ResultBase)(results[0]));
    }
    
    public void Profile_Resume_v1Async(string profileId) {
        this.Profile_Resume_v1Async(profileId, null);
    }
    
    public void Profile_Resume_v1Async(string profileId, object userState) {
        if ((this.Profile_Resume_v1OperationCompleted == null)) {
            this.Profile_Resume_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_Resume_v1OperationCompleted);
        }
        this.InvokeAsync("Profile_Resume_v1", new object[] {
                    profileId}, this.Profile_Resume_v1OperationCompleted, userState);
    }
    
    private void OnProfile_Resume_v1OperationCompleted(object arg) {
        if ((this.Profile_Resume_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_Resume_v1Completed(this, new ProfileResumeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_Delete_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ResultBase Profile_Delete_v1(string profileId) {
        object[] results = this.Invoke("Profile_Delete_v1", new object[] {
                    profileId});
        return ((ResultBase)(results[0]));
    }
    
    public void Profile_Delete_v1Async(string profileId) {
        this.Profile_Delete_v1Async(profileId, null);
    }
    
    public void Profile_Delete_v1Async(string profileId, object userState) {
        if ((this.Profile_Delete_v1OperationCompleted == null)) {
            this.Profile_Delete_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_Delete_v1OperationCompleted);
        }
        this.InvokeAsync("Profile_Delete_v1", new object[] {
                    profileId}, this.Profile_Delete_v1OperationCompleted, userState);
    }
    
    private void OnProfile_Delete_v1OperationCompleted(object arg) {
        if ((this.Profile_Delete_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_Delete_v1Completed(this, new ProfileDeleteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_ResetStatistics_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ProfileInfoResult_v1 Profile_ResetStatistics_v1(string profileId) {
        object[] results = this.Invoke("Profile_ResetStatistics_v1", new object[] {
                    profileId});
        return ((ProfileInfoResult_v1)(results[0]));
    }
    
    public void Profile_ResetStatistics_v1Async(string profileId) {
        this.Profile_ResetStatistics_v1Async(profileId, null);
    }
    
    public void Profile_ResetStatistics_v1Async(string profileId, object userState) {
        if ((this.Profile_ResetStatistics_v1OperationCompleted == null)) {
            this.Profile_ResetStatistics_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_ResetStatistics_v1OperationCompleted);
        }
        this.InvokeAsync("Profile_ResetStatistics_v1", new object[] {
                    profileId}, this.Profile_ResetStatistics_v1OperationCompleted, userState);
    }
    
    private void OnProfile_ResetStatistics_v1OperationCompleted(object arg) {
        if ((this.Profile_ResetStatistics_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_ResetStatistics_v1Completed(this, new ProfileResetStatisticsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/Profile_GetInfosFromAllSignatures_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public SignatureInfosResult_v1 Profile_GetInfosFromAllSignatures_v1(string profileId) {
        object[] results = this.Invoke("Profile_GetInfosFromAllSignatures_v1", new object[] {
                    profileId});
        return ((SignatureInfosResult_v1)(results[0]));
    }
    
    public void Profile_GetInfosFromAllSignatures_v1Async(string profileId) {
        this.Profile_GetInfosFromAllSignatures_v1Async(profileId, null);
    }
    
    public void Profile_GetInfosFromAllSignatures_v1Async(string profileId, object userState) {
        if ((this.Profile_GetInfosFromAllSignatures_v1OperationCompleted == null)) {
            this.Profile_GetInfosFromAllSignatures_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfile_GetInfosFromAllSignatures_v1OperationCompleted);
        }
        this.InvokeAsync("Profile_GetInfosFromAllSignatures_v1", new object[] {
                    profileId}, this.Profile_GetInfosFromAllSignatures_v1OperationCompleted, userState);
    }
    
    private void OnProfile_GetInfosFromAllSignatures_v1OperationCompleted(object arg) {
        if ((this.Profile_GetInfosFromAllSignatures_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.Profile_GetInfosFromAllSignatures_v1Completed(this, new ProfileSignaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/ProfileHistory_GetInfosFromAllSignatures_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public SignatureInfosResult_v1 ProfileHistory_GetInfosFromAllSignatures_v1(string profileHistoryId) {
        object[] results = this.Invoke("ProfileHistory_GetInfosFromAllSignatures_v1", new object[] {
                    profileHistoryId});
        return ((SignatureInfosResult_v1)(results[0]));
    }
    
    public void ProfileHistory_GetInfosFromAllSignatures_v1Async(string profileHistoryId) {
        this.ProfileHistory_GetInfosFromAllSignatures_v1Async(profileHistoryId, null);
    }
    
    public void ProfileHistory_GetInfosFromAllSignatures_v1Async(string profileHistoryId, object userState) {
        if ((this.ProfileHistory_GetInfosFromAllSignatures_v1OperationCompleted == null)) {
            this.ProfileHistory_GetInfosFromAllSignatures_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnProfileHistory_GetInfosFromAllSignatures_v1OperationCompleted);
        }
        this.InvokeAsync("ProfileHistory_GetInfosFromAllSignatures_v1", new object[] {
                    profileHistoryId}, this.ProfileHistory_GetInfosFromAllSignatures_v1OperationCompleted, userState);
    }
    
    private void OnProfileHistory_GetInfosFromAllSignatures_v1OperationCompleted(object arg) {
        if ((this.ProfileHistory_GetInfosFromAllSignatures_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.ProfileHistory_GetInfosFromAllSignatures_v1Completed(this, new ProfileHistorySignaturesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/DynamicSignature_GetInfo_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public DynamicSignatureInfoResult_v1 DynamicSignature_GetInfo_v1(string signatureId) {
        object[] results = this.Invoke("DynamicSignature_GetInfo_v1", new object[] {
                    signatureId});
        return ((DynamicSignatureInfoResult_v1)(results[0]));
    }
    
    public void DynamicSignature_GetInfo_v1Async(string signatureId) {
        this.DynamicSignature_GetInfo_v1Async(signatureId, null);
    }
    
    public void DynamicSignature_GetInfo_v1Async(string signatureId, object userState) {
        if ((this.DynamicSignature_GetInfo_v1OperationCompleted == null)) {
            this.DynamicSignature_GetInfo_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnDynamicSignature_GetInfo_v1OperationCompleted);
        }
        this.InvokeAsync("DynamicSignature_GetInfo_v1", new object[] {
                    signatureId}, this.DynamicSignature_GetInfo_v1OperationCompleted, userState);
    }
    
    private void OnDynamicSignature_GetInfo_v1OperationCompleted(object arg) {
        if ((this.DynamicSignature_GetInfo_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.DynamicSignature_GetInfo_v1Completed(this, new DynamicSignatureInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/DynamicSignature_GetImage_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public SignatureImageResult_v1 DynamicSignature_GetImage_v1(string signatureId, int imageWidth, int imageHeight, int sigThickness, ColorStruct penColor, ColorStruct backgroundColor, SigImageFormat sigImageFormat) {
        object[] results = this.Invoke("DynamicSignature_GetImage_v1", new object[] {
                    signatureId,
                    imageWidth,
                    imageHeight,
                    sigThickness,
                    penColor,
                    backgroundColor,
                    sigImageFormat});
        return ((SignatureImageResult_v1)(results[0]));
    }
    
    public void DynamicSignature_GetImageAsync(string signatureId, int imageWidth, int imageHeight, int sigThickness, ColorStruct penColor, ColorStruct backgroundColor, SigImageFormat sigImageFormat) {
        this.DynamicSignature_GetImageAsync(signatureId, imageWidth, imageHeight, sigThickness, penColor, backgroundColor, sigImageFormat, null);
    }
    
    public void DynamicSignature_GetImageAsync(string signatureId, int imageWidth, int imageHeight, int sigThickness, ColorStruct penColor, ColorStruct backgroundColor, SigImageFormat sigImageFormat, object userState) {
        if ((this.DynamicSignature_GetImage_v1OperationCompleted == null)) {
            this.DynamicSignature_GetImage_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnDynamicSignature_GetImage_v1OperationCompleted);
        }
        this.InvokeAsync("DynamicSignature_GetImage_v1", new object[] {
                    signatureId,
                    imageWidth,
                    imageHeight,
                    sigThickness,
                    penColor,
                    backgroundColor,
                    sigImageFormat}, this.DynamicSignature_GetImage_v1OperationCompleted, userState);
    }
    
    private void OnDynamicSignature_GetImage_v1OperationCompleted(object arg) {
        if ((this.DynamicSignature_GetImage_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.DynamicSignature_GetImage_v1Completed(this, new DynamicSignatureImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://wwww.quateza.com/biometricserver/StaticSignature_GetImage_v1", RequestNamespace="http://wwww.quateza.com/biometricserver/", ResponseNamespace="http://wwww.quateza.com/biometricserver/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public SignatureImageResult_v1 StaticSignature_GetImage_v1(string signatureId, SigImageFormat sigImageFormat) {
        object[] results = this.Invoke("StaticSignature_GetImage_v1", new object[] {
                    signatureId,
                    sigImageFormat});
        return ((SignatureImageResult_v1)(results[0]));
    }
    
    public void StaticSignature_GetImage_v1Async(string signatureId, SigImageFormat sigImageFormat) {
        this.StaticSignature_GetImage_v1Async(signatureId, sigImageFormat, null);
    }
    
    public void StaticSignature_GetImage_v1Async(string signatureId, SigImageFormat sigImageFormat, object userState) {
        if ((this.StaticSignature_GetImage_v1OperationCompleted == null)) {
            this.StaticSignature_GetImage_v1OperationCompleted = new System.Threading.SendOrPostCallback(this.OnStaticSignature_GetImage_v1OperationCompleted);
        }
        this.InvokeAsync("StaticSignature_GetImage_v1", new object[] {
                    signatureId,
                    sigImageFormat}, this.StaticSignature_GetImage_v1OperationCompleted, userState);
    }
    
    private void OnStaticSignature_GetImage_v1OperationCompleted(object arg) {
        if ((this.StaticSignature_GetImage_v1Completed != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.StaticSignature_GetImage_v1Completed(this, new StaticSignatureImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public void CancelAsyncOperation(object userState) {
        this.CancelAsync(userState);
    }
    
    private bool IsLocalFileSystemWebService(string url) {
        if (((url == null) 
                    || (url == string.Empty))) {
            return false;
        }
        System.Uri wsUri = new System.Uri(url);
        if (((wsUri.Port >= 1024) 
                    && (string.Compare(wsUri.Host, SoapActionNames.GetString(490466680), System.StringComparison.OrdinalIgnoreCase) == 0))) {
            return true;
        }
        return false;
    }
    
    private static void UpdateHandler<T>(ref T field, T handler, bool add) where T : class {
        T current = field;
        T original;
        do {
            original = current;
            System.Delegate updated = add
                ? System.Delegate.Combine((System.Delegate)(object)original, (System.Delegate)(object)handler)
                : System.Delegate.Remove((System.Delegate)(object)original, (System.Delegate)(object)handler);
            current = System.Threading.Interlocked.CompareExchange<T>(ref field, (T)(object)updated, original);
        } while (current != original);
    }
}
