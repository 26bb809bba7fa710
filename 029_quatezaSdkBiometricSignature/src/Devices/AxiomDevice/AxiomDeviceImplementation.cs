/*
 * Drives an Axiom signature pad through the native SisTablet library and turns its pen samples
 * into raw signature packets for the event-driven base class. AxiomPadOpenConnection initializes
 * the tablet once per process and caches its name, digitizer size, maximum pressure and physical
 * size in static fields. DoConnectionOpen later copies those fields into the device information,
 * so AxiomPadOpenConnection has to run first. Starting and ending a signature are posted to the
 * control's UI thread, and the native library then calls OnSignatureMove for each sample. Samples
 * inside the control become signature packets, while samples outside it move the system cursor and
 * emit synthetic mouse clicks.
 */
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Native;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice
{
    /// <summary>
    /// Implementation for Axiom devices.
    /// </summary>
    public class AxiomDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationAxiomExtension
    {
        /// <summary>
        /// Guards the static connection fields, which every instance shares, so concurrent open and
        /// close calls cannot interleave.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// True between a successful AxiomPadOpenConnection and the next AxiomPadCloseConnection.
        /// Both methods return early when it already has their target value.
        /// </summary>
        private static bool connectionState;
        private static string friendlyName;
        private static Size signatureAreaSize;
        private static Size physicalSizeInMilimeters;
        /// <summary>
        /// Set on open but not cleared on close, so the last value read remains after closing.
        /// </summary>
        private static int maxPressure;

        /// <summary>
        /// Kept in a field so the delegate handed to the native StartSignature stays referenced as
        /// long as this instance lives, not only during the call.
        /// </summary>
        private readonly Native.SisTablet.SisTabletCallback signatureMoveCallback;

        /// <summary>
        /// Digitizer size copied in DoConnectionOpen. OnSignatureMove divides by its width and
        /// height when scaling between device and screen coordinates.
        /// </summary>
        private Size signatureSize;

        /// <summary>
        /// The host DeviceControl for this implementation.
        /// </summary>
        public DeviceControl Control;


        /// <summary>
        /// Native window handle of the control, taken in DoConnectionOpen and used from the
        /// callback to find the control's screen position.
        /// </summary>
        private IntPtr deviceHandle;

        /// <summary>
        /// Holds start information about signature on first mouse move event
        /// </summary>
        private bool firstMove;

        /// <summary>
        /// Holds last pressure information
        /// </summary>
        private bool lastPressure;

        /// <summary>
        /// Holds start information about signature on first mouse move event
        /// </summary>
        private Point oldPosition;

        /// <summary>
        /// True after a synthetic left-button press outside the control, which prevents a second
        /// press while the pen stays down. It is cleared on lift or on re-entering the control.
        /// </summary>
        private bool penDown;
        /// <summary>
        /// Bounds of the screen showing the control. They link device coordinates to screen pixels
        /// in both the open and the callback code.
        /// </summary>
        private Rectangle screenBounds;
        /// <summary>
        /// Timer time of the last sample inside the control, reused for the lift packet emitted
        /// when the pen leaves it.
        /// </summary>
        private long positionTimestamp;

        [DllImport("user32.dll", EntryPoint = "mouse_event", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void mouse_event(uint flags, uint x, uint y, uint data, IntPtr extraInfo);

        /// <summary>
        /// Implementation for Axiom devices.
        /// </summary>
        public AxiomDeviceImplementation(DeviceControl deviceControl) :
            base(deviceControl, Size.Empty, false)
        {
            // The base constructor has already received deviceControl by the time this check runs.
            if (deviceControl == null)
            {
                throw new ArgumentException("Implementation needs a control host.");
            }
            Control = deviceControl;
            signatureMoveCallback = OnSignatureMove;
        }

        #region IDeviceImplementation Members

        /// <summary>
        /// Unique identifier for device type.
        /// </summary>
        public override string UniqueDeviceTypeIdentifier
        {
            get { return WellKnownDevices.Axiom.UniqueDeviceTypeIdentifier; }
        }

        /// <summary>
        /// See interface.
        /// </summary>
        public override bool IsScreenDevice
        {
            get { return true; }
        }

        /// <summary>
        /// See interface.
        /// </summary>
        public override string FriendlyName
        {
            get { return WellKnownDevices.Axiom.FriendlyName; }
        }

        #region connection

        /// <summary>
        /// Opens the process-wide connection to the tablet hardware. This method needs to be called before signature data
        /// can be collected. Use <see cref="AxiomPadCloseConnection"/> to close the connection.
        /// </summary>
        /// <remarks>
        /// Must be called with administrative privileges.
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Concurrency", "CA8001:AvoidCodeWithEstimatedHighComplexity", Justification = "Performed benchmarks, it's actually realisitic considering the use case.")]
        public void AxiomPadOpenConnection()
        {
            lock (SyncRoot)
            {
                if (connectionState)
                    return;

                // Each native call goes through CheckResult, which throws SisTabletException for
                // any non-zero code. A throw leaves connectionState false, so a later call retries
                // from Init.
                SisTabletException.CheckResult("SisTablet_Init", Native.SisTablet.Instance.Init());
                int deviceIdentifier = 0;
                int vendorIdentifier = 0;
                SisTabletException.CheckResult("SisTablet_PidVid", Native.SisTablet.Instance.PidVid(ref deviceIdentifier, ref vendorIdentifier));
                friendlyName = string.Format("Axiom Pad | PID: {0}, VID: {1}", deviceIdentifier, vendorIdentifier);

                int width = 0;
                int height = 0;
                SisTabletException.CheckResult("SisTablet_MaxDigitizerCoord", Native.SisTablet.Instance.MaxDigitizerCoord(ref width, ref height));
                signatureAreaSize = new Size(width, height);
                SisTabletException.CheckResult("SisTablet_MaxPressure", Native.SisTablet.Instance.MaxPressure(ref maxPressure));

                int dpi = 0;
                SisTabletException.CheckResult("SisTablet_DigitizerRes", Native.SisTablet.Instance.DigitizerRes(ref dpi));

                // Digitizer extent divided by resolution gives inches, which are then converted to
                // PDF units. For example, 10000 units at 2000 dpi is 5 inches before conversion.
                physicalSizeInMilimeters = new Size((int)MetricConversion.InchToPdfUnit((float)width / dpi),
                                                    (int)MetricConversion.InchToPdfUnit((float)height / dpi));

                connectionState = true;
            }
        }

        /// <summary>
        /// Closes the process-wide connection to the tablet hardware. This method should be called when the agreement was completed.
        /// </summary>
        /// <remarks>
        /// Must be called with administrative privileges.
        /// </remarks>
        public void AxiomPadCloseConnection()
        {
            lock (SyncRoot)
            {
                if(!connectionState)
                    return;

                // If Close fails, CheckResult throws before the cached values are cleared, and
                // connectionState stays true.
                SisTabletException.CheckResult("SisTablet_Close", Native.SisTablet.Instance.Close());

                friendlyName = null;
                signatureAreaSize = Size.Empty;
                physicalSizeInMilimeters = Size.Empty;
                connectionState = false;
            }
        }
 
        #endregion
  
        /// <summary>
        /// Start a new signature.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds,  ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            // Reset so the first zero-pressure sample of the new signature does not trigger the
            // release refresh left over from a previous one.
            lastPressure = false;
            // StartSignature runs later on the control's thread, so this method returns before
            // native capture has started.
            Control.BeginInvoke(new MethodInvoker(StartSignature));
        }

        /// <summary>
        /// Close an established connection to the device to ensure optimal communication with other applications.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log("DoConnectionCloseDevice enter");
            Control.BeginInvoke(new MethodInvoker(EndSignature));
            SdkLogging.Log("DoConnectionCloseDevice done");
        }

        /// <summary>
        /// Establishes a connection to the device to ensure optimal communication with other applications.
        /// </summary>
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {      
            // Read once per connection. The callback relies on these bounds staying as they were
            // captured here.
            screenBounds = Screen.FromControl(Control).Bounds;

            // These values come from the static cache, so without a prior AxiomPadOpenConnection
            // the name is null and the sizes and maximum pressure are zero.
            deviceInformation.General.Name = friendlyName;
            deviceInformation.General.DeviceIdentifier = string.Empty;

            deviceInformation.Pressure.Minimum = 0;
            deviceInformation.Pressure.Maximum = (short)maxPressure;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            // Fixed at 150 points per second, and FinalizeAndCheckSignature derives its per-point
            // spacing from this value.
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            deviceInformation.SignatureArea.Location = Point.Empty;
            deviceInformation.SignatureArea.Size = signatureAreaSize;
            signatureSize = signatureAreaSize;

            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.PdfUnits;
            deviceInformation.PhysicalSizeInMetricUnit = physicalSizeInMilimeters;

            // Transform size coordinates origin to match the device ui
            int transformedSignatureAreaWidth = (int)Math.Ceiling(deviceInformation.SignatureArea.Width / (double)screenBounds.Width * Control.Width);
            int transformedSignatureAreaHeight = (int)Math.Ceiling(deviceInformation.SignatureArea.Height / (double)screenBounds.Height * Control.Height);

            // The reported area is the part of the digitizer that covers the control. A
            // 10000-unit-wide digitizer, a 1920-pixel screen and a 960-pixel control give
            // ceil(10000 / 1920 * 960) = 5000.
            deviceInformation.SignatureArea.Size = new Size(transformedSignatureAreaWidth, transformedSignatureAreaHeight);

            // Transform physicalSize coordinates origin to match the device ui
            int transformedPhysicalSizeWidth = (int)Math.Ceiling(deviceInformation.PhysicalSizeInMetricUnit.Width / (double)screenBounds.Width * Control.Width);
            int transformedPhysicalSizeHeight = (int)Math.Ceiling(deviceInformation.PhysicalSizeInMetricUnit.Height / (double)screenBounds.Height * Control.Height);

            // The physical size is scaled by the same control-to-screen ratio as the signature
            // area.
            deviceInformation.PhysicalSizeInMetricUnit = new Size(transformedPhysicalSizeWidth, transformedPhysicalSizeHeight);
            firstMove = true;
            penDown = false;
            // Stored for the callback, which passes it to User32.ThreadSavePointToScreen instead
            // of reading it from the control.
            deviceHandle = Control.Handle;

        }

        /// <summary>
        /// See interface.
        /// </summary>
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            // Resolve timestamps
            int millisecondsPerPoint = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;

            // Integer division gives 1000 / 150 = 6 ms per point, which is passed to the bulk time
            // resolution.
            IList<RawSignaturePacket> resolvedRawsignaturePackets = SignatureDataProcessing.ResolveTimerTimesBulks(packets, millisecondsPerPoint);

            if (CapturesBiometricData)
            {
                // Plausibility is checked only when the control captures biometric data.
                SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, resolvedRawsignaturePackets, false);
            }
            var result = new SignatureDataContainer
                       {
                           DeviceInformation = deviceInformation,
                           SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(resolvedRawsignaturePackets, false),
                           Binding = binding
                       };
            return result;
        }

        /// <summary>
        /// Cancel a running signature process and discard the signature.
        /// </summary>
        protected override void DoPerformCancel()
        {
        }

        /// <summary>
        /// Stops the recording of points (signature signing). Call <see cref="FinalizeAndCheckSignature"/> to finalize the packet and send back.
        /// </summary>
        protected override void DoPerformStopSigning()
        {
        }

        /// <summary>
        /// Calculates the clickable area for buttons according to the signature pad specifications.
        /// </summary>
        /// <param name="deviceInformation">DeviceInformation are needed to transform the clickable area to device coordinates.</param>
        /// <param name="clickableArea">The area the user is clickable area with desktop coordinates.</param>
        /// <returns>The clickable area mapped by the device coordinates.</returns>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation,
                                                                           ClickableArea clickableArea)
        {
            // Button areas, reset, information and confirmation screens are not supported for this
            // device and throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Resets the signature pad (e.g. after a failed verification).
        /// </summary>
        protected override void DoPerformReset()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Shows an image on the signature pad screen and waits for the signer to confirm (yes/no or ok).
        /// </summary>
        protected override void DoPerformShowInformation(Image informationImage)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Starts the waiting for confirmation mode on the signature pad.
        /// </summary>
        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage,
                                                                     uint noUserInteractionTimeoutInMilliseconds,
                                                                     DeviceInformation deviceInformation)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region helper methods

        /// <summary>
        /// Native callback for each pen sample. The sample is mapped to screen pixels to decide
        /// whether it lies on the control. It is also shifted by the control's offset in device
        /// units, so recorded coordinates start at the control's top-left corner. Any exception
        /// during handling is discarded, so none reaches the native caller.
        /// </summary>
        private void OnSignatureMove(int status, int posX, int posY, int posZ, int capDistance, int pressure, int time, int serial)
        {
            try
            {
                var packet = new RawSignaturePacket();

                packet.X = posX;
                packet.Y = posY;
                packet.Pressure = (short)pressure;
                packet.BulkId = GetBulkId();
                packet.DeviceTime = 0;
                packet.TimerTime = GetTimestamp();

                int newX = packet.X;
                int newY = packet.Y;
                // Example: with signature width 10000 and a screen at X 0 that is 1920 wide, raw X
                // 5000 gives transformedX 0 + 5000 / 10000 * 1920 = 960.
                int transformedX = screenBounds.X + (int)((double)newX / signatureSize.Width * screenBounds.Width);
                int transformedY = screenBounds.Y + (int)((double)newY / signatureSize.Height * screenBounds.Height);
                Rectangle adjustedControlBounds = new Rectangle(User32.ThreadSavePointToScreen(deviceHandle, new Point(0, 0)), Control.Size);
                // Converts the control's screen offset back to device units. A control at screen X
                // 480 gives ceil(10000 / 1920 * 480) = 2500, so raw X 5000 is recorded as 2500.
                int adjustedX = (int)Math.Ceiling(signatureSize.Width / (double)screenBounds.Width * (adjustedControlBounds.X - screenBounds.X));
                int adjustedY = (int)Math.Ceiling(signatureSize.Height / (double)screenBounds.Height * (adjustedControlBounds.Y - screenBounds.Y));

                packet.X = newX - adjustedX;
                packet.Y = newY - adjustedY;

                // Outside the control the pen drives the system cursor and left button, and such
                // samples are not recorded as signature packets.
                if (!adjustedControlBounds.Contains(transformedX, transformedY))
                {
                    Cursor.Position = new Point(transformedX, transformedY);

                    if (packet.Pressure > 0)
                    {
                        if (!penDown)
                        {
                            mouse_event((uint)MouseInputFlags.LeftDown, (uint)Cursor.Position.X,
                                        (uint)Cursor.Position.Y, (uint)0, IntPtr.Zero);

                            penDown = true;
                        }
                    }
                    else
                    {
                        // A left-up is sent for every zero-pressure sample outside the control,
                        // not only on the lift itself.
                        penDown = false;

                        mouse_event((uint)MouseInputFlags.LeftUp, (uint)Cursor.Position.X, (uint)Cursor.Position.Y,
                                    (uint)0, IntPtr.Zero);
                    }

                    // On the first sample outside the control after samples inside it, a
                    // zero-pressure packet at the last inside position and time is recorded, so
                    // the stroke ends where the pen left. An oldPosition of zero or less on either
                    // axis suppresses it.
                    if (firstMove && oldPosition.X > 0 && oldPosition.Y > 0)
                    {
                        firstMove = false;

                        var firstMovePacket = new RawSignaturePacket();

                        firstMovePacket.X = oldPosition.X;
                        firstMovePacket.Y = oldPosition.Y;
                        firstMovePacket.Pressure = 0;
                        firstMovePacket.BulkId = GetBulkId();
                        firstMovePacket.DeviceTime = 0;
                        firstMovePacket.TimerTime = positionTimestamp;

                        ClickableArea clickableArea;
                        AddSignaturePacketsEventDriven(new[] { firstMovePacket }, out clickableArea);

                    }
                }
                else
                {
                    // Re-arms the leave packet for the next exit and forgets any synthetic press.
                    firstMove = true;

                    oldPosition.X = packet.X;
                    oldPosition.Y = packet.Y;

                    positionTimestamp = packet.TimerTime;

                    penDown = false;

                    ClickableArea areaToInvalidate;
                    AddSignaturePacketsEventDriven(new[] { packet }, out areaToInvalidate);
                }

                // Refreshes while the pen presses, and once with true on the first sample without
                // pressure after one with pressure.
                if (pressure > 0)
                {                    
                    RefreshDeviceControl(false);
                }
                else if (lastPressure)
                {
                    RefreshDeviceControl(true);
                }

                lastPressure = pressure > 0;
            }
            catch {}
        }

        private void StartSignature()
        {
            try
            {
                const string METHODCALLING = "SisTablet_StartSignature";
                // Zero means success. Any other code becomes a SisTabletException through
                // CheckResult and is reported through OnDeviceCommunicationError instead of being
                // thrown on the UI thread.
                int result = Native.SisTablet.Instance.StartSignature(signatureMoveCallback);

                if (result == 0)
                    return;

                SisTabletException.CheckResult(METHODCALLING, result);       
            }
            catch (Exception ex)
            {
                OnDeviceCommunicationError(ex);
            }
        }

        private void EndSignature()
        {
            try
            {
                const string METHODCALLING = "SisTablet_EndSignature";
                // Uses the same result handling as StartSignature, applied to the native end call.
                int result = Native.SisTablet.Instance.EndSignature();

                if (result == 0)
                    return;

                SisTabletException.CheckResult(METHODCALLING, result);      
            }
            catch (Exception ex)
            {
                OnDeviceCommunicationError(ex);
            }
        }

        #endregion

    }
}
