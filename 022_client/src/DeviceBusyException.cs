/*
 * Exception carrying a fixed resolved message and no other data.
 */
using System;

internal sealed class DeviceBusyException : ApplicationException
{
    public DeviceBusyException()
      : base(StringResolver.GetString(-378098272))
    {
    }
}
