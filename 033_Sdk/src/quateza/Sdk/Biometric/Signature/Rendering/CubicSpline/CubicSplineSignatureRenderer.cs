/*
 * Turns the pen packets of a captured signature into a GDI+ bitmap. RenderSignatureOnly checks its
 * arguments, gets a pressure reference from GetMaximumPressure and, by the numeric RenderQuality,
 * calls one of two renderers. RenderHighQualitySignatureOnly draws on an enlarged canvas and
 * shrinks it; RenderHighQualitySignatureOnly2 draws at output size. Both build a cleaned packet
 * list with GetCleanSigBuffer, map packets to pixels and feed each stroke's points into the shared
 * ICubicSplineDescriptor, stamping a disk sized by pressure at every interpolated point, or a dot
 * or straight line for short strokes. They track the box of what was drawn and crop to it when its
 * shape matches the output. RenderSignatureOnTablet renders the signature alone at a size set by
 * its physical extent and places it on a background the size of the whole tablet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
    /// <summary>
    /// Derived classes call the protected constructor with the spline builder and the signature
    /// data. The same descriptor instance is used by every render call and is cleared whenever a
    /// stroke closes.
    /// </summary>
    public abstract class CubicSplineSignatureRenderer
    {
        #region Fields

        /// <summary>
        /// Receives the mapped canvas points of the current stroke through AddPoint and returns
        /// interpolated points with pressure in Z. Its contents carry over from one packet to the
        /// next, so only Clear at a stroke end starts a new curve.
        /// </summary>
        private readonly ICubicSplineDescriptor _cubicSplineDescriptor;
        /// <summary>
        /// All rendering reads packets, physical sizes and device limits from this container. The
        /// constructor guarantees it has DeviceInformation and at least one packet.
        /// </summary>
        private readonly SignatureDataContainer _originalSignatureDataContainer;
        /// <summary>
        /// Backs RenderQuality; its range is checked only when RenderSignatureOnly runs, not when
        /// it is set.
        /// </summary>
        private RenderQuality _quality;
        /// <summary>
        /// Holds the reference assigned by CopyToSignatureDataContainerNoDifferentFirstPoints and
        /// is what the SignatureDataContainer property returns.
        /// </summary>
        private SignatureDataContainer _originalSignatureDataContainerNoDifferentFirstPoints;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets quality to Average, then rejects a null descriptor, a null container, missing
        /// DeviceInformation, and a null or empty packet array. All container failures are
        /// ArgumentNullException with the container's parameter name. The non-empty check is what
        /// lets GetCleanSigBuffer read packet [0] without testing.
        /// </summary>
        protected CubicSplineSignatureRenderer(ICubicSplineDescriptor cubicSplineDescriptor,
                                             SignatureDataContainer signatureDataContainer)
        {
            //init state
            RenderQuality = RenderQuality.Average;

            //validate params
            if (cubicSplineDescriptor == null)
                throw new ArgumentNullException("cubicSplineDescriptor");

            if (signatureDataContainer == null)
                throw new ArgumentNullException("signatureDataContainer");

            if (signatureDataContainer.DeviceInformation == null)
                throw new ArgumentNullException("signatureDataContainer", "Missing DeviceInformation ");

            if (signatureDataContainer.SignaturePackets == null ||
                signatureDataContainer.SignaturePackets.Length == 0)
                throw new ArgumentNullException("signatureDataContainer", "Missing SignaturePackets ");

            // Runs only after every check has passed, so a rejected container is never stored.
            CopyToSignatureDataContainerNoDifferentFirstPoints(signatureDataContainer);

            _originalSignatureDataContainer = signatureDataContainer;

            _cubicSplineDescriptor = cubicSplineDescriptor;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Any value can be set here. RenderSignatureOnly later rejects numeric values outside 10
        /// to 30 and uses the supersampled renderer for 20 and above.
        /// </summary>
        public RenderQuality RenderQuality
        {
            get
            {
                return _quality;
            }
            set
            {
                _quality = value;
            }
        }

        /// <summary>
        /// Returns the instance given to the constructor, stored through
        /// CopyToSignatureDataContainerNoDifferentFirstPoints.
        /// </summary>
        public SignatureDataContainer SignatureDataContainer
        {
            get
            {
                return _originalSignatureDataContainerNoDifferentFirstPoints;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Assigns the reference as is; no packets are copied or changed here.
        /// </summary>
        private void CopyToSignatureDataContainerNoDifferentFirstPoints(SignatureDataContainer signatureDataContainer)
        {
            _originalSignatureDataContainerNoDifferentFirstPoints = signatureDataContainer;
        }

        /// <summary>
        /// Returns the pressure that stands for a full-width stroke. In SignatureMaxPressure mode
        /// it scans for the highest packet pressure. E.g. 100, 700 and 400 with a device maximum of
        /// 1024 give 700.
        /// </summary>
        private int GetMaximumPressure(PressureMode pressureMode)
        {
            if (pressureMode == PressureMode.SignatureMaxPressure)
            {
                int maxPressure = int.MinValue;

                //get max pressure of whole signature as pressure max reference
                foreach (SignaturePacket packet in _originalSignatureDataContainer.SignaturePackets)
                {
                    if (packet.Pressure > maxPressure)
                        maxPressure = packet.Pressure;

                    // Once the running maximum reaches the device limit, no later packet can
                    // change the result, so the scan stops. The device maximum is returned, which
                    // means this branch never yields more than that limit.
                    if (maxPressure >= _originalSignatureDataContainer.DeviceInformation.Pressure.Maximum)
                        return _originalSignatureDataContainer.DeviceInformation.Pressure.Maximum;
                }

                // Reached when no packet hit the device maximum. Renders first require a packet
                // with positive pressure, so this value is then positive.
                return maxPressure;
            }
            else
            {
                // Every mode other than SignatureMaxPressure uses the device maximum as the
                // reference.
                return _originalSignatureDataContainer.DeviceInformation.Pressure.Maximum;
            }
        }

        /// <summary>
        /// Produces a width by height image of the whole tablet surface with the signature drawn
        /// where it lay on the device. The signature is rendered separately on a transparent
        /// background and drawn over a filled one. Quality, pressure mode and brush width therefore
        /// apply as in RenderSignatureOnly, which also throws for the sizes it rejects.
        /// </summary>
        public Bitmap RenderSignatureOnTablet(int width, int height,
                                              Color penColor,
                                              Color backgroundColor, int absoluteBrushWidth,
                                              PressureMode pressureMode)
        {
            if (!HasVisibleStroke(_originalSignatureDataContainer.SignaturePackets))
                throw new ArgumentException("There are no signature strokes shown.");

            Bitmap result;
            Bitmap sigOnly;

            SizeF signatureSize = _originalSignatureDataContainer.SignatureRealSize.PhysicalSize;
            float sigSizeX = signatureSize.Width;

            Size deviceDimension = _originalSignatureDataContainer.DeviceInformation.PhysicalSizeInMetricUnit;

            // Share of the tablet width the signature covers. E.g. a 40 mm wide signature on a 100
            // mm device gives 0.4, so a 1000 pixel output gets a 400 pixel signature image.
            double ratioX = sigSizeX / deviceDimension.Width;

            float sigSizeY = signatureSize.Height;
            Size deviceDimensionInMetricUnit = _originalSignatureDataContainer.DeviceInformation.PhysicalSizeInMetricUnit;

            // Same for height: 15 mm of a 60 mm device gives 0.25, so 600 pixels become 150.
            double ratioY = sigSizeY / deviceDimensionInMetricUnit.Height;

            // Raising each side to at least the brush width keeps a very narrow or flat signature
            // from producing a side of zero, which RenderSignatureOnly rejects.
            sigOnly = RenderSignatureOnly((int)Math.Max(width * ratioX, absoluteBrushWidth), (int)Math.Max(height * ratioY, absoluteBrushWidth),
                                                            penColor, Color.Transparent, absoluteBrushWidth, pressureMode);

            // The finally releases the temporary signature bitmap even when creating or drawing
            // the result fails. The result itself goes to the caller, who must dispose it.
            try
            {
                result = new Bitmap(width, height);

                using (Graphics g = Graphics.FromImage(result))
                {
                    using (SolidBrush sb = new SolidBrush(backgroundColor))
                        g.FillRectangle(sb, new Rectangle(0, 0, result.Width, result.Height));

                    // X is the signature's left edge scaled from device units to pixels. For Y,
                    // the formula treats PhysicalPosition.Y as measured from the device's lower
                    // edge and turns it into a distance from the top. With the numbers above and a
                    // position of (20, 10) mm: X = 1000 * 20 / 100 = 200 and Y = 600 * (60 - 15 -
                    // 10) / 60 = 350.
                    g.DrawImage(sigOnly, (width * _originalSignatureDataContainer.SignatureRealSize.PhysicalPosition.X) / _originalSignatureDataContainer.DeviceInformation.PhysicalSizeInMetricUnit.Width, (height * (_originalSignatureDataContainer.DeviceInformation.PhysicalSizeInMetricUnit.Height - _originalSignatureDataContainer.SignatureRealSize.PhysicalSize.Height - _originalSignatureDataContainer.SignatureRealSize.PhysicalPosition.Y)) / _originalSignatureDataContainer.DeviceInformation.PhysicalSizeInMetricUnit.Height, sigOnly.Width, sigOnly.Height);
                }
            }
            finally
            {
                sigOnly.Dispose();
            }

            return result;
        }

        /// <summary>
        /// True when the collection holds at least one packet with positive pressure. Null, empty
        /// or all-pen-up collections give false, and both public render methods throw in that case.
        /// </summary>
        private bool HasVisibleStroke(ICollection<SignaturePacket> packets)
        {
            if (packets != null && packets.Count > 0)
                foreach (SignaturePacket packet in packets)
                    if (packet.Pressure > 0) return true;

            return false;
        }

        /// <summary>
        /// Renders only the signature's extent, stretched to width by height. It checks that
        /// something visible was captured, that both sides lie in 1 to 10000 pixels, that the
        /// numeric RenderQuality lies in 10 to 30 and that the brush width lies in 1 to 1000. It
        /// then computes the pressure reference once, passes it to the chosen renderer and returns
        /// a bitmap the caller owns.
        /// </summary>
        public Bitmap RenderSignatureOnly(int width, int height,
                                          Color penColor,
                                          Color backgroundColor, int absoluteBrushWidth,
                                          PressureMode pressureMode)
        {
            if (!HasVisibleStroke(_originalSignatureDataContainer.SignaturePackets))
                throw new ArgumentException("There are no signature strokes shown.");

            //check params
            if (width <= 0 || height <= 0)
                throw new ArgumentException("invalid properties");

            if (width > 10000 || height > 10000)
            {
                throw new ArgumentException("invalid properties");
            }

            else if (width <= 0 || height <= 0)
                throw new ArgumentException("invalid properties");

            if ((int)RenderQuality < 10 || (int)RenderQuality > 30)
            {
                throw new ArgumentException("Invalid HighQualityRenderLoopFactor: "+RenderQuality.ToString());
            }
            if (absoluteBrushWidth <= 0 || absoluteBrushWidth > 1000)
            {
                throw new ArgumentException("Invalid HighQualityRenderLoopFactor: " + RenderQuality.ToString());
            }

            int maxPressure = GetMaximumPressure(pressureMode);

            // Numeric quality values from 20 to 30 use the supersampled renderer and 10 to 19 the
            // direct one. Only the supersampled one maps the enum names High and VeryHigh to zoom
            // factors.
            if ((int)RenderQuality >= 20)
                return RenderHighQualitySignatureOnly(width, height,  absoluteBrushWidth,
                                                     penColor,
                                                     backgroundColor, pressureMode, maxPressure);
            else
                return RenderHighQualitySignatureOnly2(width, height, absoluteBrushWidth,
                                                   penColor,
                                                   backgroundColor, pressureMode, maxPressure);
        }

        /// <summary>
        /// Euclidean distance in device units between two packets, e.g. (0,0) and (3,4) give 5.
        /// </summary>
        private static float Distance(SignaturePacket p1, SignaturePacket p2)
        {
            float x = 0;
            float y = 0;

            // Returning 0 when either packet is pen-up means a segment that starts or ends with
            // the pen lifted never counts as long in GetCleanSigBuffer.
            if ((p1.Pressure == 0) || (p2.Pressure == 0))
                return 0;

            x = p2.X - p1.X;
            x *= x;
            y = p2.Y - p1.Y;
            y *= y;
            return (float)Math.Sqrt(x + y);
        }

        /// <summary>
        /// Midpoint of two packets in position, pressure and time. Position and pressure are summed
        /// as double, halved and truncated, so (0,0) with pressure 100 and (3,5) with pressure 201
        /// give (1,2) with pressure 150.
        /// </summary>
        private static SignaturePacket AveragedPacket(SignaturePacket point1, SignaturePacket point2)
        {
            var x = (int)((point2.X + (double)point1.X) / 2);
            var y = (int)((point2.Y + (double)point1.Y) / 2);
            var pressure = (short)((point1.Pressure + (double)point2.Pressure) / 2);
            var time = (point1.Time + point2.Time) / 2;

            return new SignaturePacket
            {
                X = x,
                Y = y,
                Pressure = pressure,
                Time = time
            };
        }

        /// <summary>
        /// Draws a straight thick segment as a row of filled circles of the given diameter, one per
        /// pixel step along the longer axis, in the manner of a DDA line. A zero-length segment
        /// gets a single circle. Otherwise the start point itself is not stamped, only each step
        /// after it up to and including the end.
        /// </summary>
        private static void DrawThickLine(Graphics g, Brush brush, int x1, int y1, int x2, int y2, float width)
        {
            if ((x1 == x2) && (y1 == y2))
                g.FillEllipse(brush, x1 - width, y1 - width, width, width);
            else
            {
                // h and b are the vertical and horizontal extents. The steep branch below is only
                // reached with h nonzero, because h of zero there would need b of zero, i.e. equal
                // points, so its division is defined.
                int h = y2 - y1;
                int b = x2 - x1;
                float x, dx;
                float y, dy;

                //check if resulting line is longer in x or y direction
                if (Math.Abs(b) > Math.Abs(h))
                {
                    //line is longer in x-direction
                    dy = (float)h / (float)b; //goes from -1 to 1
                    y = y1;
                    // b becomes the unit step along x and dy takes the sign of the travel. From
                    // (0,0) to (4,2), dy is 0.5 and circles go at (1,0.5), (2,1), (3,1.5) and
                    // (4,2). From (0,0) to (-4,2), dy starts at -0.5, the step is -1 and dy
                    // becomes 0.5.
                    b = b < 0 ? -1 : 1; //switch to init [0;1] or [0;-1] for direction of line
                    dy *= b;

                    // x1 moves one pixel toward x2 each pass, so the loop ends after exactly |x2 -
                    // x1| circles.
                    do
                    {
                        x1 += b;
                        y += dy;

                        g.FillEllipse(brush, x1 - width, y - width, width, width);
                    }
                    while (x1 != x2);
                }
                else
                {
                    //line is longer in y-direction
                    dx = (float)b / (float)h; //goes from -1 to 1
                    x = x1;
                    // Mirror case for steep lines. It is also taken when both extents are equal,
                    // where dx is plus or minus 1 and the line is diagonal.
                    h = h < 0 ? -1 : 1; //switch to init [0;1] or [0;-1] for direction of line
                    dx *= h;

                    do
                    {
                        y1 += h;
                        x += dx;

                        g.FillEllipse(brush, x - width, y1 - width, width, width);
                    }
                    while (y1 != y2);
                }

            }
        }

        /// <summary>
        /// Builds the packet sequence to draw. It starts with the first packet. A midpoint follows
        /// when the first segment is longer than 20 device units, e.g. (0,0) and (0,30) give
        /// (0,15). Then come the inner packets, a midpoint before the end under the same rule, and
        /// the last packet with pressure. Pen-up packets after that one are dropped. Packets [1]
        /// and [maxIdx - 1] are read only when they exist.
        /// </summary>
        private SignaturePacket[] GetCleanSigBuffer()
        {
            List<SignaturePacket> result = new List<SignaturePacket>();
            // Packet [0] is taken even if its pressure is zero; the constructor's non-empty check
            // makes this index valid.
            result.Add(_originalSignatureDataContainer.SignaturePackets[0]);

            // prevPacket is the last packet put into the result, which may be the inserted
            // midpoint, and is what the duplicate test below compares against.
            SignaturePacket prevPacket = result[0];
            //add one average packet at start
            if (_originalSignatureDataContainer.SignaturePackets.Length > 1 && Distance(_originalSignatureDataContainer.SignaturePackets[0], _originalSignatureDataContainer.SignaturePackets[1]) > 20)
            {
                prevPacket = AveragedPacket(_originalSignatureDataContainer.SignaturePackets[0], _originalSignatureDataContainer.SignaturePackets[1]);
                result.Add(prevPacket);
            }

            // The renderers reach this only after HasVisibleStroke succeeded, so the index is at
            // least 0. If it is 0, the loop and the end midpoint are skipped and packet [0] is
            // added again at the end.
            int maxIdx = GetLastPacketWithVisiblePressure();

            for (int i = 1; i < maxIdx; ++i)
            {
                SignaturePacket sig = _originalSignatureDataContainer.SignaturePackets[i];

                // Keeps a packet unless it sits at the same X and Y as the previous kept packet
                // while both are pressed. Pen-up packets are kept so the renderers can see where
                // strokes end. E.g. (5,5) at pressure 10 then (5,5) at pressure 12 keeps only the
                // first.
                if ((prevPacket == null) || sig.Pressure <= 0 || prevPacket.Pressure <= 0 || sig.X != prevPacket.X ||
                    sig.Y != prevPacket.Y)
                {
                    prevPacket = sig;
                    result.Add(prevPacket);
                }
            }

            //add one average packet at end
            if (maxIdx > 0 && Distance(_originalSignatureDataContainer.SignaturePackets[maxIdx - 1], _originalSignatureDataContainer.SignaturePackets[maxIdx]) > 20)
                result.Add(AveragedPacket(_originalSignatureDataContainer.SignaturePackets[maxIdx - 1],
                                          _originalSignatureDataContainer.SignaturePackets[maxIdx]));

            // Ending with the last pressed packet means the buffer never ends on a pen-up packet.
            result.Add(_originalSignatureDataContainer.SignaturePackets[maxIdx]);

            return result.ToArray();
        }

        /// <summary>
        /// Supersampled renderer: draws on a canvas factor times larger than the output, crops it
        /// to the drawn area and shrinks it to width by height. Brush width, margin and every
        /// stroke size are multiplied by factor so strokes keep their size after shrinking.
        /// </summary>
        private Bitmap RenderHighQualitySignatureOnly(Int32 width, Int32 height,
                                                      Int32 actualStrokeWidth,
                                                      Color penColor,
                                                      Color backgroundColor, PressureMode pressureMode,
                                                      Int32 maxPressure)
        {
            // pPoints and pressures mirror, as rounded pixels, the points given to the spline
            // descriptor for the current stroke. pCount is their count and decides between dot,
            // straight line and spline.
            List<Point> pPoints = new List<Point>();
            List<int> pressures = new List<int>();
            Point pt;

            int pCount = 0;

            float x, y;
            float offset = 0;

            float oldX = 0;
            float oldY = 0;
            // minX, minY, maxX and maxY collect the box around everything drawn, in canvas pixels
            // including disk sizes, for the final crop.
            float minX = 1000;
            float minY = 1000;

            float maxX = 0;
            float maxY = 0;
            ThreeDimensionalCoordinate[] points;

            float factor = 1;

            SignaturePacket[] sigBuffer = GetCleanSigBuffer();

            // Zoom factor: High gives 3, VeryHigh 4, and every other value 2.
            switch (RenderQuality)
            {
                case RenderQuality.High:
                    factor = 3;
                    break;
                case RenderQuality.VeryHigh:
                    factor = 4;
                    break;
                default:
                    factor = 2;
                    break;
            }

            //unzoomed output image
            var signatureAlpha = new Bitmap(width, height);

            //zoomed image to improve quality
            using (var img = new Bitmap((int)(width * factor), (int)(height * factor)))
            {
                int cropBx = 0;
                int cropBy = 0;

                using (Graphics g = Graphics.FromImage(img))
                {
                    using (SolidBrush backBrush = new SolidBrush(backgroundColor))
                        g.FillRectangle(backBrush, 0, 0, img.Width, img.Height);

                    // Only VeryHigh gets anti-aliasing on the enlarged canvas; the other values
                    // are smoothed only by the bicubic shrink at the end.
                    if (RenderQuality == RenderQuality.VeryHigh)
                        g.SmoothingMode = SmoothingMode.AntiAlias;

                    //calculate zooming ratio
                    SignatureArea signatureArea = SignatureArea.FromSignaturePackets(
                        _originalSignatureDataContainer.SignaturePackets);

                    // Scale from device units to canvas pixels, leaving a margin of (brush width +
                    // 1) * factor for stroke thickness. E.g. output 200 by 100, factor 2, brush 4
                    // gives a 400 by 200 canvas and a margin of 10. A signature area 195 units
                    // wide then gives ratioX = 390 / 195 = 2.
                    double ratioX = (double)(img.Width - (actualStrokeWidth + 1) * factor) / (double)signatureArea.Width;
                    double ratioY = (double)(img.Height - (actualStrokeWidth + 1) * factor) / (double)signatureArea.Height;

                    // cropBx and cropBy are the scaled signature size without the margin, 390 in
                    // that example. They form the fallback crop used when the drawn box has the
                    // wrong shape.
                    cropBx = (int)(signatureArea.Width * ratioX);
                    cropBy = (int)(signatureArea.Height * ratioY);

                    using (SolidBrush sb = new SolidBrush(penColor))
                    {
                        for (int i = 0; i < sigBuffer.Length; ++i)
                        {
                            // x counts from the area's Left. y is the canvas height minus the
                            // scaled distance from the area's Bottom and minus the margin, so
                            // larger device Y lands higher on the image. With ratioY 2, height 200
                            // and Y - Bottom = 20: y = 200 - 40 - 10 = 150.
                            x = (sigBuffer[i].X - signatureArea.Left) * (float)ratioX;
                            y = (float)(img.Height - (sigBuffer[i].Y - signatureArea.Bottom) * ratioY) - (actualStrokeWidth + 1) * factor;

                            float d;

                            // d is the Manhattan distance in canvas pixels from the last accepted
                            // point, or 0 for the first point of a stroke.
                            if (pCount == 0)
                                d = 0;
                            else
                                d = Math.Abs(x - oldX) + Math.Abs(y - oldY);

                            //render stroke
                            if (sigBuffer[i].Pressure == 0 || (i == sigBuffer.Length - 1 && pCount < 3))
                            {
                                // A stroke closes at a pen-up packet, or at the buffer's last
                                // packet when fewer than three points are waiting. In the second
                                // case that packet is pressed and joins the stroke first.
                                if (sigBuffer[i].Pressure != 0)//last closing point
                                {
                                    pCount++;

                                    pPoints.Add(new Point((int)(x + 0.5f), (int)(y + 0.5)));
                                    pressures.Add(sigBuffer[i].Pressure);
                                }

                                // With four or more points the spline has already drawn the
                                // stroke, so only shorter strokes are drawn here.
                                if (pCount < 4)
                                {
                                    if (pCount == 1)
                                    {
                                        //draw single point since not enough points to draw any line
                                        float f;

                                        //check flag for fixed stroke width
                                        if (pressureMode != PressureMode.None)
                                            f = (float)(actualStrokeWidth * pressures[0]) / (float)maxPressure;
                                        else
                                            f = actualStrokeWidth;

                                        // Dot diameter: with pressure, the brush width scales by
                                        // pressure over maxPressure. E.g. brush 4, pressure 500,
                                        // maximum 1000 gives 2, times factor 2 gives 4. It is
                                        // never below one pixel.
                                        f = Math.Max(1F, f * factor);

                                        // The box grows by the dot, whose top-left corner is the
                                        // point, as FillEllipse places it.
                                        pt = pPoints[0];
                                        if (pt.X < minX)
                                        {
                                            pt = pPoints[0];
                                            minX = pt.X;
                                        }
                                        pt = pPoints[0];
                                        if (pt.Y < minY)
                                        {
                                            pt = pPoints[0];
                                            minY = pt.Y;
                                        }
                                        pt = pPoints[0];
                                        if (pt.X + f > maxX)
                                        {
                                            pt = pPoints[0];
                                            maxX = pt.X + f;
                                        }
                                        pt = pPoints[0];
                                        if (pt.Y + f > maxY)
                                        {
                                            pt = pPoints[0];
                                            maxY = pt.Y + f;
                                        }

                                        g.FillEllipse(sb, pPoints[0].X, pPoints[0].Y, f, f);
                                    }
                                    else if (pCount != 0)
                                    {
                                        float f;

                                        //check flag for fixed stroke width
                                        if (pressureMode != PressureMode.None)
                                            f = (float)(actualStrokeWidth * (pressures[pCount - 1] + pressures[0])) / (float)(4 * maxPressure);
                                        else
                                            f = actualStrokeWidth;

                                        // Line width is brush times the sum of the end pressures
                                        // over four times maxPressure, half the width one average
                                        // pressure would give. E.g. brush 4, pressures 500 and
                                        // 300, maximum 1000: 4 * 800 / 4000 = 0.8, times factor 2
                                        // = 1.6.
                                        f = Math.Max(1F, f * factor);


                                        pt = pPoints[0];
                                        if (pt.X < minX)
                                        {
                                            pt = pPoints[0];
                                            minX = pt.X;
                                        }
                                        pt = pPoints[0];
                                        if (pt.Y < minY)
                                        {
                                            pt = pPoints[0];
                                            minY = pt.Y;
                                        }
                                        pt = pPoints[0];
                                        if (pt.X + f > maxX)
                                        {
                                            pt = pPoints[0];
                                            maxX = pt.X + f;
                                        }
                                        pt = pPoints[0];
                                        if (pt.Y + f > maxY)
                                        {
                                            pt = pPoints[0];
                                            maxY = pt.Y + f;
                                        }

                                        // The second end of the line grows the box the same way as
                                        // the first.
                                        pt = pPoints[pCount - 1];
                                        if (pt.X < minX)
                                        {
                                            pt = pPoints[pCount - 1];
                                            minX = pt.X;
                                        }
                                        pt = pPoints[pCount - 1];
                                        if (pt.Y < minY)
                                        {
                                            pt = pPoints[pCount - 1];
                                            minY = pt.Y;
                                        }
                                        pt = pPoints[pCount - 1];
                                        if (pt.X + f > maxX)
                                        {
                                            pt = pPoints[pCount - 1];
                                            maxX = pt.X + f;
                                        }
                                        pt = pPoints[pCount - 1];
                                        if (pt.Y + f > maxY)
                                        {
                                            pt = pPoints[pCount - 1];
                                            maxY = pt.Y + f;
                                        }

                                        // Only the first and last collected points are joined, so
                                        // a middle third point does not affect the drawing.
                                        DrawThickLine(g, sb, pPoints[0].X, pPoints[0].Y, pPoints[pCount - 1].X, pPoints[pCount - 1].Y, f);
                                    }
                                }

                                // Resetting the lists, descriptor, count and smoothed spacing
                                // makes the next pressed packet start a new stroke with no link to
                                // this one.
                                pPoints.Clear();
                                pressures.Clear();
                                _cubicSplineDescriptor.Clear();
                                pCount = 0;

                                offset = 0;
                            }
                            else if (d > 3 || pCount < 4)
                            {
                                // A point is accepted if it lies more than 3 pixels from the last
                                // one, or while the stroke has fewer than four points; closer
                                // points later in a stroke are skipped. When a second point is
                                // more than 10 pixels from the first, an extra point one pixel off
                                // the first in each axis, with the first pressure, is inserted
                                // before it.
                                if ((d > 10) && (pCount == 1))
                                {
                                    Point midP = new Point(oldX > x ? pPoints[0].X + 1 : pPoints[0].X - 1,
                                                                oldY > y ? pPoints[0].Y + 1 : pPoints[0].Y - 1);

                                    _cubicSplineDescriptor.AddPoint(oldX > x ? oldX - 1 : oldX + 1,
                                                               oldY > y ? oldY - 1 : oldY + 1, pressures[0]);
                                    pCount++;

                                    pPoints.Add(midP);
                                    pressures.Add(pressures[0]);
                                }

                                // The spline gets the unrounded canvas coordinates, while pPoints
                                // keeps the rounded pixel used for dots and straight lines.
                                _cubicSplineDescriptor.AddPoint(x, y, sigBuffer[i].Pressure);
                                pCount++;

                                pPoints.Add(new Point((int)(x + 0.5f), (int)(y + 0.5)));
                                pressures.Add((int)sigBuffer[i].Pressure);

                                // The position before this one is kept to know the direction of
                                // travel for the end extension below.
                                float prevOldX = oldX;
                                float prevOldY = oldY;

                                oldX = x;
                                oldY = y;

                                // Spacing is smoothed with the previous value, e.g. previous 6 and
                                // current 10 give 8. At the start of a stroke offset is 0, which
                                // halves the first distance.
                                d = (offset + d) / 2.0F;

                                bool doDynamicHighResStrokeExtension = true;

                                // Spline drawing starts once four points are collected. The body
                                // runs once per accepted point, or twice when the end extension
                                // adds a point.
                                while (pCount >= 4)
                                {
                                    // The value passed to SetInterval shrinks as smoothed spacing
                                    // grows: d = 8 gives 1 / 14.4, about 0.069.
                                    float factor2 = (float)(1d / (d * 1.8f));

                                    _cubicSplineDescriptor.SetInterval(factor2);

                                    points = _cubicSplineDescriptor.InterpolatedPoints();

                                    for (int iPoints = 0; iPoints < points.Length; ++iPoints)
                                    {
                                        // Interpolated points with Z at or below zero are skipped;
                                        // Z serves as the pressure for the disk size.
                                        if (points[iPoints].Z <= 0)
                                            continue;

                                        double r;
                                        //check flag for fixed stroke width
                                        if (pressureMode != PressureMode.None)
                                            r = (actualStrokeWidth * points[iPoints].Z) / (maxPressure);
                                        else
                                            r = actualStrokeWidth;

                                        // Disk diameter is brush times Z over maxPressure, or the
                                        // plain brush width in mode None. It is then scaled by
                                        // factor and kept at one pixel or more.
                                        r = Math.Max(1F, r * factor);

                                        if (points[iPoints].X < minX)
                                            minX = points[iPoints].X;
                                        if (points[iPoints].Y < minY)
                                            minY = points[iPoints].Y;

                                        if (points[iPoints].X + r > maxX)
                                            maxX = points[iPoints].X + (float)r;
                                        if (points[iPoints].Y + r > maxY)
                                            maxY = points[iPoints].Y + (float)r;

                                        // Each disk uses the point as its top-left corner,
                                        // matching the box update above.
                                        g.FillEllipse(sb, points[iPoints].X, points[iPoints].Y, (float)r, (float)r);
                                    }

                                    // At the last pressed point of a stroke, where the next packet
                                    // is pen-up or the buffer ends, and with smoothed spacing
                                    // above 10, one extra point is added one pixel past it in the
                                    // direction of travel. The loop then interpolates again, and
                                    // the flag limits this to once.
                                    if (doDynamicHighResStrokeExtension && d > 10 && (i == sigBuffer.Length - 1 || sigBuffer[i + 1].Pressure == 0))
                                    {
                                        doDynamicHighResStrokeExtension = false;

                                        Point midP = new Point(prevOldX > x ? (int)(x - 0.5f) : (int)(x + 1.5f),
                                                                    prevOldY > y ? (int)(y - 0.5f) : (int)(y + 1.5f));

                                        _cubicSplineDescriptor.AddPoint(prevOldX > x ? x - 1 : x + 1,
                                                                   prevOldY > y ? y - 1 : y + 1, pressures[0]);

                                        pCount++;

                                        pPoints.Add(midP);
                                        pressures.Add((int)sigBuffer[i].Pressure);
                                    }
                                    else
                                    {
                                        // Otherwise one interpolation per accepted point is done.
                                        break;
                                    }
                                }

                                // Stored so the next distance is averaged with this smoothed
                                // value.
                                offset = d;

                            }
                        }
                    }

                }

                // Box edges are widened by half a pixel and truncated, with left and top clamped
                // to 0.
                int x1 = (int)(minX > 0 ? minX - 0.5 : 0);
                int x2 = (int)(maxX + 0.5);

                int y1 = (int)(minY > 0 ? minY - 0.5 : 0);
                int y2 = (int)(maxY + 0.5);

                Rectangle zoomRect = new Rectangle(new Point(0, 0), new Size(width, height));

                // Two pixels of padding are added unless the box already spans nearly the whole
                // canvas.
                int crWidth = (x2 - x1) < (img.Width - 1) ? (x2 - x1 + 2) : (x2 - x1);
                int crHeight = (y2 - y1) < (img.Height - 1) ? (y2 - y1 + 2) : (y2 - y1);

                //now let us verify that the output is avoiding unintended background pixels from artifacts when stroke pixels are partially colored
                double diffOutputRatio = Math.Abs(zoomRect.Width / (double)zoomRect.Height - crWidth / (double)crHeight);

                // Relative difference between the output and crop aspect ratios. E.g. output 200
                // by 100 (2.0) and a box of 300 by 140 (about 2.14) give an error of 0.071, above
                // 0.05, so the fallback crop is used and a log entry written. A 300 by 150 box
                // gives 0 and is used.
                double widthRatioError = diffOutputRatio / (zoomRect.Width / (double)zoomRect.Height);
                
                if (widthRatioError > 0.05)
                    SdkLogging.Log(string.Format("Output image contains unwanted background pixels which have been cropped to enforce the exact output ratio. Error: {0}",widthRatioError));


                Rectangle cropRect;
                // The fallback starts at the canvas origin and covers the mapped signature size
                // without the margin.
                if (widthRatioError <= 0.05)
                    cropRect = new Rectangle(new Point(x1, y1), new Size(crWidth, crHeight));
                else
                    cropRect = new Rectangle(new Point(0, 0), new Size(cropBx, cropBy));

                using (var graph = Graphics.FromImage(signatureAlpha))
                {
                    // HighQualityBicubic sets how the enlarged canvas is shrunk into the output
                    // rectangle.
                    graph.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The chosen crop is stretched to fill the whole output, so a crop whose shape
                    // differs from the output appears distorted.
                    graph.DrawImage(img, zoomRect, cropRect, GraphicsUnit.Pixel);
                }
            }

            return signatureAlpha;
        }

        /// <summary>
        /// Direct renderer: same stroke logic as RenderHighQualitySignatureOnly, but drawn at
        /// output size with no zoom factor, so widths, margin and box need no scaling. The crop is
        /// then stretched into a second bitmap and the first is disposed.
        /// </summary>
        private Bitmap RenderHighQualitySignatureOnly2(Int32 width, Int32 height,
                                               Int32 actualStrokeWidth,
                                               Color penColor,
                                               Color backgroundColor, PressureMode pressureMode,
                                               Int32 maxPressure)
        {

            List<Point> pPoints = new List<Point>();
            List<int> pressures = new List<int>();
            Point pt;

            int pCount = 0;

            float x, y;
            float offset = 0;

            float oldX = 0;
            float oldY = 0;
            float minX = 1000;
            float minY = 1000;

            float maxX = 0;
            float maxY = 0;
            ThreeDimensionalCoordinate[] points;

            SignaturePacket[] sigBuffer = GetCleanSigBuffer();

            //unzoomed output image
            Bitmap signatureAlpha = new Bitmap(width, height);

            int cropBx = 0;
            int cropBy = 0;

            //calculate zooming ratio
            SignatureArea signatureArea = SignatureArea.FromSignaturePackets(
                _originalSignatureDataContainer.SignaturePackets);

            // The margin is brush width + 1 pixels. E.g. width 200, brush 4 and an area 195 units
            // wide give ratioX = 195 / 195 = 1.
            double ratioX = (double)(signatureAlpha.Width - (actualStrokeWidth + 1)) / (double)signatureArea.Width;
            double ratioY = (double)(signatureAlpha.Height - (actualStrokeWidth + 1)) / (double)signatureArea.Height;

            cropBx = (int)(signatureArea.Width * ratioX);
            cropBy = (int)(signatureArea.Height * ratioY);

            using (Graphics g = Graphics.FromImage(signatureAlpha))
            {
                // Anti-aliasing is set on this path for every quality value it receives.
                g.SmoothingMode = SmoothingMode.AntiAlias;

                using (SolidBrush backBrush = new SolidBrush(backgroundColor))
                    g.FillRectangle(backBrush, 0, 0, width, height);

                using (SolidBrush sb = new SolidBrush(penColor))
                {
                    for (int i = 0; i < sigBuffer.Length; ++i)
                    {
                        // Same mapping as in the supersampled renderer, without factor.
                        x = (sigBuffer[i].X - signatureArea.Left) * (float)ratioX;
                        y = (float)(signatureAlpha.Height - (sigBuffer[i].Y - signatureArea.Bottom) * ratioY) - (actualStrokeWidth + 1);

                        float d;

                        if (pCount == 0)
                            d = 0;
                        else
                            d = Math.Abs(x - oldX) + Math.Abs(y - oldY);

                        //render stroke
                        if (sigBuffer[i].Pressure == 0 || (i == sigBuffer.Length - 1 && pCount < 3))
                        {
                            if (sigBuffer[i].Pressure != 0)//last closing point
                            {
                                pCount++;

                                pPoints.Add(new Point((int)(x + 0.5f), (int)(y + 0.5)));
                                pressures.Add(sigBuffer[i].Pressure);
                            }

                            if (pCount < 4)
                            {
                                if (pCount == 1)
                                {
                                    //draw single point since not enough points to draw any line
                                    float f;

                                    //check flag for fixed stroke width
                                    if (pressureMode != PressureMode.None)
                                        f = (float)(actualStrokeWidth * pressures[0]) / (float)maxPressure;
                                    else
                                        f = actualStrokeWidth;

                                    // The dot diameter is not scaled here; brush 4, pressure 500
                                    // and maximum 1000 give 2.
                                    f = Math.Max(1F, f);

                                    pt = pPoints[0];
                                    if (pt.X < minX)
                                    {
                                        pt = pPoints[0];
                                        minX = pt.X;
                                    }
                                    pt = pPoints[0];
                                    if (pt.Y < minY)
                                    {
                                        pt = pPoints[0];
                                        minY = pt.Y;
                                    }
                                    pt = pPoints[0];
                                    if (pt.X + f > maxX)
                                    {
                                        pt = pPoints[0];
                                        maxX = pt.X + f;
                                    }
                                    pt = pPoints[0];
                                    if (pt.Y + f > maxY)
                                    {
                                        pt = pPoints[0];
                                        maxY = pt.Y + f;
                                    }

                                    g.FillEllipse(sb, pPoints[0].X, pPoints[0].Y, f, f);
                                }
                                else if (pCount != 0)
                                {
                                    float f;

                                    //check flag for fixed stroke width
                                    if (pressureMode != PressureMode.None)
                                        f = (float)(actualStrokeWidth * (pressures[pCount - 1] + pressures[0])) / (float)(4 * maxPressure);
                                    else
                                        f = actualStrokeWidth;

                                    // Line width follows the same formula as the supersampled
                                    // path, without factor, and stays at one pixel or more.
                                    f = Math.Max(1F, f);

                                    pt = pPoints[0];
                                    if (pt.X < minX)
                                    {
                                        pt = pPoints[0];
                                        minX = pt.X;
                                    }
                                    pt = pPoints[0];
                                    if (pt.Y < minY)
                                    {
                                        pt = pPoints[0];
                                        minY = pt.Y;
                                    }
                                    pt = pPoints[0];
                                    if (pt.X + f > maxX)
                                    {
                                        pt = pPoints[0];
                                        maxX = pt.X + f;
                                    }
                                    pt = pPoints[0];
                                    if (pt.Y + f > maxY)
                                    {
                                        pt = pPoints[0];
                                        maxY = pt.Y + f;
                                    }

                                    pt = pPoints[pCount - 1];
                                    if (pt.X < minX)
                                    {
                                        pt = pPoints[pCount - 1];
                                        minX = pt.X;
                                    }
                                    pt = pPoints[pCount - 1];
                                    if (pt.Y < minY)
                                    {
                                        pt = pPoints[pCount - 1];
                                        minY = pt.Y;
                                    }
                                    pt = pPoints[pCount - 1];
                                    if (pt.X + f > maxX)
                                    {
                                        pt = pPoints[pCount - 1];
                                        maxX = pt.X + f;
                                    }
                                    pt = pPoints[pCount - 1];
                                    if (pt.Y + f > maxY)
                                    {
                                        pt = pPoints[pCount - 1];
                                        maxY = pt.Y + f;
                                    }

                                    DrawThickLine(g, sb, pPoints[0].X, pPoints[0].Y, pPoints[pCount - 1].X, pPoints[pCount - 1].Y, f);
                                }
                            }

                            pPoints.Clear();
                            pressures.Clear();
                            _cubicSplineDescriptor.Clear();
                            pCount = 0;

                            offset = 0;
                        }
                        else if (d > 3 || pCount < 4)
                        {
                            // Same rule as the other renderer for a second point far from the
                            // first.
                            if ((d > 10) && (pCount == 1))
                            {
                                Point midP = new Point(oldX > x ? pPoints[0].X + 1 : pPoints[0].X - 1,
                                                            oldY > y ? pPoints[0].Y + 1 : pPoints[0].Y - 1);

                                _cubicSplineDescriptor.AddPoint(oldX > x ? oldX + 1 : oldX - 1,
                                                           oldY > y ? oldY + 1 : oldY - 1, pressures[0]);
                                pCount++;

                                pPoints.Add(midP);
                                pressures.Add(pressures[0]);
                            }

                            _cubicSplineDescriptor.AddPoint(x, y, sigBuffer[i].Pressure);
                            pCount++;

                            pPoints.Add(new Point((int)(x + 0.5f), (int)(y + 0.5)));
                            pressures.Add((int)sigBuffer[i].Pressure);

                            float prevOldX = oldX;
                            float prevOldY = oldY;

                            oldX = x;
                            oldY = y;

                            d = (offset + d) / 2.0F;

                            bool doDynamicHighResStrokeExtension = true;

                            while (pCount >= 4)
                            {
                                // The interval divisor depends on quality: for a numeric value of
                                // 15 it is 2d, so d = 8 gives 1 / 16.
                                float factor2 = (float)(1d / (d * ((int)RenderQuality / 7.5F)));

                                _cubicSplineDescriptor.SetInterval(factor2);

                                points = _cubicSplineDescriptor.InterpolatedPoints();

                                for (int iPoints = 0; iPoints < points.Length; ++iPoints)
                                {
                                    if (points[iPoints].Z <= 0)
                                        continue;

                                    double r;
                                    //check flag for fixed stroke width
                                    if (pressureMode != PressureMode.None)
                                        r = (actualStrokeWidth * points[iPoints].Z) / (maxPressure);
                                    else
                                        r = actualStrokeWidth;

                                    // Minimum disk diameter of one pixel, with no zoom factor.
                                    r = Math.Max(1F, r);

                                    if (points[iPoints].X < minX)
                                        minX = points[iPoints].X;
                                    if (points[iPoints].Y < minY)
                                        minY = points[iPoints].Y;

                                    if (points[iPoints].X + r > maxX)
                                        maxX = points[iPoints].X + (float)r;
                                    if (points[iPoints].Y + r > maxY)
                                        maxY = points[iPoints].Y + (float)r;

                                    g.FillEllipse(sb, points[iPoints].X, points[iPoints].Y, (float)r, (float)r);
                                }

                                // Same one-time end extension as in the supersampled renderer.
                                if (doDynamicHighResStrokeExtension && d > 10 && (i == sigBuffer.Length - 1 || sigBuffer[i + 1].Pressure == 0))
                                {
                                    doDynamicHighResStrokeExtension = false;

                                    Point midP = new Point(prevOldX > x ? (int)(x - 0.5f) : (int)(x + 1.5f),
                                                                prevOldY > y ? (int)(y - 0.5f) : (int)(y + 1.5f));

                                    _cubicSplineDescriptor.AddPoint(prevOldX > x ? x - 1 : x + 1,
                                                               prevOldY > y ? y - 1 : y + 1, pressures[0]);

                                    pCount++;

                                    pPoints.Add(midP);
                                    pressures.Add((int)sigBuffer[i].Pressure);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            offset = d;
                        }
                    }
                }
            }

            int x1 = (int)(minX > 0 ? minX - 0.5 : 0);
            // minX1 and minY12 hold the rounded right and bottom edges of the drawn box.
            int minX1 = (int)(maxX + 0.5);

            int y1 = (int)(minY > 0 ? minY - 0.5 : 0);
            int minY12 = (int)(maxY + 0.5);

            Rectangle zoomRect = new Rectangle(new Point(0, 0), new Size(width, height));

            //find out how much padding we need to add due to edge pixels with only partial alpha value
            int crWidth = (minX1 - x1) < (width - 1) ? (minX1 - x1 + 2) : (minX1 - x1);
            // Padding rule as before, compared with the output size since there is no enlarged
            // canvas.
            int crHeight = (minY12 - y1) < (height - 1) ? (minY12 - y1 + 2) : (minY12 - y1);

            //now let us verify that the output is avoiding unintended background pixels from artifacts when stroke pixels are partially colored
            double diffOutputRatio = Math.Abs(zoomRect.Width / (double)zoomRect.Height - crWidth / (double)crHeight);

            // Same 0.05 aspect test as the supersampled renderer.
            double widthRatioError = diffOutputRatio / (zoomRect.Width / (double)zoomRect.Height);

            if (widthRatioError > 0.05)
                SdkLogging.Log(string.Format("Output image contains unwanted background pixels which have been cropped to enforce the exact output ratio. Error: {0}", widthRatioError));


            Rectangle cropRect;
            if (widthRatioError <= 0.05)
                cropRect = new Rectangle(new Point(x1, y1), new Size(crWidth, crHeight));
            else
                cropRect = new Rectangle(new Point(0, 0), new Size(cropBx, cropBy));

            // A separate bitmap receives the crop because the source is signatureAlpha itself. No
            // interpolation mode is set, so the Graphics default applies.
            Bitmap signatureAlpha2 = new Bitmap(width, height);
            using (var graph = Graphics.FromImage(signatureAlpha2))
            {
                graph.DrawImage(signatureAlpha, zoomRect, cropRect, GraphicsUnit.Pixel);
            }
            // The intermediate bitmap is freed; only the cropped copy goes to the caller.
            signatureAlpha.Dispose();

            return signatureAlpha2;
        }

        /// <summary>
        /// Scans from the end for the last packet with positive pressure and returns its index, or
        /// -1 when none is pressed. GetCleanSigBuffer uses it to drop trailing pen-up packets.
        /// </summary>
        private int GetLastPacketWithVisiblePressure()
        {
            for (int i = _originalSignatureDataContainer.SignaturePackets.Length - 1; i >= 0; --i)
            {
                if (_originalSignatureDataContainer.SignaturePackets[i].Pressure > 0)
                    return i;
            }

            return -1;
        }
        #endregion Methods
    }
}
