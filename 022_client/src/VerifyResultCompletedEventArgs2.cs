using System;
using System.ComponentModel;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class VerifyResultCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifyResultCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 GetVerifyResult()
    {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(this.results[0]));
    }
}
