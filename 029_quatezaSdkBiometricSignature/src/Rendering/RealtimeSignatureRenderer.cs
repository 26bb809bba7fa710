/*
 * Draws pen packets onto an offscreen bitmap sized to a WinForms control and tracks a bounding box
 * of changed pixels that callers can read back. InitRealtimeRenderingForControl must run first: it
 * stores the control, lets the subclass reset its stroke state, marks the whole control as changed
 * and builds the canvas. Subclasses implement OnDrawSignaturePacketToRealtimeImage to draw on
 * RealtimeSignatureImageGraphics and report touched points through SetRectangleBounds. The public
 * draw and clear methods run under one static lock shared by every instance. Callers read
 * HasRectangleChanged and GetChangingRectangle, then call ResetPoints to start a new changed
 * region.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;

namespace quateza.Sdk.Biometric.Signature.Rendering
{
    public abstract class RealtimeSignatureRenderer
    {
        #region Fields & Properties
        /// <summary>
        /// Backing field kept above zero by the LineWidth setter; the constructor sets it to 1.
        /// </summary>
        private int lineWidth;
        
        /// <summary>
        /// Set only in InitRealtimeRenderingForControl; subclasses scale packet coordinates to this
        /// size.
        /// </summary>
        protected Size ControlDimension;

        /// <summary>
        /// The bounds start at opposite extremes, so the first SetRectangleBounds call sets all
        /// four to that point.
        /// </summary>
        private int left = Int32.MaxValue;
        private int top = Int32.MaxValue;
        private int right = Int32.MinValue;
        private int bottom = Int32.MinValue;
        /// <summary>
        /// True once any point has been recorded since the last ResetPoints.
        /// </summary>
        private bool hasRowChanged;
        
        /// <summary>
        /// Static and public, so one lock serializes drawing for every renderer instance and for
        /// any other code that takes it.
        /// </summary>
        public static readonly object RealtimeSignatureRendererPaintLock = new object();

        /// <summary>
        /// Null until RecreateCanvas runs with a non-zero control size; subclasses check it before
        /// drawing.
        /// </summary>
        public Image RealtimeSignatureImage { get; private set; }
        /// <summary>
        /// Created from RealtimeSignatureImage in RecreateCanvas and replaced each time the canvas
        /// is rebuilt.
        /// </summary>
        protected Graphics RealtimeSignatureImageGraphics { get; private set; }

        public Color PenColor { get; set; }

        public int LineWidth
        {
            get => lineWidth;
            set
            {
                if (value <= 0) throw new ArgumentException("Value must be greater than zero.");
                lineWidth = value;
            }
        }

        private Control RealtimeRenderingControl { get; set; }

        #endregion
        
        #region Constructors

        protected RealtimeSignatureRenderer(Color penColor)
        {
            PenColor = penColor;
            LineWidth = 1;
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Throws away all strokes by rebuilding the canvas, which repaints the background and
        /// watermark and marks the whole control as changed.
        /// </summary>
        public void ClearRealtimeImage()
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                // Nothing to clear before InitRealtimeRenderingForControl has built a canvas, or
                // while the control has zero size (the canvas could not be rebuilt, so it is kept).
                if (RealtimeSignatureImage == null || RealtimeRenderingControl.Width <= 0 || RealtimeRenderingControl.Height <= 0) return;
                
                // Disposing and nulling both makes RecreateCanvas allocate a new bitmap rather
                // than reuse the old one.
                RealtimeSignatureImageGraphics.Dispose();
                RealtimeSignatureImageGraphics = null;
                
                RealtimeSignatureImage.Dispose();
                RealtimeSignatureImage = null;

                RecreateCanvas();
            }
        }

        public void DrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                OnDrawSignaturePacketToRealtimeImage(signaturePacket, deviceInformation);
            }
        }

        /// <summary>
        /// The whole batch runs under one lock hold, so no clear or other draw can fall between two
        /// packets.
        /// </summary>
        public void DrawSignaturePacketsToRealtimeImage(IEnumerable<RawSignaturePacket> signaturePackets, DeviceInformation deviceInformation)
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                foreach (var signaturePacket in signaturePackets)
                {
                    OnDrawSignaturePacketToRealtimeImage(signaturePacket, deviceInformation);
                }
            }
        }

        public bool HasRectangleChanged => hasRowChanged;

        public void ResetPoints()
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                left = Int32.MaxValue;
                top = Int32.MaxValue;
                right = Int32.MinValue;
                bottom = Int32.MinValue;
                hasRowChanged = false;
            }
        }
        
        /// <summary>
        /// Pads the box by 5 pixels on each side: left 10, top 20, right 30, bottom 40 gives (5,
        /// 15, 30, 30). Only meaningful when HasRectangleChanged is true.
        /// </summary>
        public Rectangle GetChangingRectangle()
        {
            return new Rectangle(left - 5, top - 5, (right - left) + 10, (bottom - top) + 10);
        }

        #endregion
        
        
        #region Protected Methods

        /// <summary>
        /// The int cast truncates toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
        /// </summary>
        protected void SetRectangleBounds(float x, float y)
        {
            SetRectangleBounds((int)x, (int)y);
        }
        
        /// <summary>
        /// Takes no lock itself; the callers shown run inside the paint lock.
        /// </summary>
        protected void SetRectangleBounds(int x, int y)
        {
            hasRowChanged = true;
            if (x < left) left = x;
            if (x > right) right = x;

            if (y < top) top = y;
            if (y > bottom) bottom = y;
        }

        /// <summary>
        /// Called with the paint lock held; implementations draw on the canvas and report each
        /// touched point.
        /// </summary>
        protected abstract void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation);
        /// <summary>
        /// Called under the lock from InitRealtimeRenderingForControl so that no stroke carries
        /// over to the new control.
        /// </summary>
        protected abstract void Reset();

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Callers hold the paint lock. A bitmap of the right size is reused, but the Clear call
        /// below repaints every pixel anyway.
        /// </summary>
        private void RecreateCanvas()
        {
            if (RealtimeRenderingControl.Width <= 0 || RealtimeRenderingControl.Height <= 0) return;
            
            if (RealtimeSignatureImageGraphics != null)
            {
                RealtimeSignatureImageGraphics.Dispose();
                RealtimeSignatureImageGraphics = null;
            }
            
            if (RealtimeSignatureImage == null)
            {
                RealtimeSignatureImage = new Bitmap(RealtimeRenderingControl.Width, RealtimeRenderingControl.Height);
            }
            else if (RealtimeSignatureImage.Width != RealtimeRenderingControl.Width || RealtimeSignatureImage.Height != RealtimeRenderingControl.Height)
            {
                RealtimeSignatureImage.Dispose();
                RealtimeSignatureImage = new Bitmap(RealtimeRenderingControl.Width, RealtimeRenderingControl.Height);
            }

            // Every pixel is repainted below, so the full control area is marked as changed.
            SetRectangleBounds(0, 0);
            SetRectangleBounds(RealtimeRenderingControl.Width, RealtimeRenderingControl.Height);
            
            RealtimeSignatureImageGraphics = Graphics.FromImage(RealtimeSignatureImage);
            RealtimeSignatureImageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            RealtimeSignatureImageGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            RealtimeSignatureImageGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            RealtimeSignatureImageGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;             
            
            // The order puts the back colour first, then the stretched background image, then the
            // watermark, so strokes drawn later land on top of all of them.
            RealtimeSignatureImageGraphics.Clear(RealtimeRenderingControl.BackColor);
            if (RealtimeRenderingControl.BackgroundImage != null)
            RealtimeSignatureImageGraphics.DrawImage(RealtimeRenderingControl.BackgroundImage, 0, 0, RealtimeRenderingControl.Width, RealtimeRenderingControl.Height);

            if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
            {
                UnlicensedWatermarkRenderer.RenderUnlicensedText(RealtimeSignatureImageGraphics, RealtimeRenderingControl.Size, Color.Red);
            }

            // Refresh makes the control repaint at once so it shows the rebuilt canvas.
            RealtimeRenderingControl.Refresh();
        }
        
        #endregion


        #region Public Methods

        /// <summary>
        /// The control and its size are stored before the lock is taken.
        /// </summary>
        public void InitRealtimeRenderingForControl(Control realtimeRenderingControl)
        {
            RealtimeRenderingControl = realtimeRenderingControl;
            ControlDimension = realtimeRenderingControl.Size;
            
            lock (RealtimeSignatureRendererPaintLock)
            {
                Reset();

                // These mark the control as changed even when RecreateCanvas returns early because
                // the control has zero size.
                SetRectangleBounds(0, 0);
                SetRectangleBounds(ControlDimension.Width, ControlDimension.Height);
                
                RecreateCanvas();
            }
        }
        

        #endregion
    }
}
