/*
 * Exception thrown when an element cannot be decrypted, carrying a structured log message and
 * optionally the exception that caused it.
 */
namespace quatevio.Common.ConfigEncrypter
{
    using System;

    using Quatevio.Ssp.Common.QuatevioException;

    using quatevio.Sdk.Log4Net;

    public class DecryptException : QuatevioApplicationException
    {
        public DecryptException(QuatevioLogMessage message) : base(message)
        {
        }

        public DecryptException(QuatevioLogMessage message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
