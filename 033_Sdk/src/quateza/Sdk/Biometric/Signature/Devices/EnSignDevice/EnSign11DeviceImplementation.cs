/*
 * Drives the version 11 signing pad through the En11Driver singleton on behalf of a DeviceControl.
 * EnSignPadOpenConnection registers the digit callback, opens the driver, switches it to raw
 * operating system mode when possible and caches serial, name, version and sizes. It then enables
 * encryption and starts the digitizer, and it closes the driver again if any of these later steps
 * fails. EnSignPadCloseConnection undoes the steps in reverse and restores the saved mode. Because
 * the digitizer runs from open onward, starting and closing a signing session need almost no
 * device work, while DoConnectionOpen and FinalizeAndCheckSignature follow the version 10 path
 * with this pad's sizes and pressure range.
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
    public class EnSign11DeviceImplementation : AbstractEnSignDeviceImplemantation
    {
        /// <summary>
        /// Kept in a field so the delegate handed to SetDigitCallback stays referenced by this
        /// object while the driver may call it.
        /// </summary>
        private readonly En11Driver.EnDriverDigitCallback _digitCallback;
        /// <summary>
        /// Null while closed and also when reading the mode failed; close restores it only when it
        /// holds a mode other than RAW.
        /// </summary>
        private ENTD_OperatingSystemMode? _originalOperatingSystemMode;

        public EnSign11DeviceImplementation(DeviceControl deviceControl)
            : base(deviceControl)
        {
            _digitCallback = OnDigitInput;
        }

        public override string UniqueDeviceTypeIdentifier => WellKnownDevices.EuronovateEnSign11.UniqueDeviceTypeIdentifier;

        public override string FriendlyName => WellKnownDevices.EuronovateEnSign11.FriendlyName;

        public override string MonitorFriendlyName => "EN-SIGN 11.x";

        public override void EnSignPadOpenConnection()
        {
            lock (s_DeviceLock)
            {
                bool deviceIsOpen = _deviceIsOpen;
                if (deviceIsOpen)
                {
                    return;
                }

                _deviceIsOpen = false;
                // The callback is registered before Open, so it is already in place when the
                // digitizer starts at the end of this method.
                En11DriverException.CheckResult("Digit: SetCallback", En11Driver.Instance.SetDigitCallback(_digitCallback));

                En11DriverException.CheckResult("Open", En11Driver.Instance.Open());

                // A failure to read or set the mode is only logged; if reading worked but setting
                // failed, the saved mode is still kept for close.
                try
                {
                    // Save the actual OperatingSystemMode setting, we need this when closing to reset it
                    _originalOperatingSystemMode = En11Driver.Instance.GetOperatingSystemMode();

                    // Now make sure, that digit returns raw data
                    En11DriverException.CheckResult("Set OperatingSystemMode to RAW", En11Driver.Instance.SetOperatingSystemMode(ENTD_OperatingSystemMode.RAW));
                }
                catch
                {
                    SdkLogging.Log("Unable to change Operating system mode => normal work");
                }

                try
                {
                // From here on, any failure closes the driver and rethrows, leaving _deviceIsOpen
                // false, so a later call starts over with registration and Open.
                _deviceSerial = En11Driver.Instance.GetSerialNumber();

                _deviceName = $"{En11Driver.Instance.GetDeviceType()}  SN:{_deviceSerial}";

                var version = En11Driver.Instance.GetFirmwareVersion();
                var driverVersion = En11Driver.Instance.GetDriverVersion();
                _deviceVersion = "Firmware:" + version + " Driver:" + driverVersion;

                var screenSizeInDots = (int)En11Driver.Instance.GetDigitMaxWidth();
                var minSizeInDots = (int)En11Driver.Instance.GetDigitMaxHeight();
                _signatureAreaSize = new Size(
                    screenSizeInDots,
                    minSizeInDots);

                // The digitizer maxima are treated as hundredths of a millimetre: 21800 units
                // gives 218 mm before conversion to PDF units.
                _physicalSize = new Size(
                    (int)MetricConversion.MmToPdfUnit(screenSizeInDots / 100f),
                    (int)MetricConversion.MmToPdfUnit(minSizeInDots / 100f));

                // activate encryption
                En11DriverException.CheckResult("SetMode to Encryption ON", En11Driver.Instance.Set(ENTD_TypeMode.ENTD_ENCRYPTION_ON));

                // Now start the digitizer
                En11DriverException.CheckResult("Digit: Start", En11Driver.Instance.StartDigitzer());

                // Set last, so the flag is true only after every step above has succeeded.
                _deviceIsOpen = true;
                }
                catch
                {
                    // The return code of Close is not checked here, and the bare throw rethrows
                    // the original exception with its stack trace.
                    En11Driver.Instance.Close();
                    throw;
                }
            }
        }

        public override void EnSignPadCloseConnection()
        {
            // Steps run in reverse order of open: stop the digitizer, turn encryption off, restore
            // the mode, then close; a throwing step leaves the rest undone and the flag true.
            lock (s_DeviceLock)
            {
                if (!_deviceIsOpen)
                {
                    return;
                }

                // Stop Callback => this is NOT an error, please see EN-SIGN 11 Programmers Reference Handbook
                En11DriverException.CheckResult("Digit: Stop", En11Driver.Instance.StopDigitzer());

                // deactivate encryption
                En11DriverException.CheckResult("SetMode to Encryption ON", En11Driver.Instance.Set(ENTD_TypeMode.ENTD_ENCRYPTION_OFF));

                // A saved mode of RAW needs no restore because open set RAW, and a null mode means
                // none was read.
                if (_originalOperatingSystemMode != null && _originalOperatingSystemMode.Value != ENTD_OperatingSystemMode.RAW)
                {
                    // Reset Operating system mode if needed
                    En11DriverException.CheckResult("Set OperatingSystemMode to RAW", En11Driver.Instance.SetOperatingSystemMode(_originalOperatingSystemMode.Value));
                }

                En11DriverException.CheckResult("Close", En11Driver.Instance.Close());

                // Clearing the cached sizes makes DoConnectionOpen fall back to its defaults until
                // the next open.
                _deviceSerial = null;
                _deviceName = null;
                _deviceVersion = null;
                _signatureAreaSize = Size.Empty;
                _physicalSize = Size.Empty;
                _originalOperatingSystemMode = null;
                _deviceIsOpen = false;
            }
        }

        protected override void DoPerformStartSigningInitializeDevice(
            System.Drawing.Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding,
            DeviceInformation deviceInformation)
        {
            // Only the pressure flag is reset, because the callback and the running digitizer were
            // set up in EnSignPadOpenConnection.
            LastPacketHadPressure = false;
        }


        /// <summary>
        /// Nothing is done here, since the digitizer is stopped and the driver closed in
        /// EnSignPadCloseConnection.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            ScreenRectangle = Screen.FromControl(Control).Bounds;

            deviceInformation.General.Name = _deviceName;
            // The serial read during open serves as the device identifier and is null while the
            // pad is closed.
            deviceInformation.General.DeviceIdentifier = _deviceSerial;
            deviceInformation.General.DeviceVersion = _deviceVersion;

            deviceInformation.Pressure.Minimum = 0;
            // The maximum pressure is queried from the driver on each call and narrowed to short.
            deviceInformation.Pressure.Maximum = (short)En11Driver.Instance.GetDigitMaxPressure();
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;

            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            deviceInformation.SignatureArea.Location = Point.Empty;
            // A fallback of 21800 by 13600 digitizer units applies when no open connection has
            // cached a size.
            deviceInformation.SignatureArea.Size = _signatureAreaSize.IsEmpty
                                                       ? new Size(21800, 13600)
                                                       : _signatureAreaSize;

            ContextSignatureArea = _signatureAreaSize.IsEmpty
                                       ? new Size(21800, 13600)
                                       : _signatureAreaSize;

            // Scales by control size over screen size and rounds up: 21800 units, a 1920-wide
            // screen and an 800-wide control give 21800 / 1920 * 800 = 9083.33, so 9084.
            deviceInformation.SignatureArea.Size = new Size((int)Math.Ceiling((double)deviceInformation.SignatureArea.Width / ScreenRectangle.Width * Control.Width), (int)Math.Ceiling((double)deviceInformation.SignatureArea.Height / ScreenRectangle.Height * Control.Height));

            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Pixels;
            // The fallback physical size applies when nothing is cached, and the next line scales
            // it exactly like the signature area.
            deviceInformation.PhysicalSizeInMetricUnit = _physicalSize.IsEmpty
                                                             ? new Size(617, 385)
                                                             : _physicalSize;

            deviceInformation.PhysicalSizeInMetricUnit = new Size((int)Math.Ceiling((double)deviceInformation.PhysicalSizeInMetricUnit.Width / ScreenRectangle.Width * Control.Width), (int)Math.Ceiling((double)deviceInformation.PhysicalSizeInMetricUnit.Height / ScreenRectangle.Height * Control.Height));

            Inside = true;
            MousePressedOutside = false;

            CtrlHandle = Control.Handle;
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(
            DeviceInformation deviceInformation,
            List<RawSignaturePacket> packets,
            IBinding binding)
        {
            // Milliseconds per sample, derived from the 150 points per second set in
            // DoConnectionOpen and passed with the raw packets to ResolveTimerTimesBulks.
            var increment = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
            var bulkPackets = SignatureDataProcessing.ResolveTimerTimesBulks(packets, increment);

            if (CapturesBiometricData)
            {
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
        /// Called by the driver for each digit message; all six values go unchanged to
        /// HandleDigitInput.
        /// </summary>
        private void OnDigitInput(uint dwMessage, int dwUniqueID, int dwStatus, ENTD_PENSTATUS bPenStatus, int dwDataSize, uint time)
        {
            HandleDigitInput(dwMessage, dwUniqueID, dwStatus, bPenStatus, dwDataSize, time);
        }

        protected override void DoPerformReset()
        {
            // A nonzero reset code throws En11DriverException, which carries the driver's last
            // error.
            En11DriverException.CheckResult("Reset", En11Driver.Instance.Reset());
        }
    }
}
