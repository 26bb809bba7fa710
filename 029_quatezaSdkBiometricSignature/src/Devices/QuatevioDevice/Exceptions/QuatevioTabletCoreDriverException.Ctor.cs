using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice.Exceptions
{
    public partial class QuatevioTabletCoreDriverException
    {
        public QuatevioTabletCoreDriverException(string caller, VS_Error resultCode)
            : base(caller + ": " + resultCode)
        {
            ResultCode = resultCode;
        }

        public VS_Error ResultCode { get; private set; }
    }
}
