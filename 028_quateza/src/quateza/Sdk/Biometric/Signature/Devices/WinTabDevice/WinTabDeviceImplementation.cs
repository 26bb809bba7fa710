/*
 * Drives a WinTab pen tablet or pen display as a signature capture device on top of the threaded
 * device base class. A constructor fixes the device identity, either from detected well-known
 * devices or from explicit arguments. DoConnectionOpen then fills the DeviceInformation, reads the
 * logical context and pressure maximum, builds the clickable rectangle and pins the packet buffer.
 * Starting signing or confirmation captures the window handles and opens the WinTab context, after
 * which GetSignaturePacketsFromDevice drains queued packets into RawSignaturePacket lists. For
 * screen devices, pen packets outside the clickable rectangle become cursor moves and left-button
 * events instead of signature points. FinalizeAndCheckSignature builds the result with fallbacks,
 * and cancel or stop closes the context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice.Native;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
    public class WinTabDeviceImplementation : DeviceImplementationThreadDriven
    {
        /// <summary>
        /// Receive buffer for WTPacketsGet; its length caps how many packets one read returns, and
        /// DoConnectionOpen pins it so native code can write into it at a fixed address.
        /// </summary>
        private readonly WinTabWrapper.Packet[] _packets = new WinTabWrapper.Packet[42];

        private readonly Control _deviceControl;
        /// <summary>
        /// Window handles captured when signing or confirmation starts; the packet reader uses
        /// these stored handles for its coordinate transforms rather than going through the
        /// control.
        /// </summary>
        private IntPtr _deviceHwnd;
        private IntPtr _parentWindowHwnd;
        /// <summary>
        /// Logical context used to open the WinTab context; DoConnectionOpen replaces it, and its
        /// output origin and extents drive the coordinate mapping in the packet reader.
        /// </summary>
        private WinTabWrapper.LogContext _currentLc;
        /// <summary>
        /// Bottom edge of the context output (OutOrgY + OutExtY), used to flip Y for screen
        /// devices.
        /// </summary>
        private int _maxY;

        /// <summary>
        /// Zero means no context is open; the top-most helpers and the close path return early in
        /// that case.
        /// </summary>
        private IntPtr _wintabContext;

        private readonly string _monitorFriendlyName;
        /// <summary>
        /// Physical size supplied by a matched screen device entry; when set, it replaces the size
        /// computed from the axis information.
        /// </summary>
        private readonly Size? _overridePhysicalSize;

        private GCHandle _packetsHandle;
        /// <summary>
        /// Pressure maximum read in DoConnectionOpen; a reported pressure of exactly one more is
        /// clamped to it.
        /// </summary>
        private short _maxZ;
        private bool _isScreenDevice;
        /// <summary>
        /// Passed to WinTabGetSigningContext; only the detecting constructor can set it.
        /// </summary>
        private readonly bool _keepWintabContextTopMost;
        private readonly string _friendlyName;

        /// <summary>
        /// Signature area shrunk by one unit on each side; screen packets inside it are recorded,
        /// and all others drive the mouse.
        /// </summary>
        private Rectangle _clickableAreaInDeviceCoordinates;
        /// <summary>
        /// Pen state kept across reads for screen devices: set while the pen is inside the
        /// clickable rectangle, and used to append a closing zero-pressure packet at the last
        /// inside position once the pen leaves.
        /// </summary>
        private bool _constraintWasHit;
        private int _lastX;
        private int _lastY;
        private byte _lastBulkId;
        private long _lastTimerTime;
        private long _lastDeviceTime;
        /// <summary>
        /// True after a synthesized left-button down outside the clickable rectangle, so a
        /// continued press does not send another down.
        /// </summary>
        private bool _isCurrentlyDown;

        /// <summary>
        /// Scans the detected well-known devices and adopts the first WinTab or WinTabScreen entry
        /// that equals the preferred device, or the first of either kind when no preference is
        /// given. A preference of another type never matches that kind's branch. If nothing
        /// matches, the defaults set below remain: a screen device named "WinTab Device" with no
        /// monitor name.
        /// </summary>
        public WinTabDeviceImplementation(DeviceControl deviceControl, WellKnownDevice wellKnownDevice = null)
            : base(deviceControl, Size.Empty, false, 1, 10)
        {
            if (deviceControl == null) throw new ArgumentNullException("deviceControl");
            this._deviceControl = deviceControl;

            _friendlyName = "WinTab Device";
            _currentLc = new WinTabWrapper.LogContext();
            _monitorFriendlyName = null;
            _isScreenDevice = true;

            // try to find device
            foreach (var device in DeviceDetector.DetectWellKnownHidDevices(null))
            {
                if (device.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.WinTab)
                {
                    var preferredWinTabDevice = wellKnownDevice as WellKnownWinTabDevice;
                    if (wellKnownDevice == null || (preferredWinTabDevice != null && preferredWinTabDevice.Equals(device.WellKnownDevice)))
                    {
                        _isScreenDevice = false;
                        _friendlyName = device.WellKnownDevice.FriendlyName;
                        _monitorFriendlyName = device.WellKnownDevice.FriendlyName;
                        // Top-most handling is enabled only when the device's VID equals the
                        // literal here, compared ignoring case.
                        _keepWintabContextTopMost = "wacom".Equals(device.WellKnownDevice.GetVid(), StringComparison.InvariantCultureIgnoreCase);
                        return;
                    }
                }

                if (device.WellKnownDevice.GetWellKnownDeviceType() == WellKnownDeviceType.WinTabScreen)
                {
                    var preferredWinTabScreenDevice = wellKnownDevice as WellKnownWinTabScreenDevice;
                    if (wellKnownDevice == null || (preferredWinTabScreenDevice != null && preferredWinTabScreenDevice.Equals(device.WellKnownDevice)))
                    {
                        _isScreenDevice = true;
                        _friendlyName = device.WellKnownDevice.FriendlyName;
                        _monitorFriendlyName = device.WellKnownDevice.FriendlyName;
                        _overridePhysicalSize = (device.WellKnownDevice as WellKnownWinTabScreenDevice)?.OverridePhysicalSize;
                        _keepWintabContextTopMost = "wacom".Equals(device.WellKnownDevice.GetVid(), StringComparison.InvariantCultureIgnoreCase);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the identity directly from the arguments without device detection. A blank name
        /// becomes "WinTabScreen" or "WinTab", and top-most handling and the physical size override
        /// stay off.
        /// </summary>
        public WinTabDeviceImplementation(DeviceControl deviceControl, bool isScreen, string friendlyName)
            : base(deviceControl, Size.Empty, false, 1, 10)
        {
            if (deviceControl == null) throw new ArgumentNullException("deviceControl");

            if (string.IsNullOrWhiteSpace(friendlyName))
            {
                friendlyName = isScreen ? "WinTabScreen" : "WinTab";
            }

            this._deviceControl = deviceControl;
            _friendlyName = friendlyName;
            _currentLc = new WinTabWrapper.LogContext();
            _monitorFriendlyName = friendlyName;
            _isScreenDevice = isScreen;
        }

        public override string UniqueDeviceTypeIdentifier
        {
            get
            {
                if (_isScreenDevice)
                {
                    return "WinTabScreen";
                }

                return "WinTab";
            }
        }

        public override bool IsScreenDevice
        {
            get { return _isScreenDevice; }
        }

        public override string FriendlyName
        {
            get
            {
                return _friendlyName;
            }
        }

        /// <summary>
        /// For screen devices, this drops the first space-separated word of FriendlyName and joins
        /// the rest with backslashes, so "Pen DISPLAY1 A" gives "DISPLAY1\A". A name without spaces
        /// is returned as is, and non-screen devices use the base value.
        /// </summary>
        public override string MonitorFriendlyName
        {
            get
            {
                if (_isScreenDevice)
                {
                    var friendlyNamePieces = FriendlyName.Split(new[] { ' ' });
                    if (friendlyNamePieces.Length > 1)
                    {
                        var monitorPieces = new string[friendlyNamePieces.Length - 1];
                        Array.Copy(friendlyNamePieces, 1, monitorPieces, 0, friendlyNamePieces.Length - 1);
                        return string.Join(@"\", monitorPieces);
                    }
                    else
                    {
                        return FriendlyName;
                    }
                }

                return base.MonitorFriendlyName;
            }
        }

        /// <summary>
        /// Acts only on a WT_CTXOVERLAP message for this context. When flag value 4 is clear in the
        /// low word of LParam, it raises the context again through the parameterless overload.
        /// </summary>
        public void KeepWintabContextTopMost(Message msg)
        {
            if (_wintabContext == IntPtr.Zero)
            {
                return;
            }

            const int wtCtxOverlap = 0x7FF4; /* WT_CTXOVERLAP */
            if (msg.Msg != wtCtxOverlap)
            {
                return;
            }

            var wtPacket = msg.WParam;
            if (wtPacket == _wintabContext)
            {
                var changeIndex = msg.LParam.ToInt32() & 0xFFFF;
                if ((changeIndex & 4) == 0)
                {
                    KeepWintabContextTopMost();
                }
            }
        }

        /// <summary>
        /// Asks WinTab to put the open context on top of the overlap order; does nothing when no
        /// context is open.
        /// </summary>
        public void KeepWintabContextTopMost()
        {
            if (_wintabContext == IntPtr.Zero)
            {
                return;
            }
            WinTabWrapper.WTOverlap(_wintabContext, true);
        }

        /// <summary>
        /// Reads up to 42 queued packets into the pinned buffer, so DoConnectionOpen and one of the
        /// start methods must have run first. All packets of one read share a bulk id and a timer
        /// timestamp.
        /// </summary>
        protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
        {
            var signaturePackets = new List<RawSignaturePacket>();
            var packetCount = WinTabWrapper.WTPacketsGet(_wintabContext, _packets.Length, _packetsHandle.AddrOfPinnedObject());
            if (packetCount > 0)
            {
                var bulkId = GetBulkId();
                var timestamp = GetTimestamp();
                for (var i = 0; i < packetCount; ++i)
                {
                    short z = (short)_packets[i].NormalPressure;
                    // Example: with _maxZ at 1023, a reported 1024 becomes 1023.
                    if (z == _maxZ + 1)
                    {
                        z = _maxZ;
                    }

                    if (_isScreenDevice)
                    {
                        // Flips Y within the context output: with OutOrgY 0 and OutExtY 1080, a
                        // raw Y of 100 becomes 980. The point is then converted to logical
                        // coordinates of the parent window and then to client coordinates of the
                        // control.
                        var point = new POINT(_packets[i].X, _maxY - _packets[i].Y + _currentLc.OutOrgY);
                        if (User32.TransformPhysicalToLogical(_parentWindowHwnd, ref point))
                        {
                            var pointToClient = new POINT(point);
                            User32.ThreadSavePointToClient(_deviceHwnd, ref pointToClient);

                            // Client pixels are multiplied by 100 to match the signature area
                            // units set in DoConnectionOpen.
                            var signaturePacket = new RawSignaturePacket
                            {
                                X = pointToClient.x * 100,
                                Y = pointToClient.y * 100,
                                Pressure = z,
                                BulkId = bulkId,
                                DeviceTime = _packets[i].Time,
                                TimerTime = timestamp
                            };

                            // Inside the clickable rectangle the packet is recorded and
                            // remembered. The synthesized button state is reset, so a later press
                            // outside starts with a fresh button down.
                            if (_clickableAreaInDeviceCoordinates.Contains(signaturePacket.X, signaturePacket.Y))
                            {
                                _constraintWasHit = true;
                                _isCurrentlyDown = false;
                                _lastX = signaturePacket.X;
                                _lastY = signaturePacket.Y;
                                _lastBulkId = signaturePacket.BulkId;
                                _lastTimerTime = signaturePacket.TimerTime;
                                _lastDeviceTime = signaturePacket.DeviceTime;

                                signaturePackets.Add(signaturePacket);
                            }
                            else
                            {
                                // Outside the rectangle the pen acts as the mouse: the cursor
                                // follows it, a press sends one left-button down, and zero
                                // pressure sends a left-button up.
                                Cursor.Position = new Point(point.x, point.y);
                                if (signaturePacket.Pressure > 0)
                                {
                                    if (!_isCurrentlyDown)
                                    {
                                        mouse_event((uint)DeviceUtil.MouseEventType.LeftDown, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                                        _isCurrentlyDown = true;
                                    }
                                }
                                else
                                {
                                    _isCurrentlyDown = false;
                                    mouse_event((uint)DeviceUtil.MouseEventType.LeftUp, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                                }

                                // After the pen leaves the rectangle, a zero-pressure copy of the
                                // last inside packet ends the stroke there; it is skipped when
                                // that X or Y is zero or less.
                                if (_constraintWasHit && _lastX > 0 && _lastY > 0)
                                {
                                    _constraintWasHit = false;
                                    signaturePackets.Add(new RawSignaturePacket { X = _lastX, Y = _lastY, Pressure = 0, BulkId = _lastBulkId, TimerTime = _lastTimerTime, DeviceTime = _lastDeviceTime });
                                }
                            }
                        }
                    }
                    else
                    {
                        // Tablet coordinates are made relative to the context origin and Y is
                        // flipped: with OutOrgY 0 and OutExtY 10000, a raw Y of 2500 becomes 7500.
                        signaturePackets.Add(new RawSignaturePacket
                        {
                            X = _packets[i].X - _currentLc.OutOrgX,
                            Y = _currentLc.OutExtY - (_packets[i].Y - _currentLc.OutOrgY),
                            Pressure = z,
                            BulkId = bulkId,
                            DeviceTime = _packets[i].Time,
                            TimerTime = timestamp
                        });
                    }
                }
            }

            return signaturePackets;
        }

        /// <summary>
        /// Captures the control and form handles and opens the WinTab context with the logical
        /// context read in DoConnectionOpen. Throws ApplicationException if the control is not on a
        /// form.
        /// </summary>
        protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(
            Image signingBackgroundImage,
            uint noUserInteractionTimeoutInMilliseconds,
            uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding,
            DeviceInformation deviceInformation)
        {
            _deviceHwnd = _deviceControl.Handle;
            _parentWindowHwnd = (_deviceControl.FindForm() ?? throw new ApplicationException("Internal error.")).Handle;

            _wintabContext = WinTabHelper.WinTabOpenSigningContext(_currentLc);
        }

        protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(
            Image signingBackgroundImage,
            uint noUserInteractionTimeoutInMilliseconds,
            uint signatureFinishedTimeoutInMilliseconds,
            IBinding binding,
            DeviceInformation deviceInformation)
        {
            // no-op
        }

        protected override void DoInitializeDeviceInThreadStart()
        {
            // device is not pre-initialized using a thread
        }

        /// <summary>
        /// Prepares for confirmation exactly as for signing; the confirmation image and the timeout
        /// are not used here.
        /// </summary>
        protected override void DoPerformStartWaitingForConfirmationDevice(
            Image confirmationImage,
            uint noUserInteractionTimeoutInMilliseconds)
        {
            _deviceHwnd = _deviceControl.Handle;
            _parentWindowHwnd = (_deviceControl.FindForm() ?? throw new ApplicationException("Internal error.")).Handle;

            _wintabContext = WinTabHelper.WinTabOpenSigningContext(_currentLc);
        }

        /// <summary>
        /// Throws NoDeviceDetectedException when WinTab reports no device. Otherwise it fills the
        /// device information and prepares the state the packet reader depends on: the pressure
        /// maximum, the logical context and Y bound, the clickable rectangle and the pinned buffer.
        /// </summary>
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            if (!WinTabHelper.DeviceAvailable())
                throw new NoDeviceDetectedException();

            // Update DeviceInformation
            bool useFriendlyName = _monitorFriendlyName != null && _monitorFriendlyName.Trim().Length > 0;
            // A non-blank monitor friendly name wins over the name WinTab reports; a missing PnP
            // id becomes an empty string.
            deviceInformation.General.Name = useFriendlyName ? _monitorFriendlyName : WinTabHelper.GetDeviceName();
            deviceInformation.General.DeviceIdentifier = WinTabHelper.GetPnpId() ?? string.Empty;

            GetZAxisInformation(deviceInformation);

            deviceInformation.Pressure = WinTabHelper.WinTabGetPressure();
            _maxZ = deviceInformation.Pressure.Maximum;

            Size physicalPixelSize;
            if (_overridePhysicalSize != null)
            {
                physicalPixelSize = _overridePhysicalSize.Value;
            }
            else
            {
                var xInfo = WinTabHelper.WinTabGetXAxis();
                var yInfo = WinTabHelper.WinTabGetYAxis();
                // The axis information gives the physical size in points, the unit set below.
                int widthInHimetric = WinTabHelper.CalculatePhysicalWidthInPoints(xInfo);
                int heightInHimetric = WinTabHelper.CalculatePhysicalHeightInPoints(yInfo);
                physicalPixelSize = new Size(widthInHimetric, heightInHimetric);
            }

            _currentLc = WinTabHelper.WinTabGetSigningContext(_keepWintabContextTopMost);
            _maxY = _currentLc.OutOrgY + _currentLc.OutExtY;

            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.Points;
            if (_isScreenDevice)
            {
                // use the full canvas size to compute the device information
                deviceInformation.SignatureArea.Location = new Point(0, 0);
                // The signature area is in hundredths of client pixels, the same scale the packet
                // reader produces.
                deviceInformation.SignatureArea.Size = new Size(_deviceControl.Width * 100, _deviceControl.Height * 100);

                DisplayInfo.ResetCache();
                var displayInfo = DisplayInfo.FindMatchingDisplayInfo(Screen.FromControl(_deviceControl));
                // Scales the physical size by the control's share of its display, rounding up:
                // 1000 points wide, a 1920-pixel display and a 960-pixel control give 500.
                deviceInformation.PhysicalSizeInMetricUnit = new Size((int) Math.Ceiling(physicalPixelSize.Width * ((double) _deviceControl.Width / displayInfo.Bounds.Width)), (int) Math.Ceiling(physicalPixelSize.Height * ((double) _deviceControl.Height / displayInfo.Bounds.Height)));
            }
            else
            {
                deviceInformation.SignatureArea.Location = new Point(0, 0);
                // Tablet packets are in context output units, so the area is the output extent.
                deviceInformation.SignatureArea.Size = new Size(_currentLc.OutExtX, _currentLc.OutExtY);
                deviceInformation.PhysicalSizeInMetricUnit = physicalPixelSize;
            }

            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = false;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            // The constraints area for WinTab devices is those packages which are not equal
            // to the first (0,0) or the last (X_MAX-1, Y_MAX-1) package
            _clickableAreaInDeviceCoordinates = new Rectangle(
                new Point(deviceInformation.SignatureArea.Location.X + 1, deviceInformation.SignatureArea.Location.Y + 1),
                new Size(deviceInformation.SignatureArea.Size.Width - 2, deviceInformation.SignatureArea.Size.Height - 2));

            // Pinning keeps the buffer at a fixed address, which WTPacketsGet needs through
            // AddrOfPinnedObject.
            _packetsHandle = GCHandle.Alloc(_packets, GCHandleType.Pinned);
        }

        /// <summary>
        /// Tries three progressively looser paths, checking plausibility only when
        /// CapturesBiometricData is set. The first uses packets whose device times are rescaled
        /// from timer times, the second uses the raw packets, and the third uses packets rebuilt
        /// from strokes. A SignaturePlausibilityException from either of the first two moves on to
        /// the next path; one from the last reaches the caller.
        /// </summary>
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
        {
            try
            {
                var resolveWrongDeviceTimeScaleWithTimerTimes = SignatureDataProcessing.ResolveWrongDeviceTimeScaleWithTimerTimes(packets);
                if (CapturesBiometricData)
                {
                    SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, resolveWrongDeviceTimeScaleWithTimerTimes, true);
                }

                return new SignatureDataContainer
                {
                    DeviceInformation = deviceInformation,
                    SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(resolveWrongDeviceTimeScaleWithTimerTimes, true),
                    Binding = binding
                };
            }
            catch (SignaturePlausibilityException)
            {
                try
                {
                    if (CapturesBiometricData)
                    {
                        SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packets, false);
                    }

                    return new SignatureDataContainer
                    {
                        DeviceInformation = deviceInformation,
                        SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
                        Binding = binding
                    };
                }
                catch (SignaturePlausibilityException)
                {
                    // in this case, try to optimize the signature path via strokes
                    var reducedPacket = SignatureDataProcessing.ConvertStrokesToRawSignaturePackets(SignatureDataProcessing.ConvertRawSignaturePacketsToStrokes(packets));
                    if (CapturesBiometricData)
                    {
                        SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, reducedPacket, false);
                    }
                    return new SignatureDataContainer
                    {
                        DeviceInformation = deviceInformation,
                        SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(reducedPacket, false),
                        Binding = binding
                    };
                }
            }
        }

        /// <summary>
        /// Closes the context if one is open; stopping a signature takes the same path.
        /// </summary>
        protected override void DoPerformCancelDevice()
        {
            if (!_wintabContext.Equals(IntPtr.Zero))
            {
                CloseWinTabContext();
            }
        }

        protected override void DoPerformStopSigningDevice()
        {
            DoPerformCancelDevice();
        }

        /// <summary>
        /// Only screen devices map areas. Control pixel coordinates are scaled by the ratio of
        /// signature area size to control size and rounded half up. With the area at 100 times the
        /// control size, a Left of 12 maps to 1200.
        /// </summary>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            if (!_isScreenDevice)
            {
                throw new NotSupportedException(
                    "DoMapClickableAreaToDeviceCoordinates is not supported for WinTab devices which are not the internal wacom screen device.");
            }

            int x = (int)Math.Floor((clickableArea.Area.Left * ((float)deviceInformation.SignatureArea.Width / _deviceControl.Width)) + 0.5f);
            int y = (int)Math.Floor((clickableArea.Area.Top * ((float)deviceInformation.SignatureArea.Height / _deviceControl.Height)) + 0.5f);
            int width = (int)Math.Floor((clickableArea.Area.Width * ((float)deviceInformation.SignatureArea.Width / _deviceControl.Width)) + 0.5f);
            int height = (int)Math.Floor((clickableArea.Area.Height * ((float)deviceInformation.SignatureArea.Height / _deviceControl.Height)) + 0.5f);
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// The handle is reset to zero even when WTClose fails, so later cancel or close calls do
        /// nothing.
        /// </summary>
        private void CloseWinTabContext()
        {
            if (_wintabContext.Equals(IntPtr.Zero))
            {
                return;
            }

            if (!WinTabWrapper.WTClose(_wintabContext))
            {
                TraceMethod("CloseWinTabContext", "Returned false, Function called without a valid context handle");
            }

            _wintabContext = IntPtr.Zero;
        }

        /// <summary>
        /// Queries the Z axis of the WinTab devices category; a zero return leaves the zAxis entry
        /// unchanged.
        /// </summary>
        private void GetZAxisInformation(DeviceInformation deviceInformation)
        {
            WinTabWrapper.Axis zAxis = new WinTabWrapper.Axis();
            if (WinTabWrapper.WTInfo(100u /* WTI_DEVICES */, 14u /* DVC_Z */, ref zAxis) != 0)
            {
                deviceInformation.zAxis.Supported = true;
                deviceInformation.zAxis.Minimum = zAxis.Min;
                deviceInformation.zAxis.Maximum = zAxis.Max;
            }
        }

        /// <summary>
        /// Synthesizes the left-button events for pen input outside the clickable rectangle; the
        /// cursor position is set beforehand through Cursor.Position.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, IntPtr dwExtraInfo);

        protected override bool CanRaiseSigFinish()
        {
            return true;
        }
    }
}
