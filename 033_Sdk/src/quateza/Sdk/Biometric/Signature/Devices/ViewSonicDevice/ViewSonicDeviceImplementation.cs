/*
 * Drives a signature pad through the tablet driver wrapper and turns its pen callbacks into raw
 * signature packets for the event-driven base class. A connection is opened either directly
 * through ViewSonicPadOpenConnection or by the base class calling DoConnectionOpen, which reads
 * the device UID and capabilities, fills DeviceInformation and registers the pen callback last.
 * Signing and confirmation both go through StartWaitingForConfirmation: stop any running capture,
 * show the background image, set pen properties, handwriting area and inking mode, then begin
 * capture. One static lock, shared by every instance, serializes most driver calls; pen property,
 * image and video members are thin locked wrappers. When a pen event lands on a clickable area,
 * capture stops, the connection closes and the area's click handler runs on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.ExceptionMessages;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.ImageProcessing;
using Math = System.Math;
using Thread = System.Threading.Thread;
using ThreadStart = System.Threading.ThreadStart;

namespace quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice
{
    public class ViewSonicDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationViewSonicPadExtension
    {
        /// <summary>
        /// Fixed at construction and used to choose the identifier, the friendly name and the
        /// fallback screen size.
        /// </summary>
        private readonly ViewSonicDeviceType _viewSonicDeviceType;
        /// <summary>
        /// Holds the callback delegate in a field, so the same instance registered with the driver
        /// in DoConnectionOpen stays referenced for this object's lifetime and is not a temporary
        /// created at the call.
        /// </summary>
        private readonly ViewSonicTabletCoreDriver.VSCallBack _vsCallBack;
        /// <summary>
        /// Static, so calls from every instance of this class are serialized against one another.
        /// C# lock is reentrant, so nested locking on the same thread, such as
        /// StartWaitingForConfirmation calling DoPerformStopSigning, does not deadlock.
        /// </summary>
        private static readonly object LOCK = new();

        /// <summary>
        /// Set to true only after a connect call has passed its result check.
        /// ViewSonicPadConnectionIsOpen also asks the driver before reporting true.
        /// </summary>
        private bool _isConnected;

        /// <summary>
        /// Records whether the previous pen event had pressure, so that the first zero-pressure
        /// event after a stroke triggers one full refresh.
        /// </summary>
        private bool _performDeviceRefreshOnNextPenEvent;

        /// <summary>
        /// Set when a clickable area is hit, so later callbacks return at once while teardown runs.
        /// StartWaitingForConfirmation clears it.
        /// </summary>
        private bool _isStopping;

        /// <summary>
        /// The base constructor receives the size from GetDeviceScreenSize, so an unsupported
        /// device type throws NotSupportedException before the body runs.
        /// </summary>
        public ViewSonicDeviceImplementation(DeviceControl deviceControl, ViewSonicDeviceType vsDeviceType)
            : base(deviceControl, GetDeviceScreenSize(vsDeviceType), false)
        {
            _viewSonicDeviceType = vsDeviceType;
            _vsCallBack = VsCallBack;
        }

        #region DeviceImplementation

        public override bool IsScreenDevice => false;

        /// <summary>
        /// Read lazily, so an unknown device type throws only when this property is accessed and
        /// not at construction.
        /// </summary>
        public override string UniqueDeviceTypeIdentifier =>
            _viewSonicDeviceType switch
            {
                ViewSonicDeviceType.NT5010 => Biometric.Signature.Devices.Detector.WellKnownDevices.QuatevioNT5010.UniqueDeviceTypeIdentifier,
                ViewSonicDeviceType.PD0521 => Biometric.Signature.Devices.Detector.WellKnownDevices.ViewSonicPD0521.UniqueDeviceTypeIdentifier,
                ViewSonicDeviceType.PD0524 => Biometric.Signature.Devices.Detector.WellKnownDevices.ViewSonicPD0524.UniqueDeviceTypeIdentifier,
                _ => throw new NotSupportedException(string.Format(MesExceptionMessages.UnknownDeviceType, _viewSonicDeviceType))
            };

        public override string FriendlyName =>
            _viewSonicDeviceType switch
            {
                ViewSonicDeviceType.NT5010 => Biometric.Signature.Devices.Detector.WellKnownDevices.QuatevioNT5010.FriendlyName,
                ViewSonicDeviceType.PD0521 => Biometric.Signature.Devices.Detector.WellKnownDevices.ViewSonicPD0521.FriendlyName,
                ViewSonicDeviceType.PD0524 => Biometric.Signature.Devices.Detector.WellKnownDevices.ViewSonicPD0524.FriendlyName,
                _ => throw new NotSupportedException(string.Format(MesExceptionMessages.UnknownDeviceType, _viewSonicDeviceType))
            };

        /// <summary>
        /// Handles every pen event from the driver. It returns true on every path, and all
        /// exceptions inside the try are swallowed, so nothing propagates back into the driver.
        /// </summary>
        private bool VsCallBack(ViewSonicTabletCoreDriver.VS_PENINPUT pPenInput, IntPtr pTag)
        {
            if (_isStopping)
            {
                return true;
            }

            try
            {
                ClickableArea clickedClickableArea = null;
                // The device time is always 0. Timing comes from the host through GetTimestamp and
                // GetBulkId and is resolved later in FinalizeAndCheckSignature. Pressure is
                // narrowed to short.
                AddSignaturePacketsEventDriven(new[]
                {
                    new RawSignaturePacket
                    {
                        X = pPenInput.X,
                        Y = pPenInput.Y,
                        Pressure = (short)pPenInput.Pressure,
                        BulkId = GetBulkId(),
                        DeviceTime = 0,
                        TimerTime = GetTimestamp()
                    }
                }, out clickedClickableArea);

                // Example for the pressures 0, 120, 80, 0, 0 after a fresh start: no refresh,
                // refresh(false), refresh(false), refresh(true), no refresh. The full refresh
                // fires once per pen lift because the flag is then rewritten to false.
                if (pPenInput.Pressure > 0)
                {
                    RefreshDeviceControl(false);
                }
                else if (_performDeviceRefreshOnNextPenEvent)
                {
                    RefreshDeviceControl(true);
                }

                //interestingly, on prepare confirmation, e.g. a ClickableArea signing procedure the first event comes with a pressure of 0, although it is a pen down. The subsequent event has the correct pressure. 
                //for that reason this info is re-written on each occurrence to enable subsequent pen down events to base on the right decision
                _performDeviceRefreshOnNextPenEvent = pPenInput.Pressure > 0;

                // The base reported a hit on a clickable area. _isStopping is set first so that
                // events arriving during teardown are ignored. The try covers only the close and
                // the thread start, because DoPerformStopSigning routes its own errors to
                // OnDeviceCommunicationError.
                if (clickedClickableArea != null)
                {
                    _isStopping = true;
                    DoPerformStopSigning();
                    try
                    {
                        ConnectionClose();
                        // Running the handler on its own thread lets this callback return without
                        // waiting for it. IsBackground means the thread does not keep the process
                        // alive.
                        var clickedClickableAreaFiredThread = new Thread(() => clickedClickableArea.OnClickedEvent()) { IsBackground = true };
                        clickedClickableAreaFiredThread.Start();
                    }
                    catch (Exception ex)
                    {
                        SdkLogging.Log($"Caught an exception on ClickableArea fired thread execution: {GetType().FullName}: {ex}");
                    }
                }
            }
            //catch all exceptions and ignore them -> API return value is unsupported
            catch
            { }

            return true;
        }


        /// <summary>
        /// Does nothing if a connection is already open. Connects by UID when deviceUid is given
        /// and by port otherwise. Missing arguments default to IntPtr.Zero and 0. The driver's
        /// boolean result is mapped to eOK or eERROR for CheckResult.
        /// </summary>
        public void ViewSonicPadOpenConnection(IntPtr? hwnd = null, int? nPort = null, int? deviceId = null, uint? deviceUid = null)
        {
            if (ViewSonicPadConnectionIsOpen())
            {
                return;
            }

            SdkLogging.Log(MesDriverOperationFunctionNames.OpenConnection);

            lock (LOCK)
            {
                // Cleared before the attempt, so a connect that throws in CheckResult leaves the
                // instance marked as not connected.
                _isConnected = false;
                if (deviceUid.HasValue)
                {
                    ViewSonicTabletCoreDriverException.CheckResult(MesDriverOperationFunctionNames.ConnectByUid,
                        ViewSonicTabletCoreDriver.ConnectByUid(hwnd ?? IntPtr.Zero,
                            nPort ?? 0, deviceId ?? 0, deviceUid.Value)
                            ? VS_Error.eOK
                            : VS_Error.eERROR);
                }
                else
                {
                    ViewSonicTabletCoreDriverException.CheckResult(MesDriverOperationFunctionNames.Connect,
                        ViewSonicTabletCoreDriver.Connect(hwnd ?? IntPtr.Zero,
                            nPort ?? 0)
                            ? VS_Error.eOK
                            : VS_Error.eERROR);
                }

                _isConnected = true;
            }

            SdkLogging.Log(MesDriverOperationFunctionNames.OpenConnectionSucceeded);
        }

        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoConnectionOpen);

            lock (LOCK)
            {
                // The UID becomes both the device identifier and part of the display name built
                // from FmtConnectedTo.
                var deviceUid = ViewSonicTabletCoreDriver.GetUID();

                deviceInformation.General.Name = string.Format(FmtConnectedTo, FriendlyName, deviceUid);
                deviceInformation.General.DeviceIdentifier = deviceUid.ToString();
                deviceInformation.General.DeviceVersion = string.Empty;

                //check capabilities
                var capabilities = ViewSonicTabletCoreDriver.GetCapabilities();
                // Null capabilities or a GotCapabilities value below 1 are mapped to eERROR. The
                // null-coalescing reads below still give 0 in that case.
                ViewSonicTabletCoreDriverException.CheckResult(MesDriverOperationFunctionNames.GetDeviceCapabilities,
                    (capabilities?.GotCapabilities ?? 0) >= 1
                    ? VS_Error.eOK
                    : VS_Error.eERROR);

                deviceInformation.Pressure.Minimum = 0;
                // Pressure counts as supported only when the reported maximum is above 0. A
                // missing maximum gives 0 and therefore no pressure support.
                deviceInformation.Pressure.Maximum = (short)(capabilities?.MaxPressure ?? 0);
                deviceInformation.Pressure.Supported = deviceInformation.Pressure.Maximum > deviceInformation.Pressure.Minimum;
                deviceInformation.Pressure.AirmovesSupported = true;

                // A failure to enable timer timestamps does not stop the connection. Only
                // ViewSonicTabletCoreDriverException is caught here, and it marks time as
                // unsupported.
                try
                {
                    deviceInformation.Time.Supported = ViewSonicTabletCoreDriver.EnableTimecount(out VS_Error err);
                    ViewSonicTabletCoreDriverException.CheckResult(MesDriverOperationFunctionNames.EnableTimerTimestamps, err);
                }
                catch (ViewSonicTabletCoreDriverException)
                {
                    deviceInformation.Time.Supported = false;
                }

                deviceInformation.Time.FixedSamplingRate = true;
                // FinalizeAndCheckSignature uses this rate to estimate the step between timer
                // values: 1000 / 150 ms, which comes to 6 if the property has an integer type.
                deviceInformation.Time.SamplingRatePointsPerSecond = 150;
                deviceInformation.Time.TimeSupportDuringAirmoves = true;

                // Size.IsEmpty is true only when both dimensions are 0. So MaxX 0 with MaxY 600
                // keeps (0, 600), while 0 and 0 fall back to 800 x 480 from GetDeviceScreenSize.
                // The physical size uses the same fallback values.
                var signatureAreaSize = new Size(capabilities?.MaxX ?? 0, capabilities?.MaxY ?? 0);
                var physicalSizeInMetricUnit = new Size(capabilities?.LcdWidth ?? 0, capabilities?.LcdHeight ?? 0);

                deviceInformation.SignatureArea.Location = Point.Empty;
                deviceInformation.SignatureArea.Size = !signatureAreaSize.IsEmpty ? signatureAreaSize : GetDeviceScreenSize(_viewSonicDeviceType);

                deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Millimeters;
                deviceInformation.PhysicalSizeInMetricUnit = !physicalSizeInMetricUnit.IsEmpty ? physicalSizeInMetricUnit : GetDeviceScreenSize(_viewSonicDeviceType);

                //init callback the last thing to do
                ViewSonicTabletCoreDriverException.CheckResult(MesDriverOperationFunctionNames.InitCallback,
                    ViewSonicTabletCoreDriver.onCDllCallback_ext(_vsCallBack, IntPtr.Zero) > 0
                    ? VS_Error.eOK
                    : VS_Error.eFAIL);
            }

            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoConnectionOpenSucceeded);
        }

        /// <summary>
        /// Reports open only when the local flag is set and the driver also reports a connection.
        /// The driver is not queried while the flag is false.
        /// </summary>
        public bool ViewSonicPadConnectionIsOpen()
        {
            lock (LOCK)
            {
                if (_isConnected)
                {
                    return ViewSonicTabletCoreDriver.IsConnected();
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing when no connection is open. If CheckResult throws on the Disconnect result,
        /// _isConnected stays true.
        /// </summary>
        public void ViewSonicPadCloseConnection()
        {
            if (!ViewSonicPadConnectionIsOpen())
            {
                return;
            }

            SdkLogging.Log(MesDriverOperationFunctionNames.CloseConnection);

            lock (LOCK)
            {
                ViewSonicTabletCoreDriverException.CheckResult(MesDriverOperationFunctionNames.Disconnect,
                    ViewSonicTabletCoreDriver.Disconnect() > 0
                    ? VS_Error.eOK
                    : VS_Error.eERROR);
                _isConnected = false;
            }

            SdkLogging.Log(MesDriverOperationFunctionNames.CloseConnectionSucceeded);
        }

        /// <summary>
        /// Only turns timer timestamps off and does not disconnect. Errors go to
        /// OnDeviceCommunicationError rather than to the caller.
        /// </summary>
        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoConnectionCloseDevice);

            lock (LOCK)
            {
                try
                {
                    ViewSonicTabletCoreDriver.DisableTimecount(out VS_Error err);
                    ViewSonicTabletCoreDriverException.CheckResult(nameof(ViewSonicTabletCoreDriver.DisableTimecount), err);
                }
                catch (Exception ex)
                {
                    OnDeviceCommunicationError(ex);
                }
            }

            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoConnectionCloseDeviceSucceeded);
        }

        /// <summary>
        /// Scales the area from ExpectedImageSize coordinates to SignatureArea coordinates and
        /// rounds half up through Floor(v + 0.5). Example with a ratio of 1.25: a left of 10 gives
        /// 12.5 + 0.5, so 13, and a width of 4 gives exactly 5.
        /// </summary>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation,
            ClickableArea clickableArea)
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoMapClickableAreaToDeviceCoordinates);
            var x = (int)Math.Floor(clickableArea.Area.Left *
                          ((float)deviceInformation.SignatureArea.Width / ExpectedImageSize.Width) + 0.5f);
            var y = (int)Math.Floor(clickableArea.Area.Top *
                          ((float)deviceInformation.SignatureArea.Height / ExpectedImageSize.Height) + 0.5f);

            var width = (int)Math.Floor(clickableArea.Area.Width *
                             ((float)deviceInformation.SignatureArea.Width / ExpectedImageSize.Width) + 0.5f);
            var height = (int)Math.Floor(clickableArea.Area.Height *
                              ((float)deviceInformation.SignatureArea.Height / ExpectedImageSize.Height) + 0.5f);

            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoMapClickableAreaToDeviceCoordinatesSucceeded);
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Cancel only stops capture and inking. Reset below just delegates to cancel.
        /// </summary>
        protected override void DoPerformCancel()
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformCancel);

            DoPerformStopSigning();

            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformCancelSucceeded);
        }

        protected override void DoPerformReset()
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformReset);

            DoPerformCancel();

            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformResetSucceeded);
        }

        /// <summary>
        /// The image is uploaded only when one is given, and existing ink is cleared in both cases.
        /// Invalid image sizes throw from SetImage.
        /// </summary>
        protected override void DoPerformShowInformation(Image informationImage)
        {
            SdkLogging.Log(MesDriverOperationFunctionNames.ShowInformation);

            if (informationImage != null)
            {
                SetImage(informationImage);
            }

            ViewSonicTabletCoreDriver.ClearWriting();

            SdkLogging.Log(MesDriverOperationFunctionNames.ShowInformationSucceeded);
        }

        /// <summary>
        /// Runs the same setup as confirmation, but with inking and pen properties enabled. The
        /// timeout refs are left unchanged.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding,
            DeviceInformation deviceInformation)
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformStartSigningInitializeDevice);

            lock (LOCK)
            {
                StartWaitingForConfirmation(signingBackgroundImage, deviceInformation);
            }

            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformStartSigningInitializeDeviceSucceeded);
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage,
            uint noUserInteractionTimeoutInMilliseconds,
            DeviceInformation deviceInformation)
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformStartWaitingForConfirmation);

            lock (LOCK)
            {
                StartWaitingForConfirmation(confirmationImage, deviceInformation, true);
            }


            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformStartWaitingForConfirmationSucceeded);
        }

        /// <summary>
        /// The order matters: capture is stopped before the new image is shown, and the handwriting
        /// area and inking mode are set before BeginCapture. Pressure is captured only while
        /// signing and only if the device supports it. Any exception goes to
        /// OnDeviceCommunicationError instead of propagating.
        /// </summary>
        private void StartWaitingForConfirmation(Image image, DeviceInformation deviceInformation, bool isConfirmAction = false)
        {
            _isStopping = false;
            _performDeviceRefreshOnNextPenEvent = false;
            try
            {
                DoPerformStopSigning();
                DoPerformShowInformation(image);

                // Pen properties come from the realtime renderer only while signing, never in
                // confirmation mode. The line width is cast to uint and the color is converted to
                // RGB 565.
                if (!isConfirmAction && DeviceControl?.RealtimeSignatureRenderer != null)
                {
                    ViewPadSetPenProperties((uint)DeviceControl.RealtimeSignatureRenderer.LineWidth, DeviceControl.RealtimeSignatureRenderer.PenColor.ConverToRgb565());
                }

                // The arguments go in the order left, bottom, right, top. An area at (0, 0) of 800
                // x 480 passes 0, 480, 800, 0.
                ViewSonicTabletCoreDriver.SetHandwritingArea(deviceInformation.SignatureArea.Left,
                    deviceInformation.SignatureArea.Bottom, deviceInformation.SignatureArea.Right,
                    deviceInformation.SignatureArea.Top,
                    out VS_Error errSetHandwritingArea);

                // Inking mode 1 draws the pen trace while signing. Mode 0 is used for confirmation
                // taps.
                ViewSonicTabletCoreDriver.SetInkingMode(isConfirmAction ? 0 : 1);
                ViewSonicTabletCoreDriver.BeginCapture(!isConfirmAction && deviceInformation.Pressure.Supported, 0, out VS_Error errBeginCapture);
            }
            catch (Exception ex)
            {
                OnDeviceCommunicationError(ex);
            }
        }

        /// <summary>
        /// Also called at the start of each capture and on a clickable-area hit. EndCapture is
        /// skipped while the state is PerformingConfirmation, but inking is always switched off.
        /// </summary>
        protected override void DoPerformStopSigning()
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformStopSigning);

            lock (LOCK)
            {
                try
                {
                    if (State != States.PerformingConfirmation)
                    {
                        ViewSonicTabletCoreDriver.EndCapture(out VS_Error errEndCapture);
                        ViewSonicTabletCoreDriverException.CheckResult(MesDriverOperationFunctionNames.EndCapture, errEndCapture);
                    }
                    ViewSonicTabletCoreDriver.SetInkingMode(0);
                }
                catch (Exception ex)
                {
                    OnDeviceCommunicationError(ex);
                }
            }

            SdkLogging.Log(MesDeviceImplementationFunctionNames.DoPerformStopSigningSucceeded);
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            SdkLogging.Log(MesDeviceImplementationFunctionNames.FinalizeAndCheckSignature);

            lock (LOCK)
            {
                // Packets carry host timer times grouped by bulk ID, and this step length lets
                // ResolveTimerTimesBulks spread the times of one bulk.
                var estimatedTimeStepLength = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;
                var processedPackets = SignatureDataProcessing.ResolveTimerTimesBulks(packets, estimatedTimeStepLength);

                //check signature plausibility
                if (CapturesBiometricData)
                {
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, processedPackets, false);
                }

                SdkLogging.Log(MesDeviceImplementationFunctionNames.FinalizeAndCheckSignatureSucceeded);
                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(processedPackets, false),
                    Binding = binding
                };
            }
        }

        #endregion DeviceImplementation

        #region Pen Properties

        /// <summary>
        /// Reads the current pen properties from the driver under the lock. A null result means no
        /// properties were returned.
        /// </summary>
        private ViewSonicTabletCoreDriver.VS_PENPROPERTIES? GetPenPropertiesDuplicate()
        {
            lock (LOCK)
            {
                return ViewSonicTabletCoreDriver.GetPenProperties();
            }
        }

        /// <summary>
        /// Returns the thickness of displayed signature
        /// </summary>
        /// <returns>The thickness of displayed signature</returns>
        public uint GetPenWidth()
        {
            var currentPenProperties = GetPenPropertiesDuplicate();

            // Falls back to width 1 when the driver returns no properties.
            return currentPenProperties?.Width ?? 1;
        }

        /// <summary>
        /// Returns the color of displayed signature in RGB 565
        /// </summary>
        public uint GetPenColorAsRGB565()
        {
            var currentPenProperties = GetPenPropertiesDuplicate();

            // Falls back to color 0 when the driver returns no properties.
            return currentPenProperties?.Color ?? 0;
        }

        private bool ViewPadSetPenProperties(uint penWidth, uint colorRgb565)
        {
            lock (LOCK)
            {
                return ViewSonicTabletCoreDriver.SetPenProperties(penWidth, colorRgb565);
            }
        }

        /// <summary>
        /// The driver sets width and color together, so the current color is read first and sent
        /// back unchanged. SetPenColor does the same with the width.
        /// </summary>
        public bool SetPenWidth(uint penWidth)
        {
            return ViewPadSetPenProperties(penWidth, GetPenColorAsRGB565());

        }

        public bool SetPenColor(uint rgb565)
        {
            return ViewPadSetPenProperties(GetPenWidth(), rgb565);
        }

        #endregion Pen Properties

        #region Signature Image

        /// <summary>
        /// Validation runs in this order: null, then width and height at least 1, then neither
        /// larger than ExpectedImageSize. The image is then sent as PNG bytes, and the driver's
        /// result is returned, with a log entry when it fails.
        /// </summary>
        public bool SetImage(Image image)
        {
            lock (LOCK)
            {
                if (image == null)
                    throw new ArgumentNullException(MesArgumentExceptionMessages.ImageNull);

                if (image.Width <= 0)
                    throw new ArgumentException(MesArgumentExceptionMessages.ImageWidthSmaller1);

                if (image.Height <= 0)
                    throw new ArgumentException(MesArgumentExceptionMessages.ImageHeightSmaller1);

                if (image.Width > ExpectedImageSize.Width)
                    throw new ArgumentException(MesArgumentExceptionMessages.ImageWidthTooBig);

                if (image.Height > ExpectedImageSize.Height)
                    throw new ArgumentException(MesArgumentExceptionMessages.ImageHeightTooBig);

                using (var sm = new System.IO.MemoryStream())
                {
                    image.Save(sm, System.Drawing.Imaging.ImageFormat.Png);
                    var success = ViewSonicTabletCoreDriver.SetnoZImage(sm.ToArray());
                    if (!success)
                    {
                        SdkLogging.Log(MesDriverOperaionExceptionMessages.NoZImage);
                    }

                    return success;
                }
            }
        }

        #endregion Signature Image

        #region Video

        /// <summary>
        /// Loads video from data.
        /// </summary>
        /// <param name="data">Video data</param>
        /// <param name="progressCallBack">Callback to notify the user about progress.</param>
        public bool VideoLoad(byte[] data, ViewSonicTabletCoreDriver.VSProgressCallBack progressCallBack)
        {
            lock (LOCK)
            {
                // Null data returns false without calling the driver.
                if (data != null)
                {
                    return ViewSonicTabletCoreDriver.VideoLoad(data, progressCallBack);
                }

                return false;
            }
        }

        /// <summary>
        /// Start to play video.
        /// </summary>
        public bool VideoPlay()
        {
            lock (LOCK)
            {
                return ViewSonicTabletCoreDriver.VideoPlay();
            }
        }

        /// <summary>
        /// Pause video.
        /// </summary>
        public bool VideoPause()
        {
            lock (LOCK)
            {
                return ViewSonicTabletCoreDriver.VideoPause();
            }
        }

        /// <summary>
        /// Stop playing video.
        /// </summary>
        public bool VideoStop()
        {
            lock (LOCK)
            {
                return ViewSonicTabletCoreDriver.VideoStop();
            }
        }

        /// <summary>
        /// Clear current video.
        /// </summary>
        public bool VideoClear()
        {
            lock (LOCK)
            {
                return ViewSonicTabletCoreDriver.VideoClear();
            }
        }

        /// <summary>
        /// Check if video is playing. Please note that paused is not playing.
        /// </summary>
        public bool IsVideoPlaying()
        {
            lock (LOCK)
            {
                return ViewSonicTabletCoreDriver.IsVideoPlaying();
            }
        }

        #endregion Video

        #region Helper Methods

        /// <summary>
        /// Every supported device type maps to 800 x 480. The constructor uses it, and
        /// DoConnectionOpen uses it as the fallback when the driver reports empty sizes.
        /// </summary>
        public static Size GetDeviceScreenSize(ViewSonicDeviceType vsDeviceType) =>
            vsDeviceType switch
            {
                ViewSonicDeviceType.NT5010 or ViewSonicDeviceType.PD0521 or ViewSonicDeviceType.PD0524 => new Size(800, 480),
                _ => throw new NotSupportedException(string.Format(MesExceptionMessages.UnknownDeviceType, vsDeviceType)),
            };

        #endregion Helper Methods
    }
}
