/*
 * Drives an event-driven signature pad through a static native driver, covering connecting,
 * reading capabilities, starting and stopping capture, and pen, image and video control.
 * DoConnectionOpen fills the DeviceInformation from the device's UID and capabilities and then
 * registers OnVSCallBack with the driver. From then on, every pen report becomes a
 * RawSignaturePacket handed to the base class. Signing and confirmation both start through
 * DoPerformStartCommon, which stops any running capture, shows the image, sets the handwriting
 * area and begins capture; DoPerformStopSigning ends it. Most driver calls run under one static
 * lock, and FinalizeAndCheckSignature later spreads packet times using the fixed 150 points per
 * second.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Threading;
    using quateza.Sdk.Biometric.Signature.Devices.Detector;
    using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Exceptions;
    using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;
    using quateza.Sdk.Biometric.Signature.Types;
    using quateza.Sdk.Biometric.Signature.Types.Binding;
    using quateza.Sdk.Biometric.Signature.Types.Device;
    using quateza.Sdk.Biometric.Signature.Types.Signature;
    using quateza.Sdk.Utilities;
    using quateza.Sdk.Utilities.Conversion;
    using quateza.Sdk.Utilities.ImageProcessing;

    public class ViewSonicDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationViewSonicPadExtension
    {
        #region private variables
        /// <summary>
        /// Static, so every instance in the process serializes its calls into the static driver on
        /// this one object rather than on a per-instance lock.
        /// </summary>
        private static readonly object ms_ConnectionLockObject = new object();
        private readonly ViewSonicDeviceType m_ViewSonicDeviceType;
        /// <summary>
        /// Set only after a successful connect in ViewSonicPadOpenConnection and cleared after a
        /// successful disconnect; ViewSonicPadConnectionIsOpen also asks the driver, so this flag
        /// alone does not mean the pad is connected.
        /// </summary>
        private bool m_ConnectionIsOpen;
        /// <summary>
        /// Once set, OnVSCallBack drops every further pen report at its first line until
        /// DoPerformStartCommon clears it for the next capture.
        /// </summary>
        private bool m_SignatureFinished;
        /// <summary>
        /// Lets the callback detect the pen-up transition, so the first zero-pressure report after
        /// a pressed one triggers a single RefreshDeviceControl(true).
        /// </summary>
        private bool m_LastPacketHadPressure;
        #endregion private variables

        #region events
        /// <summary>
        /// The delegate handed to native code is kept in a field so it stays reachable from this
        /// instance for as long as the driver may call it; a delegate only referenced by unmanaged
        /// code can be garbage collected.
        /// </summary>
        private readonly ViewSonicTabletCoreDriver.VSCallBack q_OnVSCallBack;
        #endregion


        /// <summary>
        /// The base constructor receives the screen size from GetDeviceScreenSize, so an
        /// unsupported device type throws NotSupportedException before this body runs.
        /// </summary>
        public ViewSonicDeviceImplementation(DeviceControl deviceControl, ViewSonicDeviceType vsDeviceType)
           : base(deviceControl, GetDeviceScreenSize(vsDeviceType), false)
        {
            m_ViewSonicDeviceType = vsDeviceType;
            q_OnVSCallBack = OnVSCallBack;
        }

        public override bool IsScreenDevice => false;

        public override string UniqueDeviceTypeIdentifier
        {
            get
            {
                // Accepts the same three types as GetDeviceScreenSize and maps each to its
                // well-known identifier; any other value throws.
                switch (m_ViewSonicDeviceType)
                {
                    case ViewSonicDeviceType.NT5010:
                        return WellKnownDevices.QuatevioNT5010.UniqueDeviceTypeIdentifier;
                    case ViewSonicDeviceType.PD0521:
                        return WellKnownDevices.ViewSonicPD0521.UniqueDeviceTypeIdentifier;
                    case ViewSonicDeviceType.PD0524:
                        return WellKnownDevices.ViewSonicPD0524.UniqueDeviceTypeIdentifier;
                    default:
                        throw new NotSupportedException(string.Format(@"The device type '{0}' is not supported by this implementation.", m_ViewSonicDeviceType));
                }
            }
        }

        public override string FriendlyName
        {
            get
            {
                switch (m_ViewSonicDeviceType)
                {
                    case ViewSonicDeviceType.NT5010:
                        return WellKnownDevices.QuatevioNT5010.FriendlyName;
                    case ViewSonicDeviceType.PD0521:
                        return WellKnownDevices.ViewSonicPD0521.FriendlyName;
                    case ViewSonicDeviceType.PD0524:
                        return WellKnownDevices.ViewSonicPD0524.FriendlyName;
                    default:
                        throw new NotSupportedException(string.Format(@"The device type '{0}' is not supported by this implementation.", m_ViewSonicDeviceType));
                }
            }
        }

        #region Callback and Eventhandling for hardwarekeys and derived classes
  
        /// <summary>
        /// Invoked by the native driver for each pen report once DoConnectionOpen has registered
        /// it. DeviceTime is 0 because timing comes from the base class's bulk id and timestamp,
        /// which FinalizeAndCheckSignature resolves later. Every exception is swallowed and true is
        /// returned in all paths, so nothing propagates back into native code.
        /// </summary>
        private bool OnVSCallBack(ViewSonicTabletCoreDriver.VS_PENINPUT vpenInput, IntPtr _)
        {
            if (m_SignatureFinished)
                return true;

            try
            {
                RawSignaturePacket packet = new RawSignaturePacket
                {
                    X = vpenInput.X,
                    Y = vpenInput.Y,
                    Pressure = (short)vpenInput.Pressure,
                    BulkId = base.GetBulkId(),
                    DeviceTime = 0,
                    TimerTime = base.GetTimestamp()
                };

                // A non-null out value is the only thing that ends the signature below; a null
                // value just leaves the packet stored.
                base.AddSignaturePacketsEventDriven(new[] { packet }, out var signatureFinishedClickableArea);

                // Pressed samples refresh with false, the first zero-pressure sample after a
                // pressed one refreshes with true, and further air moves refresh nothing. Example:
                // pressures 5, 3, 0, 0 give refresh(false), refresh(false), refresh(true), then no
                // call.
                if (vpenInput.Pressure > 0)
                    base.RefreshDeviceControl(false);
                else if (m_LastPacketHadPressure)
                    base.RefreshDeviceControl(true);

                m_LastPacketHadPressure = vpenInput.Pressure > 0;

                if (signatureFinishedClickableArea != null)
                {
                    // Set before stopping capture so that reports still arriving during shutdown
                    // return immediately at the top of this method.
                    m_SignatureFinished = true;
                    this.DoPerformStopSigning();

                    try
                    {
                        // The connection is closed first; the clickable area's click handler then
                        // runs on a background thread so this native callback can return without
                        // waiting for it.
                        base.ConnectionClose();

                        var thread = new Thread(() => signatureFinishedClickableArea.OnClickedEvent()) { IsBackground = true };
                        thread.Start();
                    }
                    catch (Exception ex)
                    {
                        // A failure here is only logged; the finished flag stays set, so later
                        // reports are still ignored.
                        SdkLogging.Log(string.Format(@"{0}: Cannot send 'final' DevicePressureUpdateRequiredEvent after '250ms without user interaction' - timeout hit: {1}", this.GetType().FullName, ex), null);
                    }
                }
            }
            catch
            {
                // ignored
            }

            return true;
        }
        #endregion Callback and Eventhandling for hardwarekeys and derived classes

        #region Public interface methods

        /// <summary>
        /// Returns at once when ViewSonicPadConnectionIsOpen already reports a connection; that
        /// check runs before the lock is taken. With a deviceUid the driver connects by UID, with
        /// deviceId defaulting to 0; otherwise it makes a plain connect. A null hwnd or port
        /// becomes IntPtr.Zero or 0. A false driver result becomes ConnectionFailed for
        /// CheckResult.
        /// </summary>
        public void ViewSonicPadOpenConnection(IntPtr? hwnd = null,
            int? nPort = null,
            int? deviceId = null,
            uint? deviceUid = null)
        {
            if (ViewSonicPadConnectionIsOpen())
                return;

            SdkLogging.Log(@"ViewSonicDeviceImplementation::ViewSonicPadOpenConnection() - ENTERING METHOD", null);

            lock (ms_ConnectionLockObject)
            {
                // Cleared before connecting so that, if CheckResult throws, the flag reads closed
                // rather than keeping an older value.
                m_ConnectionIsOpen = false;
                VS_Error vsresult;
                if (deviceUid != null)
                    vsresult = ViewSonicTabletCoreDriver.ConnectByUid(hwnd ?? IntPtr.Zero, nPort ?? 0, deviceId ?? 0, deviceUid.Value) ? VS_Error.None : VS_Error.ConnectionFailed;
                else
                    vsresult = ViewSonicTabletCoreDriver.Connect(hwnd ?? IntPtr.Zero, nPort ?? 0) ? VS_Error.None : VS_Error.ConnectionFailed;

                ViewSonicTabletCoreDriverException.CheckResult(@"failed to open connection to ViewSonic device", vsresult);
                    m_ConnectionIsOpen = true;
            }

            SdkLogging.Log(@"ViewSonicDeviceImplementation::ViewSonicPadOpenConnection() - LEAVING METHOD", null);
        }

        /// <summary>
        /// Runs entirely under the shared lock and fills the name, identifier, pressure, timing and
        /// area fields of deviceInformation. Registering the callback is the last step, so packets
        /// can only arrive once every field has been set.
        /// </summary>
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoConnectionOpen() - ENTERING METHOD", null);

            lock (ms_ConnectionLockObject)
            {
                var uid = ViewSonicTabletCoreDriver.GetUID();

                // Example: a UID of 1234 gives the name "<FriendlyName> - UID: 1234" and the
                // device identifier "1234".
                deviceInformation.General.Name = String.Format("{0} - UID: {1}", this.FriendlyName, uid);
                deviceInformation.General.DeviceIdentifier = uid.ToString();
                deviceInformation.General.DeviceVersion = String.Empty;

                var caps = ViewSonicTabletCoreDriver.GetCapabilities();
                // A null capabilities result, or GotCapabilities of 0, maps to ConnectionFailed;
                // the null test is evaluated first, so caps.Value is not read for a null result.
                ViewSonicTabletCoreDriverException.CheckResult(@"failed to GetCapabilities from ViewSonic device", caps != null && caps.Value.GotCapabilities > 0 ? VS_Error.None : VS_Error.ConnectionFailed);

                deviceInformation.Pressure.Minimum = 0;
                deviceInformation.Pressure.Maximum = (short)caps.Value.MaxPressure;
                // Pressure counts as supported only when the reported maximum is above the minimum
                // of 0, so a MaxPressure of 0 turns it off.
                deviceInformation.Pressure.Supported = deviceInformation.Pressure.Maximum > deviceInformation.Pressure.Minimum;
                deviceInformation.Pressure.AirmovesSupported = true;

                // Enable time counting (call before BeginCapture)
                try
                {
                    // A failed time-count enable is not fatal: the driver exception is caught and
                    // time support is reported as false, while the sampling-rate fields below are
                    // set either way.
                    deviceInformation.Time.Supported = ViewSonicTabletCoreDriver.EnableTimecount(out var vsresult);
                    ViewSonicTabletCoreDriverException.CheckResult(@"failed to EnableTimecount on ViewSonic device", vsresult);
                }
                catch (ViewSonicTabletCoreDriverException)
                {
                    deviceInformation.Time.Supported = false;
                }

                deviceInformation.Time.FixedSamplingRate = true;
                // FinalizeAndCheckSignature divides 1000 by this value, which gives 6 ms per bulk
                // step under integer division (1000 / 150).
                deviceInformation.Time.SamplingRatePointsPerSecond = 150; // Hardwired in view Sonic Driver
                deviceInformation.Time.TimeSupportDuringAirmoves = true;

                var signatureFieldDimensions = new Size(caps.Value.MaxX, caps.Value.MaxY);
                var physicalDimensions = new Size(caps.Value.LcdWidth, caps.Value.LcdHeight);

                deviceInformation.SignatureArea.Location = Point.Empty;
                // Size.IsEmpty is true only when both width and height are 0; in that case the
                // 800x480 size from GetDeviceScreenSize is used instead. The physical size below
                // uses the same rule.
                deviceInformation.SignatureArea.Size = !signatureFieldDimensions.IsEmpty ? signatureFieldDimensions : GetDeviceScreenSize(m_ViewSonicDeviceType);

                deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
                deviceInformation.PhysicalSizeInMetricUnit = !physicalDimensions.IsEmpty ? physicalDimensions : GetDeviceScreenSize(m_ViewSonicDeviceType);

                // A non-positive return from callback registration is reported as VS_Error.Failed;
                // without this registration OnVSCallBack never receives pen reports.
                ViewSonicTabletCoreDriverException.CheckResult(@"failed to open connection to ViewSonic device", ViewSonicTabletCoreDriver.onCDllCallback_ext(q_OnVSCallBack, IntPtr.Zero) > 0 ? VS_Error.None : VS_Error.Failed);
            }

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoConnectionOpen() - LEAVING METHOD", null);
        }

        /// <summary>
        /// True only when the local flag is set and the driver also reports a connection; a false
        /// flag short-circuits without calling the driver.
        /// </summary>
        public bool ViewSonicPadConnectionIsOpen()
        {
            lock (ms_ConnectionLockObject)
            {
                return m_ConnectionIsOpen ? ViewSonicTabletCoreDriver.IsConnected() : false;
            }
        }

        /// <summary>
        /// Does nothing when not connected. A Disconnect result of 0 or less becomes
        /// ConnectionFailed; if CheckResult throws, m_ConnectionIsOpen is left set.
        /// </summary>
        public void ViewSonicPadCloseConnection()
        {
            if (!ViewSonicPadConnectionIsOpen())
                return;

            SdkLogging.Log(@"ViewSonicDeviceImplementation::ViewSonicPadCloseConnection() - ENTERING METHOD", null);

            lock (ms_ConnectionLockObject)
            {
                ViewSonicTabletCoreDriverException.CheckResult(@"failed to close connection to ViewSonic device", ViewSonicTabletCoreDriver.Disconnect() > 0 ? VS_Error.None : VS_Error.ConnectionFailed);
                m_ConnectionIsOpen = false;
            }

            SdkLogging.Log(@"ViewSonicDeviceImplementation::ViewSonicPadCloseConnection() - LEAVING METHOD", null);
        }

        /// <summary>
        /// Only disables time counting; any error is routed to OnDeviceCommunicationError instead
        /// of being thrown, so closing continues.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoConnectionCloseDevice() - ENTERING METHOD", null);

            lock (ms_ConnectionLockObject)
            {
                try
                {
                    ViewSonicTabletCoreDriver.DisableTimecount(out var vsresult);
                    ViewSonicTabletCoreDriverException.CheckResult(@"failed to DisableTimecount on ViewSonic device", vsresult);
                }
                catch (Exception ex)
                {
                    this.OnDeviceCommunicationError(ex);
                }
            }

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoConnectionCloseDevice() - LEAVING METHOD", null);
        }

        #endregion Impolentation of abstract members from base class

        #region D.4.10 Methods to implement
        /// <summary>
        /// translates the area that is transfered in the JS code of the clickable area to the target device
        /// </summary>
        /// <param name="deviceInformation">The device information</param>
        /// <param name="clickableArea">The initial clickable area that has to be translated to native coordinates of the device</param>
        /// <returns><see cref="System.Drawing.Rectangle" />. Area of the clickable area in device-coordinates.</returns>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoMapClickableAreaToDeviceCoordinates() - ENTERING METHOD", null);

            // Scales each edge by the ratio of SignatureArea to ExpectedImageSize on its axis and
            // rounds half up through Floor(x + 0.5). Example: a signature width of 1000 with an
            // expected width of 800 gives a ratio of 1.25; Left 10 becomes Floor(12.5 + 0.5) = 13,
            // and Width 3 becomes Floor(3.75 + 0.5) = 4.
            var res = new Rectangle(
                (int)Math.Floor((clickableArea.Area.Left * ((float)deviceInformation.SignatureArea.Width / (float)ExpectedImageSize.Width)) + 0.5f),
                (int)Math.Floor((clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / (float)ExpectedImageSize.Height)) + 0.5f),
                (int)Math.Floor((clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / (float)ExpectedImageSize.Width)) + 0.5f),
                (int)Math.Floor((clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / (float)ExpectedImageSize.Height)) + 0.5f)
            );

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoMapClickableAreaToDeviceCoordinates() - LEAVING METHOD", null);
            return res;
        }
        #endregion

        #region D.4.20 Methods to implement

        /// <summary>
        /// Cancel only stops capture, and DoPerformReset delegates here, so both end in
        /// DoPerformStopSigning.
        /// </summary>
        protected override void DoPerformCancel()
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformCancel() - ENTERING METHOD", null);

            this.DoPerformStopSigning();

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformCancel() - LEAVING METHOD", null);
        }

        protected override void DoPerformReset()
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformReset() - ENTERING METHOD", null);

            this.DoPerformCancel();

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformReset() - LEAVING METHOD", null);
        }
        #endregion D.4.20 Methods to implement

        #region D.4.30 Methods to implement

        protected override void DoPerformShowInformation(Image informationImage)
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformShowInformation() - ENTERING METHOD", null);

            // SetImage throws for an image that fails its size checks; a null image is skipped,
            // and ClearWriting then runs in both cases to clear the written ink.
            if (informationImage != null)
                this.SetImage(informationImage);

            ViewSonicTabletCoreDriver.ClearWriting();

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformShowInformation() - LEAVING METHOD", null);
        }

        /// <summary>
        /// The timeout values passed by ref are left unchanged, and the binding is not used here.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformStartSigningInitializeDevice() - ENTERING METHOD", null);

            lock (ms_ConnectionLockObject)
            {
                DoPerformStartCommon(signingBackgroundImage, deviceInformation, false);
            }

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformStartSigningInitializeDevice() - LEAVING METHOD", null);
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformStartWaitingForConfirmation() - ENTERING METHOD", null);

            lock (ms_ConnectionLockObject)
            {
                DoPerformStartCommon(confirmationImage, deviceInformation, isConfirmation: true);
            }

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformStartWaitingForConfirmation() - LEAVING METHOD", null);
        }

        /// <summary>
        /// Both start methods call this while holding the shared lock; the nested lock taken by
        /// DoPerformStopSigning is reentrant on the same thread. The callback flags are reset first
        /// so that reports for the new capture are accepted. Any exception goes to
        /// OnDeviceCommunicationError instead of propagating.
        /// </summary>
        private void DoPerformStartCommon(Image image, DeviceInformation deviceInformation, bool isConfirmation)
        {
            m_LastPacketHadPressure = false;
            m_SignatureFinished = false;

            try
            {
                this.DoPerformStopSigning();

                this.DoPerformShowInformation(image);

                if (!isConfirmation)
                {
                    // Pen width and color come from the realtime renderer only when signing and
                    // only when a renderer exists; the color is converted to RGB565 for the
                    // driver.
                    if (this.DeviceControl?.RealtimeSignatureRenderer != null)
                        this.SetPenWidthAndColor((uint)this.DeviceControl.RealtimeSignatureRenderer.LineWidth, (uint)this.DeviceControl.RealtimeSignatureRenderer.PenColor.ConverToRgb565());
                }

                // CAUTION: SetHandwritingArea expects the arguments in clockwise order!
                ViewSonicTabletCoreDriver.SetHandwritingArea(deviceInformation.SignatureArea.Left,
                    deviceInformation.SignatureArea.Bottom,
                    deviceInformation.SignatureArea.Right,
                    deviceInformation.SignatureArea.Top,
                    out var vsresult);

                // Confirmation uses inking mode 0 and begins capture with pressure off. Signing
                // uses inking mode 1 and turns pressure on only when DeviceInformation reports
                // pressure support.
                ViewSonicTabletCoreDriver.SetInkingMode(isConfirmation ? 0 : 1);
                ViewSonicTabletCoreDriver.BeginCapture(!isConfirmation && deviceInformation.Pressure.Supported, 0, out vsresult);
            }
            catch (Exception ex)
            {
                this.OnDeviceCommunicationError(ex);
            }
        }

        /// <summary>
        /// Called from the callback when a signature finishes, from DoPerformStartCommon and from
        /// cancel. EndCapture is skipped while State is PerformingConfirmation, but
        /// SetInkingMode(0) runs in every state. Errors are reported through
        /// OnDeviceCommunicationError rather than thrown.
        /// </summary>
        protected override void DoPerformStopSigning()
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformStopSigning() - ENTERING METHOD", null);

            lock (ms_ConnectionLockObject)
            {
                try
                {
                    if (this.State != States.PerformingConfirmation)
                    {
                        ViewSonicTabletCoreDriver.EndCapture(out var vsresult);
                        ViewSonicTabletCoreDriverException.CheckResult(@"failed to EnableTimecount on ViewSonic device", vsresult);
                    }
                    ViewSonicTabletCoreDriver.SetInkingMode(0);
                }
                catch (Exception ex)
                {
                    this.OnDeviceCommunicationError(ex);
                }
            }

            SdkLogging.Log(@"ViewSonicDeviceImplementation::DoPerformStopSigning() - LEAVING METHOD", null);
        }
        #endregion D.4.30 Methods to implement

        #region D.4.40 Methods to implement
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            SdkLogging.Log(@"ViewSonicDeviceImplementation::FinalizeAndCheckSignature() - ENTERING METHOD", null);
            lock (ms_ConnectionLockObject)
            {
                // Example: at 150 points per second this gives 6 ms, the step used to spread the
                // timer times of packets that share a bulk id.
                var bulkTimeIncrementInMilliseconds = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
                var resolvedPackets = SignatureDataProcessing.ResolveTimerTimesBulks(packets, bulkTimeIncrementInMilliseconds);
                // The plausibility check runs only when biometric data is being captured; the
                // packets are converted into the container either way.
                if (this.CapturesBiometricData)
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, resolvedPackets, false);
                SdkLogging.Log(@"ViewSonicDeviceImplementation::FinalizeAndCheckSignature() - LEAVING METHOD", null);

                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(resolvedPackets, false),
                    Binding = binding
                };
            }
        }
        #endregion D.4.40 Methods to implement

        #region Device specific methods available via Extension Interface

        /// <summary>
        /// Returns null when the driver reports no pen properties; GetPenWidth then falls back to 1
        /// and GetPenColorAsRGB565 falls back to 0.
        /// </summary>
        private ViewSonicTabletCoreDriver.VS_PENPROPERTIES? GetPenPropertiesCommon()
        {
            lock (ms_ConnectionLockObject)
            {
                return ViewSonicTabletCoreDriver.GetPenProperties();
            }
        }

        public uint GetPenWidth()
        {
            return this.GetPenPropertiesCommon()?.Width ?? 1;
        }

        public uint GetPenColorAsRGB565()
        {
            return this.GetPenPropertiesCommon()?.Color ?? 0;
        }

        private bool SetPenWidthAndColor(uint penWidth, uint rgb565)
        {
            lock (ms_ConnectionLockObject)
            {
                return ViewSonicTabletCoreDriver.SetPenProperties(penWidth, rgb565);
            }
        }

        /// <summary>
        /// The driver sets width and color together, so each setter first reads the other value
        /// back from the device; if that read fails, the fallback of 1 or 0 is written.
        /// </summary>
        public bool SetPenWidth(uint penWidth)
        {
            return this.SetPenWidthAndColor(penWidth, this.GetPenColorAsRGB565());
        }

        public bool SetPenColor(uint rgb565)
        {
            return this.SetPenWidthAndColor(this.GetPenWidth(), rgb565);
        }

        /// <summary>
        /// All checks run under the lock. A null image throws ArgumentNullException. A width or
        /// height of zero or less, or one larger than ExpectedImageSize, throws ArgumentException,
        /// while smaller images are accepted. The image is encoded as PNG, and those bytes are what
        /// the driver receives.
        /// </summary>
        public bool SetImage(Image image)
        {
            lock (ms_ConnectionLockObject)
            {
                if (image == null)
                    throw new ArgumentNullException(@"image cannot be null");
                else if (image.Width <= 0)
                    throw new ArgumentException(@"image width cannot be zero");
                else if (image.Height <= 0)
                    throw new ArgumentException(@"image height cannot be zero");
                else if (image.Width > ExpectedImageSize.Width)
                    throw new ArgumentException(@"image width doesn't fulfill minimum requirements");
                else if (image.Height > ExpectedImageSize.Height)
                    throw new ArgumentException(@"image height doesn't fulfill minimum requirements");
  
                using (var ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    var res = ViewSonicTabletCoreDriver.SetnoZImage(ms.ToArray());
                    // A false driver result is logged and also returned to the caller; no
                    // exception is raised.
                    if (!res)
                        SdkLogging.Log(@"ViewSonicDeviceImplementation::SetImage() - Something went wrong with 'ViewSonicDeviceTabletCore.SetnoZImage' :: RESULT: {0}", null);

                    return res;
                }
            }
        }

        public bool VideoLoad(byte[] data, ViewSonicTabletCoreDriver.VSProgressCallBack progressCallBack)
        {
            lock (ms_ConnectionLockObject)
            {
                // Null data returns false without calling the driver.
                return data != null ? ViewSonicTabletCoreDriver.VideoLoad(data, progressCallBack) : false;
            }
        }

        /// <summary>
        /// Each video method makes exactly one driver call under the shared lock and returns its
        /// result unchanged.
        /// </summary>
        public bool VideoPlay()
        {
            lock (ms_ConnectionLockObject)
            {
                return ViewSonicTabletCoreDriver.VideoPlay();
            }
        }

        public bool VideoPause()
        {
            lock (ms_ConnectionLockObject)
            {
                return ViewSonicTabletCoreDriver.VideoPause();
            }
        }

        public bool VideoStop()
        {
            lock (ms_ConnectionLockObject)
            {
                return ViewSonicTabletCoreDriver.VideoStop();
            }
        }

        public bool VideoClear()
        {
            lock (ms_ConnectionLockObject)
            {
                return ViewSonicTabletCoreDriver.VideoClear();
            }
        }

        public bool IsVideoPlaying()
        {
            lock (ms_ConnectionLockObject)
            {
                return ViewSonicTabletCoreDriver.IsVideoPlaying();
            }
        }

        #endregion Device specific methods available via Extension Interface

        /// <summary>
        /// All three supported types share 800x480. This size serves as the base screen size and as
        /// the fallback when the driver reports an empty signature or physical size; any other type
        /// throws NotSupportedException.
        /// </summary>
        public static Size GetDeviceScreenSize(ViewSonicDeviceType vsDeviceType)
        {
            if (vsDeviceType == ViewSonicDeviceType.NT5010 ||
                vsDeviceType == ViewSonicDeviceType.PD0521 ||
                vsDeviceType == ViewSonicDeviceType.PD0524)
            {
                return new Size(800, 480);
            }

            throw new NotSupportedException(string.Format(@"The device type '{0}' is not supported by this implementation.", vsDeviceType));
        }
    }
}
