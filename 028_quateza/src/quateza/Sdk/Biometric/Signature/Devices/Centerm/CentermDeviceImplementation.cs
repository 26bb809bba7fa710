/*
 * Drives a Centerm A10 signature pad through a blocking native call and feeds the result into the
 * event-driven base class. Opening the connection fills device information from fixed values and a
 * default header. Starting a signing first normalises the timeouts. It then launches one
 * background task that waits in CentermA10Driver.GetSignData, parses the returned text and, under
 * the shared lock, either pushes packets to the base or stops signing. FinalizeAndCheckSignature
 * later turns the collected packets into a container. The cancel, stop, reset, information,
 * confirmation and close hooks are empty.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using quateza.Sdk.Biometric.Signature.Devices.Centerm.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.Centerm.Native;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.Centerm
{
    public class CentermDeviceImplementation : DeviceImplementationEventDriven
    {
        /// <summary>
        /// Static, so every instance of this class shares it. Connection setup, signing start, the
        /// background task's result handling and finalization all serialise on this one object.
        /// </summary>
        private static readonly object lockObject = new object();
        /// <summary>
        /// True while a background read is outstanding. It is set under the lock before Task.Run
        /// and cleared by the task at the end of its locked block, so a second start during a read
        /// returns without creating a new task.
        /// </summary>
        private bool isGettingSign;
        /// <summary>
        /// Passed to the driver as nMaxLen, the byte size of the buffer it fills. After ERR_MEMORY
        /// it grows by a quarter, e.g. 65535 becomes 81918 (81918.75 truncated), and it stays grown
        /// for later reads on this instance.
        /// </summary>
        private int minPointToGet = ushort.MaxValue;

        public CentermDeviceImplementation(DeviceControl deviceControl)
            : base(deviceControl, new Size(1248, 573), true)
        {
        }

        public override string UniqueDeviceTypeIdentifier => WellKnownDevices.CentermA10.UniqueDeviceTypeIdentifier;

        public override bool IsScreenDevice => false;

        public override string FriendlyName => WellKnownDevices.CentermA10.FriendlyName;

        /// <summary>
        /// Copies the header's width, height and pressure limit into deviceInformation, and returns
        /// unchanged if either argument is null, which happens when a successful read yields no
        /// parsable signature. Pressure counts as supported only when the new maximum exceeds the
        /// minimum set in DoConnectionOpen.
        /// </summary>
        private void SetDeviceInformation(DeviceInformation deviceInformation, CentermSignatureHeader header)
        {
            if (deviceInformation == null || header == null)
            {
                return;
            }

            deviceInformation.Pressure.Maximum = (short)header.PressureLimit;
            deviceInformation.Pressure.Supported = deviceInformation.Pressure.Maximum > deviceInformation.Pressure.Minimum;

            var signatureAreaSizeInPixels = new Size(header.Width, header.Height);
            // The physical size is taken from the same header values as the pixel size and is
            // reported in points.
            var signatureAreaSizeInPhysicalSize = new Size(header.Width, header.Height);

            deviceInformation.SignatureArea.Location = Point.Empty;
            // Size.IsEmpty is true only when both width and height are zero; in that case the
            // fallback 1248x573 is used, matching the size given to the base constructor.
            deviceInformation.SignatureArea.Size = signatureAreaSizeInPixels.IsEmpty
                ? new Size(1248, 573)
                : signatureAreaSizeInPixels;
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            deviceInformation.PhysicalSizeInMetricUnit = !signatureAreaSizeInPhysicalSize.IsEmpty
                ? signatureAreaSizeInPhysicalSize
                : new Size(1248, 573);
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SdkLogging.Log($"DoConnectionOpen(...) called!", null);

            lock (lockObject)
            {
                deviceInformation.General.Name = FriendlyName;
                deviceInformation.General.DeviceIdentifier = UniqueDeviceTypeIdentifier;
                deviceInformation.General.DeviceVersion = string.Empty;

                deviceInformation.Pressure.Minimum = 0;
                deviceInformation.Pressure.AirmovesSupported = false;

                deviceInformation.Time.Supported = true;
                deviceInformation.Time.FixedSamplingRate = true;
                // This rate is also the divisor FinalizeAndCheckSignature uses to derive the
                // sample interval.
                deviceInformation.Time.SamplingRatePointsPerSecond = 150;
                deviceInformation.Time.TimeSupportDuringAirmoves = false;

                // A freshly built header carries its defaults 1248, 573 and 1024, so the
                // connection starts with a pressure maximum of 1024 and pressure marked supported
                // before any signature has been read.
                SetDeviceInformation(deviceInformation, new CentermSignatureHeader());
            }

            SdkLogging.Log($"DoConnectionOpen(...) finished!", null);
        }

        protected override void DoPerformStartSigningInitialize(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            // Values of 1000 ms or less are replaced by 30000: 500 becomes 30000, while 5000 is
            // kept.
            noUserInteractionTimeoutInMilliseconds = noUserInteractionTimeoutInMilliseconds > 1000 ?
                noUserInteractionTimeoutInMilliseconds : 30 * 1000;
            // The signature-finished timeout is fixed at 25 ms whatever the caller passed.
            signatureFinishedTimeoutInMilliseconds = 25;

            base.DoPerformStartSigningInitialize(signingBackgroundImage, ref noUserInteractionTimeoutInMilliseconds, ref signatureFinishedTimeoutInMilliseconds, binding, deviceInformation);
        }

        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            SdkLogging.Log($"DoPerformStartSigningInitializeDevice(...) called!", null);

            lock (lockObject)
            {
                if (isGettingSign)
                {
                    SdkLogging.Log("No new thread necessary - signing is already running!", null);
                    return;
                }

                isGettingSign = true;

                // Converted to whole seconds for the driver, truncating: 30000 ms gives 30, and
                // 2500 ms gives 2.
                var timeout = (int)((float)noUserInteractionTimeoutInMilliseconds / 1000);

                // Task.Run returns at once, so this method and its lock finish while the task
                // waits. The native call itself runs outside the lock, and the task takes the lock
                // again only to handle the result.
                Task.Run(() =>
                {
                    SdkLogging.Log("Start Concurrent Thread for Get Signature.", null);

                    // Blocks until the device returns data, times out or fails. minPointToGet is
                    // read here and may already have been raised by an earlier ERR_MEMORY result.
                    var getSignResult = CentermA10Driver.GetSignData(timeout, minPointToGet, out CentermSignature signature);

                    lock (lockObject)
                    {
                        SdkLogging.Log($"GetSignData yielded: {getSignResult}", null);

                        // Throws for every result except success, timeout, failed and cancel.
                        // ERR_MEMORY and ERR_READFILE are handled by the switch cases below, so
                        // the check is skipped for them.
                        if (getSignResult != CentermError.ERR_MEMORY && getSignResult != CentermError.ERR_READFILE)
                        {
                            CentermDriverException.CheckResult($"Centerm.GetSignData", getSignResult);
                        }

                        switch (getSignResult)
                        {
                            case CentermError.ERR_SUCCESS:
                                {
                                    SetDeviceInformation(deviceInformation, signature?.Header);

                                    // Running device time: each packet adds its TimeOffset,
                                    // continuing across strokes, so offsets 7 then 1 give
                                    // DeviceTime 7 then 8.
                                    long timer = 0;
                                    AddSignaturePacketsEventDriven(signature?.SelectMany(stroke =>
                                    {
                                        // One bulk id per stroke, shared by all its packets,
                                        // including the extra zero-pressure packet the stroke
                                        // parser appends.
                                        var bulkId = GetBulkId();
                                        return stroke.Select(packet => new RawSignaturePacket { X = packet.X, Y = packet.Y, DeviceTime = timer += packet.TimeOffset, Pressure = packet.Pressure, BulkId = bulkId });
                                    }), out _);
                                }
                                break;
                            case CentermError.ERR_TIMEOUT:
                                // A timeout stops signing without raising the abort event, unlike
                                // the cancel, failure and memory results below.
                                RefreshDeviceControl(false);
                                StopSigning();
                                break;
                            case CentermError.ERR_CANCEL:
                            case CentermError.ERR_FAILED:
                                RefreshDeviceControl(false);
                                StopSigning();
                                OnSigningAbortedTimeoutReached();
                                break;
                            case CentermError.ERR_MEMORY:
                                {
                                    //Signature is over maxLen, extend the length for the next attempt.
                                    minPointToGet = (int)(minPointToGet * 1.25);
                                    RefreshDeviceControl(false);
                                    StopSigning();
                                    OnSigningAbortedTimeoutReached();
                                }
                                break;
                            // Nothing is stopped or raised for this result; only isGettingSign is
                            // cleared below.
                            case CentermError.ERR_READFILE:
                                //Read signature file failed.
                                break;
                        }

                        // Cleared inside the lock once the result is handled, which lets the next
                        // start launch a new read.
                        isGettingSign = false;
                    }

                    SdkLogging.Log("End get Signature.", null);
                });
            }

            SdkLogging.Log($"DoPerformStartSigningInitializeDevice(...) finished!", null);
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            SdkLogging.Log($"FinalizeAndCheckSignature(...) called!", null);

            lock (lockObject)
            {
                // Integer division: with the 150 points per second set on open this gives 6 ms per
                // sample, and a rate of zero would throw.
                var samplingRate = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;

                // The resolved list is used only for the plausibility check below; the returned
                // container converts the original packets.
                var rawSignaturePackets = SignatureDataProcessing.ResolveTimerTimesBulks(packets, samplingRate);
                if (CapturesBiometricData)
                {
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, rawSignaturePackets, true);
                }

                SdkLogging.Log($"FinalizeAndCheckSignature(...) finished!", null);

                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, true),
                    Binding = binding
                };
            }
        }

        /// <summary>
        /// Left empty: a pending native read is not interrupted here and ends only when GetSignData
        /// returns.
        /// </summary>
        protected override void DoPerformCancel()
        {
            
        }

        protected override void DoPerformStopSigning()
        {
            
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            // Clickable areas are returned unchanged, so caller coordinates are treated as device
            // coordinates.
            return clickableArea.Area;
        }

        protected override void DoPerformReset()
        {
            
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
            
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            
        }

        protected override void DoConnectionCloseDevice()
        {
            // not needed
        }
    }
}
