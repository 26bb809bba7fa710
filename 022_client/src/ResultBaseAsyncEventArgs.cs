using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using quateza.client.BioServerUserProfile;

[GeneratedCode("System.Web.Services", "4.0.30319.33440"), DebuggerStepThrough]
public sealed class ResultBaseAsyncEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ResultBaseAsyncEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResultBase()
    {
        base.RaiseExceptionIfNecessary();
        return (ResultBase) this.results[0];
    }
}
