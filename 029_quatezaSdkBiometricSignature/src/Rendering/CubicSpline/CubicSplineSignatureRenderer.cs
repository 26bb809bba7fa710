/*
 * Draws a pen signature from recorded packets of X, Y, pressure and time into a bitmap. The bitmap
 * holds either the signature alone or the signature placed where it lay on the tablet surface. The
 * public render calls check their inputs and pick a pressure maximum. They then use a high-quality
 * path that draws on an enlarged canvas and scales it down, or a low-quality path that draws at
 * the final size. Both paths normalize the packets, map them to canvas pixels, feed pen-down
 * points into the shared spline descriptor and stamp filled circles along the interpolated curve,
 * sized by pressure. A final crop-and-scale step copies the drawn area, or the whole mapped area,
 * to the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
    /// <summary>
    /// Base for renderers whose protected constructor receives a spline descriptor from the derived
    /// class. That one descriptor instance is mutated by every render call, so calls on the same
    /// renderer share its state.
    /// </summary>
    public abstract class CubicSplineSignatureRenderer
    {
        #region fields

        /// <summary>
        /// Receives the current run's points through AddPoint and is reset with Clear when a run
        /// ends. It supplies the interpolated points that both render paths draw.
        /// </summary>
        private readonly ICubicSplineDescriptor _cubicSplineDescriptor;
        /// <summary>
        /// Read by every render method; it refers to the same container as _signatureDataContainer.
        /// </summary>
        private readonly SignatureDataContainer _signatureData;
        /// <summary>
        /// Backing value for RenderQuality. Its numeric value chooses the render path and the
        /// canvas factor, and it must lie between 10 and 30 when rendering.
        /// </summary>
        private RenderQuality _renderQuality;
        /// <summary>
        /// Backing field of the SignatureDataContainer property; only
        /// _prepareSignatureDataForRendering assigns it.
        /// </summary>
        private SignatureDataContainer _signatureDataContainer;

        #endregion

        #region properties
        
        /// <summary>
        /// Read at render time, not at construction, so changing it between calls changes the path
        /// and scale of the next call. The setter does not validate; RenderSignatureOnly rejects
        /// numeric values outside 10 to 30.
        /// </summary>
        public RenderQuality RenderQuality
        {
            get
            {
                return _renderQuality;
            }
            set
            {
                _renderQuality = value;
            }
        }

        /// <summary>
        /// Returns the container passed to the constructor, the same object the render methods
        /// read.
        /// </summary>
        public SignatureDataContainer SignatureDataContainer
        {
            get
            {
                return _signatureDataContainer;
            }
        }

        #endregion
        #region constructors

        /// <summary>
        /// Throws ArgumentNullException for a null descriptor, a null container, null device
        /// information, or a null or empty packet array. Whether any packet has pressure is checked
        /// in each render call, not here.
        /// </summary>
        protected CubicSplineSignatureRenderer (ICubicSplineDescriptor cubicSplineDescriptor, SignatureDataContainer signatureDataContainer)
        {
            // Set before validation, so the default quality is in place as soon as construction
            // succeeds; callers may change it afterwards.
            RenderQuality = RenderQuality.Average;
            if (cubicSplineDescriptor == null)
            {
                throw new ArgumentNullException("cubicSplineDescriptor");
            }
            if (signatureDataContainer == null)
            {
                throw new ArgumentNullException("signatureDataContainer");
            }
            if (signatureDataContainer.DeviceInformation == null)
            {
                throw new ArgumentNullException("signatureData.DeviceInformation");
            }
            if (signatureDataContainer.SignaturePackets == null || signatureDataContainer.SignaturePackets.Length == 0)
            {
                throw new ArgumentNullException("signatureData.SignaturePackets");
            }

            // Fills the public property's backing field before the private field below is set;
            // both end up referring to the same object.
            _prepareSignatureDataForRendering(signatureDataContainer);

            _signatureData = signatureDataContainer;

            _cubicSplineDescriptor = cubicSplineDescriptor;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Assigns the container to the property's backing field; nothing is copied or transformed.
        /// </summary>
        private void _prepareSignatureDataForRendering(SignatureDataContainer signatureDataContainer)
        {
            _signatureDataContainer = signatureDataContainer;
        }


        /// <summary>
        /// Chooses the pressure that maps to the full brush width. DevicePressure and any mode not
        /// listed return the device maximum. SignatureMaxPressure returns the highest packet
        /// pressure, capped at the device maximum.
        /// </summary>
        private int _getSignaturePressureMaximum(PressureMode pressureMode)
        {
            switch (pressureMode)
            {
                case PressureMode.DevicePressure:
                    {
                        return _signatureData.DeviceInformation.Pressure.Maximum;
                    }
                case PressureMode.SignatureMaxPressure:
                    {
                        // Starting at int.MinValue means the first packet always sets the running
                        // maximum. Both render methods check for a positive pressure before
                        // calling, so the result is positive.
                        int maxPress = int.MinValue;
                        foreach (var item in _signatureData.SignaturePackets)
                        {
                            if (item.Pressure > maxPress)
                            {
                                maxPress = item.Pressure;
                            }
                            // Stops scanning once the device maximum is reached, so a larger value
                            // is never returned. Example: device maximum 1023 and pressures 200,
                            // 1023, 500 return 1023 after the second packet.
                            if (maxPress >= _signatureData.DeviceInformation.Pressure.Maximum)
                            {
                                return _signatureData.DeviceInformation.Pressure.Maximum;
                            }
                        }
                        return maxPress;
                    }
                default:
                    {
                        return _signatureData.DeviceInformation.Pressure.Maximum;
                    }
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Renders the signature with RenderSignatureOnly at a size proportional to its share of
        /// the device surface. It then draws that image at its physical position onto a width by
        /// height image filled with backgroundColor. The intermediate image is disposed here; the
        /// caller owns the returned bitmap.
        /// </summary>
        public Bitmap RenderSignatureOnTablet (int width, int height, Color penColor, Color backgroundColor, int absoluteBrushWidth, PressureMode pressureMode)
        {
            if (!_containsPressure(_signatureData.SignaturePackets))
            {
                throw new ArgumentException("SignatureDataContainer 'SignaturePackets' should contain pressure!");
            }

            // Ratios of the signature's physical extent to the device's physical extent. They size
            // the intermediate image relative to the full tablet image.
            var widthScale = _signatureData.SignatureRealSize.PhysicalSize.Width / _signatureData.DeviceInformation.PhysicalSizeInMetricUnit.Width;
            var heightScale = _signatureData.SignatureRealSize.PhysicalSize.Height / _signatureData.DeviceInformation.PhysicalSizeInMetricUnit.Height;

            // The intermediate image has a transparent background, so only the strokes cover the
            // tablet background. Math.Max keeps each side at least absoluteBrushWidth, so a very
            // small ratio still passes the size check in RenderSignatureOnly whenever the brush
            // width is positive.
            using (var signatureRenderer = RenderSignatureOnly (Math.Max ((int) (width*widthScale), absoluteBrushWidth), Math.Max ((int) (height*heightScale), absoluteBrushWidth), penColor,
                Color.Transparent, absoluteBrushWidth, pressureMode))
            {
                var tabletRender = new Bitmap(width, height);
                using (var graphics = Graphics.FromImage (tabletRender)) // set location .. physicalPosition
                {
                    using (var backgroundColorBrush = new SolidBrush (backgroundColor))
                    {
                        graphics.FillRectangle (backgroundColorBrush, new Rectangle (0, 0, tabletRender.Width, tabletRender.Height));
                    }
                    // Scales the signature's physical offset to pixels. The Y term counts
                    // PhysicalPosition.Y up from the bottom edge, while image Y runs down.
                    // Example: device 100 by 50, signature 40 by 20 at (10, 5), target 1000 by 500
                    // gives x = 1000 * 10 / 100 = 100 and y = 500 * ((50 - 20) - 5) / 50 = 250.
                    graphics.DrawImage (signatureRenderer, width*_signatureData.SignatureRealSize.PhysicalPosition.X/_signatureData.DeviceInformation.PhysicalSizeInMetricUnit.Width,
                        height*((_signatureData.DeviceInformation.PhysicalSizeInMetricUnit.Height - _signatureData.SignatureRealSize.PhysicalSize.Height) -
                               _signatureData.SignatureRealSize.PhysicalPosition.Y)/_signatureData.DeviceInformation.PhysicalSizeInMetricUnit.Height, signatureRenderer.Width, signatureRenderer.Height);
                }

                return tabletRender;
            }
        }

        /// <summary>
        /// True when at least one packet has pressure above zero; a null or empty collection gives
        /// false.
        /// </summary>
        private bool _containsPressure(ICollection<SignaturePacket> signaturePackets)
        {
            if (signaturePackets != null && signaturePackets.Count > 0)
            {
                foreach (SignaturePacket signaturePacket in signaturePackets)
                {
                    if (signaturePacket.Pressure > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Draws only the signature, stretched to fill a width by height image. Throws
        /// ArgumentException unless some packet has pressure, both sizes are 1 to 10000, the
        /// quality value is 10 to 30 and the brush width is 1 to 1000. The caller owns the returned
        /// bitmap.
        /// </summary>
        public Bitmap RenderSignatureOnly (int width, int height, Color penColor, Color backgroundColor, int absoluteBrushWidth, PressureMode pressureMode)
        {
            if (!_containsPressure(_signatureData.SignaturePackets))
            {
                throw new ArgumentException("SignatureDataContainer 'SignaturePackets' should contain pressure!");
            }
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("Width and height should be greater than zero!");
            }
            if (width > 10000 || height > 10000)
            {
                throw new ArgumentException("Width and height should not be greater than 10000!");
            }
            // This range keeps the low path's density factor, the quality value divided by 7.5,
            // between about 1.33 for 10 and 2.53 for 19.
            if ((int)RenderQuality < 10 || (int)RenderQuality > 30)
            {
                throw new ArgumentException("Invalid rendering parameters, render quality: " + RenderQuality);
            }
            if (absoluteBrushWidth <= 0 || absoluteBrushWidth > 1000)
            {
                throw new ArgumentException("Invalid rendering parameters, render quality: " + RenderQuality);
            }

            // Quality values of 20 and above take the supersampled path and lower values the
            // direct path; both receive the maximum from _getSignaturePressureMaximum.
            if ((int)RenderQuality >= 20)
            {
                return _renderHighQuality(width, height, absoluteBrushWidth, penColor, backgroundColor, pressureMode, _getSignaturePressureMaximum(pressureMode));
            }
            return _renderLowQuality(width, height, absoluteBrushWidth, penColor, backgroundColor, pressureMode, _getSignaturePressureMaximum(pressureMode));
        }

        /// <summary>
        /// Straight-line distance between two packets in device units. It is 0 when either packet
        /// is pen-up, so a pair that includes a lift never triggers midpoint insertion. Example:
        /// (0, 0) to (30, 40) gives 50.
        /// </summary>
        private static float _computeDistance (SignaturePacket first, SignaturePacket second)
        {
            if (first.Pressure == 0 || second.Pressure == 0)
            {
                return 0.0f;
            }
            float differenceX = ((float) second.X) - ((float) first.X);
            float differenceSquaredX = differenceX*differenceX;

            float differenceY = ((float) second.Y) - ((float) first.Y);
            float differenceSquaredY = differenceY * differenceY;

            return (float) Math.Sqrt(differenceSquaredX + differenceSquaredY);
        }

        /// <summary>
        /// Builds a packet halfway between two packets by averaging X, Y, pressure and time; only
        /// these four fields are set.
        /// </summary>
        private static SignaturePacket _computeMiddleSignaturePacket (SignaturePacket first, SignaturePacket second)
        {
            // Dividing by 2.0 and then casting truncates toward zero: X values 3 and 4 give 3, and
            // -3 and -4 give -3.
            int middleX = (int) ((second.X + first.X)/2.0);
            int middleY = (int) ((second.Y + first.Y)/2.0);

            // Integer division also truncates, so pressures 101 and 102 give 101.
            short middlePressure = (short)((first.Pressure + second.Pressure) / 2);
            
            int middleTime = (first.Time + second.Time) / 2;
            
            return new SignaturePacket {X = middleX, Y = middleY, Pressure = middlePressure, Time = middleTime};
        }

        /// <summary>
        /// Stamps filled circles along the straight line from (x1, y1) to (x2, y2), one per pixel
        /// step along the longer axis; the renderers use it for runs too short for the spline. Each
        /// circle's box spans brushWidth up and left from its point, so the point is the box's
        /// lower right corner.
        /// </summary>
        private static void _fillEllipse (Graphics graphics, Brush brush, int x1, int y1, int x2, int y2, float brushWidth)
        {
            // With equal endpoints, the stepping loops below would never reach their end
            // condition. One circle is drawn instead and the method returns.
            if (x1 == x2 && y1 == y2)
            {
                graphics.FillEllipse(brush, x1 - brushWidth, y1 - brushWidth, brushWidth, brushWidth);
                return;
            }

            int deltaY = y2 - y1;
            int deltaX = x2 - x1;
            float currentY;
            float verticalStep;
            
            // Steps along X when X changes more than Y, so each pixel column gets one circle.
            // Example: (0, 0) to (4, 2) steps 0.5 in Y and stamps at x = 1 to 4 with y = 0.5, 1,
            // 1.5, 2; the start point itself is not stamped.
            if (Math.Abs(deltaX) > Math.Abs(deltaY))
            {
                verticalStep = (float) deltaY/(float) deltaX;
                currentY = y1;

                // deltaX now holds only the sign, and multiplying by it keeps Y moving the right
                // way when X decreases. The do-while ends because x1 moves one unit at a time
                // toward the integer x2.
                deltaX = deltaX < 0 ? -1 : 1;
                verticalStep *= deltaX;

                do
                {
                    x1 += deltaX;
                    currentY += verticalStep;
                    
                    graphics.FillEllipse(brush, x1 - brushWidth, currentY - brushWidth, brushWidth, brushWidth);
                } while (x1 != x2);
            }
            else
            {
                // Mirrors the branch above with Y as the stepping axis; currentY is reused here to
                // hold the moving X coordinate. Equal absolute deltas also land here and step X by
                // plus or minus 1 per Y step.
                float horizontalStep = (float) deltaX/(float) deltaY;
                currentY = x1;
                deltaY = deltaY < 0 ? -1 : 1;
                horizontalStep *= deltaY;

                do
                {
                    y1 += deltaY;
                    currentY += horizontalStep;

                    graphics.FillEllipse(brush, currentY - brushWidth, y1 - brushWidth, brushWidth, brushWidth);
                } while (y1 != y2);
            }
        }
        
        /// <summary>
        /// Builds the packet list the renderers walk. Pen-down packets that repeat the previous
        /// kept position are dropped, pen-up packets are always kept, and packets after the last
        /// pressured one are cut off. Where the first or last pair of pen-down packets is more than
        /// 20 units apart, their midpoint is inserted. Indexes 1 and endIndx - 1 are read only
        /// when they exist.
        /// </summary>
        private SignaturePacket[] _normalizeSignatureData()
        {
            // The first packet is always kept, whatever its pressure, and is the first reference
            // for dropping repeats.
            List<SignaturePacket> outPackets = new List<SignaturePacket> { _signatureData.SignaturePackets[0] };
            SignaturePacket lastPacket = outPackets[0];

            // Distance is 0 when either packet is pen-up, so this midpoint appears only between
            // two pen-down packets. The midpoint becomes the repeat reference, and packet 1 is
            // still visited by the loop.
            if (_signatureData.SignaturePackets.Length > 1 && _computeDistance(_signatureData.SignaturePackets[0], _signatureData.SignaturePackets[1]) > 20f)
            {
                lastPacket = _computeMiddleSignaturePacket(_signatureData.SignaturePackets[0], _signatureData.SignaturePackets[1]);
                outPackets.Add(lastPacket);
            }

            // The render methods have already checked that some packet has pressure, so this index
            // is at least 0. Packets after it are all pen-up and are never copied.
            int endIndx = _getLastSignaturePressureIndx();
            for (int i = 1; i < endIndx; ++i)
            {
                // The loop stops before endIndx, which is appended below along with an optional
                // midpoint. Example: pen-down packets at positions A, A, B, with B the last
                // pressured one, give A, B; if the middle packet were pen-up, it would be kept.
                SignaturePacket item = _signatureData.SignaturePackets[i];
                // Discard if two points are on the same place...
                if (lastPacket == null || (item.Pressure <= 0 || lastPacket.Pressure <= 0 || item.X != lastPacket.X || item.Y != lastPacket.Y))
                {
                    lastPacket = item;
                    outPackets.Add(lastPacket);
                }
            }

            // When endIndx is 0, both this check and the loop are skipped, and packet 0 is
            // appended a second time below.
            if (endIndx > 0 && _computeDistance(_signatureData.SignaturePackets[endIndx - 1], _signatureData.SignaturePackets[endIndx]) > 20f)
            {
                outPackets.Add(_computeMiddleSignaturePacket(_signatureData.SignaturePackets[endIndx - 1], _signatureData.SignaturePackets[endIndx]));
            }

            // The last pressured packet is always the final entry, so both render loops end on a
            // pen-down packet.
            outPackets.Add(_signatureData.SignaturePackets[endIndx]);
            return outPackets.ToArray();
        }

        /// <summary>
        /// Draws the strokes on a canvas 2, 3 or 4 times larger than the target and tracks the
        /// bounds of everything drawn. It then scales the content down into a width by height
        /// bitmap with bicubic filtering. _countOfPacketsWithZeroPressure holds the number of
        /// points buffered for the current pen-down run, mirrored by lastPoints and lastPressures.
        /// </summary>
        private Bitmap _renderHighQuality (int width, int height, int absoluteBrushWidth, Color penColor, Color backgroundColor,
            PressureMode pressureMode, int pressureMaximum)
        {
            // Position of the last point added to the run, in canvas pixels. It is not reset
            // between runs and is read only while the run holds points.
            float lastX = 0.0f, lastY = 0.0f;
            int _countOfPacketsWithZeroPressure = 0;
            
            var lastPoints = new List<Point>();
            var lastPressures = new List<int>();

            // Running bounds of drawn content in canvas pixels. The minimums start at 1000 and
            // only decrease. The maximums include the brush width, so they reach the far edge of
            // each circle.
            float zeroX = 1000.0f;
            float zeroY = 1000.0f;

            float maxX = 0.0f;
            float maxY = 0.0f;

            // lastDistance is the Manhattan gap in canvas pixels to the previous point of the run,
            // later averaged with previousDistance. The result sets the spline sampling density
            // and the gap thresholds of 3 and 10.
            float lastDistance = 0.0f;
            float previousDistance = 0.0f;

            SignaturePacket[] normalizedPackets = _normalizeSignatureData();

            // Only quality values of 20 and above reach here. High gets factor 3, VeryHigh gets 4,
            // and every other value gets 2.
            float scaleSize;
            switch (RenderQuality)
            {
                case RenderQuality.High:
                    scaleSize = 3.0f;
                    break;
                case RenderQuality.VeryHigh:
                    scaleSize = 4.0f;
                    break;
                default:
                    scaleSize = 2.0f;
                    break;
            }

            // Final output at the requested size. It is never filled directly; its pixels come
            // from the scaled copy of the canvas at the end.
            Bitmap clearedRenderedBitmap = new Bitmap(width, height);

            // Work canvas, for example 600 by 300 for a 200 by 100 target at High; it is disposed
            // before returning.
            Bitmap bitmap = new Bitmap((int)(width * scaleSize), (int)(height * scaleSize));
            Graphics graphics = Graphics.FromImage(bitmap);

            using (SolidBrush backgroundColorBrush = new SolidBrush(backgroundColor))
            {
                graphics.FillRectangle(backgroundColorBrush, 0, 0, bitmap.Width, bitmap.Height);
            }

            // Antialiasing is on only for VeryHigh; other values are drawn without it and smoothed
            // only by the bicubic downscale.
            if (RenderQuality == RenderQuality.VeryHigh)
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
            }

            // Packet-space bounds whose Left, Bottom, Width and Height drive the mapping to canvas
            // pixels.
            var signatureSize = SignatureArea.FromSignaturePackets(_signatureData.SignaturePackets, false);

            // Stretches the signature bounds across the canvas less a margin of brush width plus
            // one, times the canvas factor. Example: canvas width 600, brush 4 and factor 3 leave
            // 600 - 15 = 585 pixels, so a signature 1170 units wide maps at 0.5 pixels per unit. X
            // and Y are scaled independently, so the aspect ratio can change.
            var widthFactor = (double)(bitmap.Width - (absoluteBrushWidth + 1) * scaleSize) / signatureSize.Width;
            var heightFactor = (double)(bitmap.Height - (absoluteBrushWidth + 1) * scaleSize) / signatureSize.Height;
            
            // Size in canvas pixels of the mapped signature. It becomes the source rectangle when
            // the drawn content's aspect ratio is far from the target's.
            int newWidth = (int) (signatureSize.Width*widthFactor);
            int newHeight = (int) (signatureSize.Height*heightFactor);

            using (SolidBrush penColorBrush = new SolidBrush(penColor))
            {
                for (int packetIndx = 0; packetIndx < normalizedPackets.Length; ++packetIndx)
                {
                    // Packet X measured from the bounds' left edge, in canvas pixels.
                    float x = (normalizedPackets[packetIndx].X - signatureSize.Left) * (float)widthFactor;

                    // Flips Y so larger packet Y values land higher on the canvas, then lifts
                    // everything by the same margin that heightFactor subtracts.
                    float y = (float)(bitmap.Height - (normalizedPackets[packetIndx].Y - signatureSize.Bottom) *
                                  heightFactor) - (absoluteBrushWidth + 1) * scaleSize;

                    // With no points buffered there is no previous point, so the gap counts as 0.
                    if (_countOfPacketsWithZeroPressure == 0)
                    {
                        lastDistance = 0;
                    }
                    else
                    {
                        lastDistance = Math.Abs(x - lastX) + Math.Abs(y - lastY);
                    }

                    // A run ends on a pen-up packet, or on the final packet when fewer than 3
                    // points are buffered. A final packet that arrives with 3 or more buffered
                    // points goes through the spline branch instead.
                    if (normalizedPackets[packetIndx].Pressure == 0 || 
                        (packetIndx == normalizedPackets.Length - 1 && _countOfPacketsWithZeroPressure < 3))
                    {
                        // A pressured packet can only reach this branch as the final packet; it
                        // joins the run before drawing, while a pen-up packet never does.
                        if (normalizedPackets[packetIndx].Pressure != 0)
                        {
                            _countOfPacketsWithZeroPressure++;
                            lastPoints.Add(new Point((int)(x + 0.5f), (int)(y + 0.5)));
                            lastPressures.Add(normalizedPackets[packetIndx].Pressure);
                        }

                        // Runs of 4 or more points were already drawn by the spline branch. Here a
                        // single point becomes one circle, and two or three points become a
                        // straight line of circles.
                        if (_countOfPacketsWithZeroPressure < 4)
                        {
                            if (_countOfPacketsWithZeroPressure == 1)
                            {
                                // Single-dot width is the brush scaled by pressure over the
                                // maximum; a mode with numeric value 0 keeps the fixed brush
                                // width. Example: brush 10, pressure 512 and maximum 1024 give 5,
                                // then 15 after a factor of 3.
                                float brushWidth = (int)pressureMode == 0
                                    ? absoluteBrushWidth
                                    : (absoluteBrushWidth*lastPressures[0])/(float) pressureMaximum;

                                // After scaling to the canvas, the width never drops below one
                                // pixel.
                                brushWidth = (float) Math.Max(1.0, brushWidth*scaleSize);

                                if (lastPoints[0].X < zeroX)
                                {
                                    zeroX = lastPoints[0].X;
                                }
                                if (lastPoints[0].Y < zeroY)
                                {
                                    zeroY = lastPoints[0].Y;
                                }

                                if (lastPoints[0].X + brushWidth > maxX)
                                {
                                    maxX = lastPoints[0].X + brushWidth;
                                }
                                if (lastPoints[0].Y + brushWidth > maxY)
                                {
                                    maxY = lastPoints[0].Y + brushWidth;
                                }

                                // The circle's box starts at the point and extends right and down
                                // by brushWidth, matching the bounds tracked above.
                                graphics.FillEllipse(penColorBrush, lastPoints[0].X, lastPoints[0].Y, brushWidth, brushWidth);
                            }

                            else if (_countOfPacketsWithZeroPressure != 0)
                            {
                                // Uses the first and last pressures summed over four times the
                                // maximum, which is half their average ratio. Example: brush 10,
                                // both pressures 512 and maximum 1024 give 10 * 1024 / 4096 = 2.5,
                                // then 7.5 at factor 3.
                                float brushWidth = (int) pressureMode == 0
                                    ? absoluteBrushWidth
                                    : absoluteBrushWidth*(lastPressures[_countOfPacketsWithZeroPressure - 1] + lastPressures[0])/
                                      (float) (2*2*pressureMaximum);

                                brushWidth = (float) Math.Max(1.0, brushWidth*scaleSize);

                                if (lastPoints[0].X < zeroX)
                                {
                                    zeroX = lastPoints[0].X;
                                }
                                if (lastPoints[0].Y < zeroY)
                                {
                                    zeroY = lastPoints[0].Y;
                                }

                                if (lastPoints[0].X + brushWidth > maxX)
                                {
                                    maxX = lastPoints[0].X + brushWidth;
                                }
                                if (lastPoints[0].Y + brushWidth > maxY)
                                {
                                    maxY = lastPoints[0].Y + brushWidth;
                                }

                                // Only the run's first and last points extend the bounds.
                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].X < zeroX)
                                {
                                    zeroX = lastPoints[_countOfPacketsWithZeroPressure - 1].X;
                                }
                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].Y < zeroY)
                                {
                                    zeroY = lastPoints[_countOfPacketsWithZeroPressure - 1].Y;
                                }

                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].X + brushWidth > maxX)
                                {
                                    maxX = lastPoints[_countOfPacketsWithZeroPressure - 1].X + brushWidth;
                                }
                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].Y + brushWidth > maxY)
                                {
                                    maxY = lastPoints[_countOfPacketsWithZeroPressure - 1].Y + brushWidth;
                                }
                                
                                // Only the first and last buffered points are passed in, so the
                                // middle point of a three-point run does not shape the line.
                                _fillEllipse(graphics, penColorBrush,
                                    lastPoints[0].X, lastPoints[0].Y, lastPoints[_countOfPacketsWithZeroPressure - 1].X,
                                    lastPoints[_countOfPacketsWithZeroPressure - 1].Y, brushWidth);

                            }
                        }
                        // Each run end resets the descriptor, the buffers and the smoothed gap, so
                        // the next pen-down point starts a new spline. This is the only place the
                        // descriptor is cleared.
                        _cubicSplineDescriptor.Clear();
                        _countOfPacketsWithZeroPressure = 0;
                        lastPoints.Clear();
                        lastPressures.Clear();

                        previousDistance = 0.0f;
                    }
                    else if (lastDistance > 3 || _countOfPacketsWithZeroPressure < 4)
                    {
                        // The branch is entered when the point moved more than 3 pixels or fewer
                        // than 4 points are buffered, so nearby points are skipped once the spline
                        // has started. Inside it, a gap over 10 pixels right after a run's first
                        // point adds an extra point one unit off the previous point in each axis.
                        // The comparison of previous and current coordinates picks its direction.
                        if (lastDistance > 10 && _countOfPacketsWithZeroPressure == 1)
                        {   
                            // Add new point
                            int newX = lastX > x ? lastPoints[0].X + 1 : lastPoints[0].X - 1;
                            int newY = lastY > y ? lastPoints[0].Y + 1 : lastPoints[0].Y - 1;
                            var newPoint = new Point(newX, newY);

                            _cubicSplineDescriptor.AddPoint(lastX > x ? lastX - 1 : lastX + 1, lastY > y ? lastY - 1 : lastY + 1, lastPressures[0]);

                            _countOfPacketsWithZeroPressure++;
                            lastPoints.Add(newPoint);
                            lastPressures.Add(lastPressures[0]);
                        }

                        // The descriptor gets the current point at full float precision;
                        // lastPoints gets it rounded to the nearest pixel by adding 0.5 before
                        // truncating.
                        _cubicSplineDescriptor.AddPoint(x, y, normalizedPackets[packetIndx].Pressure);

                        _countOfPacketsWithZeroPressure++;

                        lastPoints.Add(new Point((int)(x + 0.5f), (int) (y + 0.5)));
                        lastPressures.Add(normalizedPackets[packetIndx].Pressure);
                        
                        // The previous point is kept to set the direction of the end extension
                        // below.
                        float lastIntervalLastX = lastX;
                        float lastIntervalLastY = lastY;
                        lastX = x;
                        lastY = y;

                        // Averages the gap with the previous smoothed gap. Example: previous 8 and
                        // current 12 give 10, which is not above the extension threshold of 10.
                        lastDistance = (previousDistance + lastDistance)/2;

                        bool firstPartCondition = true;
                        // Interpolates once 4 points are buffered. The loop runs at most twice;
                        // the second pass happens only after an end extension point is added.
                        while (_countOfPacketsWithZeroPressure >= 4)
                        {
                            // Larger gaps get a finer sampling step: a smoothed gap of 10 gives an
                            // interval of 1 / 18, about 0.056.
                            float pointsInterval = (float)(1.0 / (lastDistance * 1.8f));

                            _cubicSplineDescriptor.SetInterval(pointsInterval);

                            // Each interpolated point carries Z, which scales the brush width as
                            // packet pressure does.
                            var interpolatedPoints = _cubicSplineDescriptor.InterpolatedPoints();
                            for (int i = 0; i < interpolatedPoints.Length; ++i)
                            {
                                // Points whose Z is zero or less are not drawn.
                                if (interpolatedPoints[i].Z <= 0)
                                {
                                    continue;
                                }
                                
                                // Width is brush * Z / maximum, or the fixed brush width when the
                                // mode's numeric value is 0. It is then multiplied by the canvas
                                // factor and held at 1 pixel or more.
                                float brushWidth = (int) pressureMode == 0 ? absoluteBrushWidth : absoluteBrushWidth*
                                                                                                  interpolatedPoints[i].Z/pressureMaximum;

                                brushWidth = (float) Math.Max(1.0, brushWidth*scaleSize);

                                if (interpolatedPoints[i].X < zeroX)
                                {
                                    zeroX = interpolatedPoints[i].X;
                                }
                                if (interpolatedPoints[i].Y < zeroY)
                                {
                                    zeroY = interpolatedPoints[i].Y;
                                }

                                if (interpolatedPoints[i].X + brushWidth > maxX)
                                {
                                    maxX = interpolatedPoints[i].X + brushWidth;
                                }
                                if (interpolatedPoints[i].Y + brushWidth > maxY)
                                {
                                    maxY = interpolatedPoints[i].Y + brushWidth;
                                }

                                graphics.FillEllipse(penColorBrush, interpolatedPoints[i].X, interpolatedPoints[i].Y,
                                    brushWidth, brushWidth);
                            }

                            // After the extension pass, the loop ends regardless of the buffered
                            // count.
                            if (!firstPartCondition)
                            {
                                break;
                            }
                            // An extension is added only when the smoothed gap exceeds 10 and this
                            // packet is the last one or the next is pen-up; otherwise the loop
                            // ends after one pass.
                            if (lastDistance <= 10 || packetIndx != normalizedPackets.Length - 1 && normalizedPackets[packetIndx + 1].Pressure != 0)
                            {
                                break;
                            }

                            // The extension point lies about one pixel past the current point,
                            // away from the previous point. The descriptor gets it with the run's
                            // first pressure, and lastPressures gets the current packet's
                            // pressure.
                            var newLastPoint = new Point(
                                (lastIntervalLastX > x ? (int) (x - 0.5f) : (int) (x + 1.5f)),
                                (lastIntervalLastY > y ? (int) (y - 0.5f) : (int) (y + 1.5f)));

                            _cubicSplineDescriptor.AddPoint(lastIntervalLastX > x ? x - 1 : x + 1, lastIntervalLastY > y ? y - 1 : y + 1, lastPressures[0]);

                            ++_countOfPacketsWithZeroPressure;

                            lastPoints.Add(newLastPoint);
                            lastPressures.Add(normalizedPackets[packetIndx].Pressure);

                            firstPartCondition = false;
                        }
                        
                        // Stored for the smoothing average of the run's next point.
                        previousDistance = lastDistance;
                    }
                }
            }

            graphics.Dispose();
            
            // Rounds the drawn bounds outward to whole pixels; a minimum of zero or less becomes
            // 0.
            int minX = zeroX > 0 ? (int) (zeroX - 0.5 ): 0;
            int lastPartX = (int)(maxX + 0.5);

            int minY = zeroY > 0 ? (int)(zeroY - 0.5) : 0;
            int lastPartY = (int)(maxY + 0.5);

            // Box of all drawn content in canvas pixels, used for the crop when its shape matches
            // the target.
            var signatureRectangle = new Rectangle(minX, minY, lastPartX - minX, lastPartY - minY);
            
            Rectangle renderRectangle = new Rectangle(0, 0, width, height);
            Rectangle sourceRectangle;

            // Adds 2 pixels of padding to each side whenever that side is less than the canvas
            // size minus 1.
            var adjustWidth = signatureRectangle.Width < bitmap.Width - 1 ? signatureRectangle.Width + 2 : signatureRectangle.Width;

            var adjustHeight = signatureRectangle.Height < bitmap.Height - 1 ? signatureRectangle.Height + 2 : signatureRectangle.Height;

            // Relative difference between the target's aspect ratio and the padded content's.
            // Example: a 400 by 200 target (ratio 2) and 302 by 142 content (about 2.127) give
            // about 0.063, above the 0.05 limit.
            var aspectRatio = (double)renderRectangle.Width / (double)renderRectangle.Height;
            var normalizedScaleFactor = Math.Abs(aspectRatio - ((double)adjustWidth / (double)adjustHeight)) / aspectRatio;


            // Within 5 percent, the drawn box is cropped and stretched to fill the target.
            // Otherwise the ratio is logged and the mapped area from the canvas origin is used.
            if (normalizedScaleFactor <= 0.05)
            {
                sourceRectangle = new Rectangle(new Point(minX, minY), new Size(adjustWidth, adjustHeight));
            }
            else
            {
                SdkLogging.Log(string.Format("AspectRatio(%) = {0}", normalizedScaleFactor), null);
                // The region runs from the canvas origin with size newWidth by newHeight, which is
                // close to the canvas size less the margin.
                sourceRectangle = new Rectangle(new Point(0, 0), new Size(newWidth, newHeight));
            }
            
            using (Graphics renderingGraphics = Graphics.FromImage(clearedRenderedBitmap))
            {
                // HighQualityBicubic filters the downscale from the enlarged canvas to the target
                // size.
                renderingGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                renderingGraphics.DrawImage(bitmap, renderRectangle, sourceRectangle, GraphicsUnit.Pixel);
            }

            bitmap.Dispose();

            return clearedRenderedBitmap;
        }

        /// <summary>
        /// Uses the same run, spline and bounds logic as _renderHighQuality but draws directly at
        /// the target size. Antialiasing is always on, margins and widths have no canvas factor,
        /// and the final copy uses the default filter. The spline interval also depends on the
        /// quality value.
        /// </summary>
        private Bitmap _renderLowQuality(int width, int height, int absoluteBrushWidth, Color penColor, Color backgroundColor, PressureMode pressureMode, int pressureMaximum)
        {
            float lastX = 0.0f, lastY = 0.0f;
            int _countOfPacketsWithZeroPressure = 0;
            
            var lastPoints = new List<Point>();
            var lastPressures = new List<int>();

            float zeroX = 1000.0f;
            float zeroY = 1000.0f;

            float maxX = 0.0f;
            float maxY = 0.0f;

            float lastDistance = 0.0f;
            float previousDistance = 0.0f;

            // Same packet list as the high path: first packet kept, repeats dropped, trailing
            // pen-up packets removed.
            var normalizedPackets = _normalizeSignatureData();

            Bitmap clearedRenderedBitmap = new Bitmap(width, height);

            // Work canvas at the target size; disposed before returning.
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);

            // With no supersampling, antialiasing is the only edge smoothing on this path.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            using (SolidBrush backgroundColorBrush = new SolidBrush(backgroundColor))
            {
                graphics.FillRectangle(backgroundColorBrush, 0, 0, width, height);
            }

            var signatureSize = SignatureArea.FromSignaturePackets(_signatureData.SignaturePackets, false);

            // Example: width 200 and brush 4 leave 195 pixels, so a signature 390 units wide maps
            // at 0.5 pixels per unit.
            var widthFactor = (double)(width - (absoluteBrushWidth + 1)) / signatureSize.Width;
            var heightFactor = (double)(height - (absoluteBrushWidth + 1)) / signatureSize.Height;

            int newWidth = (int)(signatureSize.Width * widthFactor);
            int newHeight = (int)(signatureSize.Height * heightFactor);

            using (SolidBrush penColorBrush = new SolidBrush(penColor))
            {
                for (int packetIndx = 0; packetIndx < normalizedPackets.Length; ++packetIndx)
                {
                    float x = ((normalizedPackets[packetIndx].X - signatureSize.Left) * (float)widthFactor);
                    // Y is flipped and lifted by a margin of brush width plus one, as in the high
                    // path.
                    float y = (float)(height - (normalizedPackets[packetIndx].Y - signatureSize.Bottom) * heightFactor) - (absoluteBrushWidth + 1);

                    if (_countOfPacketsWithZeroPressure == 0)
                    {
                        lastDistance = 0;
                    }
                    else
                    {
                        lastDistance = Math.Abs(x - lastX) + Math.Abs(y - lastY);
                    }

                    // Ends the run on the same conditions as the high path. Runs of 1 to 3 points
                    // are drawn as a dot or a straight line here, and longer runs were already
                    // drawn by the spline.
                    if (normalizedPackets[packetIndx].Pressure == 0 || 
                        (packetIndx == normalizedPackets.Length - 1 && _countOfPacketsWithZeroPressure < 3))
                    {
                        if (normalizedPackets[packetIndx].Pressure != 0)
                        {
                            _countOfPacketsWithZeroPressure++;

                            lastPoints.Add(new Point((int) (x + 0.5f), (int) (y + 0.5)));
                            lastPressures.Add(normalizedPackets[packetIndx].Pressure);
                        }

                        if (_countOfPacketsWithZeroPressure < 4)
                        {
                            if (_countOfPacketsWithZeroPressure == 1)
                            {
                                float brushWidth = (int)pressureMode == 0
                                    ? absoluteBrushWidth
                                    : (absoluteBrushWidth * lastPressures[0]) / (float)pressureMaximum;

                                brushWidth = (float)Math.Max(1.0, brushWidth);

                                if (lastPoints[0].X < zeroX)
                                {
                                    zeroX = lastPoints[0].X;
                                }
                                if (lastPoints[0].Y < zeroY)
                                {
                                    zeroY = lastPoints[0].Y;
                                }

                                if (lastPoints[0].X + brushWidth > maxX)
                                {
                                    maxX = lastPoints[0].X + brushWidth;
                                }
                                if (lastPoints[0].Y + brushWidth > maxY)
                                {
                                    maxY= lastPoints[0].Y + brushWidth;
                                }

                                graphics.FillEllipse(penColorBrush, lastPoints[0].X, lastPoints[0].Y, brushWidth, brushWidth);
                            }
                            else if (_countOfPacketsWithZeroPressure != 0)
                            {
                                // Same half-average pressure width as the high path without the
                                // canvas factor: brush 10, pressures 512 and maximum 1024 give
                                // 2.5.
                                float brushWidth = (int)pressureMode == 0 ? absoluteBrushWidth :
                                    absoluteBrushWidth * (lastPressures[_countOfPacketsWithZeroPressure - 1] + lastPressures[0]) /
                                    (float)(2 * 2 * pressureMaximum);

                                brushWidth = (float)Math.Max(1.0, brushWidth);

                                if (lastPoints[0].X < zeroX)
                                {
                                    zeroX = lastPoints[0].X;
                                }
                                if (lastPoints[0].Y < zeroY)
                                {
                                    zeroY = lastPoints[0].Y;
                                }

                                if (lastPoints[0].X + brushWidth > maxX)
                                {
                                    maxX = lastPoints[0].X + brushWidth;
                                }
                                if (lastPoints[0].Y + brushWidth > maxY)
                                {
                                    maxY= lastPoints[0].Y + brushWidth;
                                }

                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].X < zeroX)
                                {
                                    zeroX = lastPoints[_countOfPacketsWithZeroPressure - 1].X;
                                }
                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].Y < zeroY)
                                {
                                    zeroY = lastPoints[_countOfPacketsWithZeroPressure - 1].Y;
                                }

                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].X + brushWidth > maxX)
                                {
                                    maxX = lastPoints[_countOfPacketsWithZeroPressure - 1].X + brushWidth;
                                }
                                if (lastPoints[_countOfPacketsWithZeroPressure - 1].Y + brushWidth > maxY)
                                {
                                    maxY = lastPoints[_countOfPacketsWithZeroPressure - 1].Y + brushWidth;
                                }

                                _fillEllipse(graphics, penColorBrush, lastPoints[0].X, lastPoints[0].Y, lastPoints[_countOfPacketsWithZeroPressure - 1].X,
                                    lastPoints[_countOfPacketsWithZeroPressure - 1].Y, brushWidth);
                            }
                        }
                        // Resets the descriptor and the run state, as at every run end.
                        _cubicSplineDescriptor.Clear();
                        _countOfPacketsWithZeroPressure = 0;

                        lastPoints.Clear();
                        lastPressures.Clear();

                        previousDistance = 0.0f;
                    }
                    else if (lastDistance > 3 || _countOfPacketsWithZeroPressure < 4)
                    {
                        // A gap over 10 pixels after a run's first point inserts an extra point
                        // one unit off the previous point in each axis. The direction comes from
                        // comparing the previous and current coordinates.
                        if (lastDistance > 10 && _countOfPacketsWithZeroPressure == 1)
                        {
                            // Add new point
                            int newX = lastX > x ? lastPoints[0].X + 1 : lastPoints[0].X - 1;
                            int newY = lastY > y ? lastPoints[0].Y + 1 : lastPoints[0].Y - 1;
                            Point newPoint = new Point(newX, newY);

                            _cubicSplineDescriptor.AddPoint(lastX > x ? lastX + 1 : lastX - 1, lastY > y ? lastY + 1 : lastY - 1, lastPressures[0]);

                            lastPoints.Add(newPoint);
                            lastPressures.Add(lastPressures[0]);
                            ++_countOfPacketsWithZeroPressure;
                        }

                        _cubicSplineDescriptor.AddPoint(x, y, normalizedPackets[packetIndx].Pressure);

                        ++_countOfPacketsWithZeroPressure;
                        lastPoints.Add(new Point((int)(x + 0.5f), (int)(y + 0.5)));
                        lastPressures.Add(normalizedPackets[packetIndx].Pressure);

                        // Previous point kept to set the direction of the end extension.
                        float lastIntervalLastX = lastX;
                        float lastIntervalLastY = lastY;

                        lastX = x;
                        lastY = y;

                        // Smoothed gap: the average of this gap and the previous smoothed gap.
                        lastDistance = (previousDistance + lastDistance) / 2;

                        bool firstPartCondition = true;
                        while (_countOfPacketsWithZeroPressure >= 4)
                        {
                            // Sampling density grows with the quality value: quality 15 and a gap
                            // of 10 give 1 / (10 * 2) = 0.05.
                            float pointsInterval = (float)(1.0 / (lastDistance * ((int)RenderQuality / 7.5f)));

                            _cubicSplineDescriptor.SetInterval(pointsInterval);

                            var interpolatedPoints = _cubicSplineDescriptor.InterpolatedPoints();
                            for (int i = 0; i < interpolatedPoints.Length; i++)
                            {
                                if (interpolatedPoints[i].Z <= 0)
                                {
                                    continue;
                                }

                                float brushWidth = (int)pressureMode == 0 ? absoluteBrushWidth :
                                    absoluteBrushWidth * interpolatedPoints[i].Z / pressureMaximum;

                                brushWidth = (float)Math.Max(1.0, brushWidth);

                                if (interpolatedPoints[i].X < zeroX)
                                {
                                    zeroX = interpolatedPoints[i].X;
                                }
                                if (interpolatedPoints[i].Y < zeroY)
                                {
                                    zeroY = interpolatedPoints[i].Y;
                                }

                                if (interpolatedPoints[i].X + brushWidth > maxX)
                                {
                                    maxX = interpolatedPoints[i].X + brushWidth;
                                }
                                if (interpolatedPoints[i].Y + brushWidth > maxY)
                                {
                                    maxY = interpolatedPoints[i].Y + brushWidth;
                                }

                                graphics.FillEllipse(penColorBrush, interpolatedPoints[i].X, interpolatedPoints[i].Y, brushWidth, brushWidth);
                            }

                            if (!firstPartCondition)
                            {
                                break;
                            }
                            // Extends the curve only when the smoothed gap is over 10 and the run
                            // ends at this packet, as in the high path.
                            if (lastDistance <= 10.0f || packetIndx != normalizedPackets.Length - 1 && normalizedPackets[packetIndx + 1].Pressure != 0)
                            {
                                break;
                            }

                            Point newLastPoint = new Point(
                                (lastIntervalLastX > x ? (int)(x - 0.5f) : (int)(x + 1.5f)),
                                (lastIntervalLastY > y ? (int)(y - 0.5f) : (int)(y + 1.5f)));

                            _cubicSplineDescriptor.AddPoint(lastIntervalLastX > x ? x - 1 : x + 1, lastIntervalLastY > y ? y - 1 : y + 1, lastPressures[0]);
                            lastPoints.Add(newLastPoint);
                            lastPressures.Add(normalizedPackets[packetIndx].Pressure);
                            ++_countOfPacketsWithZeroPressure;

                            firstPartCondition = false;
                        }
                        previousDistance = lastDistance;
                    }
                }
            }

            graphics.Dispose();

            // Drawn bounds rounded outward, with a minimum of zero or less becoming 0, as in the
            // high path.
            int minX = zeroX > 0 ? (int)(zeroX - 0.5) : 0;
            int lastPartX = (int)(maxX + 0.5);

            int minY = zeroY > 0 ? (int)(zeroY - 0.5) : 0;
            int lastPartY = (int)(maxY + 0.5);

            var signatureRectangle = new Rectangle(minX, minY, lastPartX - minX, lastPartY - minY);
            
            Rectangle renderRectangle = new Rectangle(0, 0, width, height);
            Rectangle sourceRectangle;

            // Pads each side by 2 pixels when it is less than the target size minus 1.
            var adjustWidth = signatureRectangle.Width < width - 1 ? signatureRectangle.Width + 2 : signatureRectangle.Width;

            var adjustHeight = signatureRectangle.Height < height - 1 ? signatureRectangle.Height + 2 : signatureRectangle.Height;

            var aspectRatio = (double)renderRectangle.Width / (double)renderRectangle.Height;
            // Same 5 percent aspect check as the high path. Outside it, the ratio is logged and
            // the whole mapped area is copied.
            var scale = Math.Abs(aspectRatio - ((double)adjustWidth / (double)adjustHeight)) / aspectRatio;

            if (scale <= 0.05)
            {
                sourceRectangle = new Rectangle(new Point(minX, minY), new Size(adjustWidth, adjustHeight));
            }
            else
            {
                SdkLogging.Log(string.Format("AspectRatio(%) = {0}", scale), null);
                sourceRectangle = new Rectangle(new Point(0, 0), new Size(newWidth, newHeight));
            }
            
            // This copy uses the default interpolation mode, since the canvas is already at the
            // target size.
            using (Graphics renderImageGraphics = Graphics.FromImage(clearedRenderedBitmap))
            {
                renderImageGraphics.DrawImage(bitmap, renderRectangle, sourceRectangle, GraphicsUnit.Pixel);
            }

            bitmap.Dispose();

            return clearedRenderedBitmap;
        }

        /// <summary>
        /// Index of the last packet with positive pressure, or -1 when none has any.
        /// </summary>
        private int _getLastSignaturePressureIndx ()
        {
            for (int index = _signatureData.SignaturePackets.Length - 1; index >= 0; --index)
            {
                if (_signatureData.SignaturePackets[index].Pressure > 0)
                {
                    return index;
                }
            }

            return -1;
        }

        #endregion
    }
}
