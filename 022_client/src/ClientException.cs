/*
 * An ApplicationException subtype that carries only a message string.
 */
using System;

internal sealed class ClientException : ApplicationException
{
    public ClientException(string message) : base(message)
    {
    }
}
