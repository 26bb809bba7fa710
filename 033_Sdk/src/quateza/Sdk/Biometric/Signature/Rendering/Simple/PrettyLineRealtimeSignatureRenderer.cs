/*
 * Draws pressure-sensitive strokes: each pressed packet that follows a pressed one adds a line
 * whose width scales with pressure, and a stroke lifted before any line was drawn leaves a filled
 * dot. The state carried between packets is the last position, the last pressure and a count of
 * segments since pen-down. Every packet updates the position and pressure, whether pressed or not.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Rendering;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.Simple
{
    public class PrettyLineRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        #region private members
        private Int32 mLastX;
        private Int32 mLastY;
        private Int16 mLastPressure;
        private long mNumberPacketsAfterPressureChanged;
        #endregion


        #region constructor
        public PrettyLineRealtimeSignatureRenderer(Color penColor)
            : base(penColor)
        {
        }
        #endregion


        #region OnDrawSignaturePacketToRealtimeImage
        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            Int32 realmmX = signaturePacket.X;
            Int32 realmmY = (deviceInformation.SignatureArea.Top - signaturePacket.Y);

            var pressure = signaturePacket.Pressure;

            // An empty signature area would divide by zero in the scaling below.
            if (deviceInformation.SignatureArea.Width <= 0 || deviceInformation.SignatureArea.Height <= 0)
                return;

            // Scales against the control size captured at initialisation, without subtracting the
            // area's left or bottom offset; integer division truncates.
            var signatureX = realmmX * ControlDimension.Width / deviceInformation.SignatureArea.Width;
            var signatureY = realmmY * ControlDimension.Height / deviceInformation.SignatureArea.Height;

            var supportsPressure = deviceInformation.Pressure.Supported;
            var maxPressure = deviceInformation.Pressure.Maximum;

            // start drawing
            if (pressure > 0)
            {
                // Pen-down: no earlier pressed point exists, so nothing is drawn yet; only the
                // bounds are marked and the segment count is reset.
                if (mLastPressure <= 0)
                {
                    RealtimeSignatureImageGraphics.SmoothingMode = SmoothingMode.HighQuality;
                    mNumberPacketsAfterPressureChanged = 0;
                    SetRectangleBounds(signatureX, signatureY);
                }
            }
            // The width is pressure over the device maximum, times LineWidth, with a floor of 0.5.
            // For example, pressure 512 of 1024 with LineWidth 3 gives 1.5, and pressure 50 gives
            // 0.5. Without pressure support, plain LineWidth is used.
            if (pressure > 0 && mLastPressure > 0)
            {
                // draw line to new pixel
                var currentLineWidth = supportsPressure ? Math.Max(0.5f, pressure * LineWidth / (float) maxPressure) : LineWidth;
                // Only the segment ends go into the bounds; the stroke width is not added here, so
                // only the padding in GetChangingRectangle reaches past the ends.
                SetRectangleBounds(mLastX, mLastY);
					using (var realtimeSignatureImagePen = new Pen(PenColor, currentLineWidth))
					{
						RealtimeSignatureImageGraphics.DrawLine(realtimeSignatureImagePen, mLastX, mLastY, signatureX, signatureY);
					}
                mNumberPacketsAfterPressureChanged++;
                SetRectangleBounds(signatureX, signatureY);
            }
            else if (pressure <= 0 && mLastPressure > 0)
            {
                // draw pixel since one step only needed
                if (mNumberPacketsAfterPressureChanged <= 0)
                {
                    // Pressure is at most zero here, so the width comes from the last pressed
                    // packet.
                    var currentPointWidth = supportsPressure ? Math.Max(0.5f, mLastPressure * LineWidth / (float)maxPressure) : LineWidth;
                    using (var realtimeSignatureImageBrush = new SolidBrush(PenColor))
                    {
                        // The dot is centred on this lifted packet's position, not on the last
                        // pressed one.
                        RealtimeSignatureImageGraphics.FillEllipse(
                        realtimeSignatureImageBrush, signatureX - currentPointWidth / 2, signatureY - currentPointWidth / 2, currentPointWidth, currentPointWidth);
                    }
                }
                SetRectangleBounds(signatureX, signatureY);
            }

            mLastPressure = pressure;
            mLastX = signatureX;
            mLastY = signatureY;
        }
        #endregion

        #region Reset
        /// <summary>
        /// A zero last pressure makes the first packet after initialisation count as pen-down.
        /// </summary>
        protected override void Reset()
        {
            mNumberPacketsAfterPressureChanged = 0;
            mLastPressure = 0;
            mLastX = 0;
            mLastY = 0;
        }
        #endregion
    }
}
