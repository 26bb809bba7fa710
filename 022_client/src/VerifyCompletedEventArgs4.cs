using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using quateza.client.BioServerBiometric;

[GeneratedCode("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough]
public sealed class VerifyCompletedEventArgs4 : AsyncCompletedEventArgs
{
	internal VerifyCompletedEventArgs4(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public VerifyResultInfo_v1 GetVerifyResult()
	{
		base.RaiseExceptionIfNecessary();
		return (VerifyResultInfo_v1)this.results[0];
	}

	private object[] results;
}
