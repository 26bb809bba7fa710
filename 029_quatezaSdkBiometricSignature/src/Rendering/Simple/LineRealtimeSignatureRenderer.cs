/*
 * Draws each pressed packet as a straight line of fixed LineWidth from the previous pressed point,
 * mapping device coordinates onto the canvas bitmap. currentX and currentY hold the last point,
 * and -1 means no stroke is in progress. A zero-pressure packet or Reset restores that state, so
 * the next pressed packet starts a new stroke instead of joining the previous one.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.Simple
{
    public class LineRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        #region Fields & Properties

        /// <summary>
        /// -1 means no stroke is in progress.
        /// </summary>
        private int currentX = -1;
        private int currentY = -1;

        #endregion

        #region Constructors

        public LineRealtimeSignatureRenderer(Color penColor) : base(penColor)
        {
        }

        #endregion

        #region Overrides of RealtimeSignatureRenderer

        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            // A new pen is made for each packet and disposed on every path, including the early
            // returns.
            using (var renderingPen = new Pen(PenColor, LineWidth))
            {
                var x = signaturePacket.X;
                // Flips the device Y value around SignatureArea.Top.
                var y = deviceInformation.SignatureArea.Top - signaturePacket.Y;
                var penPressure = signaturePacket.Pressure;

                if (penPressure <= 0)
                {
                    currentX = -1;
                    currentY = -1;
                    return;
                }

                if (RealtimeSignatureImage == null)
                {
                    return;
                }

                var area = deviceInformation.SignatureArea;
                // Integer math truncates: with area Left 0 and Width 1000, a 500-pixel bitmap and
                // x = 300, posX is 150.
                var posX = (x - area.Left) * RealtimeSignatureImage.Width / area.Width;
                var posY = (y - area.Bottom) * RealtimeSignatureImage.Height / area.Height;
                
                // The first pressed point of a stroke draws a zero-length line from the point to
                // itself and seeds the box.
                if (currentX < 0 || currentY < 0)
                {
                    if (penPressure > 0)
                    {
                        currentX = posX;
                        currentY = posY;
                    }
                    else
                    {
                        return;
                    }
                }

                RealtimeSignatureImageGraphics.DrawLine(renderingPen, new Point(currentX, currentY), new Point(posX, posY));
                // Both endpoints go into the changed box so the whole segment is covered.
                SetRectangleBounds(currentX, currentY);
                SetRectangleBounds(posX, posY);
                    
                currentX = posX;
                currentY = posY;
            }
        }

        protected override void Reset()
        {
            currentX = -1;
            currentY = -1;
        }

        #endregion
    }
}
