using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using quateza.client.BioServerBiometric;

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class VerifySignedCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifySignedCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public VerifyResultSignedResponse_v1 GetSignedVerifyResult()
    {
        RaiseExceptionIfNecessary();
        return (VerifyResultSignedResponse_v1)results[0];
    }
}
