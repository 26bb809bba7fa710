/*
 * Drives the EnSign11 signature pad through En11Driver for the shared EnSign device base class.
 * EnSignPadOpenConnection registers the digit callback, opens the driver, and reads serial,
 * versions and digitizer resolution as text. It then switches encryption and signature mode on,
 * closing the driver again if any step after Open fails. DoConnectionOpen copies the cached values
 * into the DeviceInformation, queries maximum pressure and scales sizes to the hosting control.
 * Pen samples arrive through DeviceCallback, and FinalizeAndCheckSignature builds the container
 * from the collected packets.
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
    public class EnSign11DeviceImplementation: AbstractEnSignDeviceImplemantation
    {
        /// <summary>
        /// Keeps the DeviceCallback delegate referenced by this object; it is registered with the
        /// driver before each En11Driver.Open.
        /// </summary>
        private readonly global::quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native.En11Driver.EnDriverDigitCallback _callback;

        public EnSign11DeviceImplementation(DeviceControl deviceControl): base(deviceControl)
        {
            _callback = DeviceCallback;
        }

        public override string UniqueDeviceTypeIdentifier => WellKnownDevices.EuronovateEnSign11.UniqueDeviceTypeIdentifier;

        public override string FriendlyName => WellKnownDevices.EuronovateEnSign11.FriendlyName;

        public override string MonitorFriendlyName => "quateza PDF Assistant";

        public override void EnSignPadOpenConnection()
        {
            lock (s_DeviceLock)
            {
                if (_deviceIsOpen)
                    return;

                _deviceIsOpen = false;

                // The callback is registered before the driver opens. A failure here or in Open
                // throws before the try block, so no Close is attempted for it.
                En11DriverException.CheckResult("En11Driver.SetDigitCallback.Async",
                    En11Driver.SetDigitCallback(_callback)
                );

                En11DriverException.CheckResult("En11Driver.Open",
                    En11Driver.Open()
                );

                // Any exception from here on closes the driver and is rethrown, including a
                // FormatException from int.Parse on non-numeric text. _deviceIsOpen then stays
                // false, so the next open registers and opens again.
                try
                {

                _deviceSerial = GetInformationAsText(ENTD_TypeInfo.ENTD_INFO_SERIAL_NUM);
                _deviceName = "EnSign (" + _deviceSerial + ")";

                // get product information
                var firmwareVersion = GetInformationAsText(ENTD_TypeInfo.ENTD_INFO_FIRMWARE_VER);
                var driverVersion = GetInformationAsText(ENTD_TypeInfo.ENTD_INFO_DRIVER_VER);
                _deviceVersion = "Firmware: " + firmwareVersion + " / Driver: " + driverVersion;

                int xRes = int.Parse(GetInformationAsText(ENTD_TypeInfo.ENTD_INFO_DIGIT_XRES));
                int yRes = int.Parse(GetInformationAsText(ENTD_TypeInfo.ENTD_INFO_DIGIT_YRES));

                _signatureAreaSize = new Size(xRes, yRes);
                // Dividing by 100 before MmToPdfUnit treats the values as hundredths of a
                // millimetre; for example, 21800 gives 218 mm.
                _physicalSize = new Size((int)MetricConversion.MmToPdfUnit(xRes / 100f), (int)MetricConversion.MmToPdfUnit(yRes / 100f));

                En11DriverException.CheckResult("En11Driver.Set", En11Driver.Set(ENTD_TypeMode.ENTD_ENCRYPTION_ON));

                // Entering signature mode counts as success when the driver's last error is
                // ENTD_ERR_START_THREAD. Any other failure throws and triggers the Close in the
                // catch.
                En11DriverException.CheckResult("En11Driver.Set", En11Driver.Set(ENTD_TypeMode.ENTD_SIGNATURE_MODE), ignoreOnError: ENTD_TypeError.ENTD_ERR_START_THREAD);

                // now the device has been successfully started
                _deviceIsOpen = true;
                }
                catch
                {
                    En11Driver.Close();
                    throw;
                }
            }
        }

        public override void EnSignPadCloseConnection()
        {
            lock (s_DeviceLock)
            {
                // A device that is not open is skipped. Encryption is switched off before Close,
                // and if either call throws, the cached fields and _deviceIsOpen stay set.
                if (!_deviceIsOpen)
                    return;

                En11DriverException.CheckResult("En11Driver.Set", En11Driver.Set(ENTD_TypeMode.ENTD_ENCRYPTION_OFF));

                // close driver
                En11DriverException.CheckResult("En11Driver.Close",
                    En11Driver.Close()
                );

                _deviceSerial = null;
                _deviceName = null;
                _deviceVersion = null;
                _signatureAreaSize = Size.Empty;
                _physicalSize = Size.Empty;

                // now the device has been successfully closed
                _deviceIsOpen = false;
            }
        }

        private static string GetInformationAsText(ENTD_TypeInfo type)
        {
            // The buffer capacity of 32 is passed as its length, which bounds the text the driver
            // may write. A null ignoreError makes every failure code throw.
            var buffer = new StringBuilder(32);
            var caller = $"En11Driver.Get.{type}";
            var functionCall = En11Driver.Get(type, buffer, buffer.Capacity);

            var ignoreError = (ENTD_TypeError?)null;

            En11DriverException.CheckResult(caller, functionCall, ignoreError);

            return buffer.ToString();
        }

        /// <summary>
        /// Only the pressure flag is reset here. Callback and signature mode were already set in
        /// EnSignPadOpenConnection, so nothing is queued on the UI thread.
        /// </summary>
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
        }

        /// <summary>
        /// Nothing is sent to the device here; encryption off and driver close happen only in
        /// EnSignPadCloseConnection.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            ScreenRectangle = Screen.FromControl(Control).Bounds;


            deviceInformation.General.Name = _deviceName;
            // The serial read at open serves as the identifier and is null if the pad was never
            // opened.
            deviceInformation.General.DeviceIdentifier = _deviceSerial;
            deviceInformation.General.DeviceVersion = _deviceVersion;

            // find out and set device information
            deviceInformation.Pressure.Minimum = 0;
            // Maximum pressure is queried on every call, outside any try block. It needs an open
            // driver and throws on a failure code or on text that short.Parse rejects.
            deviceInformation.Pressure.Maximum = short.Parse(GetInformationAsText(ENTD_TypeInfo.ENTD_INFO_MAXPRESSURE));
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;
            
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            
            deviceInformation.SignatureArea.Location = Point.Empty;
            // Falls back to 21800 by 13600 when no size was cached. ContextSignatureArea keeps
            // this unscaled size, while the DeviceInformation copy is scaled by control over
            // screen size, rounding up.
            deviceInformation.SignatureArea.Size = _signatureAreaSize.IsEmpty ? new Size(21800, 13600) : _signatureAreaSize;
            ContextSignatureArea = _signatureAreaSize.IsEmpty ? new Size(21800, 13600) : _signatureAreaSize;
            deviceInformation.SignatureArea.Size = new Size(
                (int)Math.Ceiling((deviceInformation.SignatureArea.Width / (double)ScreenRectangle.Width) * Control.Width),
                (int)Math.Ceiling((deviceInformation.SignatureArea.Height / (double)ScreenRectangle.Height) * Control.Height)
            );
            
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            // The physical size in points falls back to 617 by 385 and is scaled the same way.
            deviceInformation.PhysicalSizeInMetricUnit = _physicalSize.IsEmpty ? new Size(617, 385) : _physicalSize;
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
            // 11er devices: 150 packets per second
            var samplingRate = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
            var samplingBulksResolved = SignatureDataProcessing.ResolveTimerTimesBulks(packets, samplingRate);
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
            ENTD_PENSTATUS status,
            int pressure
        )
        {
            HandleDigitInput(time, x, y, status, pressure);
        }

        protected override void DoPerformReset()
        {
            // On this driver a reset is a Set call. It runs on the calling thread and throws
            // En11DriverException on failure.
            En11DriverException.CheckResult("En11Driver.Set", En11Driver.Set(ENTD_TypeMode.ENTD_RESETMACHINE));
        }
    }
}
