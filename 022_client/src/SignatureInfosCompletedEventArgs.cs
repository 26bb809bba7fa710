[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThrough]
public sealed class SignatureInfosCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    internal SignatureInfosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        this.results = results;
    }
    public quateza.client.BioServerUserProfile.SignatureInfosResult_v1 GetSignatureInfosResult() {
        RaiseExceptionIfNecessary();
        return (quateza.client.BioServerUserProfile.SignatureInfosResult_v1)results[0];
    }
}
