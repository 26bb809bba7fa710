using System;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions
{
    public partial class En10DriverException
    {
        public En10DriverException(string caller, Native.ENTD_Retcode resultCode)
            : base(caller + ": " + resultCode)
        {
            ResultCode = resultCode;
        }

        public Native.ENTD_Retcode ResultCode { get; private set; }
    }
}
