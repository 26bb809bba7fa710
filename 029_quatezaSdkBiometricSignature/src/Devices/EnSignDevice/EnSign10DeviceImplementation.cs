using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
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
    /// Implementation for Euronovate EnSign Smart 1.0 and 1.35
    /// </summary> 
    public class EnSign10DeviceImplementation : AbstractEnSignDeviceImplemantation
    {
        /// <summary>
        /// The delegate is kept in a field so it stays reachable for as long as this instance
        /// lives; a delegate created inline for SetCallback could be garbage collected while the
        /// driver still calls it.
        /// </summary>
        private readonly En10Driver.EnDriverCallback m_EnDriverCallback;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceControl"></param>
        public EnSign10DeviceImplementation( DeviceControl deviceControl ) : base( deviceControl )
        {
            this.m_EnDriverCallback = new En10Driver.EnDriverCallback( this.EnSignFunctionCallback );
        }

        #region IDeviceImplementation Members

        /// <summary>
        /// This method is used for retrieving a unique device type identifier in a device driver implementation. This identifier can be used by all customers to
        /// identify a specfic device and work with it, for example it is possible to call a device explicitly via the DeviceControl class based on that identifier
        /// </summary>
        public override string UniqueDeviceTypeIdentifier
        {
            get { return Detector.WellKnownDevices.EuronovateEnSign10.UniqueDeviceTypeIdentifier; }
        }

        /// <summary>
        /// Friendly name, this string is used as name of the device.
        /// It contains the *pure* name of the device and does *not* contain any monitor information
        /// (this information is expected to be added from quateza.Sdk.Biometric.Signature.Devices.DeviceControl).
        /// </summary>
        public override string FriendlyName
        {
            get { return Detector.WellKnownDevices.EuronovateEnSign10_35.FriendlyName; }
        }
        #endregion
        /// <summary>
        /// Open Connection to device
        /// </summary>        
        public override void EnSignPadOpenConnection()
        {
            // The lock is static, so opening and closing are serialized across every instance that
            // shares it, not just this one.
            lock ( s_DeviceLock )
            {
                // A second open on an already open device returns at once and does not re-read
                // device details.
                if ( this._deviceIsOpen )
                    return;

                // The flag stays false until every query below succeeds, so an exception from any
                // CheckResult leaves the device reported as closed.
                this._deviceIsOpen = false;
                En10DriverException.CheckResult( "Init()", En10Driver.Instance.Init() );
                // don't do anything with the return of this function as it is not mandatory
                try
                {
                    // SetLcd failure is swallowed, so a pad that rejects this call still opens.
                    En10DriverException.CheckResult( "SetLcd(ENTD_LCD_ON)", En10Driver.Instance.SetLcd( ENTD_LCD.ENTD_LCD_ON ) );
                }
                catch
                {
                }
                Int32 pidvalue = 0; Int32 vidvalue = 0;
                En10DriverException.CheckResult( "GetPidVid(pidvalue, vidvalue)", En10Driver.Instance.GetPidVid( ref pidvalue, ref vidvalue ) );
                // Formats both ids as four hex digits, for example 1234 and 5678 give "04D2 -
                // 162E".
                this._deviceName = String.Format( "{0:X4} - {1:X4}", pidvalue, vidvalue );
                string firmwareVersion = GetInfo( ENTD_TypeInfo.ENTD_INFO_FIRMWARE_VER );
                this._deviceVersion = "Firmware Version: " + firmwareVersion + ", Driver Version: " + GetInfo( ENTD_TypeInfo.ENTD_INFO_DRIVER_VER ) + "";
                Int32 maxWith = 0; Int32 maxHeight = 0;
                En10DriverException.CheckResult( "GetDigitizerMaxValues(maxWith, maxHeight)", En10Driver.Instance.GetDigitizerMaxValues( ref maxWith, ref maxHeight ) );
                this._signatureAreaSize = new Size( maxWith, maxHeight );
                Int32 resolution = 0;
                En10DriverException.CheckResult( "GetDigitizerResolution(resolution)", En10Driver.Instance.GetDigitizerResolution( ref resolution ) );
                // Digitizer units divided by resolution give inches, which are then converted to
                // PDF units; a zero resolution would give infinity or NaN before the cast.
                this._physicalSize = new Size( (Int32)MetricConversion.InchToPdfUnit( maxWith / (float)resolution ), (Int32)MetricConversion.InchToPdfUnit( maxHeight / (float)resolution ) );
                // Set last, so it is only true once every field above is filled.
                this._deviceIsOpen = true;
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

                // If Close fails, the exception leaves the cached details and the open flag
                // untouched, so a later close tries again.
                En10DriverException.CheckResult( "Close()", En10Driver.Instance.Close() );
                this._deviceName = null;
                this._deviceVersion = null;
                this._signatureAreaSize = Size.Empty;
                this._physicalSize = Size.Empty;
                this._deviceIsOpen = false;
            }
        }

        /// <summary>
        /// Get device information/version number from device. Used for <see cref="EnSignPadOpenConnection"/>
        /// </summary>
        /// <param name="info">Type of information querried from device</param>
        /// <returns>Information retrieved from device</returns>
        private static string GetInfo( ENTD_TypeInfo info )
        {
            // Capacity 50 is the buffer the driver writes into; longer text depends on how the
            // driver handles an undersized buffer.
            StringBuilder str = new StringBuilder( 50 );
            En10DriverException.CheckResult( String.Format( "GetInfo( {0}, str )", info ), En10Driver.Instance.GetInfo( info, str ) );
            return str.ToString();
        }

        /// <summary>
        /// Interface methods
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice( Image signingBackgroundImage, ref UInt32 noUserInteractionTimeoutInMilliseconds, ref UInt32 signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation )
        {
            this.LastPacketHadPressure = false;

            // Driver calls are posted to the control's UI thread and run asynchronously, so errors
            // from them reach OnDeviceCommunicationError rather than the caller.
            this.Control.BeginInvoke( ( (MethodInvoker)( () =>
            {
                try
                {
                    // The callback is registered before signature mode is entered, so samples sent
                    // once the mode switches already have a handler.
                    En10DriverException.CheckResult( "SetCallback(m_EnDriverCallback)", En10Driver.Instance.SetCallback( this.m_EnDriverCallback ) );
                    En10DriverException.CheckResult( "SetMode(ENTD_SIGNATURE_MODE)", En10Driver.Instance.SetMode( ENTD_TypeMode.ENTD_SIGNATURE_MODE ) );
                }
                catch ( Exception ex )
                {
                    this.OnDeviceCommunicationError( ex );
                }
            } ) ) );
        }

        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log( "Closing connection to device.", null );
            // BeginInvoke only queues DoCloseEnDevice, so the second log line is written before
            // the mode switch has actually run.
            this.Control.BeginInvoke( ( (MethodInvoker)( this.DoCloseEnDevice ) ) );
            SdkLogging.Log( "Device connection closed.", null );
        }

        protected override void DoConnectionOpen( ref DeviceInformation deviceInformation )
        {
            // Screen bounds are read first because both size scalings below divide by them.
            this.ScreenRectangle = Screen.FromControl( this.Control ).Bounds;

            deviceInformation.General.Name = this._deviceName;
            deviceInformation.General.DeviceIdentifier = String.Empty;
            deviceInformation.General.DeviceVersion = this._deviceVersion;
            deviceInformation.Pressure.Minimum = 0;
            // Fixed pressure range 0 to 1023 for this model; it is not queried from the device.
            deviceInformation.Pressure.Maximum = 1023;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            deviceInformation.SignatureArea.Location = Point.Empty;
            // When the connection was never opened the size is empty, and 1024 x 600 is used in
            // its place.
            deviceInformation.SignatureArea.Size = !this._signatureAreaSize.IsEmpty ? this._signatureAreaSize : new Size( 1024, 600 );
            this.ContextSignatureArea = !this._signatureAreaSize.IsEmpty ? this._signatureAreaSize : new Size( 1024, 600 );
            // Scales the device area by the fraction of the screen the control covers, rounding
            // up. Example: 1024 wide, screen 1920, control 960 gives 512.
            deviceInformation.SignatureArea.Size = new Size(
                (int)Math.Ceiling( deviceInformation.SignatureArea.Width / (double)this.ScreenRectangle.Width * this.Control.Width ),
                (int)Math.Ceiling( deviceInformation.SignatureArea.Height / (double)this.ScreenRectangle.Height * this.Control.Height ) );
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.PdfUnits;
            deviceInformation.PhysicalSizeInMetricUnit = this._physicalSize.IsEmpty ? new Size( 1024, 600 ) : this._physicalSize;
            deviceInformation.PhysicalSizeInMetricUnit = new Size(
                (int)Math.Ceiling( deviceInformation.PhysicalSizeInMetricUnit.Width / (double)this.ScreenRectangle.Width * this.Control.Width ),
                (int)Math.Ceiling( deviceInformation.PhysicalSizeInMetricUnit.Height / (double)this.ScreenRectangle.Height * this.Control.Height ) );
            this.Inside = true;
            this.MousePressedOutside = false;
            this.CtrlHandle = this.Control.Handle;
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature( DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding )
        {
            // With 150 points per second this is 1000 / 150 = 6 ms after integer division.
            int averageTimerDelay = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
            IList<RawSignaturePacket> resolvedPackets = SignatureDataProcessing.ResolveTimerTimesBulks( packets, averageTimerDelay );

            // The plausibility check runs on the resolved packets only when biometric data is
            // captured; the container gets the resolved packets either way.
            if ( this.CapturesBiometricData )
                SignatureDataProcessing.CheckSignaturePlausibility( deviceInformation, resolvedPackets, false );

            return new SignatureDataContainer
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets( resolvedPackets, false ),
                Binding = binding
            };
        }

        /// <summary>
        /// Interface method.
        /// </summary>
        /// <param name="time">Time</param>
        /// <param name="xCoordinate">X Coordinate</param>
        /// <param name="yCoordinate">Y Coordinate</param>
        /// <param name="idxBlock">Index</param>
        /// <param name="pressure">Pressure</param>
        /// <param name="penType">Pen Type</param>
        private void EnSignFunctionCallback( uint time, int xCoordinate, int yCoordinate, int idxBlock,
                                            int pressure, int penType, ENTD_PENSTATUS parameter, int tip )
        {
            // penType is passed where the 1.1 driver passes pressure, and -1 stands in for the pen
            // lift-up value this driver does not supply.
            this.HandleDigitInput( time, xCoordinate, yCoordinate, parameter, penType, -1L );
        }

        /// <summary>
        /// Interface method. Performs a device reset
        /// </summary>
        protected override void DoPerformReset()
        {
            En10DriverException.CheckResult( "Reset()", En10Driver.Instance.Reset() );
        }

        /// <summary>
        /// Closes device connection
        /// </summary>
        private void DoCloseEnDevice()
        {
            try
            {
                // Returning to default mode turns signature capture off; a failure is reported
                // through the error event instead of being thrown from the UI-thread callback.
                En10DriverException.CheckResult( "SetMode(ENTD_DEFAULT_MODE)", En10Driver.Instance.SetMode( ENTD_TypeMode.ENTD_DEFAULT_MODE ) );
            }
            catch ( Exception ex )
            {
                this.OnDeviceCommunicationError( ex );
            }
        }
    }
}
