using System;

/// <summary>
/// A failure of a remote service that is answered with its own error code.
/// </summary>
internal sealed class ServiceException : ApplicationException
{
    private readonly string errorCode;

    private ServiceException(string errorCode, Exception innerException) : base(errorCode, innerException)
    {
        this.errorCode = errorCode;
    }

    public static ServiceException Create(string errorCode, Exception innerException)
    {
        return new ServiceException(errorCode, innerException);
    }

    public string GetErrorCode()
    {
        return errorCode;
    }
}
