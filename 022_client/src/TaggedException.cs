using System;

/// <summary>
/// An exception named by its kind, so a caller can tell the failures apart.
/// </summary>
internal sealed class TaggedException<T> : ApplicationException
{
    public TaggedException(T tag) : base(tag.ToString())
    {
    }

    public TaggedException(T tag, Exception innerException) : base(tag.ToString(), innerException)
    {
    }
}
