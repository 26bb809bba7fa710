using System;

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThrough]
public sealed class ProfileInfosCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
  private object[] results;

  internal ProfileInfosCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
    : base(exception, cancelled, userState)
  {
    this.results = results;
  }

  public quateza.client.BioServerUserProfile.ProfileInfosResult_v1 GetResult()
  {
    RaiseExceptionIfNecessary();
    return (quateza.client.BioServerUserProfile.ProfileInfosResult_v1)results[0];
  }
}
