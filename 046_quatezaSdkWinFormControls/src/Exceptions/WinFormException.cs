using System;

namespace quateza.Sdk.WinFormControls.Exceptions
{
    /// <summary>
    /// Raised by the controls for invalid colours and colour lists.
    /// </summary>
    public class WinFormException : Exception
    {
        public WinFormException(string message)
            : base(message)
        {
        }

        public WinFormException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
