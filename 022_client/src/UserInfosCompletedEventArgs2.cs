using System;
using quateza.client.BioServerUserProfile;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class UserInfosCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal UserInfosCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public quateza.client.BioServerUserProfile.UserInfosResult_v1 GetResult() {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.UserInfosResult_v1)(this.results[0]));
    }
}
