[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThrough]
public sealed class SignatureInfoSetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    private object[] results;
    internal SignatureInfoSetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        this.results = results;
    }
    public quateza.client.BioServerUserProfile.SignatureInfosResult_v1 GetSignatureInfoSetResult() {
        RaiseExceptionIfNecessary();
        return (quateza.client.BioServerUserProfile.SignatureInfosResult_v1)results[0];
    }
}
