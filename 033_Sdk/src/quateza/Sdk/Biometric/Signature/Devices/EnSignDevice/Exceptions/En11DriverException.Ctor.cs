using System;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En11DriverException
    {
        public En11DriverException(string caller, int errorCode, string description)
            : base(caller + ": " + errorCode + " " + description)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
