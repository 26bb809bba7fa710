using System;

namespace quateza.Sdk.Common.Exceptions
{
    /// <summary>
    /// Raised when no valid timestamp could be obtained from the time-stamp authority.
    /// </summary>
    public class TimeStampGenerationException : Exception
    {
        public TimeStampGenerationException(string message)
            : base(message)
        {
        }

        public TimeStampGenerationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
