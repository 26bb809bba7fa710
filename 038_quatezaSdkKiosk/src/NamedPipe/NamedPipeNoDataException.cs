/*
 * Declares an ApplicationException subclass whose two constructors pass a message, and optionally
 * a causing exception, straight to the base class.
 */
using System;
using System.Xml.Serialization;
using System.IO.Pipes;

namespace quateza.Sdk.Kiosk.NamedPipe
{
    public class NamedPipeNoDataException : ApplicationException
    {
        public NamedPipeNoDataException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Keeps the causing exception as InnerException, so its details stay available to whoever
        /// catches this one.
        /// </summary>
        public NamedPipeNoDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
