/*
 * Declares a protocol exception type derived from ApplicationException and a parse-failure
 * subtype; every constructor passes its arguments unchanged to the base class.
 */
using System;

namespace quateza.Sdk.Kiosk.Stp.Exceptions
{
    public class SignificantTransportProtocolException : ApplicationException
    {
        public SignificantTransportProtocolException()
            : base()
        {
        }

        public SignificantTransportProtocolException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException so its original stack trace stays
        /// available.
        /// </summary>
        public SignificantTransportProtocolException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }


    /// <summary>
    /// Because this derives from the protocol exception, any handler catching the base type also
    /// catches parse failures.
    /// </summary>
    public class SignificantTransportProtocolMessageParseException : SignificantTransportProtocolException
    {
        public SignificantTransportProtocolMessageParseException()
            : base()
        {
        }

        public SignificantTransportProtocolMessageParseException(string message)
            : base(message)
        {
        }

        public SignificantTransportProtocolMessageParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

}
