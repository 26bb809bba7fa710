using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using quateza.client.BioServerBiometric;

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class EnrollCompletedEventArgs2 : AsyncCompletedEventArgs
{
    private object[] results;

    internal EnrollCompletedEventArgs2(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public EnrollResultInfo_v1 GetEnrollResult()
    {
        RaiseExceptionIfNecessary();
        return (EnrollResultInfo_v1)results[0];
    }
}
