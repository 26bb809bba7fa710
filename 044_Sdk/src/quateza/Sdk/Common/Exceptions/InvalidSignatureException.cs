using System;

namespace quateza.Sdk.Common.Exceptions
{
    /// <summary>
    /// Raised when an externally made signature does not match the prepared hash.
    /// </summary>
    public class InvalidSignatureException : Exception
    {
        public InvalidSignatureException(string message)
            : base(message)
        {
        }
    }
}
