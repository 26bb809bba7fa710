/*
 * Turns pen input from EnSign pads into signature packets for the event-driven signing base and,
 * outside the signing control, into system mouse input. HandleDigitInput scales each device point
 * to screen coordinates and uses the control's screen rectangle to decide whether the pen is over
 * the control. It then either adds the packet, shifted to the control's origin, or moves the
 * cursor and synthesizes left-button presses. Subclasses open and close the pad connection. Reset,
 * information, confirmation and clickable-area mapping throw NotSupportedException.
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

// ReSharper disable InconsistentNaming

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
    public abstract class AbstractEnSignDeviceImplemantation : DeviceImplementationEventDriven, IDeviceImplementationEnSignExtension
    {
        public DeviceControl Control;

        /// <summary>
        /// ScreenRectangle is the screen area the pad maps onto and ContextSignatureArea is the
        /// pad's coordinate range, and both are used for scaling. CtrlHandle locates the signing
        /// control on screen.
        /// </summary>
        protected IntPtr CtrlHandle;
        protected Rectangle ScreenRectangle;
        protected Size ContextSignatureArea;

        protected bool _deviceIsOpen;

        protected string _deviceName;
        protected string _deviceSerial;
        protected string _deviceVersion;

        protected Size _signatureAreaSize;
        protected Size _physicalSize;

        /// <summary>
        /// State carried between HandleDigitInput calls: whether the previous point had pressure,
        /// the last point inside the control and its time, whether the pen was last inside, and
        /// whether a synthesized button press is held outside.
        /// </summary>
        protected bool LastPacketHadPressure;
        protected long TimeForAirmove;
        protected bool Inside;
        protected Point LocationForAirmove;
        protected bool MousePressedOutside;

        /// <summary>
        /// Win32 mouse_event flags for left button down and left button up.
        /// </summary>
        protected const int MOUSEEVENTF_LEFTDOWN = 0x02;
        protected const int MOUSEEVENTF_LEFTUP = 0x04;


        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        protected static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, IntPtr dwExtraInfo);

        protected AbstractEnSignDeviceImplemantation(DeviceControl deviceControl) : base(deviceControl, Size.Empty, false)
        {
            if (deviceControl == null)
                throw new ArgumentException("null is invalid for deviceControl");
            Control = deviceControl;
        }

        /// <summary>
        /// Static, so every instance of every subclass shares one lock.
        /// </summary>
        protected static readonly Object s_DeviceLock = new Object();
        public override bool IsScreenDevice
        {
            get { return true; }
        }

        public abstract void EnSignPadOpenConnection();
        public abstract void EnSignPadCloseConnection();
        public bool EnSignPadConnectionIsOpen()
        {
            lock (s_DeviceLock)
            {
                return _deviceIsOpen;
            }
        }

        protected override void DoPerformCancel()
        {

        }

        protected override void DoPerformStopSigning()
        {

        }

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

        protected void HandleDigitInput(UInt32 id, Int32 x, Int32 y, ENTD_PENSTATUS status, Int32 pressure, long timestamp)
        {
            try
            {
                var packet = new RawSignaturePacket();
                packet.X = x;
                packet.Y = y;
                packet.Pressure = (short)pressure;
                packet.BulkId = this.GetBulkId();
                packet.DeviceTime = 0;
                packet.TimerTime = GetTimestamp();

                int xt = packet.X, yt = packet.Y;

                // Example: with a ContextSignatureArea width of 1000 and a ScreenRectangle at X 0
                // with width 2000, device x 250 maps to screen x 500.
                xt = ScreenRectangle.X + (int)(((double)xt / this.ContextSignatureArea.Width) * this.ScreenRectangle.Width);
                yt = ScreenRectangle.Y + (int)(((double)yt / this.ContextSignatureArea.Height) * this.ScreenRectangle.Height);

                Rectangle signingRect = new Rectangle(User32.ThreadSavePointToScreen(CtrlHandle, new Point(0, 0)), Control.Size);

                // Continuing the example, a control at screen x 400 gives an xOffset of
                // ceil(1000/2000 * 400) = 200, so packet.X becomes 50, in device units relative to
                // the control's left edge.
                int xOffset = (int)Math.Ceiling((((double)ContextSignatureArea.Width / ScreenRectangle.Width)) * (signingRect.X - ScreenRectangle.X));
                int yOffset = (int)Math.Ceiling((((double)ContextSignatureArea.Height / ScreenRectangle.Height)) * (signingRect.Y - ScreenRectangle.Y));

                packet.X = x - xOffset;
                packet.Y = y - yOffset;

                // Inside the control, the point is remembered for a later airmove packet and
                // passed to the event-driven base.
                if (signingRect.Contains(xt, yt))
                {
                    Inside = true;
                    LocationForAirmove.X = packet.X;
                    LocationForAirmove.Y = packet.Y;
                    TimeForAirmove = packet.TimerTime;
                    MousePressedOutside = false;
                    ClickableArea ca;
                    AddSignaturePacketsEventDriven(new[] { packet }, out ca);
                }
                else
                {
                    // Outside the control, the pen drives the system cursor. A press sends one
                    // left-down until the pen lifts, and every lifted point sends a left-up.
                    Cursor.Position = new Point(xt, yt);
                    if (packet.Pressure > 0)
                    {
                        if (!MousePressedOutside)
                        {
                            mouse_event(MOUSEEVENTF_LEFTDOWN, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                            MousePressedOutside = true;
                        }
                    }
                    else
                    {
                        MousePressedOutside = false;
                        mouse_event(MOUSEEVENTF_LEFTUP, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, IntPtr.Zero);
                    }

                    // On leaving the control, one zero-pressure packet at the last inside point
                    // and time ends the stroke there. It is skipped when that point has a
                    // coordinate of zero or less.
                    if (Inside && LocationForAirmove.X > 0 && LocationForAirmove.Y > 0)
                    {
                        Inside = false;
                        var airmovepackets = new RawSignaturePacket() { X = LocationForAirmove.X, Y = LocationForAirmove.Y, BulkId = this.GetBulkId(), DeviceTime = 0, Pressure = 0, TimerTime = TimeForAirmove };
                        ClickableArea ca;
                        AddSignaturePacketsEventDriven(new[] { airmovepackets }, out ca);
                    }
                }

                // Refreshes with false on each pressed point and with true once, on the first
                // lifted point after pressure.
                if (pressure > 0)
                {
                    RefreshDeviceControl(false);
                }
                else if (LastPacketHadPressure)
                    RefreshDeviceControl(true);
                LastPacketHadPressure = pressure > 0;
            }
            catch { }
        }
    }
}
