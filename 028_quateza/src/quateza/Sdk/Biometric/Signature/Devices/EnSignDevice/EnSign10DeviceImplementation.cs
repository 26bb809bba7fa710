/*
 * Drives the EnSign10 signature pad through native En10Driver calls for the shared EnSign device
 * base class. EnSignPadOpenConnection must run first: under the device lock it starts the driver,
 * switches the display on, and caches name, version, digitizer size and physical size in
 * base-class fields. DoConnectionOpen later copies these values into the DeviceInformation and
 * scales them to the hosting control. Starting a signature queues callback registration and
 * signature mode on the control's UI thread. The driver then feeds pen samples through
 * DeviceCallback into HandleDigitInput, and closing queues a return to the driver's default mode.
 */
using System;
using System.Drawing;
using System.Text;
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
    public class EnSign10DeviceImplementation: AbstractEnSignDeviceImplemantation
    {
        /// <summary>
        /// Holds one delegate instance for DeviceCallback for as long as this object lives, so each
        /// signing start registers the same referenced instance with the driver.
        /// </summary>
        private readonly global::quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native.En10Driver.EnDriverCallback _callback;

        public EnSign10DeviceImplementation(DeviceControl deviceControl): base(deviceControl)
        {
            _callback = DeviceCallback;
        }

        public override string UniqueDeviceTypeIdentifier => WellKnownDevices.EuronovateEnSign10.UniqueDeviceTypeIdentifier;

        public override string FriendlyName => WellKnownDevices.EuronovateEnSign10_35.FriendlyName;

        public override void EnSignPadOpenConnection()
        {
            lock (s_DeviceLock)
            {
                // A second open is a no-op, so the driver is initialized once until
                // EnSignPadCloseConnection clears the flag.
                if (_deviceIsOpen)
                    return;

                _deviceIsOpen = false;

                // initialize driver
                En10DriverException.CheckResult("In10Driver.Init", En10Driver.Init());

                // The device has a display that must be initialized
                try
                {
                    // A failure to switch the display on is swallowed and opening continues. Every
                    // other driver call here throws En10DriverException and leaves _deviceIsOpen
                    // false.
                    En10DriverException.CheckResult("In10Driver.SetLcd",
                        En10Driver.SetLcd(ENTD_LCD.ENTD_LCD_ON)
                    );
                }
                catch
                {
                }
                // get product information
                int vid = 0, pid = 0;
                En10DriverException.CheckResult("En10Driver.GetPidVenId", En10Driver.GetPidVid(ref vid, ref pid));
                _deviceName = $"EnSign10 (Vid: {vid} / Pid: {pid})";
                String firmwareVersion = GetDriverInformationAsText(ENTD_TypeInfo.ENTD_INFO_FIRMWARE_VER);
                _deviceVersion = "Firmware: " + firmwareVersion + " / Driver: " + GetDriverInformationAsText(ENTD_TypeInfo.ENTD_INFO_DRIVER_VER);

                int maxX = 0, maxY = 0;
                En10DriverException.CheckResult("En10Driver.GetDigitizerMaxValues", En10Driver.GetDigitizerMaxValues(ref maxX, ref maxY));
                _signatureAreaSize = new Size(maxX, maxY);

                int resolution = 0;
                En10DriverException.CheckResult("En10Driver.GetDigitizerResolution", En10Driver.GetDigitizerResolution(ref resolution));
                // Dividing digitizer counts by the resolution gives inches, which are then
                // converted to PDF units; for example, maxX 10000 at resolution 1000 gives 10
                // inches. The float cast avoids integer division.
                _physicalSize = new Size((int)MetricConversion.InchToPdfUnit(maxX / (float)resolution), (int)MetricConversion.InchToPdfUnit(maxY / (float)resolution));

                // now the device has been successfully started
                _deviceIsOpen = true;
            }
        }

        public override void EnSignPadCloseConnection()
        {
            lock (s_DeviceLock)
            {
                if (!_deviceIsOpen)
                    return;

                // close driver
                En10DriverException.CheckResult("En10Driver.Close", En10Driver.Close());
                _deviceName = null;
                _deviceVersion = null;
                // Empty sizes make DoConnectionOpen fall back to its 1024 by 600 defaults.
                _signatureAreaSize = Size.Empty;
                _physicalSize = Size.Empty;

                // now the device has been successfully closed
                _deviceIsOpen = false;
            }
        }

        /// <summary>
        /// Reads one text item into a buffer with capacity 50 and throws En10DriverException on a
        /// failure code. The helper touches no instance state.
        /// </summary>
        private static string GetDriverInformationAsText(ENTD_TypeInfo type)
        {
            var text = new StringBuilder(50);
            En10DriverException.CheckResult($"En10Driver.GetInfo.{type}", En10Driver.GetInfo(type, text));

            return text.ToString();
        }

        protected override void DoPerformStartSigningInitializeDevice(
            Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding,
            DeviceInformation deviceInformation
        )
        {
            // This hardware does not know pressure packets
            LastPacketHadPressure = false;

            // BeginInvoke returns at once and runs the lambda later on the control's UI thread.
            // Driver errors therefore cannot reach this caller and are reported through
            // OnDeviceCommunicationError.
            Control.BeginInvoke(
                new MethodInvoker(
                    () =>
                        {
                            try
                            {
                                // If SetCallback fails, SetMode is not attempted.
                                En10DriverException.CheckResult("En10Driver.SetCallback",
                                    En10Driver.SetCallback(_callback)
                                );
                                En10DriverException.CheckResult("En10Driver.SetMode(ENTD_SIGNATURE_MODE), En10Driver.SetPacketInterval",
                                    En10Driver.SetMode(ENTD_TypeMode.ENTD_SIGNATURE_MODE)
                                );
                            }
                            catch (Exception ex)
                            {
                                OnDeviceCommunicationError(ex);
                            }
                        }
                )
            );
        }

        protected override void DoConnectionCloseDevice()
        {
            // These log lines bracket only the queuing, because DeviceResetDefaultMode runs later
            // on the UI thread.
            SdkLogging.Log("BeginInvoke Close begin ");
            Control.BeginInvoke(new MethodInvoker(DeviceResetDefaultMode));

            SdkLogging.Log("BeginInvoke Close end ");
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            ScreenRectangle = Screen.FromControl(Control).Bounds;

            deviceInformation.General.Name = _deviceName;
            deviceInformation.General.DeviceIdentifier = string.Empty;
            deviceInformation.General.DeviceVersion = _deviceVersion;

            // find out and set device information
            deviceInformation.Pressure.Minimum = 0;
            // The pressure range and the 150 points per second are fixed values and are not
            // queried from the driver. FinalizeAndCheckSignature derives its packet interval from
            // this rate.
            deviceInformation.Pressure.Maximum = 1023;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;
            
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            
            deviceInformation.SignatureArea.Location = Point.Empty;
            deviceInformation.SignatureArea.Size = _signatureAreaSize.IsEmpty ? new Size(1024, 600) : _signatureAreaSize;
            // ContextSignatureArea keeps the unscaled digitizer size, while the DeviceInformation
            // copy is rescaled next.
            ContextSignatureArea = _signatureAreaSize.IsEmpty ? new Size(1024, 600) : _signatureAreaSize;
            // Scales the area by control size over screen size, rounding up. A 1024-wide area on a
            // 1920-wide screen with a 960-wide control gives ceil(1024 / 1920 * 960) = 512.
            deviceInformation.SignatureArea.Size = new Size(
                (int)Math.Ceiling((deviceInformation.SignatureArea.Width / (double)ScreenRectangle.Width) * Control.Width),
                (int)Math.Ceiling((deviceInformation.SignatureArea.Height / (double)ScreenRectangle.Height) * Control.Height)
            );
            
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            deviceInformation.PhysicalSizeInMetricUnit = _physicalSize.IsEmpty ? new Size(1024, 600) : _physicalSize;
            // The physical size in points is scaled the same way.
            deviceInformation.PhysicalSizeInMetricUnit = new Size(
                (int)Math.Ceiling((deviceInformation.PhysicalSizeInMetricUnit.Width / (double)ScreenRectangle.Width) * Control.Width),
                (int)Math.Ceiling((deviceInformation.PhysicalSizeInMetricUnit.Height / (double)ScreenRectangle.Height) * Control.Height)
            );

            // Set as inside and released
            Inside = true;
            MousePressedOutside = false;
            CtrlHandle = Control.Handle;
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(
            DeviceInformation deviceInformation,
            System.Collections.Generic.List<RawSignaturePacket> packets,
            IBinding binding
        )
        {
            // 10er devices: 150 packets per second
            var samplingRate = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
            var samplingBulksResolved = SignatureDataProcessing.ResolveTimerTimesBulks(packets, samplingRate);
            // The plausibility check runs only when biometric data is captured; the container is
            // built either way from the resolved packets.
            if (CapturesBiometricData)
            {
                SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, samplingBulksResolved);
            }

            return new SignatureDataContainer()
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(samplingBulksResolved),
                Binding = binding
            };
        }

        private void DeviceCallback(
            uint time,
            int x,
            int y,
            int dx,
            int dy,
            int pressure,
            ENTD_PENSTATUS status,
            int buttons
        )
        {
            // The dx, dy and buttons values from the driver are dropped. Only time, position, pen
            // status and pressure reach HandleDigitInput.
            HandleDigitInput(time, x, y, status, pressure);
        }

        protected override void DoPerformReset()
        {
            // Unlike the queued mode changes, the reset runs on the calling thread and throws to
            // the caller on failure.
            En10DriverException.CheckResult("En10Driver.Reset", En10Driver.Reset());
        }

        private void DeviceResetDefaultMode()
        {
            try
            {
                // This runs from BeginInvoke with no caller waiting, so a failure is routed to
                // OnDeviceCommunicationError.
                En10DriverException.CheckResult("En10Driver.SetMode.DEFAULT", En10Driver.SetMode(ENTD_TypeMode.ENTD_DEFAULT_MODE));
            }
            catch (Exception ex)
            {
                OnDeviceCommunicationError(ex);
            }
        }
    }
}
