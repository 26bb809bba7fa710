/*
 * Drives a WinTab tablet as a signature device on top of the thread-driven base class.
 * DoConnectionOpen checks that a tablet exists and fills the DeviceInformation from WinTab axis
 * and pressure queries. It also caches the signature area and maximum pressure, prepares the log
 * context and pins the packet buffer. DoPerformStartSigningInitializeDevice then opens and enables
 * a context from that log context. While signing, GetSignaturePacketsFromDevice drains queued
 * packets through the pinned buffer, and FinalizeAndCheckSignature spreads their device timestamps
 * over the host-measured duration.
 */
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using Conversion = quateza.Sdk.Utilities.Conversion;
using Native = quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
    public class WinTabPadDeviceImplementation : DeviceImplementationThreadDriven
    {
        /// <summary>
        /// Filled by InitializeLogContext during DoConnectionOpen and passed by reference to
        /// WTOpen, so it must be initialized before OpenContext runs.
        /// </summary>
        private WinTabNative.LogContext logContext;
        /// <summary>
        /// Zero means no context is open; OpenContext sets it, and CloseContext resets it to zero.
        /// </summary>
        private System.IntPtr contextHandle;
        private string customName;
        /// <summary>
        /// Native packets are copied here in batches of at most this many per poll; the array is
        /// pinned so its address can be handed to WTPacketsGet.
        /// </summary>
        private readonly WinTabNative.Packet[] packetBuffer = new WinTabNative.Packet[42];
        /// <summary>
        /// Allocated at the end of DoConnectionOpen; GetSignaturePacketsFromDevice takes its
        /// address, so polling before a connection is opened has no valid buffer.
        /// </summary>
        private System.Runtime.InteropServices.GCHandle packetBufferHandle;
        /// <summary>
        /// Copied from the pressure capabilities on connection open and used to clamp a reported
        /// pressure of one above the maximum.
        /// </summary>
        private short maximumPressure;
        private System.Drawing.Size contextSignatureArea;
        private System.Drawing.Point contextSignatureLocation;
        /// <summary>
        /// Stays true until the first DoConnectionOpen, so the custom-name check there happens only
        /// on the first connection.
        /// </summary>
        private bool isFirstConnection = true;
        public WinTabPadDeviceImplementation(DeviceControl deviceControl, string customDeviceName) : base(deviceControl, false, 1, 10)
        {
            logContext = default(WinTabNative.LogContext);
            customName = customDeviceName;
        }

        public override string UniqueDeviceTypeIdentifier {
            get {
                return EncryptedStrings.Get(-1688989686);
            }
        }

        public override bool IsScreenDevice {
            get {
                return false;
            }
        }

        /// <summary>
        /// Set from the tablet's axis ranges on connection open; its height, or its width when
        /// rotated, is used to flip Y coordinates.
        /// </summary>
        protected System.Drawing.Size ContextSignatureArea {
            get {
                return contextSignatureArea;
            }

            set {
                contextSignatureArea = value;
            }
        }

        protected System.Drawing.Point ContextSignatureLocation {
            get {
                return contextSignatureLocation;
            }

            set {
                contextSignatureLocation = value;
            }
        }

        /// <summary>
        /// Converts every packet queued since the last poll into WinTabSignaturePackets, flipping Y
        /// so that it grows upward within the signature area.
        /// </summary>
        protected override System.Collections.Generic.ICollection<quateza.Sdk.Biometric.Signature.Types.Signature.SignaturePacket> GetSignaturePacketsFromDevice()
        {
            System.Collections.Generic.List<quateza.Sdk.Biometric.Signature.Types.Signature.SignaturePacket> packets = new System.Collections.Generic.List<quateza.Sdk.Biometric.Signature.Types.Signature.SignaturePacket>();
            int areaHeight, packetCount, timestamp, index;
            WinTabSignaturePacket packet, newPacket;
            areaHeight = ContextSignatureArea.Height;
            // With a 90 or 270 degree rotation the area's axes are swapped, so the width is the
            // span Y must be mirrored across.
            if (AbsoluteClockwiseRotation == quateza.Sdk.Utilities.Enumerations.ClockwiseRotation.By90Degrees || AbsoluteClockwiseRotation == quateza.Sdk.Utilities.Enumerations.ClockwiseRotation.By270Degrees)
            {
                areaHeight = ContextSignatureArea.Width;
            }

            // Copies up to packetBuffer.Length queued packets into the pinned array and returns
            // how many were written; zero or less yields an empty list.
            packetCount = WinTabNative.WTPacketsGet(contextHandle, packetBuffer.Length, packetBufferHandle.AddrOfPinnedObject());
            if (packetCount > 0)
            {
                // One host timestamp is shared by the whole batch; the per-packet device time kept
                // below lets FinalizeAndCheckSignature tell them apart later.
                timestamp = GetTimestampFromHighPerformanceTimer();
                for (index = 0; index < packetCount; index++)
                {
                    newPacket = new WinTabSignaturePacket();
                    newPacket.X = packetBuffer[index].X;
                    newPacket.Y = packetBuffer[index].Y;
                    newPacket.Pressure = (short)packetBuffer[index].NormalPressure;
                    newPacket.Time = timestamp;
                    newPacket.SetDeviceTime(packetBuffer[index].Time);
                    packet = newPacket;
                    // A pressure exactly one above the reported maximum is pulled back to the
                    // maximum, e.g. 1024 becomes 1023 when the maximum is 1023; other values are
                    // kept.
                    if (packet.Pressure == maximumPressure + 1)
                    {
                        packet.Pressure = maximumPressure;
                    }

                    // Mirrors Y across the area height, e.g. with height 10000 a raw Y of 2500
                    // becomes 7500.
                    packet.Y = areaHeight - packet.Y;
                    packets.Add((quateza.Sdk.Biometric.Signature.Types.Signature.SignaturePacket) packet);
                }
            }

            return packets;
        }

        /// <summary>
        /// Opens and enables the WinTab context from the log context prepared in DoConnectionOpen;
        /// the other parameters are not used here.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice(System.Drawing.Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, quateza.Sdk.Biometric.Signature.Types.Binding.IBinding binding, quateza.Sdk.Biometric.Signature.Types.Device.DeviceInformation deviceInformation)
        {
            OpenContext();
        }

        /// <summary>
        /// Returns the name of the first detected well-known HID device that reports itself as a
        /// WinTab pad, or null when none does.
        /// </summary>
        protected virtual string DetectCustomDeviceName()
        {
            foreach (DetectedDevice detectedDevice in DeviceDetector.DetectWellKnownHidDevices())
            {
                if (detectedDevice.WellKnownHidDevice.IsWinTabPad())
                {
                    return detectedDevice.WellKnownHidDevice.ToString();
                }
            }

            return null;
        }

        protected override void DoConnectionOpen(quateza.Sdk.Biometric.Signature.Types.Device.DeviceInformation deviceInformation, out System.Drawing.Size expectedImageSize)
        {
            // Throws NoDeviceDetectedException before anything else is queried when WinTab reports
            // no devices.
            EnsureDeviceAvailable();
            if (customName != null && customName.Trim().Length > 0 && isFirstConnection)
            {
                customName = DetectCustomDeviceName();
            }

            isFirstConnection = false;
            deviceInformation.General.Name = GetDeviceName();
            WinTabNative.Axis xAxis = GetXAxis();
            WinTabNative.Axis yAxis = GetYAxis();
            // The signature area starts at the X and Y axis minima and spans maximum minus minimum
            // on each axis.
            deviceInformation.SignatureArea.Location = new System.Drawing.Point(xAxis.Minimum, yAxis.Minimum);
            deviceInformation.SignatureArea.Size = new System.Drawing.Size(xAxis.Maximum - xAxis.Minimum, yAxis.Maximum - yAxis.Minimum);
            ContextSignatureArea = deviceInformation.SignatureArea.Size;
            ContextSignatureLocation = deviceInformation.SignatureArea.Location;
            ReadZAxisCapabilities(deviceInformation);
            ReadPressureCapabilities(deviceInformation);
            // Depends on ReadPressureCapabilities having filled deviceInformation.Pressure on the
            // line before.
            maximumPressure = deviceInformation.Pressure.Maximum;
            int widthInPoints = GetPhysicalWidthInPoints(xAxis);
            int heightInPoints = GetPhysicalHeightInPoints(yAxis);
            deviceInformation.PhysicalSizeMetricUnit = Conversion.MetricUnits.Points;
            deviceInformation.PhysicalSizeInMetricUnit = new System.Drawing.Size(widthInPoints, heightInPoints);
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = false;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;
            // Reads the default context and adjusts it here, so that OpenContext can later open it
            // unchanged.
            InitializeLogContext();
            expectedImageSize = System.Drawing.Size.Empty;
            packetBufferHandle = System.Runtime.InteropServices.GCHandle.Alloc(packetBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);
        }

        /// <summary>
        /// Rebuilds packet times in two passes when there are at least two packets. The first turns
        /// raw device times into elapsed device time from the first packet. The second scales that
        /// to the host span between the first and last packet.
        /// </summary>
        protected override quateza.Sdk.Biometric.Signature.Types.Signature.ISignatureDataContainer FinalizeAndCheckSignature(quateza.Sdk.Biometric.Signature.Types.Device.DeviceInformation deviceInformation, quateza.Sdk.Biometric.Signature.Types.Signature.SignaturePacket[] signaturePackets, quateza.Sdk.Biometric.Signature.Types.Binding.IBinding binding)
        {
            double totalDuration;
            int elapsedDeviceTime, lastDeviceTime, i;
            WinTabSignaturePacket packet;
            double timeFactor;
            int j;
            WinTabSignaturePacket scaledPacket;
            if (signaturePackets != null && signaturePackets.Length > 1)
            {
                totalDuration = signaturePackets[signaturePackets.Length - 1].Time - signaturePackets[0].Time;
                // int.MinValue marks that no packet has been seen yet, so the first packet starts
                // the count at zero.
                elapsedDeviceTime = int.MinValue;
                lastDeviceTime = int.MinValue;
                for (i = 0; i < signaturePackets.Length; i++)
                {
                    packet = (WinTabSignaturePacket) signaturePackets[i];
                    if (elapsedDeviceTime < 0)
                    {
                        elapsedDeviceTime = 0;
                        lastDeviceTime = packet.GetDeviceTime();
                    }
                    else
                    if (lastDeviceTime <= packet.GetDeviceTime())
                    {
                        elapsedDeviceTime += packet.GetDeviceTime() - lastDeviceTime;
                    }
                    else
                    {
                        // A device time that goes backwards still advances the count by one, so
                        // elapsed time never decreases. For example, raw times 1000, 1010, 1005,
                        // 1025 become 0, 10, 11, 31.
                        elapsedDeviceTime += 1;
                    }

                    lastDeviceTime = packet.GetDeviceTime();
                    packet.SetDeviceTime(elapsedDeviceTime);
                }

                // Skipped when the device or host span is zero, leaving the shared batch
                // timestamps as they were.
                if (elapsedDeviceTime > 0 && totalDuration > 0d)
                {
                    // For example, a host span of 62 and an elapsed device time of 31 give factor
                    // 2, so the packets above get times 0, 20, 22 and 62.
                    timeFactor = totalDuration / elapsedDeviceTime;
                    for (j = 0; j < signaturePackets.Length; j++)
                    {
                        scaledPacket = (WinTabSignaturePacket) signaturePackets[j];
                        scaledPacket.Time = (int) (timeFactor * scaledPacket.GetDeviceTime());
                        // Device time is cleared once it has been folded into Time.
                        scaledPacket.SetDeviceTime(0);
                    }
                }
            }

            return new quateza.Sdk.Biometric.Signature.Types.Signature.SignatureDataContainer() 
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = signaturePackets,
                Binding = binding
            };
        }

        /// <summary>
        /// Closes the context only if one is open; after the first close the handle is zero, so
        /// repeated cancels do nothing.
        /// </summary>
        protected override void DoPerformCancelDevice()
        {
            if (!contextHandle.Equals(System.IntPtr.Zero))
            {
                CloseContext();
            }
        }

        /// <summary>
        /// Converts the axis span to points. The resolution is built from its integer part and its
        /// fraction over 65535, and the span divided by it gives a physical size in the axis units.
        /// </summary>
        private static int GetPhysicalHeightInPoints(WinTabNative.Axis axis)
        {
            float resolution = (float) axis.Resolution.Integer + (float) axis.Resolution.Fraction / 65535f;
            float size = (float) (axis.Maximum - axis.Minimum) / resolution;
            int points = 0;
            switch (axis.Units)
            {
                case WinTabNative.Units.Centimeters:
                    // Centimeters go through inches: a 10 cm span gives 10 / 2.54 * 72 = 283.46,
                    // rounded by adding 0.5 and flooring to 283.
                    points = (int) System.Math.Floor(size / 2.54 * 72d + 0.5);
                    break;
                case WinTabNative.Units.Inches:
                    points = (int) System.Math.Floor((double) (size * 72f + 0.5f));
                    break;
                // Axes without a linear unit cannot be converted, so connection opening fails with
                // NotSupportedException.
                case WinTabNative.Units.None:
                case WinTabNative.Units.Circle:
                    throw new System.NotSupportedException(EncryptedStrings.Get(-1688989680));
            }

            return points;
        }

        /// <summary>
        /// Works like GetPhysicalHeightInPoints, applied to the X axis; a 6 inch span gives 6 * 72
        /// = 432 points.
        /// </summary>
        private static int GetPhysicalWidthInPoints(WinTabNative.Axis axis)
        {
            float resolution = (float) axis.Resolution.Integer + (float) axis.Resolution.Fraction / 65535f;
            float size = (float) (axis.Maximum - axis.Minimum) / resolution;
            int points = 0;
            switch (axis.Units)
            {
                case WinTabNative.Units.Centimeters:
                    points = (int) System.Math.Floor(size / 2.54 * 72d + 0.5);
                    break;
                case WinTabNative.Units.Inches:
                    points = (int) System.Math.Floor((double) (size * 72f + 0.5f));
                    break;
                case WinTabNative.Units.None:
                case WinTabNative.Units.Circle:
                    throw new System.NotSupportedException(EncryptedStrings.Get(-1688989219));
            }

            return points;
        }

        private static void EnsureDeviceAvailable()
        {
            uint deviceCount;
            // The count is read into deviceCount, and the success of the WTInfo call is handed to
            // CheckLastError with the WinTabException type.
            Native.ErrorHandling.CheckLastError<WinTabException>(WinTabNative.WTInfo(1u, 4u, out deviceCount) != 0u, new Native.Win32ErrorCodes[0]);
            // deviceCount is unsigned, so this only catches a count of zero.
            if (deviceCount <= 0u)
            {
                throw new NoDeviceDetectedException();
            }
        }

        /// <summary>
        /// Reads the device name as a UTF-16 string from a 256-byte native buffer, appending the
        /// trimmed custom name when one is set. It returns an empty string when WTInfo returns
        /// zero.
        /// </summary>
        private string GetDeviceName()
        {
            string deviceName;
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(256);
            try
            {
                if (WinTabNative.WTInfo(1u, 1u, buffer) == 0u)
                {
                    return string.Empty;
                }

                deviceName = System.Runtime.InteropServices.Marshal.PtrToStringUni(buffer);
                if (customName != null && customName.Trim().Length > 0)
                {
                    deviceName = string.Format(EncryptedStrings.Get(-1688991665), deviceName, customName.Trim());
                }

                return deviceName;
            }
            finally
            {
                // Runs on every exit, including the early empty-string return, so the native
                // buffer is always freed.
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(buffer);
            }
        }

        private static WinTabNative.Axis GetXAxis()
        {
            WinTabNative.Axis axis;
            axis = default(WinTabNative.Axis);
            if (WinTabNative.WTInfo(100u, 12u, ref axis) == 0u)
            {
                Native.ErrorHandling.CheckLastError<WinTabException>(new Native.Win32ErrorCodes[0]);
            }

            return axis;
        }

        private static WinTabNative.Axis GetYAxis()
        {
            WinTabNative.Axis axis;
            axis = default(WinTabNative.Axis);
            if (WinTabNative.WTInfo(100u, 13u, ref axis) == 0u)
            {
                Native.ErrorHandling.CheckLastError<WinTabException>(new Native.Win32ErrorCodes[0]);
            }

            return axis;
        }

        /// <summary>
        /// Resets the handle to zero even if WTClose fails; the failure is only logged as a
        /// warning.
        /// </summary>
        private void CloseContext()
        {
            if (contextHandle.Equals(System.IntPtr.Zero))
            {
                return;
            }

            if (!WinTabNative.WTClose(contextHandle))
            {
                LogWarning(EncryptedStrings.Get(-1688989286), EncryptedStrings.Get(-1688989341));
            }

            contextHandle = System.IntPtr.Zero;
        }

        /// <summary>
        /// Copies the pressure axis range into the device information, rejecting bounds that do not
        /// fit in a short. Pressure counts as supported only when maximum minus minimum exceeds 1,
        /// so 0..1 is unsupported and 0..1023 is supported.
        /// </summary>
        private void ReadPressureCapabilities(DeviceInformation deviceInformation)
        {
            WinTabNative.Axis axis;
            axis = default(WinTabNative.Axis);
            if (WinTabNative.WTInfo(100u, 15u, ref axis) == 0u)
            {
                Native.ErrorHandling.CheckLastError<WinTabException>(new Native.Win32ErrorCodes[0]);
            }

            deviceInformation.Pressure.AirmovesSupported = false;
            if (axis.Minimum > 32767 || axis.Minimum < -32768)
            {
                throw new CouldNotInitializeException(string.Format(EncryptedStrings.Get(-1688989355), axis.Minimum, (short) -32768, (short) 32767));
            }

            deviceInformation.Pressure.Minimum = (short) axis.Minimum;
            if (axis.Maximum > 32767 || axis.Maximum < -32768)
            {
                throw new CouldNotInitializeException(string.Format(EncryptedStrings.Get(-1688989355), axis.Maximum, (short) -32768, (short) 32767));
            }

            deviceInformation.Pressure.Maximum = (short) axis.Maximum;
            // Air moves are always reported as unsupported, whatever the range.
            deviceInformation.Pressure.Supported = !(deviceInformation.Pressure.Maximum - deviceInformation.Pressure.Minimum <= 1);
        }

        /// <summary>
        /// Loads the default WinTab context into logContext, then overrides its packet masks and
        /// modes before OpenContext passes it to WTOpen.
        /// </summary>
        private void InitializeLogContext()
        {
            if (WinTabNative.WTInfo(3u, 0u, ref logContext) == 0u)
            {
                Native.ErrorHandling.CheckLastError<WinTabException>(new Native.Win32ErrorCodes[0]);
            }

            logContext.MoveMask = 8182u;
            logContext.PacketData = 8182u;
            logContext.PacketMode = 0u;
            logContext.SystemMode = 0;
        }

        /// <summary>
        /// The Z axis is optional: when WTInfo returns zero no error is raised, and the zAxis
        /// fields keep their previous values.
        /// </summary>
        private void ReadZAxisCapabilities(DeviceInformation deviceInformation)
        {
            WinTabNative.Axis axis;
            axis = default(WinTabNative.Axis);
            if (WinTabNative.WTInfo(100u, 14u, ref axis) != 0u)
            {
                deviceInformation.zAxis.Supported = true;
                deviceInformation.zAxis.Minimum = axis.Minimum;
                deviceInformation.zAxis.Maximum = axis.Maximum;
            }
        }

        /// <summary>
        /// Opens the context on the window from GetWindowHandle and then enables it, checking each
        /// step through CheckLastError with WinTabException.
        /// </summary>
        private void OpenContext()
        {
            contextHandle = WinTabNative.WTOpen(WinTabNative.GetWindowHandle(), ref logContext, true);
            Native.ErrorHandling.CheckLastError<WinTabException>(!contextHandle.Equals(System.IntPtr.Zero), new Native.Win32ErrorCodes[0]);
            Native.ErrorHandling.CheckLastError<WinTabException>(WinTabNative.WTEnable(contextHandle, true), new Native.Win32ErrorCodes[0]);
        }
    }
}
