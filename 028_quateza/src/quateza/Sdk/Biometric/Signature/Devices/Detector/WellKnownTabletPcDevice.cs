using quateza.Sdk.Utilities.Extensions;
using quateza.Sdk.Utilities.Log;
using quateza.Sdk.Utilities.Wintab;

using WintabDotNet;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public class WellKnownTabletPcDevice : WellKnownDevice
    {
        #region Constructors

        /// <summary>
        /// A const, so its value is compiled into callers; changing it needs them rebuilt.
        /// </summary>
        public const string UniqueDeviceTypeIdentifier = "TabletPc";
        #endregion
    }
}
