using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.WinTabDevice
{
    /// <summary>
    /// Implementation of a WinTab screen device.
    /// </summary>
    /// <remarks>WinTab devices are also known as pad devices, thus this class inherits form <see cref="WinTabPadDeviceImplementation"/>.</remarks>
    public class WinTabScreenDeviceImplementation : WinTabPadDeviceImplementation
    {
        /// <summary>
        /// The left-button flags for mouse_event. No move flag is ever passed, so the button events
        /// act at the position just set through Cursor.Position.
        /// </summary>
        private const uint MouseEventLeftDown = 0x0002;

        private const uint MouseEventLeftUp = 0x0004;

        private IntPtr hWnd;

        /// <summary>
        /// True while the pen is inside the control. It is cleared once the single closing packet
        /// has been appended after the pen leaves.
        /// </summary>
        private bool IsInside;

        private System.Drawing.Point LastScreenContextPoint;

        /// <summary>
        /// Set after a left-button down has been sent for pen contact outside the control. Cleared
        /// on zero pressure or when the pen re-enters the control, so a press sends only one down
        /// event.
        /// </summary>
        private bool MouseUpOnLastScreenContextPoint;

        private int LastPacketTime;

        private int LastPacketAbsoluteZ;

        /// <summary>
        /// Initializes a new instance of the <see cref="WinTabScreenDeviceImplementation"/> class.
        /// </summary>
        /// <param name="control">The control that should receive the device data.</param>
        /// <param name="customDeviceName">Name of the custom device.</param>
        /// <remarks>Should applications prefer to use a specific WinTab device (e.g. if several WinTab devices are to be used), 
        /// <paramref name="customDeviceName"/> can be used for that purpose.
        /// It must equal <see cref="DeviceInformation.Name"/> of one of the detected WinTab screen devices, e.g. in case of
        /// IBM's 4 x 3.2" LCD Display  just use <see cref="WellKnownDevice.LCD43P"/> in order to select that particular device.
        /// </remarks>
        public WinTabScreenDeviceImplementation(DeviceControl control, string customDeviceName) :
            base(control, customDeviceName)
        {
            // This check runs only after the base constructor has already received control.
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            SetControlForDeviceEvents(control);
            LastScreenContextPoint = new System.Drawing.Point(0, 0);
        }

        /// <summary>
        /// Gets the type of the device implementation which is described by this interface.
        /// </summary>
        /// <value>The unique type identifier.</value>
        public override string UniqueDeviceTypeIdentifier { get { return "com.wacom.winTabScreen"; } }

        /// <summary>
        /// Gets a value indicating whether this instance is a screen device.
        /// </summary>
        /// <value><c>true</c> if this instance is a screen device; otherwise, <c>false</c>.</value>
        public override bool IsScreenDevice { get { return true; } }

        /// <summary>
        /// Gets the control that receives the device events.
        /// </summary>
        /// <value>The control that receives the device events.</value>
        public System.Windows.Forms.Control Control { get; private set; }

        private void SetControlForDeviceEvents(System.Windows.Forms.Control control)
        {
            Control = control;
        }

        private Rectangle TabletScreenArea { get; set; }

        private void SetTabletScreenArea(System.Drawing.Rectangle tabletScreenArea)
        {
            this.TabletScreenArea = tabletScreenArea;
        }

        /// <summary>
        /// Packets inside the control are kept, shifted to the control's origin in context units.
        /// Packets outside the control drive the system cursor and left button instead, and are
        /// dropped. Leaving the control adds one copy of the last inside point, with its time and
        /// Z.
        /// </summary>
        protected override ICollection<SignaturePacket> GetSignaturePacketsFromDevice()
        {
            var baseSignaturePackets = base.GetSignaturePacketsFromDevice();
            List<SignaturePacket> signaturePackets = new List<SignaturePacket>();
            foreach (var signaturePacket in baseSignaturePackets)
            {
                // Every packet from the base class must be a Packet, otherwise this cast throws.
                var originalPacket = (Packet)signaturePacket;

                // Unfortunately packet coordinates are absolute, i.e. they are relative to the primary display,
                // Our meta data implementation only takes into account the signature area of the particular screen we select 
                // for the signature area though, also we do not consider the device screen helper at this point.
                // So I have to adjust them before adding them to the packet store
                Point p1 = new Point(originalPacket.X - ContextSignatureLocation.X, originalPacket.Y - ContextSignatureLocation.Y);
                // Now Absolute device coordinates are needed to move the mouse pointer to make the mouse action e.g. for FSPs 
                int absolutX = this.TabletScreenArea.Left + (int)(((double)p1.X) / this.ContextSignatureArea.Width * this.TabletScreenArea.Width);
                // Maps the context position onto the desktop spanned by all screens. For example,
                // with context width 10000, a desktop 1920 wide at left 0 and p1.X 5000, absolutX
                // is 960.
                int absolutY = this.TabletScreenArea.Top + (int)(((double)p1.Y) / this.ContextSignatureArea.Height * this.TabletScreenArea.Height);

                // We need to convert them accordingly to the meta data
                Rectangle rControl = new Rectangle(
                    User32.ThreadSavePointToScreen(this.hWnd, new Point(0, 0)),
                    this.Control.Size);
                // The control's desktop offset converted to context units, rounded up. For
                // example, with context width 10000, desktop width 1920 and the control at left
                // 480, this is ceil(2500) = 2500, so X 5000 becomes 2500.
                int mdResizedDeltaX = (int)Math.Ceiling(((double)this.ContextSignatureArea.Width / TabletScreenArea.Width) * (rControl.Left - this.TabletScreenArea.Left));
                int mdResizedDeltaY = (int)Math.Ceiling(((double)this.ContextSignatureArea.Height / TabletScreenArea.Height) * (rControl.Top - this.TabletScreenArea.Top));

                originalPacket.X = p1.X - (int)mdResizedDeltaX;
                originalPacket.Y = p1.Y - (int)mdResizedDeltaY; 

                // Inside and outside are decided in desktop pixels, even though the stored packet
                // now holds control-relative context units.
                if (rControl.Contains(absolutX, absolutY))
                {
                    IsInside = true;
                    this.LastScreenContextPoint.X = originalPacket.X;
                    this.LastScreenContextPoint.Y = originalPacket.Y;
                    LastPacketTime = originalPacket.Time;
                    LastPacketAbsoluteZ = originalPacket.GetAbsoluteZ();
                    MouseUpOnLastScreenContextPoint = false;
                    signaturePackets.Add(originalPacket);
                    continue;
                }
                else
                {
                    // This moves the real system pointer, so pen input outside the control behaves
                    // as mouse input.
                    Cursor.Position = new Point(absolutX, absolutY);
                    if (originalPacket.Pressure > 0)
                    {
                        if (!MouseUpOnLastScreenContextPoint)
                        {
                            mouse_event(MouseEventLeftDown, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, (IntPtr)0);
                            MouseUpOnLastScreenContextPoint = true;
                        }
                    }
                    else
                    {
                        MouseUpOnLastScreenContextPoint = false;
                        // Sent for every zero-pressure packet outside the control, not only after
                        // a down.
                        mouse_event(MouseEventLeftUp, (uint)Cursor.Position.X, (uint)Cursor.Position.Y, 0, (IntPtr)0);
                    }
                }
                // This is reached only for packets outside the control, because inside packets
                // continue above. A last point with X or Y at zero is not repeated.
                if (IsInside && this.LastScreenContextPoint.X > 0 && this.LastScreenContextPoint.Y > 0)
                {
                    IsInside = false;
                    var lastPacket = new Packet
                                         {
                                             X = this.LastScreenContextPoint.X,
                                             Y = this.LastScreenContextPoint.Y,
                                             Time = LastPacketTime
                                         };
                    lastPacket.SetAbsoluteZ(LastPacketAbsoluteZ);
                    signaturePackets.Add(lastPacket);
                }
            }
            return signaturePackets;
        }

        /// <summary>
        /// Detects a custom device name. Used during construction if no device name is given by the user.
        /// </summary>
        /// <returns>Name of the custom device (or <c>null</c> if none could be detected).</returns>
        protected override string DetectCustomDeviceName()
        {
            // When several WinTab screens are attached, the order of DetectWellKnownHidDevices
            // decides which one is used.
            foreach (var detectedDevice in DeviceDetector.DetectWellKnownHidDevices())
            {
                if (detectedDevice.WellKnownHidDevice.IsWinTabScreen())
                {
                    return detectedDevice.WellKnownHidDevice.ToString();
                }
            }
            return null;

        }

        protected override void DoConnectionOpen(DeviceInformation deviceInformation, out System.Drawing.Size expectedImageSize)
        {
            base.DoConnectionOpen(deviceInformation, out expectedImageSize);
            int minimumTop = 0;
            int minimumLeft = 0;
            int maximumBottom = 0;
            int maximumRight = 0;
            // Union of all screen bounds. The minima start at 0, so the union always contains the
            // origin. For example, screens (-1280,0,1280,1024) and (0,0,1920,1080) give
            // (-1280,0,3200,1080).
            foreach (var screen in Screen.AllScreens)
            {
                if (screen.Bounds.Left < minimumLeft)
                {
                    minimumLeft = screen.Bounds.Left;
                }
                if (screen.Bounds.Top < minimumTop)
                {
                    minimumTop = screen.Bounds.Top;
                }
                if (screen.Bounds.Right > maximumRight)
                {
                    maximumRight = screen.Bounds.Right;
                }
                if (screen.Bounds.Bottom > maximumBottom)
                {
                    maximumBottom = screen.Bounds.Bottom;
                }
            }
            SetTabletScreenArea(new Rectangle(minimumLeft, minimumTop, maximumRight - minimumLeft, maximumBottom - minimumTop));

            // Zero because packets are shifted to the control's origin before they are stored.
            deviceInformation.SignatureArea.Location = new System.Drawing.Point(0, 0);
            Screen actualScreen = Screen.FromControl(Control);
            // If the control's screen is taller than wide, width and height of the context area
            // are swapped so they follow the rotated screen.
            if (actualScreen.Bounds.Height > actualScreen.Bounds.Width)
            {
                this.ContextSignatureArea = new System.Drawing.Size(this.ContextSignatureArea.Height, this.ContextSignatureArea.Width);
            }
            // The control's size in context units, rounded up. For example, with context width
            // 10000, desktop width 1920 and a control 480 wide, this gives 2500.
            var signatureAreaWidth = (int)Math.Ceiling(((double)this.ContextSignatureArea.Width / this.TabletScreenArea.Width) * Control.Width);
            var signatureAreaHeight = (int)Math.Ceiling(((double)this.ContextSignatureArea.Height / this.TabletScreenArea.Height) * Control.Height);
            deviceInformation.SignatureArea.Size = new System.Drawing.Size(signatureAreaWidth, signatureAreaHeight);
            // despite the fact that DPI Input has been enabled PhysicalSize is mapped in original 
            // thinkpads screen size i.e. 400dpi :-( therefore need to correct it through factor calc:
            // Based on 4.3" screen of pid_012e (and (5.?)" screen of DM352 which reported wrong values) its known 
            // that the physical size is always returned e.g. for IBM's LCD43P as 1.76" * 1.17", so our calculation should be fine.
            var sigPhysicalWidth = (int)Math.Ceiling((double)deviceInformation.PhysicalSizeInMetricUnit.Width / actualScreen.Bounds.Width * Control.Width);
            var sigPhysicalHeight = (int)Math.Ceiling((double)deviceInformation.PhysicalSizeInMetricUnit.Height / actualScreen.Bounds.Height * Control.Height);
            deviceInformation.PhysicalSizeMetricUnit = MetricUnits.PdfUnits;
            deviceInformation.PhysicalSizeInMetricUnit = new System.Drawing.Size(sigPhysicalWidth, sigPhysicalHeight);

            // Captured here so GetSignaturePacketsFromDevice can convert the control origin
            // through the handle. The connection must therefore be open before packets are read.
            hWnd = Control.Handle;
            // Cleared on every open, so a point from an earlier session is never appended as a
            // closing packet.
            LastScreenContextPoint = new Point(0, 0);
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto,
   CallingConvention = CallingConvention.StdCall)]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy,
   uint cButtons, IntPtr dwExtraInfo);
    }
}
