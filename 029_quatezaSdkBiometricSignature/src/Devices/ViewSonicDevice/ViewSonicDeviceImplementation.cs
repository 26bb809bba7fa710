/*
 * Drives a family of signature pads through the static native core driver. It opens and closes the
 * driver connection, reads the device's capabilities into DeviceInformation, and sets up capture
 * and inking either for signing or for a confirmation screen. Pen samples arrive through
 * OnPenInput, which adds each one as a raw packet to the event-driven base class. When a sample
 * lands on a clickable area, it stops capture, closes the connection and raises that area's event
 * on a background thread. Finalization resolves bulk timer times at a fixed 150 points per second
 * and builds the signature container. Most driver calls are serialized by one static lock shared
 * by every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;
using static quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native.ViewSonicTabletCoreDriver;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    public class ViewSonicDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationViewSonicPadExtension
    {
        #region Implementation
        /// <summary>
        /// Static, so one lock covers every instance, matching the static driver class all
        /// instances call into.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private readonly ViewSonicDeviceType deviceType;
        /// <summary>
        /// Holding the delegate in a field keeps it reachable for the instance's lifetime, which a
        /// callback registered with native code in DoConnectionOpen needs so the garbage collector
        /// does not collect it.
        /// </summary>
        private readonly ViewSonicTabletCoreDriver.VSCallBack penInputCallback;
        /// <summary>
        /// Set to true only after the driver's Connect call succeeded; ViewSonicPadConnectionIsOpen
        /// also asks the driver before reporting open.
        /// </summary>
        private bool connectionOpen;
        /// <summary>
        /// Set when a clickable area is hit, after which OnPenInput drops samples until the private
        /// DoPerformStartSigningInitializeDevice clears it for the next session.
        /// </summary>
        private bool signingFinished;
        /// <summary>
        /// Whether the previous sample had pressure above zero; used to detect the moment the pen
        /// is lifted.
        /// </summary>
        private bool penWasDown;

        /// <summary>
        /// The base constructor gets its size from GetDeviceScreenSize, which throws
        /// NotSupportedException for an unknown device type before any field here is assigned.
        /// </summary>
        public ViewSonicDeviceImplementation(DeviceControl deviceControl, ViewSonicDeviceType vsDeviceType)
            : base(deviceControl, GetDeviceScreenSize(vsDeviceType), false)
        {
            deviceType = vsDeviceType;
            penInputCallback = OnPenInput;
        }

        public override bool IsScreenDevice => false;

        public override string UniqueDeviceTypeIdentifier
        {
            get
            {
                // Each supported device type maps to a WellKnownDevices entry; any other value
                // throws, and FriendlyName below follows the same mapping.
                switch (deviceType)
                {
                    case ViewSonicDeviceType.NT5010:
                        return WellKnownDevices.QuatevioNT5010.UniqueDeviceTypeIdentifier;
                    case ViewSonicDeviceType.PD0521:
                        return WellKnownDevices.ViewSonicPD0521.UniqueDeviceTypeIdentifier;
                    case ViewSonicDeviceType.PD0524:
                        return WellKnownDevices.ViewSonicPD0524.UniqueDeviceTypeIdentifier;
                    default:
                        throw new NotSupportedException(string.Format(Language.KeyIdSignatureDevicesViewsonicNotsupporteddevicevalue, deviceType));
                }
            }
        }

        public override string FriendlyName
        {
            get
            {
                switch (deviceType)
                {
                    case ViewSonicDeviceType.NT5010:
                        return WellKnownDevices.QuatevioNT5010.FriendlyName;
                    case ViewSonicDeviceType.PD0521:
                        return WellKnownDevices.ViewSonicPD0521.FriendlyName;
                    case ViewSonicDeviceType.PD0524:
                        return WellKnownDevices.ViewSonicPD0524.FriendlyName;
                    default:
                        throw new NotSupportedException(string.Format(Language.KeyIdSignatureDevicesViewsonicNotsupporteddevicevalue, deviceType));
                }
            }
        }

        /// <summary>
        /// Native pen callback. It returns true in every path, including after an exception,
        /// because the empty catch swallows all failures.
        /// </summary>
        private bool OnPenInput(ViewSonicTabletCoreDriver.VS_PENINPUT b, IntPtr e)
        {
            ClickableArea clickedArea = null;
            // Samples that arrive after a click has ended the session are ignored.
            if (signingFinished)
                return true;
            try
            {
                // One packet per callback. DeviceTime is left at 0 and timing comes from TimerTime
                // plus BulkId, which FinalizeAndCheckSignature later resolves with
                // ResolveTimerTimesBulks.
                AddSignaturePacketsEventDriven(new[]
                {
                    new RawSignaturePacket
                    {
                        X = b.X,
                        Y = b.Y,
                        Pressure = (short) b.Pressure,
                        BulkId = GetBulkId(),
                        DeviceTime = 0,
                        TimerTime = GetTimestamp()
                    }
                }, out clickedArea);

                // Refreshes the control while the pen is pressing, and once more with true on the
                // first sample after a lift. Pressures 0, 200, 150, 0, 0 give no refresh, false,
                // false, true, and no refresh.
                if (b.Pressure > 0)
                {
                    RefreshDeviceControl(false);
                }
                else if (penWasDown)
                {
                    RefreshDeviceControl(true);
                }

                penWasDown = b.Pressure > 0;

                // AddSignaturePacketsEventDriven sets clickedArea when the sample falls inside a
                // clickable area.
                if (clickedArea != null)
                {
                    // The flag is set before stopping, so any callback that arrives during the
                    // shutdown below returns early.
                    signingFinished = true;
                    DoPerformStopSigning();

                    try
                    {
                        // The click event runs on its own background thread, so the handler does
                        // not execute inside the driver callback and this callback can return.
                        ConnectionClose();
                        var thread = new Thread(() => clickedArea.OnClickedEvent())
                        {
                            IsBackground = true
                        };

                        thread.Start();
                    }
                    catch (Exception exc)
                    {
                        // A failure while closing or starting the thread is only logged; signing
                        // stays finished.
                        SdkLogging.Log(string.Format(Language.KeyIdSignatureDevicesErrorExceptionInsidecallbackEx, GetType().FullName, exc));
                    }
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        ///     Opens a connection to the ViewSonic PD-0521 signature/touch tablet using relevant VTL settings
        /// </summary>
        /// <param name="hwnd">a handle to the window the connection should be attached to or null to let CoreDrv call GetForegroundWindow thus determine its destination window automatically.</param>
        /// <param name="nPort">the usb port number the tablet is connected to to connect to a certain device or null to connect to the first device the driver encounters, regardless of the port number</param>
        /// <param name="deviceId">usually tablets are counted from the left starting from index 0. within the coreDriver debug console deviceid is starting counting from 1, thus this functions takes that into account.</param>
        /// <param name="deviceUid">if given, this function tries to connect to the device whos uid is identical to the value given in this parameter</param>
        public void ViewSonicPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null, uint? deviceUid = null)
        {
            // Returns at once if both the flag and the driver report an open connection.
            if (ViewSonicPadConnectionIsOpen())
                return;

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectioncoredrvStart);
            lock (SyncRoot)
            {
                // Cleared first, so if CheckResult throws on a failed connect the flag stays
                // false. The driver's boolean result is mapped to error code 0 on success or -3 on
                // failure.
                connectionOpen = false;

                // With a UID, ConnectByUid is used. Null window, port and device id become
                // IntPtr.Zero and 0.
                if (deviceUid != null)
                {
                    ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicConnectionfailed, 
                        (VS_Error) (ViewSonicTabletCoreDriver.ConnectByUid(hwnd ?? IntPtr.Zero, nPort ?? 0, deviceId ?? 0, deviceUid.Value) ? 0 : -3));
                }
                else
                {
                    ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicConnectionfailed, 
                        (VS_Error) (ViewSonicTabletCoreDriver.Connect(hwnd ?? IntPtr.Zero, nPort ?? 0) ? 0 : -3));
                }

                connectionOpen = true;
            }

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectioncoredrvSuccess);
        }

        /// <summary>
        /// Fills deviceInformation from the device UID and capabilities, enables time counting if
        /// it can, and registers the pen callback as the last step.
        /// </summary>
        protected override void DoConnectionOpen(ref  DeviceInformation deviceInformation)
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionopenStart);

            // ReSharper disable once InconsistentlySynchronizedField
            lock (SyncRoot)
            {
                uint uid = ViewSonicTabletCoreDriver.GetUID();
                deviceInformation.General.Name = string.Format(Language.KeyIdSignatureDevicesViewsonicDdividStub, FriendlyName, uid);
                deviceInformation.General.DeviceIdentifier = uid.ToString();
                deviceInformation.General.DeviceVersion = string.Empty;
                VS_CAPS? deviceCaps = ViewSonicTabletCoreDriver.GetCapabilities();

                // Missing capabilities, or GotCapabilities below 1, are reported as error -3.
                ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicGetcapsfailed,
                    (VS_Error) (deviceCaps != null && deviceCaps.Value.GotCapabilities >= 1 ? 0 : -3));

                deviceInformation.Pressure.Minimum = 0;
                // Pressure counts as supported only when the driver reports a maximum above zero.
                deviceInformation.Pressure.Maximum = (short)deviceCaps.Value.MaxPressure;
                deviceInformation.Pressure.Supported = deviceInformation.Pressure.Maximum > deviceInformation.Pressure.Minimum;
                deviceInformation.Pressure.AirmovesSupported = true;
                
                // A time-count failure marks time as unsupported instead of failing the whole
                // open.
                try
                {
                    VS_Error errorCode;
                    deviceInformation.Time.Supported = ViewSonicTabletCoreDriver.EnableTimecount(out errorCode);
                    ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicEnabletimecounterrorEx, errorCode);
                }
                catch (ViewSonicTabletCoreDriverException)
                {
                    deviceInformation.Time.Supported = false;
                }

                deviceInformation.Time.FixedSamplingRate = true;
                // This fixed rate also sets the bulk-resolution tolerance in
                // FinalizeAndCheckSignature: 1000 / 150, which is 6 ms under integer division.
                deviceInformation.Time.SamplingRatePointsPerSecond = 150;
                deviceInformation.Time.TimeSupportDuringAirmoves = true;
                // Size.IsEmpty is true only when both width and height are zero. Only then do the
                // sizes fall back to the 800 by 480 value from GetDeviceScreenSize.
                var maxSize = new Size(deviceCaps.Value.MaxX, deviceCaps.Value.MaxY);
                var phySize = new Size(deviceCaps.Value.LcdWidth, deviceCaps.Value.LcdHeight);
                deviceInformation.SignatureArea.Location = Point.Empty;
                deviceInformation.SignatureArea.Size = maxSize.IsEmpty ? GetDeviceScreenSize(deviceType) : maxSize;
                deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Millimeters;
                deviceInformation.PhysicalSizeInMetricUnit = phySize.IsEmpty ? GetDeviceScreenSize(deviceType) : phySize;
                
                // The callback is registered after all capabilities are set. A driver return above
                // zero counts as success, and anything else as error -1.
                ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicNativecallbackErrorEx, (VS_Error) (
                    ViewSonicTabletCoreDriver.onCDllCallback_ext(penInputCallback, (IntPtr)0) > 0 ? 0 : -1
                ));
            }

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionopenEnd);
        }

        /// <summary>
        /// True only when this instance marked the connection open and the driver still reports it
        /// connected.
        /// </summary>
        public bool ViewSonicPadConnectionIsOpen()
        {
            lock (SyncRoot)
            {
                return connectionOpen ? ViewSonicTabletCoreDriver.IsConnected() : false;
            }
        }

        /// <summary>
        /// Does nothing if the connection is not open. A Disconnect result above zero counts as
        /// success.
        /// </summary>
        public void ViewSonicPadCloseConnection()
        {
            if (!ViewSonicPadConnectionIsOpen())
                return;

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionclosecoredrvStart);
            lock (SyncRoot)
            {
                ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicClosecoredrvconnectionfailed, 
                    (VS_Error) (ViewSonicTabletCoreDriver.Disconnect() > 0 ? 0 : -3));
                // Cleared only after CheckResult accepts the disconnect result, so a failed
                // disconnect leaves the flag set.
                connectionOpen = false;
            }
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionclosecoredrvSuccess);
        }

        /// <summary>
        /// Only disables time counting and does not disconnect the driver. Errors go to
        /// OnDeviceCommunicationError instead of being thrown.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionclosedeviceStart);

            lock (SyncRoot)
            {
                try
                {
                    VS_Error errorCode;
                    ViewSonicTabletCoreDriver.DisableTimecount(out errorCode);
                    ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicDisabletimecounterrorEx, errorCode);
                }
                catch (Exception exception)
                {
                    OnDeviceCommunicationError(exception);
                }
            }

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionclosedeviceEnd);
        }

        /// <summary>
        /// Scales the area from ExpectedImageSize coordinates to signature-area coordinates and
        /// rounds half up with Floor(v + 0.5). With a scale of 1000/800 = 1.25, a Left of 30 gives
        /// 37.5 + 0.5 = 38.
        /// </summary>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionmapclickableareaStart);

            var x = (int)Math.Floor(clickableArea.Area.Left * (deviceInformation.SignatureArea.Width / (float)ExpectedImageSize.Width) + 0.5f);
            var y = (int)Math.Floor(clickableArea.Area.Top * (deviceInformation.SignatureArea.Height / (float)ExpectedImageSize.Height) + 0.5f);
            var width = (int)Math.Floor(clickableArea.Area.Width * (deviceInformation.SignatureArea.Width / (float)ExpectedImageSize.Width) + 0.5f);
            var height = (int)Math.Floor(clickableArea.Area.Height * (deviceInformation.SignatureArea.Height / (float)ExpectedImageSize.Height) + 0.5f);

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicConnectionmapclickableareaSuccess);

            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Cancelling only stops signing, and a reset below only cancels, so all three end in
        /// DoPerformStopSigning.
        /// </summary>
        protected override void DoPerformCancel()
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicSigningcancelStart);
            DoPerformStopSigning();
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicSigningcancelEnd);
        }

        protected override void DoPerformReset()
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicSigningresetStart);
            DoPerformCancel();
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicSigningresetEnd);
        }

        /// <summary>
        /// The image is optional, and the handwriting on the pad is cleared either way. SetImage
        /// throws for an image that is too large or has no size.
        /// </summary>
        protected override void DoPerformShowInformation(Image informationImage)
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformshowinformationStart);

            if (informationImage != null)
            {
                SetImage(informationImage);
            }

            ViewSonicTabletCoreDriver.ClearWriting();

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformshowinformationSuccess);
        }

        /// <summary>
        /// Signing entry point. It delegates to the private overload with isConfirmationRequest
        /// false, under the shared lock.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformstartsigninginitializedeviceStart);

            // ReSharper disable once InconsistentlySynchronizedField
            lock (SyncRoot)
            {
                DoPerformStartSigningInitializeDevice(signingBackgroundImage, deviceInformation, false);
            }

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformstartsigninginitializedeviceSuccess);
        }

        /// <summary>
        /// Confirmation entry point. It uses the same setup as signing but without pen properties,
        /// and with inking mode 0 and no pressure capture.
        /// </summary>
        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformstartwaitingforconfirmationStart);

            // ReSharper disable once InconsistentlySynchronizedField
            lock (SyncRoot)
            {
                DoPerformStartSigningInitializeDevice(confirmationImage, deviceInformation, true);
            }

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformstartwaitingforconfirmationSuccess);
        }

        /// <summary>
        /// Order matters: clear the flags, end any running capture, show the background, set the
        /// pen for signing, set the handwriting area, set the inking mode, then begin capture.
        /// </summary>
        private void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, DeviceInformation deviceInformation, bool isConfirmationRequest)
        {
            // Both flags are reset before capture begins, so OnPenInput accepts samples of the new
            // session and does not report a lift left over from the previous one.
            penWasDown = false;
            signingFinished = false;

            try
            {
                DoPerformStopSigning();
                DoPerformShowInformation(signingBackgroundImage);

                if (!isConfirmationRequest)
                {
                    // The renderer's line width and color are sent to the pad, with the color
                    // converted to RGB565.
                    if (DeviceControl?.RealtimeSignatureRenderer != null)
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        SetPenProperties((uint) DeviceControl.RealtimeSignatureRenderer.LineWidth,
                            (uint) DeviceControl.RealtimeSignatureRenderer.PenColor.ConverToRgb565());
                    }
                }

                VS_Error errorCode;
                // Arguments go in the order Left, Bottom, Right, Top. For an area at Point.Empty
                // of 800 by 480, that is 0, 480, 800, 0.
                ViewSonicTabletCoreDriver.SetHandwritingArea(deviceInformation.SignatureArea.Left, deviceInformation.SignatureArea.Bottom,
                    deviceInformation.SignatureArea.Right, deviceInformation.SignatureArea.Top, out errorCode);

                // Confirmation uses inking mode 0, the same value DoPerformStopSigning sets, and
                // signing uses 1.
                ViewSonicTabletCoreDriver.SetInkingMode(isConfirmationRequest ? 0 : 1);
                // The pressure flag is true only for signing on a device that reported pressure
                // support.
                ViewSonicTabletCoreDriver.BeginCapture(!isConfirmationRequest && deviceInformation.Pressure.Supported, 0, out errorCode);
            }
            catch (Exception exception)
            {
                // Any failure during setup is reported through OnDeviceCommunicationError rather
                // than thrown.
                OnDeviceCommunicationError(exception);
            }
        }
        
        protected override void DoPerformStopSigning()
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformstopsigningStart);

            // ReSharper disable once InconsistentlySynchronizedField
            lock (SyncRoot)
            {
                try
                {
                    // EndCapture is skipped while State is PerformingConfirmation, but the inking
                    // mode is reset to 0 in every state.
                    if (State != States.PerformingConfirmation)
                    {
                        VS_Error errorCode;
                        ViewSonicTabletCoreDriver.EndCapture(out errorCode);
                        ViewSonicTabletCoreDriverException.CheckResult(Language.KeyIdSignatureDevicesViewsonicDoperformstopsigningEndcaptureerrorEx, errorCode);
                    }

                    ViewSonicTabletCoreDriver.SetInkingMode(0);
                }
                catch (Exception exception)
                {
                    OnDeviceCommunicationError(exception);
                }
            }

            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicDoperformstopsigningSuccess);
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicFinalizesignatureStart);

            // ReSharper disable once InconsistentlySynchronizedField
            lock (SyncRoot)
            {
                // Sets the tolerance used to group packets that share a bulk id into separate
                // timer times.
                var expectedTimeDeviationInMs = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
                var packetsResolved = SignatureDataProcessing.ResolveTimerTimesBulks(packets, expectedTimeDeviationInMs);

                // The plausibility check runs only when biometric data is captured. It checks the
                // resolved packets, and the container is built from the resolved packets too.
                if (CapturesBiometricData)
                {
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packetsResolved, false);
                }

                SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicFinalizesignatureSuccess);

                // The packets are converted from the resolved list, so the stored times are the
                // resolved ones, not the raw timer times.
                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packetsResolved, false),
                    Binding = binding
                };
            }
        }
        #endregion

        /// <summary>
        /// Falls back to a width of 1 when the driver returns no pen properties.
        /// </summary>
        public uint GetPenWidth()
        {
            var penProperties = GetPenProperties();

            if (penProperties == null)
                return 1;

            return penProperties.Value.Width;
        }

        public uint GetPenColorAsRGB565()
        {
            var penProperties = GetPenProperties();
            // Falls back to color 0 when the driver returns no pen properties.
            if (penProperties == null)
                return 0;

            return penProperties.Value.Color;
        }

        private ViewSonicTabletCoreDriver.VS_PENPROPERTIES? GetPenProperties()
        {
            lock (SyncRoot)
            {
                return ViewSonicTabletCoreDriver.GetPenProperties();
            }
        }

        private bool SetPenProperties(uint width, uint colorInRGB565Format)
        {
            lock (SyncRoot)
            {
                return ViewSonicTabletCoreDriver.SetPenProperties(width, colorInRGB565Format);
            }
        }

        /// <summary>Sets the width of the pen</summary>
        /// <param name="penWidth">The penWidth to set</param>
        public bool SetPenWidth(uint penWidth)
        {
            // Reads the current color and then writes both values. The read and the write take the
            // lock separately, so the pair is not one locked step.
            return SetPenProperties(penWidth, GetPenColorAsRGB565());
        }

        /// <summary>Sets the pen color</summary>
        /// <param name="rgb565">The pen color formatted as rgb565</param>
        public bool SetPenColor(uint rgb565)
        {
            // Keeps the current width, read from the driver, and replaces only the color.
            return SetPenProperties(GetPenWidth(), rgb565);
        }

        /// <summary>
        ///     Display an image on the tablet background. The full RGB colour range is available, but the image
        ///     is converted to 65,536 colours, dithered to simulate 16 million colours if possible.
        ///     The whole of the tablet screen is available for displaying the image.
        /// </summary>
        /// <param name="image">an image to be displayed on the screen of the tablet; it is transferred in png format</param>
        /// <returns>true if the method succeeds or false if an error occurs</returns>
        public bool SetImage(Image image)
        {
            lock (SyncRoot)
            {
                // Validation runs before any driver call. The image may be smaller than
                // ExpectedImageSize but not larger in either dimension.
                if (image == null)
                    throw new ArgumentNullException(nameof(image));
                if (image.Width <= 0)
                    throw new ArgumentException(Language.KeyIdSignatureImageWidthLessThanOrEqualToZero);
                if (image.Height <= 0)
                    throw new ArgumentException(Language.KeyIdSignatureImageHeightLessThanOrEqualToZero);
                if (image.Width > ExpectedImageSize.Width)
                    throw new ArgumentException(Language.KeyIdSignatureImageWidthIsLargerThanSupportedSignatureDeviceWidth);
                if (image.Height > ExpectedImageSize.Height)
                    throw new ArgumentException(Language.KeyIdSignatureImageHeightIsLargerThanSupportedSignatureDeviceHeight);

                using (var ms = new MemoryStream())
                {
                    // The image is encoded as PNG in memory and its bytes are handed to the
                    // driver; a false result is logged and returned.
                    image.Save(ms, ImageFormat.Png);

                    var result = ViewSonicTabletCoreDriver.SetnoZImage(ms.ToArray());
                    if (!result)
                    {
                        SdkLogging.Log(Language.KeyIdSignatureDevicesViewsonicGetcoredrvfailed);
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// requests the video data to be loaded by the coreDriver.
        /// It must be called before the first <see cref="ViewSonicPadOpenConnection"/> in order to provide valid MP4 file data.
        /// </summary>
        /// <param name="data">The raw mp4 file bytes</param>
        /// <param name="progressCallBack">callback for events per video frame - may be used to show the video as it is streamed</param>
        public bool VideoLoad(byte[] data, ViewSonicTabletCoreDriver.VSProgressCallBack progressCallBack)
        {
            lock (SyncRoot)
            {
                // Null data returns false without calling the driver.
                return data != null ? ViewSonicTabletCoreDriver.VideoLoad(data, progressCallBack) : false;
            }
        }

        /// <summary>
        /// Plays the video previously loaded by <see cref="VideoLoad"/>.
        /// </summary>
        public bool VideoPlay()
        {
            lock (SyncRoot)
            {
                return ViewSonicTabletCoreDriver.VideoPlay();
            }
        }

        /// <summary>
        /// Pauses the video playback.
        /// </summary>
        public bool VideoPause()
        {
            lock (SyncRoot)
            {
                return ViewSonicTabletCoreDriver.VideoPause();
            }
        }

        /// <summary>
        /// Stops the video playback.
        /// </summary>
        public bool VideoStop()
        {
            lock (SyncRoot)
            {
                return ViewSonicTabletCoreDriver.VideoStop();
            }
        }

        /// <summary>
        /// Clears the video cache of CoreDriver.
        /// </summary>
        public bool VideoClear()
        {
            lock (SyncRoot)
            {
                return ViewSonicTabletCoreDriver.VideoClear();
            }
        }

        /// <summary>
        /// Determine if the video is currently playing
        /// </summary>
        public bool IsVideoPlaying()
        {
            lock (SyncRoot)
            {
                return ViewSonicTabletCoreDriver.IsVideoPlaying();
            }
        }

        /// <summary>
        /// returns the height and width of a device defined by it's device type enum
        /// </summary>
        /// <param name="vsDeviceType"></param>
        /// <returns></returns>
        public static Size GetDeviceScreenSize(ViewSonicDeviceType vsDeviceType)
        {
            // All three supported types report 800 by 480; any other value throws
            // NotSupportedException, which also makes the constructor fail.
            if (vsDeviceType == ViewSonicDeviceType.NT5010 || vsDeviceType == ViewSonicDeviceType.PD0521 || vsDeviceType == ViewSonicDeviceType.PD0524)
            {
                return new Size(800, 480);
            }

            throw new NotSupportedException(string.Format(Language.KeyIdSignatureDevicesViewsonicNotsupporteddevicevalue, vsDeviceType));
        }
    }
}
