/*
 * Draws each device packet as one scaled cell in the realtime bitmap: a translucent ellipse around
 * a rectangle outline, both in the pen colour. CreateSignatureImage must supply the device's image
 * size before packets arrive, since the scale ratios divide by it. Packets that are not of the
 * device's own packet type, or that are marked dummy, draw nothing.
 */
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Rendering;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
    public class StepOverBitmapRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        private int mOriginalImageHeight;
        private int mOriginalImageWidth;

        #region constructor
        public StepOverBitmapRealtimeSignatureRenderer(Color penColor)
            : base(penColor)
        {
        }
        #endregion

        /// <summary>
        /// Only records the size that packet coordinates are measured in; no image is created here.
        /// </summary>
        public void CreateSignatureImage(int width, int height)
        {
            mOriginalImageWidth = width;
            mOriginalImageHeight = height;
        }
    	
		private void FillRegularEllipse(Graphics graphics, int x, int y, int size, int height, Color color)
		{
			// The ellipse extends ceil(size/2) beyond each side of the rectangle and shares its
			// centre; for example, size 3 gives halfSize 2 and width 7, spanning x-2 to x+5.
			var halfSize = (float)Math.Ceiling(size / 2.0f);
			var doubleSize = 2 * halfSize + size;

			var halfHeight = (float)Math.Ceiling(height / 2.0f);
			var doubleHeight = 2 * halfHeight + height;

			// The fill uses a quarter of the colour's alpha, while the outline is opaque.
			using (var brush = new SolidBrush(Color.FromArgb(color.A / 4, color)))
			using (var pen = new Pen(color))
			{
				var ellipsePointX = x - halfSize;
				var ellipsePointY = y - halfHeight;
				graphics.FillEllipse(brush, ellipsePointX, ellipsePointY, doubleSize, doubleHeight);
				graphics.DrawRectangle(pen, x, y, size, height);

				SetRectangleBounds(ellipsePointX, ellipsePointY);
				SetRectangleBounds(ellipsePointX + doubleSize, ellipsePointY + doubleHeight);

				SetRectangleBounds(x, y);
				SetRectangleBounds(x + size, y + height);
			}
		}

        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            // Returns when no bitmap exists yet. Otherwise each packet gets its own Graphics with
            // default settings instead of the base class's one, and it is disposed after the
            // packet.
            if (RealtimeSignatureImage == null) return;

            // draw into RealtimeSignatureImage
            using (var realtimeSignatureImageGraphics = Graphics.FromImage(RealtimeSignatureImage))
            {
                var stepOverSignaturePacket = signaturePacket as StepOverSignaturePacket;
                // Dummy packets and packets of other devices carry no pixel and are skipped.
                if (stepOverSignaturePacket == null || stepOverSignaturePacket.IsDummy)
                    return;

                #region code to draw pixels directly on the image
                if (RealtimeSignatureImage != null)
                {
                    // For example, a control 640 wide and a device image 320 wide give ratio 2, so
                    // packet X 100 lands at 200 in a 2-pixel cell; Y uses the packet's OriginalY.
                    var ratioX = (ControlDimension.Width / (double)mOriginalImageWidth);
                    var ratioY = (ControlDimension.Height / (double)mOriginalImageHeight);

                    var x = (int)Math.Ceiling(signaturePacket.X * ratioX);
                    var y = (int)Math.Ceiling(((StepOverSignaturePacket)signaturePacket).OriginalY * ratioY);

                    FillRegularEllipse(realtimeSignatureImageGraphics, x, y, (int)Math.Ceiling(ratioX), (int)Math.Ceiling(ratioY), PenColor);
                }
                #endregion
            }
        }

        #region Reset
        protected override void Reset()
        {
        }
        #endregion
    }
}
