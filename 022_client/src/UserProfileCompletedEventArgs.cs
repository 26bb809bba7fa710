using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using quateza.client.BioServerUserProfile;

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class UserProfileCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserProfileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetProfileResult()
    {
        RaiseExceptionIfNecessary();
        return (ResultBase)results[0];
    }
}
