/*
 * Thrown by ConnectToPipe when the pipe exists but is busy with another client.
 */
using System;

namespace quateza.Sdk.Kiosk.NamedPipe
{
    public class NamedPipeBusyException : ApplicationException
    {
        public NamedPipeBusyException() : base("Other Named Pipe is still connected.")
        {

        }
    }
}
