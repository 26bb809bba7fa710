using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System;

/// <remarks/>
[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class SignatureImageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal SignatureImageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState)
    {
        this.results = results;
    }

    /// <remarks/>
    public quateza.client.BioServerUserProfile.SignatureImageResult_v1 GetSignatureImage()
    {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.SignatureImageResult_v1)(this.results[0]));
    }
}
