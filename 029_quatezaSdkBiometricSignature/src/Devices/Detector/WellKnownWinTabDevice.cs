/*
 * Represents a WinTab pad entry read from the device catalogue and builds its control by
 * reflection. The identifier text equals the type attribute the catalogue uses to select these
 * entries.
 */
using System;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// WinTab pad device based on <see cref="WellKnownDevice"/>
    /// </summary>
    public class WellKnownWinTabDevice : WellKnownDevice
    {
        public const string UniqueDeviceTypeIdentifier = @"WinTabPadDevice";

        public WellKnownWinTabDevice(string vendorId, string productId, string productFriendlyName, string friendlyName)
            : base(WellKnownDeviceType.WinTab, productId, vendorId, null, friendlyName, typeof(WinTabDevice.WinTabDeviceControl), UniqueDeviceTypeIdentifier)
        {
        }

        /// <summary>
        /// parentForm is not used. ControlType must offer a public constructor that takes this
        /// device, or CreateInstance throws MissingMethodException.
        /// </summary>
        public override DeviceControl CreateDeviceControl(Form parentForm)
        {
            return (DeviceControl)Activator.CreateInstance(ControlType, this);
        }

        public override DeviceControl CreateDeviceControl(Form parentForm, bool capturesBiometricData)
        {
            return (DeviceControl)Activator.CreateInstance(ControlType, this, capturesBiometricData);
        }
    }
}
