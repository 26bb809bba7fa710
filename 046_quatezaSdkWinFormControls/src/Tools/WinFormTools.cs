/*
 * Static helpers for Windows Forms drawing. They build fonts from the default control font family,
 * load a cached system icon through user32, and send a native message that switches a marker on a
 * button on or off. They also produce GraphicsPath outlines for rectangles with chosen rounded
 * corners, test whether the cursor is over a control, inset rectangles, and turn alignment
 * settings into TextFormatFlags. The methods are independent of one another; the only shared state
 * is the icon cache, filled the first time UACShieldIcon is read. The Rectangle extension methods
 * return new values, so they can be chained, for example insetting bounds and then turning them
 * into a rounded path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace quateza.Sdk.WinFormControls.Tools
{
    /// <summary>
    /// Helper methods for Windows Forms drawing and controls.
    /// </summary>
    public static class WinFormTools
    {
        /// <summary>
        /// Cache for UACShieldIcon; it stays null until a load succeeds, so a failed load is tried
        /// again on the next read.
        /// </summary>
        private static Icon _sUacIcon;

        [DllImport("user32.dll")]
        private static extern IntPtr LoadIcon(IntPtr intPtr, IntPtr resourceId);

        /// <summary>
        /// Public so other code can send raw window messages; all four arguments are passed as
        /// 32-bit unsigned values.
        /// </summary>
        [DllImport("user32")]
        public static extern UInt32 SendMessage(IntPtr hWnd, UInt32 msg, UInt32 wParam, UInt32 lParam);

        /// <summary>
        /// Default panel font based on the default Windows font family.
        /// </summary>
        public static Font DefaultPanelFont(float fontSize)
        {
            // A new Panel with no parent reports the ambient default font, so only its family is
            // reused and the size comes from the caller.
            return new Font(new Panel().Font.FontFamily, fontSize);
        }

        /// <summary>
        /// Default form font based on the default Windows font family.
        /// </summary>
        public static Font DefaultFormFont(float fontSize)
        {
            return new Font(new Form().Font.FontFamily, fontSize);
        }

        /// <summary>
        /// LoadUACShieldIcon
        /// </summary>
        public static Icon UACShieldIcon
        {
            get
            {
                IntPtr icon = IntPtr.Zero;
                // Only a read with an empty cache calls user32; later reads return the cached
                // Icon, while a zero handle or an exception leaves the cache null.
                if (_sUacIcon == null)
                {
                    try
                    {
                        // Attempt to get the resource id
                        icon = LoadIcon(IntPtr.Zero, new IntPtr(32518));
                        // LoadIcon with a null module loads a predefined system icon by id; a zero
                        // handle means none was returned.
                        if (icon != IntPtr.Zero)
                            _sUacIcon = System.Drawing.Icon.FromHandle(icon);
                        else
                            _sUacIcon = null;
                    }
                    catch
                    {
                        _sUacIcon = null;
                    }
                }
                return _sUacIcon;
            }
        }

        /// <summary>
        /// Enabled_UACShield
        /// </summary>
        public static void Enabled_UACShield(Button button)
        {
            // FlatStyle.System lets the operating system draw the button, so the native message
            // sent next can change how it looks.
            button.FlatStyle = FlatStyle.System;
            // lParam 0xFFFFFFFF switches the marker on; Disable_UACShield sends the same message
            // with 0 and goes back to FlatStyle.Standard.
            uint retVal = SendMessage(button.Handle, 0x1600 + 12, 0, 0xFFFFFFFF);
        }

        /// <summary>
        /// Disable_UACShield
        /// </summary>
        public static void Disable_UACShield(Button button)
        {
            button.FlatStyle = FlatStyle.Standard;
            uint retVal = SendMessage(button.Handle, 0x1600 + 12, 0, 0);
        }

        public static GraphicsPath RoundedRect(this Rectangle frame, float radius, bool roundUR, bool roundUL, bool roundLR, bool roundLL)
        {
            GraphicsPath path = new GraphicsPath();
            // Each corner is drawn in a square box whose side is the diameter. For a frame
            // (0,0,100,50) and radius 10 the box starts at (0,0,20,20), then moves to X=80 for the
            // top right, Y=30 for the bottom right and X=0 for the bottom left.
            float diameter = radius * 2;
            RectangleF curve = new RectangleF(Convert.ToSingle(frame.Left), Convert.ToSingle(frame.Top), diameter, diameter);
            // Corners are added clockwise from the top left; GraphicsPath joins each new segment
            // to the previous end point, and those joins form the straight edges between corners.
            if (roundUL)
            {
                // top left arc
                path.AddArc(curve, 180, 90);
            }
            else
            {
                // For a square corner, two lines meet at the corner point. The first starts one
                // diameter below it, on the left edge.
                path.AddLine(frame.Left, frame.Top + diameter, frame.Left, frame.Top);
                path.AddLine(frame.Left, frame.Top, frame.Left + diameter, frame.Top);
            }

            // Only X changes here; Y stays at frame.Top, so the box sits in the top right corner.
            curve.X = Convert.ToSingle(frame.Right) - diameter;
            if (roundUR)
            {
                // top right arc
                path.AddArc(curve, 270, 90);
            }
            else
            {
                path.AddLine(frame.Right - diameter, frame.Top, frame.Right, frame.Top);
                path.AddLine(frame.Right, frame.Top, frame.Right, frame.Top + diameter);
            }

            curve.Y = Convert.ToSingle(frame.Bottom) - diameter;
            if (roundLR)
            {
                // bottom right arc
                path.AddArc(curve, 0, 90);
            }
            else
            {
                path.AddLine(frame.Right, frame.Bottom - diameter, frame.Right, frame.Bottom);
                path.AddLine(frame.Right, frame.Bottom, frame.Right - diameter, frame.Bottom);
            }

            curve.X = Convert.ToSingle(frame.Left);
            if (roundLL)
            {
                // bottom left arc 
                path.AddArc(curve, 90, 90);
            }
            else
            {
                path.AddLine(frame.Left + diameter, frame.Bottom, frame.Left, frame.Bottom);
                path.AddLine(frame.Left, frame.Bottom, frame.Left, frame.Bottom - diameter);
            }

            // CloseFigure adds the left edge from the bottom left corner back to the starting
            // point.
            path.CloseFigure();

            return path;
        }

        public static GraphicsPath RoundedRect(this Rectangle frame, float radius)
        {
            // Rounds all four corners with the same radius.
            return RoundedRect(frame, radius, true, true, true, true);
        }

        public static bool IsMouseInRect(Control control)
        {
            // Puts the client area in screen coordinates so it can be compared with
            // Cursor.Position, which is also in screen coordinates.
            Rectangle screenRect = control.RectangleToScreen(new Rectangle(0, 0, control.Width, control.Height));

            if (Cursor.Position.X < screenRect.Left) return false;
            // These strict comparisons count the Right and Bottom values as inside, and those lie
            // one pixel past the last client pixel.
            if (Cursor.Position.X > screenRect.Right) return false;
            if (Cursor.Position.Y < screenRect.Top) return false;
            if (Cursor.Position.Y > screenRect.Bottom) return false;

            return true;
        }

        public static Rectangle ShrinkedRectKeepOrigin(this Rectangle rect, int delta)
        {
            // Shrinks only the right and bottom edges; a delta larger than the size gives a
            // negative width or height, because nothing is clamped.
            return new Rectangle(rect.X, rect.Y, rect.Width - delta, rect.Height - delta);
        }

        public static Rectangle ShrinkedRectZeroOrigin(this Rectangle rect, int delta)
        {
            return new Rectangle(0, 0, rect.Width - delta, rect.Height - delta);
        }

        public static Rectangle ShrinkedRectCenterOrigin(this Rectangle rect, int halfDelta)
        {
            // Moves every edge inward by halfDelta: (10,10,100,60) with halfDelta 5 gives
            // (15,15,90,50).
            return new Rectangle(rect.X + halfDelta, rect.Y + halfDelta, rect.Width - 2 * halfDelta, rect.Height - 2 * halfDelta);
        }

        public static Rectangle ShrinkedRectCenterZeroOrigin(this Rectangle rect, int halfDelta)
        {
            // Same inset as above, but the result is placed relative to (0,0) instead of rect's
            // origin.
            return new Rectangle(halfDelta, halfDelta, rect.Width - 2 * halfDelta, rect.Height - 2 * halfDelta);
        }

        /// <summary>
        /// Creates TextFormatFlags from properties.
        /// </summary>
        /// <param name="hAlign">The horizontal alignment of the text.</param>
        /// <param name="vAlign">The vertical alignment of the text.</param>
        /// <param name="rightToLeft">True id right to left is enabled, else false.</param>
        /// <returns>The corresponding TextFormatFlags composition.</returns>
        public static TextFormatFlags CreateTextFormatFlags(HorizontalAlignment hAlign, VerticalAlignment vAlign, RightToLeft rightToLeft)
        {
            // RightToLeft.Inherit is treated the same as No here.
            return CreateTextFormatFlags(hAlign, vAlign, rightToLeft == RightToLeft.Yes);
        }

        /// <summary>
        /// Creates TextFormatFlags from properties.
        /// </summary>
        /// <param name="hAlign">The horizontal alignment of the text.</param>
        /// <param name="vAlign">The vertical alignment of the text.</param>
        /// <param name="rightToLeft">True id right to left is enabled, else false.</param>
        /// <returns>The corresponding TextFormatFlags composition.</returns>
        public static TextFormatFlags CreateTextFormatFlags(HorizontalAlignment hAlign, VerticalAlignment vAlign, bool rightToLeft)
        {
            // Default is zero, which the text renderer treats as top and left, so an alignment
            // value not matched below falls back to that.
            TextFormatFlags textFormatFlags = TextFormatFlags.Default;

            switch (hAlign)
            {
                case HorizontalAlignment.Center:
                    textFormatFlags |= TextFormatFlags.HorizontalCenter;
                    break;
                case HorizontalAlignment.Left:
                    // Under right to left, Left and Right swap: hAlign Left with vAlign Center
                    // gives Right | VerticalCenter, while Center is the same either way.
                    textFormatFlags |= (rightToLeft) ? TextFormatFlags.Right : TextFormatFlags.Left;
                    break;
                case HorizontalAlignment.Right:
                    textFormatFlags |= (rightToLeft) ? TextFormatFlags.Left : TextFormatFlags.Right;
                    break;
            }

            switch (vAlign)
            {
                case VerticalAlignment.Bottom:
                    textFormatFlags |= TextFormatFlags.Bottom;
                    break;
                case VerticalAlignment.Center:
                    textFormatFlags |= TextFormatFlags.VerticalCenter;
                    break;
                case VerticalAlignment.Top:
                    textFormatFlags |= TextFormatFlags.Top;
                    break;
            }

            return textFormatFlags;
        }
    }
}
