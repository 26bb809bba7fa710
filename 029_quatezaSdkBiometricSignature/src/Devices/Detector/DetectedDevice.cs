using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline;
using quateza.Sdk.Biometric.Signature.Rendering.Simple;
using quateza.Sdk.Biometric.Signature.Rendering.StepOver;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using NativeWacomSignPadDeviceType = quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomSignPadDeviceType;
using WacomSignPadDeviceControl = quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.WacomSignPadDeviceControl;

namespace quateza.Sdk.Biometric.Signature.Devices.Detector
{
    /// <summary>
    /// Summary for a detected device. Can be used to create an initialized device control.
    /// </summary>
    public class DetectedDevice
    {
        #region Fields

        private readonly HidConnectionSettings type;

        private readonly WellKnownDevice wellKnownDevice;

        private readonly DetectedDeviceOrigin origin;

        #endregion

        #region Constructors

        /// <summary>
        /// Don't use this constructor yourself: use <see cref="DeviceDetector" /> instead.
        /// </summary>
        /// <param name="connectionSettings">The connection settings of the detected device.</param>
        /// <param name="wellKnownDevice">The well known device that was detected.</param>
        /// <param name="detectedDeviceOrigin">Specifies, by which process the device was detected.
        /// </param>
        public DetectedDevice(HidConnectionSettings connectionSettings, WellKnownDevice wellKnownDevice,
                              DetectedDeviceOrigin detectedDeviceOrigin)
        {
            this.type = connectionSettings;
            this.wellKnownDevice = wellKnownDevice;
            this.origin = detectedDeviceOrigin;
        }

        #endregion

        #region Public properties

        /// <summary>The connection settings of the detected device.</summary>
        public HidConnectionSettings ConnectionSettings
        {
            get { return type; }
        }

        /// <summary>The well known device that was detected.</summary>
        public WellKnownDevice WellKnownDevice
        {
            get { return wellKnownDevice; }
        }

        /// <summary>Specifies, by which process the device was detected.
        /// </summary>
        public DetectedDeviceOrigin Origin
        {
            get { return origin; }
        }

        #endregion

        /// <summary>
        /// Instanciates and initializes a device control instance for the device.
        /// </summary>
        /// <remarks>Initializes WACOM, screen and Android USB devices with the connection settings of this
        /// instance, other devices will use their default connection setting.</remarks>
        /// <returns>An initialized device control instance.</returns>
        public DeviceControl CreateDeviceControl(System.Windows.Forms.Form parentForm)
        {
            // The well known device decides the concrete control type; the checks below then act
            // on that type.
            var deviceControl = WellKnownDevice.CreateDeviceControl(parentForm);

            if (ConnectionSettings != null)
            {
                // Only WACOM controls take the detected connection settings here; StepOver and
                // other non-screen devices keep their default connection.
                if (deviceControl is WacomSignPadDeviceControl)
                    deviceControl.ConnectionSettings = ConnectionSettings; 
            }

            // StepOver controls get a bitmap renderer, which has to be tested before the screen
            // check so it keeps priority.
            if (deviceControl is StepOverSignPadDeviceControl)
            {
                // don't set SigDots here because later many things depend on the bounds and we also need to set the SigArea
                deviceControl.RealtimeSignatureRenderer = new StepOverBitmapRealtimeSignatureRenderer(System.Drawing.Color.DarkBlue);
            }
            else if (deviceControl.IsScreenDevice || deviceControl is AndroidUsbDeviceControl)
            {
                // for a screen device, we have to set it here so that it is not blank a signature is only attached to
                // the capture result when a ScreenDevice has completed capturing a signature
                deviceControl.ConnectionSettings = ConnectionSettings;
                deviceControl.RealtimeSignatureRenderer = new PrettyLineRealtimeSignatureRenderer(System.Drawing.Color.DarkBlue);
            }
            else
            {
                // Every other device falls back to the Bezier spline renderer; all three branches
                // draw in dark blue.
                deviceControl.RealtimeSignatureRenderer = new BezierSplineRealtimeSignatureRenderer(System.Drawing.Color.DarkBlue);
            }

            return deviceControl;
        }

        /// <summary>
        /// retrieve the uid of devices that support this operation
        /// </summary>
        public string GetUid()
        {
            // Each supported branch either sets the uid or throws; an unsupported device throws
            // NotSupportedException instead of returning null.
            string strUid = default(string);

            if (WellKnownDevice == WellKnownDevices.StepOverColor ||
                WellKnownDevice == WellKnownDevices.StepOverColorSignificantPad ||
                WellKnownDevice == WellKnownDevices.StepOverComfortSignificantPad ||
                WellKnownDevice == WellKnownDevices.StepOverFlawlessSignificantPad ||
                WellKnownDevice == WellKnownDevices.StepOverMobile ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_1X ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311 ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311_2 ||
                WellKnownDevice == WellKnownDevices.StepOverStandard2_Firmware_311plus)
            {
                // Every StepOver model is accessed through the colour pad native type; only the
                // connection settings tell the devices apart.
                var deviceControl = new StepOverSignPadNativeControl(StepOverSignPadDeviceType.NaturaSignPadColour);
                deviceControl.SetConnectionSettings(ConnectionSettings);

                try
                {
                    strUid = deviceControl.GetUid();
                }
                finally
                {
                    // The native control is freed even when reading the uid fails, so the device
                    // handle is not left open.
                    deviceControl.Free();
                }
            }
            else if (WellKnownDevice == WellKnownDevices.WacomStu300 ||
                WellKnownDevice == WellKnownDevices.WacomStu500 ||
                WellKnownDevice == WellKnownDevices.WacomStu520 ||
                WellKnownDevice == WellKnownDevices.WacomStu430 ||
                WellKnownDevice == WellKnownDevices.WacomStu530 ||
                WellKnownDevice == WellKnownDevices.WacomStu540)
            {
                // All listed STU models share the Stu500 native type here. The numeric uid is
                // turned into text with the invariant culture, so the result does not change with
                // the machine's locale.
                var deviceControl = new WacomSignPadNativeControl(NativeWacomSignPadDeviceType.Stu500);
                deviceControl.SetConnectionSettings(ConnectionSettings);

                try
                {
                    strUid = deviceControl.GetUid().ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                finally
                {
                    deviceControl.Free();
                }
            }
            else
            {
                throw new System.NotSupportedException();
            }
            
            return strUid;
        }

        /// <summary>
        /// some special device do have a special uid which can be changed, and this method is to change this uid
        /// </summary>
        /// <param name="uid">new uid to set in device, syntax has to be conform with device requirements</param>
        public void SetUid(string uid)
        {
            // Only WACOM STU devices can have their uid changed; StepOver pads can be read but not
            // written.
            if (WellKnownDevice == WellKnownDevices.WacomStu300 ||
                WellKnownDevice == WellKnownDevices.WacomStu500 ||
                WellKnownDevice == WellKnownDevices.WacomStu520 ||
                WellKnownDevice == WellKnownDevices.WacomStu430 ||
                WellKnownDevice == WellKnownDevices.WacomStu530 ||
                WellKnownDevice == WellKnownDevices.WacomStu540)
            {
                var deviceControl = new WacomSignPadNativeControl(NativeWacomSignPadDeviceType.Stu500);
                deviceControl.SetConnectionSettings(ConnectionSettings);

                try
                {
                    // The uid must be a decimal unsigned 32-bit number. uint.Parse throws on null,
                    // non-numeric or out-of-range text before anything is written to the device,
                    // and the control is still freed.
                    deviceControl.SetUid(uint.Parse(uid));
                }
                finally
                {
                    deviceControl.Free();
                }
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
