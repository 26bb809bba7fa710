using System;
using System.ComponentModel;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class VerifyCompletedEventArgs3 : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal VerifyCompletedEventArgs3(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    /// <remarks/>
    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 GetResult() {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(this.results[0]));
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class IdentifyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal IdentifyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    /// <remarks/>
    public quateza.client.BioServerBiometric.IdentifyResultInfo_v1 GetResult() {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerBiometric.IdentifyResultInfo_v1)(this.results[0]));
    }
}
