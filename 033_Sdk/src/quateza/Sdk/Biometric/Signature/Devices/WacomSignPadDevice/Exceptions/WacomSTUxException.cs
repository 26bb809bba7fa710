using System;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions
{
    /// <summary>
    /// Raised when the communication with a Wacom STU pad fails.
    /// </summary>
    public class WacomSTUxException : ApplicationException
    {
        public WacomSTUxException(string message)
            : base(message)
        {
        }

        public WacomSTUxException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised when a Wacom STU pad is used after its handle has been closed.
    /// </summary>
    public class WacomHandleClosedException : WacomSTUxException
    {
        public WacomHandleClosedException(string message)
            : base(message)
        {
        }
    }
}
