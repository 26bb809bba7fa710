/*
 * Common base for EnSign pad implementations; it feeds pen samples from HandleDigitInput into the
 * event-driven signing base. Each sample is mapped from the pad's coordinate range onto the
 * screen. If it lands on the device control, it becomes a signature packet relative to the
 * control. Otherwise the system cursor is moved there and left-button presses are synthesized, so
 * the pen works as a mouse outside the control. Opening and closing the pad is left to subclasses,
 * and the open flag is read under a lock shared across instances.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    public abstract class AbstractEnSignDeviceImplemantation : DeviceImplementationEventDriven, IDeviceImplementationEnSignExtension
    {
        /// <summary>
        /// Flag values for the user32 mouse_event call below: left button down and left button up.
        /// </summary>
        protected const int MOUSEEVENTF_LEFTDOWN = 0x02;
        protected const int MOUSEEVENTF_LEFTUP = 0x04;

        public DeviceControl Control;
        /// <summary>
        /// ContextSignatureArea is the pad's input coordinate range and ScreenRectangle the screen
        /// area it maps onto. HandleDigitInput divides by the sizes of both, so their widths and
        /// heights must be non-zero for usable coordinates.
        /// </summary>
        protected Size ContextSignatureArea;
        protected IntPtr CtrlHandle;
        /// <summary>
        /// Inside, LocationForAirmove and TimeForAirmove remember the last sample on the control,
        /// so a pen-up packet can be added there when the pen leaves. MousePressedOutside limits
        /// the synthesized left-down to once per stroke outside.
        /// </summary>
        protected bool Inside;
        protected bool LastPacketHadPressure;
        protected Point LocationForAirmove;
        protected bool MousePressedOutside;
        protected Rectangle ScreenRectangle;
        protected long TimeForAirmove;

        protected bool _deviceIsOpen;

        protected string _deviceName;
        protected string _deviceSerial;
        protected string _deviceVersion;
        protected Size _signatureAreaSize;
        protected Size _physicalSize;

        /// <summary>
        /// Passes an empty expected image size and cancelOnIdle false; a null control throws
        /// ArgumentException.
        /// </summary>
        protected AbstractEnSignDeviceImplemantation(DeviceControl deviceControl)
            : base(deviceControl, Size.Empty, false)
        {
            this.Control = deviceControl ?? throw new ArgumentException("Device control is required for EnSign Device Implementation.");
        }

        public override bool IsScreenDevice => true;

        public abstract void EnSignPadOpenConnection();
        public abstract void EnSignPadCloseConnection();

        /// <summary>
        /// Static, so one lock is shared by every instance of every subclass.
        /// </summary>
        protected static readonly object s_DeviceLock = new object();

        public bool EnSignPadConnectionIsOpen()
        {
            lock (s_DeviceLock)
            {
                return this._deviceIsOpen;
            }
        }

        #region (un)used interface methods

        /// <summary>
        /// Cancel and stop need no device work for this pad family.
        /// </summary>
        protected override void DoPerformCancel()
        {
        }

        protected override void DoPerformStopSigning()
        {
        }

        protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation,
            ClickableArea clickableArea)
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

        #endregion

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        protected static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, IntPtr dwExtraInfo);

        /// <summary>
        /// Any exception raised while handling a sample is caught and discarded, so callers never
        /// see it.
        /// </summary>
        protected void HandleDigitInput(uint id, int x, int y, ENTD_PENSTATUS status, int pressure)
        {
            try
            {
                RawSignaturePacket p = new RawSignaturePacket
                {
                    X = x,
                    Y = y,
                    Pressure = (short)pressure,
                    BulkId = GetBulkId(),
                    DeviceTime = 0,
                    TimerTime = GetTimestamp()
                };

                // #calculate device coordinates here
                int tmpX = p.X;
                int tmpY = p.Y;
                // Example: pad width 1000, screen rectangle X 0 and width 1920, x 500 gives newX =
                // 960.
                int newX = ScreenRectangle.X + (int)(((double)tmpX / ContextSignatureArea.Width) * ScreenRectangle.Width);
                int newY = ScreenRectangle.Y + (int)(((double)tmpY / ContextSignatureArea.Height) * ScreenRectangle.Height);

                Point pointToScreenCoordinate = User32.ThreadSavePointToScreen(CtrlHandle, new Point(0, 0));
                Rectangle availableScreen = new Rectangle(pointToScreenCoordinate, Control.Size);

                // Converts the control's screen offset into pad units, so p.X and p.Y become
                // relative to the control while staying in pad units. Example: a control at screen
                // x 480 gives 1000 / 1920 × 480 = 250, so x 500 becomes 250.
                int screenOffsetX = (int)Math.Ceiling(((double)ContextSignatureArea.Width / ScreenRectangle.Width) * (availableScreen.X - ScreenRectangle.X));
                int screenOffSetY = (int)Math.Ceiling(((double)ContextSignatureArea.Height / ScreenRectangle.Height) * (availableScreen.Y - ScreenRectangle.Y));

                p.X = tmpX - screenOffsetX;
                p.Y = tmpY - screenOffSetY;

                // The hit test uses the mapped screen position, not the packet coordinates.
                if (availableScreen.Contains(newX, newY))
                {
                    Inside = true;
                    LocationForAirmove.X = p.X;
                    LocationForAirmove.Y = p.Y;
                    TimeForAirmove = p.TimerTime;
                    MousePressedOutside = false;
                    AddSignaturePacketsEventDriven(new[] { p }, out _);
                }
                else
                {
                    // Outside the control, the sample moves the system cursor instead of adding a
                    // packet.
                    Cursor.Position = new Point(newX, newY);

                    // simulate mouse click, so data can not be interrupted
                    if (p.Pressure > 0)
                    {
                        // Left-down is sent once per stroke, on the first pressured sample
                        // outside; left-up is sent on every pressure-free sample outside.
                        if (!this.MousePressedOutside)
                        {
                            mouse_event(MOUSEEVENTF_LEFTDOWN, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                            this.MousePressedOutside = true;
                        }
                    }
                    else
                    {
                        this.MousePressedOutside = false;
                        mouse_event(MOUSEEVENTF_LEFTUP, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                    }

                    // When the pen leaves the control, one zero-pressure packet at the last inside
                    // point ends the stroke there. A stored point with X or Y of 0 does not get
                    // one.
                    if (Inside && LocationForAirmove.X > 0 && LocationForAirmove.Y > 0)
                    {
                        Inside = false;
                        RawSignaturePacket airPacket = new RawSignaturePacket
                        {
                            X = LocationForAirmove.X,
                            Y = LocationForAirmove.Y,
                            BulkId = GetBulkId(),
                            DeviceTime = 0,
                            Pressure = 0,
                            TimerTime = TimeForAirmove
                        };
                        AddSignaturePacketsEventDriven(new[] { airPacket }, out _);
                    }
                }
                //force update Control, so user always sees the correct image
                if (pressure > 0)
                    RefreshDeviceControl(false);
                else if (LastPacketHadPressure)
                    RefreshDeviceControl(true);

                // Because of this flag, a refresh with true happens only on the first
                // pressure-free sample after a pressured one.
                this.LastPacketHadPressure = pressure > 0;
            }
            catch { }
        }
    }
}
