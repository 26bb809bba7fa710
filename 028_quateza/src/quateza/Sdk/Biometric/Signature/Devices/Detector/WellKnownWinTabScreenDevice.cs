/*
 * Describes a WinTab screen device that the detector knows, and builds its control by reflection
 * by passing this descriptor to a constructor of the inherited ControlType.
 */
using System;
using quateza.Sdk.Biometric.Signature.Devices;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.WinTab;
using quateza.Sdk.Biometric.Signature.Types.Tablets;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Utilities.Enumerations;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    public class WellKnownWinTabScreenDevice : WellKnownDevice
    {
        public const string UniqueDeviceTypeIdentifier = "WinTabScreenDevice";

        public Size? OverridePhysicalSize;

        public override DeviceControl CreateDeviceControl(System.Windows.Forms.Form parentForm)
        {
            object[] list = new object[] { this };
            return (DeviceControl)Activator.CreateInstance(ControlType, list);
        }

        public override DeviceControl CreateDeviceControl(System.Windows.Forms.Form parentForm, bool capturesBiometricData)
        {
            // The two-element array makes CreateInstance look for a ControlType constructor that
            // takes the descriptor and a bool; if there is none, it throws MissingMethodException.
            return (DeviceControl)Activator.CreateInstance(ControlType, new object[] { this, capturesBiometricData });
        }
    }
}
