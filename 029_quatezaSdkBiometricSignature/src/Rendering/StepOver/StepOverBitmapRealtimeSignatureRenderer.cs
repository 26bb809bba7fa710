/*
 * Marks StepOver packets on the canvas as small outlined boxes, each inside a faint filled
 * ellipse, one per sensor cell. Cell coordinates are scaled by the ratio of ControlDimension to
 * the grid size given in CreateSignatureImage. Packets of other types, and those flagged
 * invisible, draw nothing. Reset keeps no state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.StepOver
{
    public class StepOverBitmapRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        private int stepOverSignatureImageHeight;
        private int stepOverSignatureImageWidth;

        public StepOverBitmapRealtimeSignatureRenderer(Color penColor) : base(penColor)
        {
        }

        /// <summary>
        /// Records the source grid size, which is used as the divisor when packet coordinates are
        /// scaled.
        /// </summary>
        public void CreateSignatureImage(int width, int height)
        {
            stepOverSignatureImageWidth = width;
            stepOverSignatureImageHeight = height;
        }

        /// <summary>
        /// The ellipse is the box grown by half its size, rounded up, on each side: w 3 gives oX 2
        /// and an ellipse 7 wide starting 2 pixels left of x. The brush takes a quarter of the
        /// colour's alpha, so 255 becomes 63. The changed box covers both shapes.
        /// </summary>
        private void FillFilledBoxElipse(Graphics g, int x, int y, int w, int h, Color col)
        {
            float oX = (int)Math.Ceiling(w / 2f);
            float dH = 2f * oX + w;

            float oY = (int)Math.Ceiling(h / 2f);
            float yH = 2f * oY + h;

            using (var myBrush = new SolidBrush(Color.FromArgb((col.A / 4), col))) // make the original color a little thinner
            {
                using (var myPen = new Pen(col, 1))
                {
                    float xP = x - oX;
                    float yP = y - oY;

                    g.FillEllipse(myBrush, xP, yP, dH, yH);
                    g.DrawRectangle(myPen, x, y, w, h);

                    SetRectangleBounds(xP, yP);
                    SetRectangleBounds(xP + dH, yP + yH);

                    SetRectangleBounds(x, y);
                    SetRectangleBounds(x + w, y + h);
                }
            }
        }
        #region Overrides of RealtimeSignatureRenderer

        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            if (RealtimeSignatureImage == null) return;

            // Uses its own Graphics disposed after each packet, so the smoothing settings on
            // RealtimeSignatureImageGraphics do not apply here.
            using (var graphics = Graphics.FromImage(RealtimeSignatureImage))
            {
                if (signaturePacket is StepOverRawSignaturePacket stepOverSignaturePack)
                {
                    if (stepOverSignaturePack.IsInvisibleArea())
                        return;

                    if (RealtimeSignatureImage != null)
                    {
                        // A 600-wide control and a 300-cell grid give scale 2.0, so cell X 10 maps
                        // to 20 and the box is 2 wide.
                        double xDoubleScale = ((double)ControlDimension.Width / stepOverSignatureImageWidth);
                        double yDoubleScale = ((double)ControlDimension.Height / stepOverSignatureImageHeight);

                        int iX = (int)Math.Ceiling(((StepOverRawSignaturePacket)signaturePacket).X * xDoubleScale);
                        int iY = (int)Math.Ceiling(((StepOverRawSignaturePacket)signaturePacket).Y * yDoubleScale);

                        FillFilledBoxElipse(graphics, iX, iY, (int)Math.Ceiling(xDoubleScale), (int)Math.Ceiling(yDoubleScale), PenColor);
                    }
                }
            }

        }

        protected override void Reset()
        {

        }
        #endregion
    }
}
