using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Exceptions
{
    public partial class ViewSonicTabletCoreDriverException
    {
        public ViewSonicTabletCoreDriverException(string caller, VS_Error resultCode)
            : base(caller + ": " + resultCode)
        {
            ResultCode = resultCode;
        }

        public VS_Error ResultCode { get; private set; }
    }
}
