// Completed-event arguments of BiometricSoapClient that the web reference lacks, written like its other ones.

using quateza.client.BioServerBiometric;
using System.ComponentModel;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class VerifyCompletedEventArgs2 : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifyCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) :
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

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class VerifyCompletedEventArgs8 : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifyCompletedEventArgs8(object[] results, System.Exception exception, bool cancelled, object userState) :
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

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal IdentifyUserProfileBySignatureDynamicToDynamicSignedResponseV1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerBiometric.IdentifyResultSignedResponse_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerBiometric.IdentifyResultSignedResponse_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifyUserBySignatureDynamicToStaticSignedResponseV1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)(results[0]));
    }
}
