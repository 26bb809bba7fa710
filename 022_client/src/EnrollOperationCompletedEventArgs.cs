using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class EnrollOperationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    
    internal EnrollOperationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public quateza.client.BioServerBiometric.EnrollResultInfo_v1 GetEnrollResult() {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerBiometric.EnrollResultInfo_v1)(this.results[0]));
    }
}
