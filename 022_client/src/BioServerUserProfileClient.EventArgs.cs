// Completed-event arguments of BioServerUserProfileClient that the web reference lacks, written like its other ones.

using quateza.client.BioServerUserProfile;
using System.ComponentModel;
using System.Diagnostics;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserAddCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserAddCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserInfosFromAllUsersCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserInfosFromAllUsersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public UserInfosResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((UserInfosResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserInfosFromUserRangeCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserInfosFromUserRangeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public UserInfosResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((UserInfosResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserInfosFromUserFilteredRangeCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserInfosFromUserFilteredRangeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public UserInfosResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((UserInfosResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserReturnNumberUsersCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserReturnNumberUsersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public UserCountResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((UserCountResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserInfosFromFilteredUsersCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserInfosFromFilteredUsersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public UserInfosResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((UserInfosResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserDeleteCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserDeleteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserChangeAttributesCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserChangeAttributesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserSuspendCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserSuspendCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserResumeCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserResumeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserTurnOffValidationCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserTurnOffValidationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserTurnOnValidationCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserTurnOnValidationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ValidateResultInfo_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ValidateResultInfo_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserResetStatisticsCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserResetStatisticsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class UserInfosFromAllProfilesCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UserInfosFromAllProfilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ProfileInfosResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ProfileInfosResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileInfoV2CompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileInfoV2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ProfileInfoResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ProfileInfoResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileAddCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileAddCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ProfileInfoResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ProfileInfoResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileSuspendCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileSuspendCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileResumeCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileResumeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileDeleteCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileDeleteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResultBase GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ResultBase)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileResetStatisticsCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileResetStatisticsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ProfileInfoResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((ProfileInfoResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileSignaturesCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileSignaturesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public SignatureInfosResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((SignatureInfosResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class ProfileHistorySignaturesCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal ProfileHistorySignaturesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public SignatureInfosResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((SignatureInfosResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class DynamicSignatureInfoCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal DynamicSignatureInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public DynamicSignatureInfoResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((DynamicSignatureInfoResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class DynamicSignatureImageCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal DynamicSignatureImageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public SignatureImageResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((SignatureImageResult_v1)(results[0]));
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
[DebuggerStepThrough()]
public sealed class StaticSignatureImageCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal StaticSignatureImageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
        base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public SignatureImageResult_v1 GetResult()
    {
        RaiseExceptionIfNecessary();
        return ((SignatureImageResult_v1)(results[0]));
    }
}
