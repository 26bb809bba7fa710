/*
 * Connects the SDK to an Axiom SIS tablet whose pen also steers the Windows cursor.
 * AxiomPadOpenConnection must run first: under a class-wide lock it queries the tablet once and
 * caches name, digitizer range, pressure maximum and physical size in static fields that all
 * instances share. DoConnectionOpen copies these into DeviceInformation, scaled to the control's
 * share of the screen. Starting to sign posts InitDigitizer to the control's thread, which
 * registers SisTabletCallback. Each sample then becomes a signature packet when the pen maps
 * inside the control, or moves the cursor and simulates clicks elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice.Native.SisTablet;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.AxiomDevice
{
    public class AxiomDeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationAxiomExtension
    {
        /// <summary>
        /// Win32 mouse_event flags for pressing and releasing the left button, sent by
        /// SisTabletCallback when the pen works outside the control.
        /// </summary>
        private const uint MouseEventLeftDown = 0x0002;
        private const uint MouseEventLeftUp = 0x0004;

        /// <summary>
        /// Static, so one open SIS connection is shared by all instances; it is read and written
        /// only inside locks on SdkLockObjectClass in the open and close methods.
        /// </summary>
        private static bool _isInitialized;

        /// <summary>
        /// Created once in the constructor and passed to StartSignature; holding it in a field
        /// keeps the delegate alive as long as this object, which matters while native code may
        /// still call it.
        /// </summary>
        private readonly Native.SisTablet.SisTabletCallback _sisTabletCallback;

        private static readonly object SdkLockObjectClass = new object();
        // * effectively movable part of screen *
        public DeviceControl Control;
        // movable part of screen in pixel
        private Size _sizeMovableScreen;
        /// <summary>
        /// Window handle of Control, taken in DoConnectionOpen and used by the callback to find the
        /// control's screen origin.
        /// </summary>
        private IntPtr _handle;
        // port/model
        private static string _sisTableName;
        // specification of capture area
        private static Size _sisTabletMaxDigitizerCoord;
        private static Size _sisTabletPhysicalSize;
        private static int _sisTabletMaxPressure;
        // workaround
        private bool _sisWalkaround;
        /// <summary>
        /// Whether the previous sample had pressure; this lets the callback spot the first sample
        /// after the pen lifts.
        /// </summary>
        private bool _sisWalkaroundLastState;
        /// <summary>
        /// Last sample that landed inside the control, in control-relative digitizer units, with
        /// its timestamp kept in _lastClickHwTimestamp; it is replayed as a pen-up packet when the
        /// pen leaves.
        /// </summary>
        private Point _lastClickPoint;
        /// <summary>
        /// Set after a simulated left-down, so holding the pen down outside the control sends only
        /// one press.
        /// </summary>
        private bool _mouseDownSimulated;
        private Rectangle _rectangleMovableScreenInScreen;
        private long _lastClickHwTimestamp;

        public override string UniqueDeviceTypeIdentifier
        {
            get { return WellKnownDevices.Axiom.UniqueDeviceTypeIdentifier; }
        }

        public override bool IsScreenDevice
        {
            get { return true; }
        }

        public override string FriendlyName
        {
            get { return WellKnownDevices.Axiom.FriendlyName; }
        }

        public AxiomDeviceImplementation(DeviceControl deviceControl) :
            base(deviceControl, Size.Empty, false)
        {
            if (deviceControl == null)
            {
                throw new ArgumentException("argument can not be null");
            }
            Control = deviceControl;
            _sisTabletCallback = SisTabletCallback;
        }

        /// <summary>
        /// Returns at once if already open. Every native call goes through CheckResult, so any
        /// nonzero result throws SisTabletException and leaves _isInitialized false, letting a
        /// later call start again from Init.
        /// </summary>
        public void AxiomPadOpenConnection()
        {
            lock (SdkLockObjectClass)
            {
                if (_isInitialized)
                {
                    return;
                }

                _isInitialized = false;
                // Init SIS
                SisTabletException.CheckResult("OpenConnection()", Instance.Init());

                int vid = 0;
                int pid = 0;
                SisTabletException.CheckResult("OpenConnection()", Instance.PidVid(ref pid, ref vid));
                _sisTableName = $"Axiom[pid={pid}][vid={vid}]";
                // Max Range of XY
                int maxRangeX = 0;
                int maxRangeY = 0;
                SisTabletException.CheckResult("OpenConnection()", Instance.MaxDigitizerCoord(ref maxRangeX, ref maxRangeY));
                _sisTabletMaxDigitizerCoord = new Size(maxRangeX, maxRangeY);
                // Max Pressure
                SisTabletException.CheckResult("OpenConnection()", Instance.MaxPressure(ref _sisTabletMaxPressure));
                int digitizerResolution = 0;
                SisTabletException.CheckResult("OpenConnection()", Instance.DigitizerRes(ref digitizerResolution));
                // Digitizer range divided by resolution gives inches, e.g. 10000 / 1000 = 10,
                // which InchToPdfUnit converts; the cast to int drops any fraction.
                _sisTabletPhysicalSize = new Size((int)MetricConversion.InchToPdfUnit((double)((float)maxRangeX / digitizerResolution)), (int)MetricConversion.InchToPdfUnit((double)((float)maxRangeY / digitizerResolution)));

                _isInitialized = true;
            }
        }

        /// <summary>
        /// Does nothing when not open; if Close reports an error, the exception leaves the cached
        /// values and _isInitialized unchanged.
        /// </summary>
        public void AxiomPadCloseConnection()
        {
            lock (SdkLockObjectClass)
            {
                if (!_isInitialized)
                {
                    return;
                }
                SisTabletException.CheckResult("CloseConnection()", Instance.Close());
                _sisTableName = null;
                _sisTabletMaxDigitizerCoord = Size.Empty;
                _sisTabletPhysicalSize = Size.Empty;
                _isInitialized = false;
            }
        }

        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage,
            ref uint noUserInteractionTimeoutInMilliseconds,
            ref uint signatureFinishedTimeoutInMilliseconds, Types.Binding.IBinding binding, DeviceInformation deviceInformation)
        {
            // Cleared so that a zero-pressure sample at the start of a new signing does not
            // trigger the pen-lift refresh.
            _sisWalkaroundLastState = false;

            // BeginInvoke queues InitDigitizer on the control's thread and returns without
            // waiting, so errors from StartSignature surface through OnDeviceCommunicationError,
            // not here.
            Control.BeginInvoke(new MethodInvoker(InitDigitizer));
        }

        protected override void DoConnectionCloseDevice()
        {
            SdkLogging.Log("DoConnectionCloseDevice() - begin");
            // Same asynchronous pattern as starting: EndDigitizer runs later on the control's
            // thread.
            Control.BeginInvoke(new MethodInvoker(EndDigitizer));
            SdkLogging.Log("DoConnectionCloseDevice() - end");
        }

        /// <summary>
        /// This method opens the connection to the device.
        /// </summary>
        /// <param name="deviceInformation">the device information</param>
        protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
        {
            // Rectangle from current screen where ioControl can move
            _rectangleMovableScreenInScreen = Screen.FromControl(Control).Bounds;

            // Reads the static values cached by AxiomPadOpenConnection; without an open connection
            // the name is null and the sizes are empty.
            deviceInformation.General.Name = _sisTableName;
            deviceInformation.General.DeviceIdentifier = string.Empty;

            deviceInformation.Pressure.Minimum = 0;
            deviceInformation.Pressure.Maximum = (short)_sisTabletMaxPressure;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;
            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            // Take whole tablet surface as signing area 
            // SizeDigitizerSurface
            deviceInformation.SignatureArea.Location = Point.Empty;
            deviceInformation.SignatureArea.Size = _sisTabletMaxDigitizerCoord;
            // The unscaled digitizer range is kept for the callback, which maps raw tablet
            // coordinates across the whole monitor.
            _sizeMovableScreen = _sisTabletMaxDigitizerCoord;
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.PdfUnit;
            deviceInformation.PhysicalSizeInMetricUnit = _sisTabletPhysicalSize;
            // take signature area which is part of this rectangle

            // Calculate algo
            var calcWidthEffictiveScreen = (int)Math.Ceiling((((double)deviceInformation.SignatureArea.Width / (double)_rectangleMovableScreenInScreen.Width) * (double)Control.Width));
            // The digitizer spans the whole monitor, so the control's part is the range times the
            // control's share of the screen, for width and height alike: range 10000, screen width
            // 1920 and control width 960 give ceiling(10000 / 1920 * 960) = 5000.
            var calcHeightEffectiveScreen = (int)Math.Ceiling((((double)deviceInformation.SignatureArea.Height / (double)_rectangleMovableScreenInScreen.Height) * (double)Control.Height));
            // Set SignatureArea
            deviceInformation.SignatureArea.Size = new Size(calcWidthEffictiveScreen, calcHeightEffectiveScreen);
            // Calculate and set oppropriate size
            var calcWidth = (int)Math.Ceiling((((double)deviceInformation.PhysicalSizeInMetricUnit.Width / (double)_rectangleMovableScreenInScreen.Width) * (double)Control.Width));
            var calcHeight = (int)Math.Ceiling((((double)deviceInformation.PhysicalSizeInMetricUnit.Height / (double)_rectangleMovableScreenInScreen.Height) * (double)Control.Height));
            // Physical size in PDF units is scaled by the same screen share.
            deviceInformation.PhysicalSizeInMetricUnit = new Size(calcWidth, calcHeight);

            // Arms the pen-up replay for the first time the pen leaves the control, and starts
            // with no simulated press.
            _sisWalkaround = true;
            _mouseDownSimulated = false;
            _handle = Control.Handle;
        }

        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation,
            List<RawSignaturePacket> packets, Types.Binding.IBinding binding)
        {
            // hardware returns data with targeted rate of 150 sample per second
            // information from axiom this cannot be changed
            int microSecondsBetweenSignal = 1000 / deviceInformation.Time.SamplingRatePointsPerSecond;

            // The spacing handed over is 1000 / 150 = 6 in integer division; packets arrive with
            // DeviceTime 0 and a TimerTime from GetTimestamp.
            IList<RawSignaturePacket> packetsWithProperDeviceTimer = SignatureDataProcessing.ResolveTimerTimesBulks(packets, microSecondsBetweenSignal);

            // Plausibility is checked only when the control captures biometric data; otherwise the
            // packets pass unchecked.
            if (CapturesBiometricData)
            {
                // check signature plausability
                SignatureDataProcessing.CheckSignaturePlausibility(deviceInformation, packetsWithProperDeviceTimer, checkFilteredData: false);
            }

            return new SignatureDataContainer
            {
                DeviceInformation = deviceInformation,
                SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packetsWithProperDeviceTimer, false),
                Binding = binding
            };
        }

        protected override void DoPerformCancel()
        {
        }


        protected override void DoPerformStopSigning()
        {
        }

        /// <summary>
        /// For this device, this request and the reset, information and confirmation requests below
        /// all throw NotSupportedException.
        /// </summary>
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
        {
            throw new NotSupportedException();
        }

        protected override void DoPerformReset()
        {
            throw new NotSupportedException();
        }

        protected override void DoPerformShowInformation(Image informationImage)
        {
            throw new NotSupportedException();
        }

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Called by the SIS library for every tablet sample, on whatever thread it uses. Any
        /// exception is caught and discarded, so a failing sample is simply lost.
        /// </summary>
        private void SisTabletCallback(int funcActivity,
            int xCoord,
            int yCoord,
            int reserved1,
            int reserved2,
            int pressure,
            int reserved3,
            int reserved4)
        {
            try
            {
                RawSignaturePacket buffered = new RawSignaturePacket
                {
                    X = xCoord,
                    Y = yCoord,
                    Pressure = (short)pressure,
                    BulkId = GetBulkId(),
                    DeviceTime = 0,
                    TimerTime = GetTimestamp()
                };

                // Maps the raw digitizer position onto the monitor: with the screen at X 0, width
                // 1920, digitizer width 10000 and xCoord 5000, posLeft is 960.
                int posLeft = _rectangleMovableScreenInScreen.X + (int)((double)xCoord / _sizeMovableScreen.Width * _rectangleMovableScreenInScreen.Width);
                int posTop = _rectangleMovableScreenInScreen.Y + (int)((double)yCoord / _sizeMovableScreen.Height * _rectangleMovableScreenInScreen.Height);
                Rectangle backNativeCaptureSurfaceInScreen = new Rectangle(User32.ThreadSavePointToScreen(_handle, new Point(0, 0)), Control.Size);
                // The control's screen offset converted back to digitizer units: a control at
                // screen X 480 gives ceiling(10000 / 1920 * 480) = 2500, so xCoord 5000 is stored
                // as X 2500, relative to the control's top-left corner.
                int posBackNativeCaptureSurfaceLeft = (int)Math.Ceiling((((double)_sizeMovableScreen.Width / (double)_rectangleMovableScreenInScreen.Width) * (backNativeCaptureSurfaceInScreen.X - _rectangleMovableScreenInScreen.X)));
                int posBackNativeCaptureSurfaceTop = (int)Math.Ceiling((((double)_sizeMovableScreen.Height / (double)_rectangleMovableScreenInScreen.Height) * (backNativeCaptureSurfaceInScreen.Y - _rectangleMovableScreenInScreen.Y)));

                buffered.X = xCoord - posBackNativeCaptureSurfaceLeft;
                buffered.Y = yCoord - posBackNativeCaptureSurfaceTop;

                // Pen over the control: the sample is recorded and remembered, and no mouse input
                // is simulated.
                if (backNativeCaptureSurfaceInScreen.Contains(posLeft, posTop))
                {
                    _sisWalkaround = true;

                    // save last point where click was reported
                    _lastClickPoint.X = buffered.X;
                    _lastClickPoint.Y = buffered.Y;
                    _lastClickHwTimestamp = buffered.TimerTime;
                    _mouseDownSimulated = false;
                    AddSignaturePacketsEventDriven(new[] { buffered }, out _);
                }
                else
                {
                    // move mouse to sis tablet position
                    Cursor.Position = new Point(posLeft, posTop);

                    // click down
                    if (buffered.Pressure > 0)
                    {
                        // Only the first pressed sample sends left-down; later ones only move the
                        // cursor while the simulated button stays down.
                        if (!_mouseDownSimulated)
                        {
                            mouse_event(MouseEventLeftDown, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                            _mouseDownSimulated = true;
                        }
                    }
                    else // click release
                    {
                        // Every zero-pressure sample outside the control sends a left-up, even
                        // when no press was simulated.
                        _mouseDownSimulated = false;
                        mouse_event(MouseEventLeftUp, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                    }

                    // workaround if first signal from last signing is buffered but mouse event is missing
                    if (_sisWalkaround && _lastClickPoint.X > 0 && _lastClickPoint.Y > 0)
                    {
                        // Runs once per exit from the control, and only if a saved point has both
                        // coordinates above zero: a zero-pressure packet at that point, with its
                        // original timestamp, ends the stroke recorded inside the control.
                        _sisWalkaround = false;
                        RawSignaturePacket previous = new RawSignaturePacket
                        {
                            X = _lastClickPoint.X,
                            Y = _lastClickPoint.Y,
                            Pressure = 0,
                            BulkId = GetBulkId(),
                            DeviceTime = 0,
                            TimerTime = _lastClickHwTimestamp
                        };
                        AddSignaturePacketsEventDriven(new[] { previous }, out _);
                    }
                }

                // While the pen presses, the control is refreshed with false on every sample; the
                // first sample after lifting refreshes once with true.
                if (pressure > 0)
                {
                    RefreshDeviceControl(false);
                }
                else if (_sisWalkaroundLastState)
                {
                    RefreshDeviceControl(true);
                }
                _sisWalkaroundLastState = (pressure > 0);
            }
            catch { }
        }

        private void InitDigitizer()
        {
            try
            {
                // start connection to tablet
                const string caller = "InitDigitizer()";

                // Hands the callback to the SIS library; a nonzero result becomes a
                // SisTabletException, reported through OnDeviceCommunicationError because this
                // runs from BeginInvoke with no caller to catch it.
                int result = Instance.StartSignature(_sisTabletCallback);

                SisTabletException.CheckResult(caller, result);
            }
            catch (Exception e)
            {
                OnDeviceCommunicationError(e);
            }
        }

        private void EndDigitizer()
        {
            try
            {
                // finish connection to tablet
                const string caller = "EndDigitizer()";

                // Stops sample delivery; errors are reported the same way as in InitDigitizer.
                int result = Instance.EndSignature();
                SisTabletException.CheckResult(caller, result);
            }
            catch (Exception e)
            {
                OnDeviceCommunicationError(e);
            }
        }


        #region Native imports

        /// <summary>
        /// Win32 call that synthesizes mouse button input; the button events act at the cursor
        /// position set just before through Cursor.Position.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, IntPtr dwExtraInfo);

        #endregion
    }
}
