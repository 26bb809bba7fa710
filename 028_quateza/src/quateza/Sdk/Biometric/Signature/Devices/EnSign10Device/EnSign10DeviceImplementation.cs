/*
 * Reads pen samples from a signature pad through a callback and turns them into signature packets
 * for the event-driven base class. EnSign10PadOpenConnection must run first: under a lock it fills
 * static fields shared by all instances (identifier, version, pad size in pixels and in points),
 * which DoConnectionOpen then copies into the DeviceInformation and scales to the hosting control.
 * Starting a signature registers ReceiveData through dataCb on the control's UI thread. Each
 * sample is mapped onto the screen holding the control; samples over the control become packets,
 * others move the system cursor and send mouse button events.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Biometric.Signature.Odp;
using quateza.Sdk.Biometric.Signature.Devices.EnSign10Device.Exceptions;
using quateza.Sdk.Utilities.Native;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSign10Device
{
    /// <summary>
    /// Instances share one pad connection through the static fields; the per-instance fields hold
    /// the control, its cached handle and the pen state that ReceiveData carries from one sample to
    /// the next.
    /// </summary>
    public class EnSign10DeviceImplementation : DeviceImplementationEventDriven, IDeviceImplementationEnSign10Extension
    {
        #region Static objects

        /// <summary>
        /// Serializes the open and close sequences across instances; _connectionIsOpen is read and
        /// written only inside this lock.
        /// </summary>
        private static readonly object _connectionOpenLock = new object();
        private static Boolean _connectionIsOpen = false;
        /// <summary>
        /// Set during open and cleared on close; DoConnectionOpen copies it and _deviceVersion into
        /// the reported name and version, so they are null if no connection was opened.
        /// </summary>
        private static String _deviceIdentifier;
        private static String _deviceVersion;
        /// <summary>
        /// Pad area in pixels as reported during open, Size.Empty after a close.
        /// </summary>
        private static System.Drawing.Size physicalSignatureAreaInPixels = new System.Drawing.Size();
        /// <summary>
        /// The same area converted through inches with InchToPdfUnit, derived from the pixel size
        /// and the reported resolution.
        /// </summary>
        private static System.Drawing.Size physicalSignatureAreaInWindowsPoints = new System.Drawing.Size();

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern void mouse_event(UInt32 dwFlags, UInt32 dx, UInt32 dy, UInt32 cButtons, IntPtr dwExtraInfo);

        #endregion
        #region Fields

        /// <summary>
        /// Delegate wrapping ReceiveData, built once in the constructor and passed to dx.ahy at
        /// each signing start, so every start registers the same instance.
        /// </summary>
        private readonly dx.dy dataCb;
        /// <summary>
        /// Unscaled pad size saved in DoConnectionOpen; ReceiveData divides by it, so
        /// DoConnectionOpen must run before samples are handled.
        /// </summary>
        private Size _signatureAreaSizeAsReported = Size.Empty;

        public DeviceControl Control;

        /// <summary>
        /// Cached in DoConnectionOpen; ReceiveData converts the control's origin to screen
        /// coordinates through ThreadSavePointToScreen with this handle.
        /// </summary>
        private IntPtr _controlHandle;

        /// <summary>
        /// True while the last in-control point still waits to be replayed after the pen leaves the
        /// control; set on open and on every in-control sample.
        /// </summary>
        private Boolean FirstPacket = false;
        /// <summary>
        /// Pen state of the previous sample (pen &gt; 0); ReceiveData uses its fall to request one
        /// final refresh.
        /// </summary>
        private Boolean TabletNavigating = false;
        /// <summary>
        /// Set once the button-down event has gone out for the current outside-control contact, so
        /// it is sent only once until the pen lifts or re-enters the control.
        /// </summary>
        private Boolean PenUpSend = false;
        /// <summary>
        /// Position and time of the last in-control packet, replayed once when the pen moves
        /// outside the control.
        /// </summary>
        private Point ptLast = new Point();
        private Rectangle dispRect = new Rectangle();
        private int last_time = 0;

        #endregion
        #region Constructors

        public EnSign10DeviceImplementation(DeviceControl deviceControl)
            : base(deviceControl, false)
        {
            // Control is dereferenced in nearly every method, so null is refused here; the base
            // constructor has already received the same argument.
            if (deviceControl == null)
            {
                throw new ArgumentException("deviceControl must not be null.");
            }

            Control = deviceControl;
            dataCb = new dx.dy(ReceiveData);
        }

        #endregion
        #region Properties

        public override String UniqueDeviceTypeIdentifier
        {
            get
            {
                return "775F6E67-53A5-4cb9-8B0B-93F7E272B722";
            }
        }
        public override Boolean IsScreenDevice
        {
            get
            {
                return true;
            }
        }

        #endregion
        #region Public methods

        public void EnSign10PadOpenConnection()
        {
            lock (_connectionOpenLock)
            {
                // Once a connection is open for the process, later calls from any instance return
                // without touching the driver.
                if (_connectionIsOpen == true)
                {
                    return;
                }

                Boolean connectionOpened = false;
                // Every driver call is checked by CheckResultCodeEnSign and throws
                // EnDriverException on a nonzero code; the exception propagates, the flag stays
                // false and the next call repeats the whole sequence, while static fields already
                // written keep their new values.
                try
                {
                    CheckResultCodeEnSign("Initialize driver", dx.ahq());
                    CheckResultCodeEnSign("Open device", dx.ahx(1));

                    int major = 0, minor = 0;
                    CheckResultCodeEnSign("Get firmware version", dx.aid(ref major, ref minor));

                    // Get device name and version
                    _deviceIdentifier = String.Format("EnSign10 (unknown device)", major, minor);

                    String vendorName = GetUsbDeviceStringDescriptor(1);
                    // Version text joins string descriptors 1 and 2 with a single space.
                    _deviceVersion = String.Format("{0} {1}", vendorName, GetUsbDeviceStringDescriptor(2));
                    int width = 0;
                    int height = 0;
                    CheckResultCodeEnSign("Get signature area size", dx.ahu(ref width, ref height));

                    // Get capapilites
                    physicalSignatureAreaInPixels = new Size(width, height);

                    int dpi = 0;
                    CheckResultCodeEnSign("Get resolution", dx.aic(ref dpi));

                    // Pixels become inches by dividing by dpi, then go through InchToPdfUnit and
                    // are truncated to int; a 1280-pixel width at 200 dpi is 6.4 inches before
                    // conversion.
                    physicalSignatureAreaInWindowsPoints = new Size((int)quateza.Sdk.Utilities.Conversion.MetricConversion.InchToPdfUnit(physicalSignatureAreaInPixels.Width / (float)dpi), (int)quateza.Sdk.Utilities.Conversion.MetricConversion.InchToPdfUnit(physicalSignatureAreaInPixels.Height / (float)dpi));

                    connectionOpened = true;
                }
                finally
                {
                    // Only a run that reached the end of the try block marks the connection open.
                    if (connectionOpened == true)
                    {
                        _connectionIsOpen = true;
                    }
                }
            }
        }
        public void EnSign10PadCloseConnection()
        {
            lock (_connectionOpenLock)
            {
                if (_connectionIsOpen == false)
                {
                    return;
                }

                // If this check throws, the fields below keep their values and the connection
                // stays marked open, so a later close tries again.
                CheckResultCodeEnSign("Close device", dx.aia());
                _deviceIdentifier = null;
                _deviceVersion = null;

                // Clearing the sizes means a DoConnectionOpen after close reports an empty
                // signature area.
                physicalSignatureAreaInPixels = Size.Empty;
                physicalSignatureAreaInWindowsPoints = Size.Empty;

                _connectionIsOpen = false;
            }
        }

        #endregion

        #region Private methods

        private static String GetUsbDeviceStringDescriptor(int type)
        {
            // The builder is handed over with capacity 100; whatever text it holds afterwards is
            // returned.
            StringBuilder itemText = new StringBuilder(100);
            CheckResultCodeEnSign(String.Format("qi_GetUSBDeviceStringDescriptor for constant {0}", type), dx.ahw(type, itemText));
            return itemText.ToString();
        }
        /// <exception cref="EnDriverException"></exception>
        private static void CheckResultCodeEnSign(string operation, int result)
        {
            // Zero is the only success code; any other value throws carrying the operation label
            // and the raw code.
            if (result == 0)
            {
                return;
            }

            throw new EnDriverException(operation, result);
        }

        #endregion
        #region DeviceImplementationEventDriven methods
        protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, UInt32 noUserInteractionTimeoutInMilliseconds, UInt32 signatureFinishedTimeoutInMilliseconds, quateza.Sdk.Biometric.Signature.Types.Binding.IBinding binding, DeviceInformation deviceInformation)
        {
            // Reset so a pen-up at the start of this session doesn't trigger the trailing refresh
            // left from an earlier one.
            TabletNavigating = false;

            // Posted to the control's UI thread, so this method returns before the driver calls
            // run; failures go to OnDeviceCommunicationError rather than to the caller.
            Control.BeginInvoke(new MethodInvoker(
                delegate()
                    {
                        try
                        {
                            CheckResultCodeEnSign("qi_SetDataReceiver", dx.ahy(dataCb));
                            CheckResultCodeEnSign("qi_SignStart", dx.ahr(0));
                        }
                        catch (Exception ex)
                        {
                            OnDeviceCommunicationError(ex);
                        }
                    }));
        }
        protected override void DoConnectionCloseDevice()
        {
            System.Diagnostics.Trace.WriteLine("pad_close_connection by request of base");
            // Posts cmd_devclose and returns at once; the static connection opened by
            // EnSign10PadOpenConnection is left open.
            Control.BeginInvoke(new MethodInvoker(cmd_devclose));
            System.Diagnostics.Trace.WriteLine("pad_close_connection by request of base asked control ");
        }
        protected override void DoConnectionOpen(DeviceInformation deviceInformation, out Size expectedImageSize)
        {
            // Bounds of the screen that holds the control; ReceiveData maps pad coordinates onto
            // this rectangle.
            dispRect = System.Windows.Forms.Screen.FromControl(Control).Bounds;
            deviceInformation.General.Name = _deviceIdentifier;
            deviceInformation.General.DeviceIdentifier = string.Empty;
            deviceInformation.General.DeviceVersion = _deviceVersion;

            deviceInformation.Pressure.Minimum = 0;
            deviceInformation.Pressure.Maximum = 1023;
            deviceInformation.Pressure.Supported = true;
            deviceInformation.Pressure.AirmovesSupported = true;

            deviceInformation.Time.Supported = true;
            deviceInformation.Time.FixedSamplingRate = true;
            deviceInformation.Time.SamplingRatePointsPerSecond = 150;
            deviceInformation.Time.TimeSupportDuringAirmoves = true;

            deviceInformation.SignatureArea.Location = Point.Empty;
            deviceInformation.SignatureArea.Size = physicalSignatureAreaInPixels;

            // Saved before the area is rescaled below, because ReceiveData needs the pad's own
            // scale.
            _signatureAreaSizeAsReported = physicalSignatureAreaInPixels;

            deviceInformation.PhysicalSizeMetricUnit = quateza.Sdk.Utilities.Conversion.MetricUnits.Points;
            deviceInformation.PhysicalSizeInMetricUnit = physicalSignatureAreaInWindowsPoints;

            // Scales the pad area from screen size to control size, rounding up: a 1280×800 pad on
            // a 1920×1080 screen with a 960×540 control gives ceil(640) = 640 by ceil(400) = 400.
            int new_x = (int)System.Math.Ceiling((double)deviceInformation.SignatureArea.Width / (double)dispRect.Width * Control.Width);
            int new_y = (int)System.Math.Ceiling((double)deviceInformation.SignatureArea.Height / (double)dispRect.Height * Control.Height);
            deviceInformation.SignatureArea.Size = new Size(new_x, new_y);

            // The same screen-to-control scaling applied to the physical size.
            new_x = (int)System.Math.Ceiling(((double)deviceInformation.PhysicalSizeInMetricUnit.Width) / (double)dispRect.Width * Control.Width);
            new_y = (int)System.Math.Ceiling(((double)deviceInformation.PhysicalSizeInMetricUnit.Height) / (double)dispRect.Height * Control.Height);
            deviceInformation.PhysicalSizeInMetricUnit = new Size(new_x, new_y);

            // Pen state starts as if the pen were up.
            FirstPacket = true;
            PenUpSend = false;
            expectedImageSize = System.Drawing.Size.Empty;
            _controlHandle = Control.Handle;
        }
        protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, SignaturePacket[] signaturePackets, quateza.Sdk.Biometric.Signature.Types.Binding.IBinding binding)
        {
            // Packages the collected packets, device information and binding without further
            // checks.
            SignatureDataContainer signature = new SignatureDataContainer();
            signature.DeviceInformation = deviceInformation;
            signature.SignaturePackets = signaturePackets;
            signature.Binding = binding;

            return signature;
        }
        protected override void DoPerformCancel()
        {
        }
        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, quateza.Sdk.Biometric.Signature.Types.ClickableArea clickableArea)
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

        protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds)
        {
            throw new NotSupportedException();
        }
        #endregion
        #region Callback methods for device

        private void ReceiveData(int p, int x, int y, int tablet_key, int tablet_number, int pen, int tablet_packet_number, int count)
        {
            try
            {
                // Fetch coordinates, pressure and timestamp
                SignaturePacket packetReceived;
                SignaturePacket newpkt = new SignaturePacket();
                newpkt.X = x;
                newpkt.Y = y;
                newpkt.Z = 0;
                // Pressure is the pen value narrowed to short; Z and the angles are always zero.
                newpkt.Pressure = (short)pen;
                // The timestamp is taken from the host timer when the sample arrives.
                newpkt.Time = GetTimestampFromHighPerformanceTimer();
                newpkt.Azimuth = 0;
                newpkt.ElevationAngle = 0;
                newpkt.Rotation = 0;
                packetReceived = newpkt;

                int origPosX = packetReceived.X;
                int origPosY = packetReceived.Y;
                // Screen position of the sample: with a 1280-wide pad and a screen at X 0 that is
                // 1920 wide, pad X 640 gives 0 + 640/1280*1920 = 960.
                int packetReceivedX = dispRect.X + (int)((double)origPosX / (double)(_signatureAreaSizeAsReported.Width) * (dispRect.Width));
                int packetReceivedY = dispRect.Y + (int)((double)origPosY / (double)_signatureAreaSizeAsReported.Height * dispRect.Height);
                // Screen rectangle of the control, from its client origin and its size.
                Rectangle tabletRectangle = new Rectangle(quateza.Sdk.Utilities.Native.User32.ThreadSavePointToScreen(_controlHandle, new Point(0, 0)), Control.Size);

                // The control's distance from the screen edge, converted back to pad units and
                // rounded up; with the control at screen X 300 this is ceil(1280/1920*300) = 200,
                // so pad X 640 becomes packet X 440, relative to the control.
                int offsetx = (int)System.Math.Ceiling((_signatureAreaSizeAsReported.Width / (double)dispRect.Width) * (tabletRectangle.X - dispRect.X));
                int offsety = (int)System.Math.Ceiling((_signatureAreaSizeAsReported.Height / (double)dispRect.Height) * (tabletRectangle.Y - dispRect.Y));
                packetReceived.X = origPosX - offsetx;
                packetReceived.Y = origPosY - offsety;


                // do we even have to navigate or is the mouse position over our control anyway?
                if ((tabletRectangle.Contains(packetReceivedX, packetReceivedY)))
                {
                    // Inside the control: remember the point for a later replay and clear
                    // PenUpSend, so the next outside sample with pressure sends a fresh
                    // button-down.
                    FirstPacket = true;
                    ptLast.X = packetReceived.X;
                    ptLast.Y = packetReceived.Y;
                    last_time = packetReceived.Time;
                    PenUpSend = false;
                    ClickableArea _;
                    AddSignaturePacketsEventDriven(new[] { packetReceived }, out _);
                }
                else
                {
                    // Outside the control the system cursor follows the pen.
                    System.Windows.Forms.Cursor.Position = new Point(packetReceivedX, packetReceivedY);

                    // Pressure above zero sends the user32 left-button-down event once per
                    // contact; zero or negative pressure sends left-button-up on every such sample
                    // and rearms the down event.
                    if (packetReceived.Pressure > 0)
                    {
                        if (PenUpSend == false)
                        {
                            mouse_event(0x0002, (UInt32)System.Windows.Forms.Cursor.Position.X, (UInt32)System.Windows.Forms.Cursor.Position.Y, 0, IntPtr.Zero);
                            PenUpSend = true;
                        }
                    }
                    else
                    {
                        PenUpSend = false;
                        mouse_event(0x0004, (UInt32)System.Windows.Forms.Cursor.Position.X, (UInt32)System.Windows.Forms.Cursor.Position.Y, 0, IntPtr.Zero);
                    }

                    // After the pen leaves the control, the last in-control point is replayed once
                    // with its time; this is skipped while ptLast has a zero or negative
                    // coordinate, such as the initial (0,0).
                    if (FirstPacket == true)
                    {
                        if (ptLast.X > 0 && ptLast.Y > 0)
                        {
                            FirstPacket = false;
                            SignaturePacket sentToDevice = new SignaturePacket();
                            sentToDevice.X = ptLast.X;
                            sentToDevice.Y = ptLast.Y;
                            sentToDevice.Time = last_time;
                            ClickableArea _2;
                            AddSignaturePacketsEventDriven(new[] { sentToDevice }, out _2);
                        }
                    }
                }

                // A pen-down sample refreshes with false each time; the first pen-up after
                // pen-down refreshes once with true; the state is then stored for the next sample.
                if (pen > 0)
                {
                    RefreshDeviceControl(false);
                }
                else if (TabletNavigating == true)
                {
                    RefreshDeviceControl(true);
                }
                TabletNavigating = (pen > 0);
            }
            catch
            {
            }
        }
        private void cmd_devclose()
        {
            try
            {
                // Runs through BeginInvoke from DoConnectionCloseDevice, so a failure is reported
                // through OnDeviceCommunicationError instead of escaping into the control's
                // message loop.
                CheckResultCodeEnSign("qi_SignCancel", dx.ahr(1));
            }
            catch (Exception ex)
            {
                OnDeviceCommunicationError(ex);
            }
        }
        #endregion
    }
}
