using quateza.client.BioServerUserProfile;
using System.ComponentModel;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class DynamicSignature_GetInfo_v1CompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal DynamicSignature_GetInfo_v1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerUserProfile.DynamicSignatureInfoResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.DynamicSignatureInfoResult_v1)(results[0]));
    }
}
