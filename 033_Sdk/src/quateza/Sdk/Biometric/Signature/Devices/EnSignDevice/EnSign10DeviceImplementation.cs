/*
 * Drives the version 10 signing pad through the En10Driver singleton on behalf of a DeviceControl.
 * EnSignPadOpenConnection initializes the driver under a lock and caches the name, version and
 * digitizer sizes in inherited fields, which EnSignPadCloseConnection clears again.
 * DoConnectionOpen copies those cached values into the DeviceInformation and falls back to fixed
 * sizes when nothing is cached. A signing session starts by registering the driver callback and
 * switching to signature mode on the control's thread. Each callback sample goes to
 * HandleDigitInput, FinalizeAndCheckSignature turns the collected packets into a
 * SignatureDataContainer, and closing queues a switch back to the default mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    public class EnSign10DeviceImplementation : AbstractEnSignDeviceImplemantation
    {
        /// <summary>
        /// Holding the delegate in a field keeps the one instance passed to SetCallback referenced
        /// by this object while the driver may call it, and each signing start registers that same
        /// instance.
        /// </summary>
        private readonly En10Driver.EnDriverCallback _driverCallback;

        public EnSign10DeviceImplementation(DeviceControl deviceControl)
            : base(deviceControl)
        {
            _driverCallback = OnDigitizerData;
        }

        public override string UniqueDeviceTypeIdentifier => WellKnownDevices.EuronovateEnSign10.UniqueDeviceTypeIdentifier;

        public override string FriendlyName => WellKnownDevices.EuronovateEnSign10_35.FriendlyName;

        public override void EnSignPadOpenConnection()
        {
            // Open and close both take s_DeviceLock, so checking _deviceIsOpen and the steps that
            // change it do not interleave between threads.
            lock (s_DeviceLock)
            {
                bool deviceIsOpen = _deviceIsOpen;
                if (deviceIsOpen)
                {
                    return;
                }

                _deviceIsOpen = false;
                // Init must succeed, because CheckResult throws En10DriverException on any nonzero
                // code; since _deviceIsOpen becomes true only at the end, any throw from here on
                // leaves the pad reported as closed.
                En10DriverException.CheckResult("EnInit", En10Driver.Instance.Init());
                try
                {
                    En10DriverException.CheckResult("EnSetLCD", En10Driver.Instance.SetLcd(ENTD_LCD.ENTD_LCD_ON));
                }
                catch
                {
                    // Nothing to worry here, just an option only
                }

                int vendor = 0;
                int product = 0;
                // The driver writes the vendor and product ids through the ref arguments, and both
                // appear in decimal in the cached device name.
                En10DriverException.CheckResult("EnGetPidVid", En10Driver.Instance.GetPidVid(ref vendor, ref product));
                _deviceName = $"EN-SIGN 10.x  Vid:{vendor}  Pid:{product}";

                var version = GetDriverInfo(ENTD_TypeInfo.ENTD_INFO_FIRMWARE_VER);
                _deviceVersion = "Firmware:" + version + " Driver:" + GetDriverInfo(ENTD_TypeInfo.ENTD_INFO_DRIVER_VER);

                var screenSizeInDots = 0;
                var minSizeInDots = 0;
                // The two ref values become the width and height of the cached signature area in
                // digitizer dots, which DoConnectionOpen later hands out.
                En10DriverException.CheckResult("EnGetDigitizerMaxValues", En10Driver.Instance.GetDigitizerMaxValues(ref screenSizeInDots, ref minSizeInDots));
                _signatureAreaSize = new Size(screenSizeInDots, minSizeInDots);

                var dotsPerInch = 0;
                // Dividing each dot count by the resolution gives inches, which are then converted
                // to PDF units for the cached physical size; the float cast keeps fractions, so
                // 1024 dots at 100 dots per inch is 10.24 inches, not 10.
                En10DriverException.CheckResult("EnGetDigitizerResolution", En10Driver.Instance.GetDigitizerResolution(ref dotsPerInch));
                _physicalSize = new Size(
                      (int)MetricConversion.InchToPdfUnit(screenSizeInDots / (float)dotsPerInch),
                      (int)MetricConversion.InchToPdfUnit(minSizeInDots / (float)dotsPerInch));

                _deviceIsOpen = true;
            }
        }

        public override void EnSignPadCloseConnection()
        {
            lock (s_DeviceLock)
            {
                if (!_deviceIsOpen)
                {
                    return;
                }

                // If Close returns a nonzero code, CheckResult throws before the fields below are
                // cleared, so the cached values and the open flag are kept.
                En10DriverException.CheckResult("Close", En10Driver.Instance.Close());

                _deviceName = null;
                _deviceVersion = null;
                _signatureAreaSize = Size.Empty;
                _physicalSize = Size.Empty;
                _deviceIsOpen = false;
            }
        }

        /// <summary>
        /// Reads one driver info string into a StringBuilder buffer of capacity 50; a nonzero
        /// result throws with the requested info type in the caller text.
        /// </summary>
        private static string GetDriverInfo(ENTD_TypeInfo en)
        {
            var versionBuffer = new System.Text.StringBuilder(50);
            En10DriverException.CheckResult($"EnSign10 Get {en}", En10Driver.Instance.GetInfo(en, versionBuffer));
            return versionBuffer.ToString();
        }

        protected override void DoPerformStartSigningInitializeDevice(
            System.Drawing.Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding,
            DeviceInformation deviceInformation)
        {
            LastPacketHadPressure = false;
            // The callback registration and mode switch are queued to the control's thread with
            // BeginInvoke, so this method returns before they run, and a driver failure goes to
            // OnDeviceCommunicationError instead of being thrown to the caller.
            Control.BeginInvoke((MethodInvoker)(() =>
           {
               try
               {
                   En10DriverException.CheckResult("EnSetCallback", En10Driver.Instance.SetCallback(_driverCallback));
                   En10DriverException.CheckResult("EnSetMode", En10Driver.Instance.SetMode(ENTD_TypeMode.ENTD_SIGNATURE_MODE));
               }
               catch (Exception ae)
               {
                   OnDeviceCommunicationError(ae);
               }
           }));
        }


        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log("First re-set the mode to default");
            // BeginInvoke only queues ResetModeToDefault, so the next log line is written before
            // the mode switch has run.
            Control.BeginInvoke(new MethodInvoker(ResetModeToDefault));
            SdkLogging.Log("Ok => Now we can close the connection");
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            // The bounds of the screen showing the control are stored because the sizes below are
            // scaled by the control's share of that screen.
            ScreenRectangle = Screen.FromControl(Control).Bounds;

            deviceInformation.General.Name = _deviceName;
            // No identifier is read from this pad, so an empty string is reported.
            deviceInformation.General.DeviceIdentifier = string.Empty;
            deviceInformation.General.DeviceVersion = _deviceVersion;

            deviceInformation.Pressure.Minimum = 0;
            // Pressure is declared as a fixed range of 0 to 1023 rather than read from the driver.
            deviceInformation.Pressure.Maximum = 1023;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;

            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            // FinalizeAndCheckSignature later turns this rate of 150 points per second into the
            // packet time step.
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            deviceInformation.SignatureArea.Location = Point.Empty;
            // When no open connection has cached a size, for example before
            // EnSignPadOpenConnection or after close, a default of 1024 by 600 is used.
            deviceInformation.SignatureArea.Size = _signatureAreaSize.IsEmpty
                                                       ? new Size(1024, 600)
                                                       : _signatureAreaSize;

            // ContextSignatureArea keeps the unscaled digitizer size, while the DeviceInformation
            // size is rescaled on the next line.
            ContextSignatureArea = _signatureAreaSize.IsEmpty
                                       ? new Size(1024, 600)
                                       : _signatureAreaSize;

            // Each dimension is scaled by control size over screen size and rounded up: a
            // 1024-wide area on a 1920-wide screen with a 960-wide control gives 1024 / 1920 * 960
            // = 512.
            deviceInformation.SignatureArea.Size = new Size((int)Math.Ceiling((double)deviceInformation.SignatureArea.Width / ScreenRectangle.Width * Control.Width), (int)Math.Ceiling((double)deviceInformation.SignatureArea.Height / ScreenRectangle.Height * Control.Height));

            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Pixels;
            deviceInformation.PhysicalSizeInMetricUnit = _physicalSize.IsEmpty
                                                             ? new Size(1024, 600)
                                                             : _physicalSize;

            deviceInformation.PhysicalSizeInMetricUnit = new Size((int)Math.Ceiling((double)deviceInformation.PhysicalSizeInMetricUnit.Width / ScreenRectangle.Width * Control.Width), (int)Math.Ceiling((double)deviceInformation.PhysicalSizeInMetricUnit.Height / ScreenRectangle.Height * Control.Height));

            Inside = true;
            MousePressedOutside = false;

            // Reading Control.Handle creates the window handle if it does not exist yet, so
            // CtrlHandle receives a created handle.
            CtrlHandle = Control.Handle;
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(
            DeviceInformation deviceInformation,
            List<RawSignaturePacket> packets,
            IBinding binding)
        {
            // The time step in milliseconds between samples comes from the sampling rate that
            // DoConnectionOpen sets to 150 points per second, and it is passed to
            // ResolveTimerTimesBulks with the raw packets.
            var increment = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
            var bulkPackets = SignatureDataProcessing.ResolveTimerTimesBulks(packets, increment);

            if (CapturesBiometricData)
            {
                // Plausibility is checked only when biometric data is captured; the packets handed
                // back are converted from the resolved bulks.
                SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, bulkPackets, false);
            }

            return new SignatureDataContainer
                       {
                           DeviceInformation = deviceInformation,
                           SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(bulkPackets, false),
                           Binding = binding
                       };
        }

        /// <summary>
        /// Called by the driver for each digitizer sample; it forwards the sequence number,
        /// coordinates, pen status and azimuth to HandleDigitInput with -1 as the last argument,
        /// and the pressure, altitude and time values are not passed on.
        /// </summary>
        private void OnDigitizerData(uint sequenceNumber, int x, int y, int pressure, int altitude, int azimuth, ENTD_PENSTATUS penStatus, int time)
        {
            HandleDigitInput(sequenceNumber, x, y, penStatus, azimuth, -1L);
        }

        protected override void DoPerformReset()
        {
            En10DriverException.CheckResult("Reset", En10Driver.Instance.Reset());
        }

        /// <summary>
        /// Runs on the control's thread through BeginInvoke, so a failure cannot reach the closing
        /// caller and is reported through OnDeviceCommunicationError instead.
        /// </summary>
        private void ResetModeToDefault()
        {
            try
            {
                En10DriverException.CheckResult("EnSetMode", En10Driver.Instance.SetMode(ENTD_TypeMode.ENTD_DEFAULT_MODE));
            }
            catch (Exception ae)
            {
                OnDeviceCommunicationError(ae);
            }
        }
    }
}
