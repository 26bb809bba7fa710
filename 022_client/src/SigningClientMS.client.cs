using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

using quateza.client.BioServerBiometric;

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class EnrollCompletedEventArgs4 : AsyncCompletedEventArgs
{
    private object[] _param;
    internal EnrollCompletedEventArgs4(object[] param, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        _param = param;
    }

    public EnrollResultInfo_v1 EnrollResult()
    {
        RaiseExceptionIfNecessary();
        return (EnrollResultInfo_v1)_param[0];
    }
}

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class VerifyCompletedEventArgs5 : AsyncCompletedEventArgs
{
    private object[] _param;
    internal VerifyCompletedEventArgs5(object[] param, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        _param = param;
    }

    public VerifyResultSignedResponse_v1 VerifyResult()
    {
        RaiseExceptionIfNecessary();
        return (VerifyResultSignedResponse_v1)_param[0];
    }
}
