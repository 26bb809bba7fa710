/*
 * Thrown by ConnectToPipe when no pipe with the given name exists.
 */
using System;

namespace quateza.Sdk.Kiosk.NamedPipe
{
    public class NamedPipeMissingException : ApplicationException
    {
        public NamedPipeMissingException(string pipeName) : base("No such Named Pipe: " + pipeName)
        {

        }
    }
}
