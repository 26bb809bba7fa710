/*
 * Pairs one connection that was found with the well-known device entry it matched and the
 * detection path that found it, and turns that pair into a device control or a unit ID read or
 * write. CreateDeviceControl lets the well-known device build the control, then adds connection
 * settings and picks a real-time renderer by control type. GetUid and SetUid each open their own
 * short-lived connection from the stored settings, do one access and close it in a finally block,
 * so no connection is held between calls.
 */
using System;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Types.Connection;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    #region using statements

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using quateza.Sdk.Biometric.Signature.Devices.ScriptelDevice;
    using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
    using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
    using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
    using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline;
    using quateza.Sdk.Biometric.Signature.Rendering.Simple;
    using quateza.Sdk.Biometric.Signature.Rendering.StepOver;
    using quateza.Sdk.Biometric.Signature.Types.Connection;

    #endregion

    /// <summary>
    ///     This class models a device detected by the <see cref="DeviceDetector" />
    /// </summary>
    public class DetectedDevice
    {
        /// <summary>
        /// Null when the device came from the WinUSB scan in DeviceDetector, which passes no HID
        /// settings; the HID and Android scans pass real settings.
        /// </summary>
        private readonly HidConnectionSettings _connectionSettings;
        private readonly WellKnownDevice _wellKnownDevice;
        private readonly DetectedDeviceOrigin _detectedDeviceOrigin;

        public DetectedDevice(HidConnectionSettings connectionSettings, WellKnownDevice wellKnownDevice,
            DetectedDeviceOrigin detectedDeviceOrigin)
        {
            _connectionSettings = connectionSettings;
            _wellKnownDevice = wellKnownDevice;
            _detectedDeviceOrigin = detectedDeviceOrigin;
        }

        public HidConnectionSettings ConnectionSettings => _connectionSettings;

        public WellKnownDevice WellKnownDevice => _wellKnownDevice;

        public DetectedDeviceOrigin Origin => _detectedDeviceOrigin;

        /// <summary>
        ///     Creates a <see cref="DeviceControl" /> that uses the settings of
        ///     the detected device.
        /// </summary>
        /// <param name="parentForm">The parent form.</param>
        /// <returns>The created device control.</returns>
        public DeviceControl CreateDeviceControl(Form parentForm)
        {
            // The well-known device decides the concrete control type; the steps below only adjust
            // that control.
            DeviceControl createdDeviceControl = WellKnownDevice.CreateDeviceControl(parentForm);
            // A Wacom control gets the settings only when they are non-null; a device found by the
            // WinUSB scan, whose settings are null, skips this step.
            if (ConnectionSettings != null)
            {
                if(createdDeviceControl is WacomSignPadDeviceControl)
                {
                    ((WacomSignPadDeviceControl)createdDeviceControl).ConnectionSettings = ConnectionSettings;
                }
            }

            // StepOver controls get the StepOver bitmap renderer; screen devices and Android
            // controls also receive ConnectionSettings, even when null, and the pretty line
            // renderer; all others, including non-screen Wacom controls, get the Bezier spline
            // renderer. Every renderer draws in dark blue.
            if (createdDeviceControl is StepOverSignPadDeviceControl)
            {
                createdDeviceControl.RealtimeSignatureRenderer = new StepOverBitmapRealtimeSignatureRenderer(Color.DarkBlue);
            }
            else if (createdDeviceControl.IsScreenDevice || createdDeviceControl is AndroidUsbDevice.AndroidUsbDeviceControl)
            {
                createdDeviceControl.ConnectionSettings = ConnectionSettings;
                createdDeviceControl.RealtimeSignatureRenderer = new PrettyLineRealtimeSignatureRenderer(Color.DarkBlue);
            }
            else
            {
                createdDeviceControl.RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(Color.DarkBlue);
            }
            return createdDeviceControl;
        }

        public string GetUid()
        {
            // StepOver models share one branch and always open the connection typed as
            // NaturaSignPadColour, whatever model matched; StepOverComfort, StepOverFlawless and
            // DuraSign entries are not listed and end in NotSupportedException.
            if (
                WellKnownDevice == WellKnownDevices.StepOverColor ||
                WellKnownDevice == WellKnownDevices.StepOverColorSignificantPad ||
                WellKnownDevice == WellKnownDevices.StepOverComfortSignificantPad ||
                WellKnownDevice == WellKnownDevices.StepOverFlawlessSignificantPad ||
                WellKnownDevice == WellKnownDevices.StepOverMobile ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_1X ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311 ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311_2 ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311plus)
            {
                var device = new StepOverPadHidConnection(StepOverSignPadDeviceType.NaturaSignPadColour);
                device.Open(ConnectionSettings);
                try
                {
                    return device.GetUsbSerialNumber();
                }
                finally
                {
                    // Runs whether or not reading the serial number throws, so the handles opened
                    // above are released.
                    device.CloseHandles();
                }
            }
            else if(WellKnownDevice == WellKnownDevices.WacomStu300 ||
                    WellKnownDevice == WellKnownDevices.WacomStu500 ||
                    WellKnownDevice == WellKnownDevices.WacomStu520 ||
                    WellKnownDevice == WellKnownDevices.WacomStu430 ||
                    WellKnownDevice == WellKnownDevices.WacomStu530 ||
                    WellKnownDevice == WellKnownDevices.WacomStu540)
            {
                // Every listed Wacom model is driven as the Stu500 type for this register access.
                var wacomSignPad = new WacomSignPadHidDevice(
                        WacomSignPadDeviceType.Stu500);
                wacomSignPad.Connect(ConnectionSettings);
                try
                {
                    // The 32-bit register value comes back as plain decimal digits, e.g. 4027
                    // becomes "4027", without culture-specific formatting, so SetUid can parse it
                    // back.
                    return wacomSignPad.ReadUInt32Register().ToString(
                        System.Globalization.CultureInfo.InvariantCulture);
                }
                finally
                {
                    wacomSignPad.Disconnect();
                }
            }

            // Reached for any device matched by neither list.
            throw new NotSupportedException();
        }

        public void SetUid(string uid)
        {
            if (WellKnownDevice == WellKnownDevices.WacomStu300 ||
                WellKnownDevice == WellKnownDevices.WacomStu500 ||
                WellKnownDevice == WellKnownDevices.WacomStu520 ||
                WellKnownDevice == WellKnownDevices.WacomStu430 ||
                WellKnownDevice == WellKnownDevices.WacomStu530 ||
                WellKnownDevice == WellKnownDevices.WacomStu540)
            {
                var wacomSignPad = new WacomSignPadHidDevice(
                    WacomSignPadDeviceType.Stu500);
                wacomSignPad.Connect(ConnectionSettings);
                try
                {
                    // The parse runs after the connection is open; non-numeric, negative or values
                    // above 4294967295 throw FormatException or OverflowException, null throws
                    // ArgumentNullException, and the finally block still disconnects.
                    wacomSignPad.WriteUInt32Register(uint.Parse(uid));
                }
                finally
                {
                    wacomSignPad.Disconnect();
                }
            }
            else
            {
                throw new NotSupportedException();
            }
        }
    }
}
