using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using bsbm = quateza.client.BioServerBiometric;

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class IdentifyCompletedEventArgs2 : AsyncCompletedEventArgs
{
    private object[] results;

    internal IdentifyCompletedEventArgs2(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public bsbm.IdentifyResultSignedResponse_v1 GetIdentifyResult()
    {
        RaiseExceptionIfNecessary();
        return (bsbm.IdentifyResultSignedResponse_v1)results[0];
    }
}
