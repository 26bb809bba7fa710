using System;

/// <summary>
///     Error with a fixed code; the message is the code's name
/// </summary>
public class AppException : Exception
{
    public enum ErrorCode
    {
        FailedCreateDirectory
    }

    public AppException(ErrorCode errorCode) : base(errorCode.ToString())
    {
    }
}
