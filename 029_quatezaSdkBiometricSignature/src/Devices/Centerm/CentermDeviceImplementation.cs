/*
 * Drives a Centerm signature pad through the event-driven device base. Opening a connection only
 * fills in fixed device information. Starting signing launches one background task that blocks in
 * the native driver until it returns a whole signature or a result code. On success the strokes
 * are flattened into raw packets with a running device time and one bulk id per stroke. Any other
 * result stops signing, and every result except timeout also raises the aborted event. Finalizing
 * turns the collected packets into a signature data container, while the cancel, stop, reset and
 * display hooks do nothing.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Centerm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Threading.Tasks;
    using quateza.Sdk.Utilities;
    using quateza.Sdk.Utilities.Conversion;
    using quateza.Sdk.Biometric.Signature.Types;
    using quateza.Sdk.Biometric.Signature.Types.Binding;
    using quateza.Sdk.Biometric.Signature.Types.Device;
    using quateza.Sdk.Biometric.Signature.Types.Signature;
    using quateza.Sdk.Biometric.Signature.Devices.Detector;
    using quateza.Sdk.Biometric.Signature.Devices.Centerm.Native;
    using quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions;

    public class CentermDeviceImplementation : DeviceImplementationEventDriven
    {
        // constructor.
        public CentermDeviceImplementation(DeviceControl deviceControl) : base(deviceControl, new Size(1248, 573), true)
        {
        }

        #region private members

        /// <summary>
        /// Static, so one lock is shared by every instance; it serializes connection open, the
        /// start of signing, finalizing and the capture task's result handling.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Set when a capture task is launched and cleared only at the end of that task's result
        /// handling, so a second start while a capture is pending is ignored.
        /// </summary>
        private bool isSigning;
        /// <summary>
        /// Passed to the driver as the signature buffer length in bytes, and grown after each
        /// memory error, so it carries over between captures of this instance.
        /// </summary>
        private int sigTimeout = 65535; // Default 65535 

        #endregion

        #region DeviceImplementationEventDriven implementation
        
        public override string UniqueDeviceTypeIdentifier { get { return WellKnownDevices.CentermA10.UniqueDeviceTypeIdentifier; } }

        public override bool IsScreenDevice { get { return false; } }

        public override string FriendlyName { get { return WellKnownDevices.CentermA10.FriendlyName; } }

        /// <summary>
        /// Copies the pressure limit and size from a signature header into the device information;
        /// a null argument leaves everything unchanged, which covers a missing header on success.
        /// </summary>
        private void populateSignatureHeaderInfo(DeviceInformation dv, CentermSignatureHeader csh)
        {
            if (dv == null || csh == null)
            {
                return;
            }
            dv.Pressure.Maximum = (Int16)csh.PressureLimit;
            // Pressure counts as supported only when the limit exceeds the minimum, which
            // connection open sets to 0, so a limit of 0 means no pressure.
            dv.Pressure.Supported = dv.Pressure.Maximum > dv.Pressure.Minimum;

            // Fill signature area
            Size areaSize = new Size(csh.Width, csh.Height);
            // Physical size is taken from the same pixel size as the area; Size.IsEmpty is true
            // only when both are 0, so 0x0 falls back to 1248x573 but 0x100 is kept.
            Size physicalSize = new Size(csh.Width, csh.Height);
            dv.SignatureArea.Location = new Point(0, 0);
            dv.SignatureArea.Size = areaSize.IsEmpty ? new Size(1248, 573) : areaSize;
            dv.PhysicalSizeMetricUnit = MetricUnits.Millimeters;
            dv.PhysicalSizeInMetricUnit = physicalSize.IsEmpty ? new Size(1248, 573) : physicalSize;
        }

        /// <summary>
        /// Makes no call to the device; it fills in fixed values and whatever size a freshly
        /// constructed header reports.
        /// </summary>
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SdkLogging.Log("CentermA10DeviceImplementation::DoConnectionOpen()", null);

            lock (padlock)
            {
                deviceInformation.General.Name = FriendlyName;
                deviceInformation.General.DeviceIdentifier = UniqueDeviceTypeIdentifier;
                deviceInformation.General.DeviceVersion = string.Empty;

                deviceInformation.Pressure.Minimum = 0;
                deviceInformation.Pressure.AirmovesSupported = false;

                deviceInformation.Time.Supported = true;
                deviceInformation.Time.FixedSamplingRate = true;
                // FinalizeAndCheckSignature derives its point interval from this rate: 1000 / 150
                // = 6 ms in integer division.
                deviceInformation.Time.SamplingRatePointsPerSecond = 150;
                deviceInformation.Time.TimeSupportDuringAirmoves = false;
                populateSignatureHeaderInfo(deviceInformation, new CentermSignatureHeader());
            }

            SdkLogging.Log("CentermA10DeviceImplementation::DoConnectionOpen() finished", null);
        }

        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            // A no-interaction timeout of 1000 ms or less becomes 30000 ms, so 500 becomes 30000
            // while 1500 is kept; the finished timeout is forced to 25 ms whatever the caller
            // asked.
            noUserInteractionTimeoutInMilliseconds = noUserInteractionTimeoutInMilliseconds > 1000 ? noUserInteractionTimeoutInMilliseconds : 30000;
            signatureFinishedTimeoutInMilliseconds = 25; // Default 25 

            base.DoPerformStartSigningInitialize(signingBackgroundImage, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
        }

        /// <summary>
        /// Returns at once; the capture itself runs on a background task, and its outcome reaches
        /// the base class only through the calls made in that task.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            SdkLogging.Log("CentermA10DeviceImplementation::DoPerformStartSigning()", null);

            lock (padlock)
            {
                if (isSigning == true)
                {
                    SdkLogging.Log("CentermA10DeviceImplementation::DoPerformStartSigning() ; Signature is already executing! ", null);
                    return;
                }

                isSigning = true;

                // Milliseconds are truncated to whole seconds for the driver: 30000 becomes 30 and
                // 1999 becomes 1.
                int timeOutInSeconds = (int)((float)noUserInteractionTimeoutInMilliseconds / 1000f);

                // The task's own lock on padlock waits until this method leaves its lock, and the
                // blocking driver call happens outside any lock so other methods are not held up
                // during the wait.
                Task.Run(() =>
                {
                    SdkLogging.Log("CentermA10DeviceImplementation::GetSignDataJob()", null);
                    var rsltGetData = CentermError.ERR_FAILED;
                    CentermSignature sig = null;
                    // Blocks until the driver returns; sig stays null unless the result is
                    // success.
                    rsltGetData = CentermA10Driver.Instance.GetSignData(timeOutInSeconds, sigTimeout, out sig);

                    lock (padlock)
                    {
                        SdkLogging.Log(string.Format("GWQ_GetSignData({0})", rsltGetData), null);
                        // Throws for any result other than success, timeout, failed or cancel. Memory
                        // and read-file errors are handled by the switch below, so isSigning is
                        // reset after them.
                        if (rsltGetData != CentermError.ERR_MEMORY && rsltGetData != CentermError.ERR_READFILE)
                        {
                            CentermDriverException.CheckResult("In the middle of getting the sign data.", rsltGetData);
                        }

                        switch (rsltGetData)
                        {
                            case CentermError.ERR_SUCCESS:
                                populateSignatureHeaderInfo(deviceInformation, sig?.Header);
                                // Device time is a running sum of point time offsets across all
                                // strokes: offsets 7, 6, 7 give 7, 13, 20, and the next stroke
                                // continues from 20.
                                var localTime = 0L;
                                ClickableArea unused;
                                AddSignaturePacketsEventDriven(sig?.SelectMany(
                                    stroke =>
                                    {
                                        // SelectMany is lazy, so this runs once per stroke when
                                        // the packets are enumerated, and all points of that
                                        // stroke share one bulk id.
                                        var bulkId = GetBulkId(); // Each bulk need unique bulk id number
                                        return stroke.Select(p => new RawSignaturePacket()
                                        {
                                            X = p.X,
                                            Y = p.Y,
                                            DeviceTime = localTime += p.TimeOffset,
                                            Pressure = p.Pressure,
                                            BulkId = bulkId
                                        });
                                    }), out unused);
                                break;
                            case CentermError.ERR_CANCEL:
                            case CentermError.ERR_FAILED:
                                RefreshDeviceControl();
                                StopSigning();
                                OnSigningAbortedTimeoutReached();
                                break;
                            // Unlike cancel and failure, a timeout stops signing without raising
                            // the aborted event.
                            case CentermError.ERR_TIMEOUT: // Return timeout when don't signing any word.
                                RefreshDeviceControl();
                                StopSigning();
                                break;
                            case CentermError.ERR_MEMORY: // Return memory error when signing long time. Increase buff size and restart.
                                // Only the next capture uses the larger buffer: 65535 becomes
                                // 81918, then 102397, with the fraction dropped by the int cast.
                                sigTimeout = (int)(sigTimeout * 1.25);
                                RefreshDeviceControl();
                                StopSigning();
                                OnSigningAbortedTimeoutReached();
                                break;
                            case CentermError.ERR_READFILE:
                            default:
                                RefreshDeviceControl();
                                StopSigning();
                                OnSigningAbortedTimeoutReached();
                                break;
                        }
                        // Reached after every handled result, which lets the next start launch a
                        // new capture.
                        isSigning = false;
                    }

                    SdkLogging.Log("CentermA10DeviceImplementation::DoPerformStartSigning() end!", null);
                });
            }

            SdkLogging.Log("CentermA10DeviceImplementation::DoPerformStartSigning() finished", null);
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            SdkLogging.Log("CentermA10DeviceImplementation::FinalizeAndCheckSignature()", null);

            lock (padlock)
            {
                // Holds milliseconds per point rather than points per second: with 150 points per
                // second it is 6.
                int samplingRatePerSecond = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;

                // The resolved packets feed only the plausibility check; the returned container is
                // built from the unresolved packets.
                var packetsResolved = SignatureDataProcessing.ResolveTimerTimesBulks(packets, samplingRatePerSecond);
                if (CapturesBiometricData)
                {
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packetsResolved, true);
                }

                SdkLogging.Log("CentermA10DeviceImplementation::FinalizeAndCheckSignature() finished", null);

                return new SignatureDataContainer()
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, true),
                    Binding = binding
                };
            }
        }

        protected override void DoPerformCancel()
        {
            // left empty due to the fact that there is a possibility  that the GWQ_GetSignData operation could be stuck without termination
            // (to avoid a pop up window asking the user to terminate the devoice driver)
        }

        protected override void DoPerformStopSigning()
        {
            // left empty
        }

        /// <summary>
        /// Clickable areas are used as device coordinates unchanged, with no scaling to the
        /// 1248x573 area.
        /// </summary>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            return clickableArea.Area;
        }

        protected override void DoPerformReset()
        {
            // left empty
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
            // left empty
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            // left empty
        }

        protected override void DoConnectionCloseDevice()
        {
            // not needed for Centerm devices
        }

        #endregion
    }
}
