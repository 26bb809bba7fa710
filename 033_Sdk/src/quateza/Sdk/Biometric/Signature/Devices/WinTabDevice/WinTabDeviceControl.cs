using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
    /// <summary>
    /// This device control class extends a standard <see cref="DeviceControl"/> and instantiates a
    /// <see cref="WinTabDeviceImplementation"/> to work with tablet devices via the WinTab library.
    /// </summary>
    public class WinTabDeviceControl : DeviceControl
    {
        /// <summary>
        /// Exclusive constructor for any type of Wintab device. For a specified device use
        /// <see cref="WinTabDeviceControl(WellKnownDevice, bool)"/>.
        /// </summary>
        /// <param name="capturesBiometricData">If true the device will capture biometric data.</param>
        public WinTabDeviceControl(bool capturesBiometricData) : base(capturesBiometricData)
        {
            // A null device means no specific well-known device is chosen.
            SetImplementation(new WinTabDeviceImplementation(this, null));
        }

        /// <summary>
        /// Exclusive constructor for a specified Wintab device.
        /// </summary>
        /// <param name="wellKnownDevice">The well-known device to use.</param>
        /// <param name="capturesBiometricData">If true the device will capture biometric data.</param>
        public WinTabDeviceControl(WellKnownDevice wellKnownDevice, bool capturesBiometricData)
            : base(capturesBiometricData)
        {
            // The given well-known device is passed on to the implementation.
            SetImplementation(new WinTabDeviceImplementation(this, wellKnownDevice));
        }

        /// <summary>
        /// Exclusive constructor for a specified Wintab device. Creates a WinTab device but
        /// always expects the device name.
        /// </summary>
        /// <param name="isScreen"> If true a virtual device will be used.</param>
        /// <param name="friendlyName">Is the device name for the device.</param>
        /// <param name="capturesBiometricData">Indicating if the device will capture the biometric data.</param>
        public WinTabDeviceControl(bool isScreen, bool capturesBiometricData, string friendlyName)
            : base(capturesBiometricData)
        {
            // This overload passes the screen flag and the friendly name instead of a well-known
            // device.
            SetImplementation(new WinTabDeviceImplementation(this, isScreen, friendlyName));
        }

        /// <summary>
        /// By calling this method the winTab context information will be updated with the informations
        /// from the given message information. This will be used during the pen down afterwards to calculate
        /// the location in the different monitors and to determine the correct positions.
        /// </summary>
        /// <param name="msg">The window message to take the monitor information from (for multi monitor support)</param>
        public void KeepWintabContextTopMost(Message msg)
        {
            // This does nothing when the implementation is not a WinTab one, so it is safe to call
            // on any control.
            if (!(DeviceImplementation is WinTabDeviceImplementation winTabDeviceImplementation))
                return;

            winTabDeviceImplementation.KeepWintabContextTopMost(msg);
        }

        /// <summary>
        /// By calling this method the winTab context information will be updated with the informations
        /// from the given message information. This will be used during the pen down afterwards to calculate
        /// the location in the different monitors and to determine the correct positions.
        /// </summary>
        public void KeepWintabContextTopMost()
        {
            // Like the overload above, this does nothing when the implementation is not a WinTab
            // one.
            if (!(DeviceImplementation is WinTabDeviceImplementation winTabDeviceImplementation))
                return;

            winTabDeviceImplementation.KeepWintabContextTopMost();
        }
    }
}
