using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class UserProfileCompletedEventArgs3 : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal UserProfileCompletedEventArgs3(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    /// <remarks/>
    public quateza.client.BioServerUserProfile.ResultBase GetResult() {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.ResultBase)(this.results[0]));
    }
}
