using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using quateza.client.BioServerBiometric;

[GeneratedCode("System.Web.Services", "4.0.30319.33440"), DebuggerStepThrough]
public sealed class VerifyCompletedEventArgs6 : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifyCompletedEventArgs6(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public VerifyResultInfo_v1 GetVerifyResult()
    {
        base.RaiseExceptionIfNecessary();
        return (VerifyResultInfo_v1) this.results[0];
    }
}
