/*
 * Draws strokes whose width follows pen pressure, choosing what to do from the previous and
 * current packet's pressure. A press after a lift only records the start point. Each further
 * pressed packet draws a segment from the last point. A lift after a stroke that drew no segment
 * fills a dot. lastX, lastY and lastPressure are updated after every packet, lifted ones included,
 * and packetCount counts the segments in the current stroke.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.Simple
{
    public class PrettyLineRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        #region Fields & Properties

        private int lastX;
        private int lastY;
        private short lastPressure;
        private long packetCount;

        #endregion

        #region Constructors

        public PrettyLineRealtimeSignatureRenderer(Color penColor) : base(penColor)
        {
        }

        #endregion

        #region Overrides of RealtimeSignatureRenderer

        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            var x = signaturePacket.X;
            var y = deviceInformation.SignatureArea.Top - signaturePacket.Y;
            var penPressure = signaturePacket.Pressure;

            // Guards the divisions below against a zero-sized signature area.
            if (deviceInformation.SignatureArea.Width <= 0 || deviceInformation.SignatureArea.Height <= 0)
                return;

            // Scales to ControlDimension with no offset from the area's Left: x 500, control width
            // 400 and area width 1000 give 200.
            var posX = x * ControlDimension.Width / deviceInformation.SignatureArea.Width;
            var posY = y * ControlDimension.Height / deviceInformation.SignatureArea.Height;

            var pressureSupported = deviceInformation.Pressure.Supported;
            var pressureMaximum = deviceInformation.Pressure.Maximum;
            
            // start signing
            if (penPressure > 0 && lastPressure <= 0)
            {
                RealtimeSignatureImageGraphics.SmoothingMode = SmoothingMode.HighQuality;
                packetCount = 0;
                lastX = posX;
                lastY = posY;
                SetRectangleBounds(posX, posY);
            }
            // signing
            else if (penPressure > 0 && lastPressure > 0)
            {
                // The int product is divided as float: pressure 512, LineWidth 4 and maximum 1024
                // give 2.0. Pressure 50 gives 0.195, which is raised to the 0.5 floor.
                var currentPenWidth = pressureSupported ? 
                    Math.Max(0.5f, penPressure * LineWidth / (float)pressureMaximum) : 
                    LineWidth;
                
                SetRectangleBounds(lastX, lastY);
                using (var renderingPen = new Pen(PenColor, currentPenWidth))
                {
                    RealtimeSignatureImageGraphics.DrawLine(renderingPen, lastX, lastY, posX, posY);
                }
                packetCount++;
                SetRectangleBounds(posX, posY);
            }
            // very simple drop dot
            else if (penPressure <= 0 && lastPressure > 0)
            {
                // Only a stroke with no drawn segment gets the dot. Pressure here is zero or less,
                // so the dot takes its width from the last pressed packet.
                if (packetCount <= 0)
                {
                    var currentPenWidth = pressureSupported ? 
                        Math.Max(0.5f, lastPressure * LineWidth / (float)pressureMaximum) : 
                        LineWidth;
                    
                    using (var renderingBrush = new SolidBrush(PenColor))
                    {
                        // Centres the dot on the point: a width of 2 starts the ellipse 1 pixel
                        // left of and 1 pixel above posX and posY.
                        RealtimeSignatureImageGraphics.FillEllipse(renderingBrush, posX - currentPenWidth / 2, posY - currentPenWidth / 2, currentPenWidth, currentPenWidth);
                    }
                }
                SetRectangleBounds(posX, posY);
            }
            
            lastPressure = penPressure;
            lastX = posX;
            lastY = posY;
        }

        /// <summary>
        /// A zero lastPressure makes the next pressed packet count as the start of a stroke.
        /// </summary>
        protected override void Reset()
        {
            packetCount = 0;
            lastPressure = 0;
            lastX = 0;
            lastY = 0;
        }

        #endregion
    }
}
