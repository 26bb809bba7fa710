using System;

namespace quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice.Exceptions
{
    /// <summary>
    /// Raised when the Tablet PC ink input cannot be used.
    /// </summary>
    public class TabletPcException : ApplicationException
    {
        public TabletPcException(string message)
            : base(message)
        {
        }
    }
}
