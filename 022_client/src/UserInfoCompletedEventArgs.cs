[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public sealed class UserInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
    
    private object[] results;
    
    internal UserInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public quateza.client.BioServerUserProfile.UserInfoResult_v1 GetResult()
    {
        this.RaiseExceptionIfNecessary();
        return ((quateza.client.BioServerUserProfile.UserInfoResult_v1)(this.results[0]));
    }
}
