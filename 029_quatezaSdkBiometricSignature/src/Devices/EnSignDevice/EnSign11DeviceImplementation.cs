using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    /// <summary>
    /// Implementation for Euronovate EnSign Smart 1.1
    /// </summary>
    public class EnSign11DeviceImplementation : AbstractEnSignDeviceImplemantation
    {
        /// <summary>
        /// The delegate is held in a field so the driver's digit callback target is not collected
        /// while the device is open.
        /// </summary>
        private readonly En11Driver.EnDriverDigitCallback m_EnDriverDigitCallback;
        /// <summary>
        /// Null means no previous mode was read, so close leaves the operating system mode as it
        /// is.
        /// </summary>
        private ENTD_OperatingSystemMode? m_DeviceModeBackup;

        /// <summary>
        /// Creates instace of class EnSign11DeviceImplementation
        /// </summary>
        public EnSign11DeviceImplementation( DeviceControl deviceControl )
            : base( deviceControl )
        {
            this.m_EnDriverDigitCallback = new En11Driver.EnDriverDigitCallback( this.EnSignDigitCallback );
        }

        #region IDeviceImplementation Members

        /// <summary>
        /// This method is used for retrieving a unique device type identifier in a device driver implementation. This identifier can be used by all customers to
        /// identify a specfic device and work with it, for example it is possible to call a device explicitly via the DeviceControl class based on that identifier
        /// </summary>
        /// <returns>A unique string identifier – used by all devices.</returns>
        public override string UniqueDeviceTypeIdentifier
        {
            get { return Detector.WellKnownDevices.EuronovateEnSign11.UniqueDeviceTypeIdentifier; }
        }

        /// <summary>
        /// Friendly name, this string is used as name of the device.
        /// It contains the *pure* name of the device and does *not* contain any monitor information
        /// (this information is expected to be added from quateza.Sdk.Biometric.Signature.Devices.DeviceControl).
        /// </summary>
        public override string FriendlyName
        {
            get { return Detector.WellKnownDevices.EuronovateEnSign11.FriendlyName; }
        }

        /// <summary>
        /// Friendly name of the DMO monitor module. Used within the information databse to add some human readable information.
        /// </summary>
        public override string MonitorFriendlyName 
        {
            get { return "EnSign Monitor"; }
        }
        #endregion

        /// <summary>
        /// Open Connection to device
        /// </summary>
        public override void EnSignPadOpenConnection()
        {
            lock ( s_DeviceLock )
            {
                if ( this._deviceIsOpen )
                    return;

                this._deviceIsOpen = false;
                // Switching to HID is optional; pads without this call still open, and the backup
                // may then be left empty.
                try
                {
                    this.m_DeviceModeBackup = En11Driver.Instance.GetOperatingSystemMode();
                    En11DriverException.CheckResult( "SetOperatingSystemMode()", En11Driver.Instance.SetOperatingSystemMode( ENTD_OperatingSystemMode.HID ) );
                }
                catch
                {
                    SdkLogging.Log( "operating system mode setting not supported", null );
                }
                // The callback is registered before Open and StartDigitzer, so the first samples
                // already have a handler.
                En11DriverException.CheckResult( "SetDigitCallback()", En11Driver.Instance.SetDigitCallback( this.m_EnDriverDigitCallback ) );
                En11DriverException.CheckResult( "Open()", En11Driver.Instance.Open() );
                try
                {
                this._deviceSerial = En11Driver.Instance.GetSerialNumber();
                this._deviceName = String.Format( "EnSign {0} - {1}", En11Driver.Instance.GetDeviceType(), this._deviceSerial );
                String deviceVersion1, deviceVersion2;
                deviceVersion1 = En11Driver.Instance.GetFirmwareVersion();
                deviceVersion2 = En11Driver.Instance.GetDriverVersion();
                this._deviceVersion = "Firmware Version: " + deviceVersion1 + ", Driver Version: " + deviceVersion2;
                UInt32 maxWidth = En11Driver.Instance.GetDigitMaxWidth();
                UInt32 maxHeight = En11Driver.Instance.GetDigitMaxHeight();
                this._signatureAreaSize = new Size( (int)maxWidth, (int)maxHeight );
                // Digitizer units are treated as hundredths of a millimetre, for example 21800
                // gives 218 mm before conversion to PDF units.
                this._physicalSize = new Size( (int)MetricConversion.MmToPdfUnit( maxWidth / 100f ), (int)MetricConversion.MmToPdfUnit( maxHeight / 100f ) );
                En11DriverException.CheckResult( "Set(ENTD_ENCRYPTION_ON)", En11Driver.Instance.Set( ENTD_TypeMode.ENTD_ENCRYPTION_ON ) );
                // The digitizer is started at open time, which is why
                // DoPerformStartSigningInitializeDevice does not switch any mode.
                En11DriverException.CheckResult( "StartDigitzer()", En11Driver.Instance.StartDigitzer() );
                // Set only after encryption and the digitizer have started successfully.
                this._deviceIsOpen = true;
                }
                catch
                {
                    // A failed step closes the driver again, so a later open starts afresh.
                    En11Driver.Instance.Close();
                    throw;
                }
            }
        }

        /// <summary>
        /// Close connection to device
        /// </summary>
        public override void EnSignPadCloseConnection()
        {
            lock ( s_DeviceLock )
            {
                if ( !this._deviceIsOpen )
                    return;

                // Teardown runs in reverse order of open: stop the digitizer, turn encryption off,
                // restore the saved mode, then close.
                En11DriverException.CheckResult( "StopDigitzer()", En11Driver.Instance.StopDigitzer() );
                En11DriverException.CheckResult( "Set(ENTD_ENCRYPTION_OFF)", En11Driver.Instance.Set( ENTD_TypeMode.ENTD_ENCRYPTION_OFF ) );
                if ( this.m_DeviceModeBackup.HasValue )
                {
                    // Restores the mode read at open so the pad is returned to how it was found.
                    En11DriverException.CheckResult( "SetOperatingSystemMode()", En11Driver.Instance.SetOperatingSystemMode( this.m_DeviceModeBackup.Value ) );
                }
                En11DriverException.CheckResult( "Close()", En11Driver.Instance.Close() );
                this._deviceSerial = null;
                this._deviceName = null;
                this._deviceVersion = null;
                this._signatureAreaSize = Size.Empty;
                this._physicalSize = Size.Empty;
                // Cleared so a later open reads the mode again rather than restoring a stale one.
                this.m_DeviceModeBackup = null;
                this._deviceIsOpen = false;
            }
        }

        /// <summary>
        /// Interface methods and callbacks
        /// </summary>
        /// <param signingBackgroundImage="signingBackgroundImage">Reference to optional image, parameter might be null.</param>
        /// <param noUserInteractionTimeoutInMilliseconds="noUserInteractionTimeoutInMilliseconds">No user interaction timeout.<br></br>
        /// If no user input is captured inside the signature area during the timoutInSeconds period, this value is returned as SignatureStatus.
        /// Please also note that in the case of using a modal mode, the signing process automatically returns after the first mouse-click/tap, regardless the signature status.</param>
        /// <param signatureFinishedTimeoutInMilliseconds="signatureFinishedTimeoutInMilliseconds">Signature finished timeout.<br></br>
        /// After pen has been put outside of signature area, this timeout is activated. After it expires the signature is finished and returned to the call application.
        /// If the timeout value is set to zero, as soon as the pen is put outside of the signature area, then it will immediately returned.
        /// </param>
        /// <param binding="binding">Binding</param>
        /// <param deviceInformation="deviceInformation">Device information</param>
        protected override void DoPerformStartSigningInitializeDevice( Image signingBackgroundImage,
                                                           ref UInt32 noUserInteractionTimeoutInMilliseconds, ref UInt32 signatureFinishedTimeoutInMilliseconds,
                                                           IBinding binding, DeviceInformation deviceInformation )
        {
            this.LastPacketHadPressure = false;
        }

        /// <summary>
        /// Interface method
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
        }

        /// <summary>
        /// Interface method
        /// </summary>
        /// <param name="deviceInformation">Info regarding device</param>        
        protected override void DoConnectionOpen( ref DeviceInformation deviceInformation )
        {
            this.ScreenRectangle = Screen.FromControl( this.Control ).Bounds;

            deviceInformation.General.Name = this._deviceName;
            deviceInformation.General.DeviceIdentifier = this._deviceSerial;
            deviceInformation.General.DeviceVersion = this._deviceVersion;
            deviceInformation.Pressure.Minimum = 0;
            // Maximum pressure is read from the device each time, unlike the fixed 1023 of the 1.0
            // model; the cast to short truncates values above 32767.
            deviceInformation.Pressure.Maximum = (short)En11Driver.Instance.GetDigitMaxPressure();
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            deviceInformation.SignatureArea.Location = Point.Empty;
            // Fallback 21800 x 13600 applies only when the device was not opened and the cached
            // size is empty.
            deviceInformation.SignatureArea.Size = !this._signatureAreaSize.IsEmpty ? this._signatureAreaSize : new Size( 21800, 13600 );
            this.ContextSignatureArea = !this._signatureAreaSize.IsEmpty ? this._signatureAreaSize : new Size( 21800, 13600 );
            // The area is scaled by the control's share of the screen and rounded up, for example
            // 21800 x 960 / 1920 = 10900.
            deviceInformation.SignatureArea.Size = new Size(
                (int)Math.Ceiling( deviceInformation.SignatureArea.Width / (double)this.ScreenRectangle.Width * this.Control.Width ),
                (int)Math.Ceiling( deviceInformation.SignatureArea.Height / (double)this.ScreenRectangle.Height * this.Control.Height ) );
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.PdfUnits;
            // Fallback physical size in PDF units, used only when no size was read at open.
            deviceInformation.PhysicalSizeInMetricUnit = this._physicalSize.IsEmpty ? new Size( 617, 385 ) : this._physicalSize;
            deviceInformation.PhysicalSizeInMetricUnit = new Size(
                (int)Math.Ceiling( deviceInformation.PhysicalSizeInMetricUnit.Width / (double)this.ScreenRectangle.Width * this.Control.Width ),
                (int)Math.Ceiling( deviceInformation.PhysicalSizeInMetricUnit.Height / (double)this.ScreenRectangle.Height * this.Control.Height ) );
            this.Inside = true;
            this.MousePressedOutside = false;
            this.CtrlHandle = this.Control.Handle;
        }
        /// <summary>
        /// Interface method
        /// </summary>
        /// <param name="deviceInformation">Device Info</param>
        /// <param name="packets">Collection of signature packets</param>
        /// <param name="binding">Binding object</param>        
        /// <returns></returns>
        protected override ISignatureDataContainer FinalizeAndCheckSignature( DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding )
        {
            // Integer division: 1000 / 150 gives 6 ms.
            int averageTimerDelay = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
            IList<RawSignaturePacket> resolvedPackets = SignatureDataProcessing.ResolveTimerTimesBulks( packets, averageTimerDelay );

            if ( this.CapturesBiometricData )
                SignatureDataProcessing.CheckSignaturePlausibility( deviceInformation, resolvedPackets, false );

            return new SignatureDataContainer
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets( resolvedPackets, false ),
                Binding = binding
            };
        }

        private void EnSignDigitCallback( uint time, Int32 xCoordinate, Int32 yCoordinate, ENTD_PENSTATUS parameter, Int32 pressure, uint penLiftUp )
        {
            // The 1.1 callback supplies pressure and the pen lift-up value, and both are passed
            // on.
            this.HandleDigitInput( time, xCoordinate, yCoordinate, parameter, pressure, penLiftUp );
        }
        /// <summary>
        /// Interface callback method
        /// </summary>
        protected override void DoPerformReset()
        {
            En11DriverException.CheckResult( "Reset()", En11Driver.Instance.Reset() );
        }
    }
}
