using quateza.client.BioServerBiometric;
using System.ComponentModel;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifyUserProfileBySignatureDynamicToStaticV1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerBiometric.VerifyResultInfo_v1)(results[0]));
    }
}
