using quateza.Sdk.Biometric.Signature.Devices.Enumerations;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Devices
{
namespace EnSign10Device
{
    /// <summary>
    /// Both methods cast DeviceImplementation to EnSign10DeviceImplementation. Any other
    /// implementation raises InvalidCastException instead of opening or closing the pad.
    /// </summary>
    public class EnSign10DeviceControl : DeviceControl, IDeviceImplementationEnSign10Extension
    {
        /// <summary>
        /// Opens the connection to the pad.
        /// </summary>
        public void EnSign10PadOpenConnection()
        {
            ((EnSign10DeviceImplementation)DeviceImplementation).EnSign10PadOpenConnection();
        }
        /// <summary>
        /// Closes the connection to the pad.
        /// </summary>
        public void EnSign10PadCloseConnection()
        {
            ((EnSign10DeviceImplementation)DeviceImplementation).EnSign10PadCloseConnection();
        }
    }
}
}
