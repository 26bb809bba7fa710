using System;

namespace quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Exceptions
{
    /// <summary>
    /// Raised when the communication with an Android device in accessory mode fails.
    /// </summary>
    public class AccessoryException : ApplicationException
    {
        public AccessoryException(string message)
            : base(message)
        {
        }

        public AccessoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
