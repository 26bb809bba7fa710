using System;

/// <summary>
/// A signing step failed for a reason the user is told about.
/// </summary>
internal sealed class ApplicationError : ApplicationException
{
    public ApplicationError(string message) : base(message)
    {
    }
}
