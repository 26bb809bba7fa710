/*
 * Draws straight segments between consecutive pressed packets, scaling device coordinates into the
 * realtime bitmap. A packet with no pressure lifts the pen by setting the last point to -1, so the
 * next pressed packet starts a new stroke instead of joining the old one.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Rendering;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.Simple
{
    public class LineRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        /// <summary>
        /// -1 means there is no previous point. Any negative value is read the same way, so a
        /// packet that scales to a negative position also starts a new stroke.
        /// </summary>
        private int mLastX = -1;
        private int mLastY = -1;

        #region constructor
        public LineRealtimeSignatureRenderer(Color penColor)
            : base(penColor)
        {
        }
        #endregion


        #region OnDrawSignaturePacketToRealtimeImage
        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            int realmmX = signaturePacket.X;
            // Device Y is flipped against the top of the signature area before scaling.
            int realmmY = (deviceInformation.SignatureArea.Top - signaturePacket.Y);

            short pressure = signaturePacket.Pressure;

            if (pressure <= 0)
            {
                mLastX = -1;
                mLastY = -1;
                return;
            }

            // draw into RealtimeSignatureImage
            using (var realtimeSignatureImagePen = new Pen(PenColor, LineWidth))
            {
                var signatureAreaMillimeter = deviceInformation.SignatureArea;

                // Integer scaling with truncation; for example, Left 0, area width 1000, bitmap
                // width 500 and X 300 give 150.
                var signatureX = (realmmX - signatureAreaMillimeter.Left) * RealtimeSignatureImage.Width / signatureAreaMillimeter.Width;
                var signatureY = ((realmmY - signatureAreaMillimeter.Bottom) * RealtimeSignatureImage.Height / signatureAreaMillimeter.Height);

                if (mLastX < 0 || mLastY < 0)
                {
                    if (pressure > 0)
                    {
                        mLastX = signatureX;
                        mLastY = signatureY;
                    }
                    else
                    {
                        return;
                    }
                }

                RealtimeSignatureImageGraphics.DrawLine(realtimeSignatureImagePen, new Point(mLastX, mLastY), new Point(signatureX, signatureY));
                
                // Both ends are recorded, so the changed rectangle covers the whole segment.
                SetRectangleBounds(mLastX, mLastY);
                SetRectangleBounds(signatureX, signatureY);

                mLastX = signatureX;
                mLastY = signatureY;
            }
        }
        #endregion
        #region Reset
        protected override void Reset()
        {
            mLastX = -1;
            mLastY = -1;
        }
        #endregion
    }
}
