using System;

/// <summary>
/// A graphic or layout template could not be read.
/// </summary>
internal sealed class TemplateException : ApplicationException
{
    public TemplateException(string message) : base(message)
    {
    }

    public TemplateException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
