/*
 * Represents a WinTab screen tablet entry from the device catalogue. It carries an optional
 * physical size in millimetres and builds its control by reflection, the same way as the pad
 * variant.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// WinTab screen device based on <see cref="WellKnownDevice"/>
    /// </summary>
    public class WellKnownWinTabScreenDevice : WellKnownDevice
    {
        public const string UniqueDeviceTypeIdentifier = @"WinTabScreenDevice";

        public WellKnownWinTabScreenDevice(string vendorId, string productId, string productFriendlyName, string friendlyName)
            : base(WellKnownDeviceType.WinTabScreen, productId, vendorId, null, friendlyName, typeof(WinTabDevice.WinTabDeviceControl), UniqueDeviceTypeIdentifier)
        {
        }

        /// <summary>
        /// Stays null unless the catalogue entry has a PhysicalOverrideSizeMillimeter child;
        /// WellKnownDevices sets it in an object initializer right after construction.
        /// </summary>
        public Size? OverridePhysicalSize;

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
