[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class ProfileInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal ProfileInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public quateza.client.BioServerUserProfile.ProfileInfoResult_v1 GetProfileInfo() {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.ProfileInfoResult_v1)(this.results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class ProfileInfoCompletedEventArgsV2 : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal ProfileInfoCompletedEventArgsV2(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public quateza.client.BioServerUserProfile.ProfileInfoResult_v1 GetProfileInfo() {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.ProfileInfoResult_v1)(this.results[0]));
    }
}
