using System;
using System.ComponentModel;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class ResultBaseCompletedEventArgs4 : System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal ResultBaseCompletedEventArgs4(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerUserProfile.ResultBase GetResultBase()
    {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.ResultBase)(this.results[0]));
    }
}
