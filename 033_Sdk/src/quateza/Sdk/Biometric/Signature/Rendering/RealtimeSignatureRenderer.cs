/*
 * Base for renderers that draw live pen packets into an off-screen bitmap sized to a WinForms
 * control, and that track the rectangle that changed so the control can repaint just that part.
 * InitRealtimeRenderingForControl must run first: it binds the control, resets the subclass's
 * stroke state and builds the bitmap and its Graphics. Each drawing call then passes packets to
 * the subclass's OnDrawSignaturePacketToRealtimeImage, which paints through
 * RealtimeSignatureImageGraphics and widens the changed bounds through SetRectangleBounds. Callers
 * read GetChangingRectangle and clear it with ResetPoints. Drawing, clearing, resetting and
 * initialising all take one lock shared by every renderer instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Licensing.Components;

namespace quateza.Sdk.Biometric.Signature.Rendering
{
    public abstract class RealtimeSignatureRenderer
    {
        #region private members
        #region rendering changes rectangle
        /// <summary>
        /// Bounds start inverted, so the first point passed to SetRectangleBounds becomes both the
        /// minimum and the maximum.
        /// </summary>
        private int mMinX = int.MaxValue;
        private int mMinY = int.MaxValue;
        private int mMaxX = int.MinValue;
        private int mMaxY = int.MinValue;
        #endregion

        private int mLineWidth;
        /// <summary>
        /// Copy of the control's size taken in InitRealtimeRenderingForControl. A later resize
        /// changes the bitmap in ClearRealtimeImage but not this value, which subclasses scale
        /// packets against.
        /// </summary>
        protected Size ControlDimension;
        #endregion


        #region constructor
        protected RealtimeSignatureRenderer(Color penColor)
        {
            PenColor = penColor;
            // Goes through the setter, so the starting width already meets its positive-value
            // rule.
            LineWidth = 1;
		}
        #endregion


        #region internal members
        /// <summary>
        /// Static, so drawing, clearing or resetting in any renderer waits for every other
        /// renderer. Outside code that reads the bitmap or the bounds can take the same lock.
        /// </summary>
        public static readonly Object RealtimeSignatureRendererPaintLock = new Object();
        #endregion


        #region public properties

        #region realtime image
        private Image mRealtimeSignatureImage;
        private Graphics mRealtimeSignatureImageGraphics;
        public Image RealtimeSignatureImage
        {
            get { return mRealtimeSignatureImage; }
            private set { mRealtimeSignatureImage = value; }
        }
        #endregion

        #region graphics
        protected Graphics RealtimeSignatureImageGraphics
        {
            get { return mRealtimeSignatureImageGraphics; }
            private set { mRealtimeSignatureImageGraphics = value; }
        }
        #endregion

        #region pen color
        private Color mPenColor;
        public Color PenColor
        {
            get { return mPenColor; }
            set { mPenColor = value; }
        }
        #endregion

        #region line width
        public int LineWidth
        {
            get { return mLineWidth; }
            set
            {
                // Zero and negative widths are rejected; subclasses pass this value straight to
                // Pen or scale it by pressure.
                if (value <= 0)
                {
                    throw new ArgumentException(CultureResource.GetCurrentCultureResource("SDK_ERR_105"));
                }
                mLineWidth = value;
            }
        }
        #endregion

        #region RealtimeRenderingControl
        private Control mRealtimeRenderingControl;
        private Control RealtimeRenderingControl
        {
            get { return mRealtimeRenderingControl; }
            set { mRealtimeRenderingControl = value; }
        }
        #endregion

        #endregion

        /// <summary>
        /// Disposes the graphics before its bitmap, then rebuilds both at the control's current
        /// size; a no-op if no image was ever created or the control has no area.
        /// </summary>
        public void ClearRealtimeImage()
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                // Testing the image first also returns before the control is touched when none has
                // been bound yet.
                if (RealtimeSignatureImage == null || RealtimeRenderingControl.Width <= 0 || RealtimeRenderingControl.Height <= 0)
                    return;

                RealtimeSignatureImageGraphics.Dispose();
                RealtimeSignatureImageGraphics = null;
                RealtimeSignatureImage.Dispose();
                RealtimeSignatureImage = null;
                // With the image now null, this allocates a fresh bitmap, paints background and
                // watermark again, and marks the whole control as changed.
                CreateRealtimeSignatureImage();
            }
        }

        #region DrawSignaturePacketToRealtimeImage
        protected abstract void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation);

        public void DrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                OnDrawSignaturePacketToRealtimeImage(signaturePacket, deviceInformation);
            }
        }
        /// <summary>
        /// Holds the lock once for the whole batch, so no other renderer's drawing and no
        /// ResetPoints can fall between packets.
        /// </summary>
        public void DrawSignaturePacketsToRealtimeImage(IEnumerable<RawSignaturePacket> signaturePackets, DeviceInformation deviceInformation)
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                foreach (RawSignaturePacket signaturePacket in signaturePackets)
                {
                    OnDrawSignaturePacketToRealtimeImage(signaturePacket, deviceInformation);
                }
            }
        }
        #endregion

        #region HasRectangleChanged
        private bool mHasRectangleChanged = false;
        public bool HasRectangleChanged
        {
            get { return mHasRectangleChanged; }
            private set { mHasRectangleChanged = value; }
        }
        #endregion

        /// <summary>
        /// Returns the bounds to their inverted start, so the next SetRectangleBounds call begins a
        /// new rectangle.
        /// </summary>
        public void ResetPoints()
        {
            lock (RealtimeSignatureRendererPaintLock)
            {
                mMinX = int.MaxValue;
                mMinY = int.MaxValue;
                mMaxX = int.MinValue;
                mMaxY = int.MinValue;
                HasRectangleChanged = false;
            }
        }

        #region GetChangingRectangle
        public Rectangle GetChangingRectangle()
        {
            // Pads the bounds by 5 pixels on each side; for example, points (10,20) and (30,40)
            // give x 5, y 15, width 30 and height 30. It takes no lock, and it only means
            // something once HasRectangleChanged is true, since before that the fields still hold
            // their sentinels.
            return new Rectangle(mMinX - 5, mMinY - 5, mMaxX - mMinX + 10, mMaxY - mMinY + 10);
        }
        #endregion

        #region SetRectangleBounds
        protected void SetRectangleBounds(float x, float y)
        {
            // The cast truncates toward zero, so 3.7 becomes 3 and -0.5 becomes 0.
            SetRectangleBounds((int)x, (int)y);
        }
        /// <summary>
        /// Every call counts as a change, even when the point lies inside the current bounds.
        /// </summary>
        protected void SetRectangleBounds(int x, int y)
        {
            HasRectangleChanged = true;

            if (x < mMinX)
            {
                mMinX = x;
            }
            if (x > mMaxX)
            {
                mMaxX = x;
            }
            if (y < mMinY)
            {
                mMinY = y;
            }
            if (y > mMaxY)
            {
                mMaxY = y;
            }
        }

        #endregion

        #region CreateRealtimeSignatureImage
        private void CreateRealtimeSignatureImage()
        {
            // With no area there is nothing to allocate, so the image and its Graphics are left as
            // they were.
            if  (RealtimeRenderingControl.Width <= 0 || RealtimeRenderingControl.Height <= 0)
                return;

            // Dropped before the bitmap may be replaced, because a Graphics stays tied to the
            // image it was created from.
            if (RealtimeSignatureImageGraphics != null)
            {
                RealtimeSignatureImageGraphics.Dispose();
                RealtimeSignatureImageGraphics = null;
            }

            // An existing bitmap of the same size is kept and its old content is cleared below;
            // only a size change reallocates it.
            if (RealtimeSignatureImage == null)
            {
                RealtimeSignatureImage = new Bitmap(RealtimeRenderingControl.Width, RealtimeRenderingControl.Height);
            }
            else if (RealtimeSignatureImage.Width != RealtimeRenderingControl.Width || RealtimeSignatureImage.Height != RealtimeRenderingControl.Height)
            {
                RealtimeSignatureImage.Dispose();
                RealtimeSignatureImage = new Bitmap(RealtimeRenderingControl.Width, RealtimeRenderingControl.Height);
            }

            // Marks the full control area as changed, so the next repaint copies the whole fresh
            // image.
            SetRectangleBounds(0, 0);
            SetRectangleBounds(RealtimeRenderingControl.Width, RealtimeRenderingControl.Height);

            RealtimeSignatureImageGraphics = Graphics.FromImage(RealtimeSignatureImage);
            RealtimeSignatureImageGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            RealtimeSignatureImageGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            RealtimeSignatureImageGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            RealtimeSignatureImageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;


            // Paints the control's back colour and stretches any background image over the whole
            // bitmap, so strokes land on what the control itself shows.
            RealtimeSignatureImageGraphics.Clear(RealtimeRenderingControl.BackColor);
            if (RealtimeRenderingControl.BackgroundImage != null)
            {
                RealtimeSignatureImageGraphics.DrawImage(
                    RealtimeRenderingControl.BackgroundImage,
                    0,
                    0,
                    RealtimeRenderingControl.Width,
                    RealtimeRenderingControl.Height);
            }

            // Without an image-processing licence, the watermark text is drawn into the bitmap
            // itself, beneath any strokes drawn later.
            if (!SdkLicense.IsLicensed(LicensedComponent.ImageProcessing))
            {
                UnlicensedWatermarkRenderer.RenderUnlicensedText(
                    RealtimeSignatureImageGraphics, 
                    RealtimeRenderingControl.Size, 
                    Color.Red);
            }
            
            // Refresh redraws immediately, so the control's paint runs while this thread still
            // holds the renderer lock.
            RealtimeRenderingControl.Refresh();
        }
        #endregion

        protected abstract void Reset();

        /// <summary>
        /// The control and its size are stored before the lock is taken. Reset then clears the
        /// subclass's pen state before the new image exists, so the first packet starts a fresh
        /// stroke.
        /// </summary>
        public void InitRealtimeRenderingForControl(Control realtimeRenderingControl)
        {
            RealtimeRenderingControl = realtimeRenderingControl;
            ControlDimension = realtimeRenderingControl.Size;

            lock (RealtimeSignatureRendererPaintLock)
            {
                Reset();
                SetRectangleBounds(0, 0);
                SetRectangleBounds(ControlDimension.Width, ControlDimension.Height);
                CreateRealtimeSignatureImage();
            }
        }
    }
}
