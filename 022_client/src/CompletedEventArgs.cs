using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class ValidateCompletedEventArgs2 : AsyncCompletedEventArgs
{
    private object[] results;

    internal ValidateCompletedEventArgs2(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerUserProfile.ValidateResultInfo_v1 GetValidateResult()
    {
        RaiseExceptionIfNecessary();
        return (quateza.client.BioServerUserProfile.ValidateResultInfo_v1)results[0];
    }
}

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class VerifyCompletedEventArgs7 : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifyCompletedEventArgs7(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerBiometric.VerifyResultInfo_v1 GetVerifyResult()
    {
        RaiseExceptionIfNecessary();
        return (quateza.client.BioServerBiometric.VerifyResultInfo_v1)results[0];
    }
}

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class UserInfosCompletedEventArgs4 : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserInfosCompletedEventArgs4(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerUserProfile.UserInfosResult_v1 GetUserInfosResult()
    {
        RaiseExceptionIfNecessary();
        return (quateza.client.BioServerUserProfile.UserInfosResult_v1)results[0];
    }
}

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class VerifySignedCompletedEventArgs2 : AsyncCompletedEventArgs
{
    private object[] results;

    internal VerifySignedCompletedEventArgs2(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1 GetVerifySignedResponse()
    {
        RaiseExceptionIfNecessary();
        return (quateza.client.BioServerBiometric.VerifyResultSignedResponse_v1)results[0];
    }
}
