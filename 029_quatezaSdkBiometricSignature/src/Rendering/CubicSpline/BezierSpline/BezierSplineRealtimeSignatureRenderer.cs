/*
 * Scales raw pen packets from device coordinates onto the control's image and draws each pen-down
 * stroke as it arrives. Accepted points are fed into a BezierSplineDescriptor, and once a stroke
 * has four points, each new packet draws only the spline points the descriptor has not produced
 * yet. Strokes that end with fewer than four points are drawn on pen lift as a dot or a straight
 * line. Each stroke's state lives in the stroke counter, previous point and adaptive filter, and
 * is cleared on pen lift and by Reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline
{
    /// <summary>
    /// A <see cref="RealtimeSignatureRenderer"/> implementation that draws a Bezier Spline rendering of a signature.
    /// </summary>
    public class BezierSplineRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        /// <summary>
        /// Running speed estimate, averaged with each new velocity; it sets the spline step and
        /// returns to _velocityFilter at every pen lift.
        /// </summary>
        private int _filter;
        /// <summary>
        /// Largest amount added to each RGB channel, so lighter pressure gives a paler dot.
        /// </summary>
        private readonly int _maxColorShift;
        private readonly List<Point> _interpolatedPointList;
        private readonly List<int> _penPressureList;
        private int _previousX;
        private int _previousY;
        /// <summary>
        /// Holds the current stroke's points and remembers how far it has interpolated, so repeated
        /// calls draw only new segments.
        /// </summary>
        private readonly BezierSplineDescriptor _splineDescriptor;
        /// <summary>
        /// Number of points accepted in the current stroke; zero means the next pen-down packet
        /// starts a stroke.
        /// </summary>
        private int _strokeCounter;
        /// <summary>
        /// Minimum Manhattan distance a packet must move from the last accepted point to be kept.
        /// </summary>
        private readonly int _velocityFilter;

        /// <summary>
        /// Initializes a new Bezier Spline realtime signature renderer.
        /// </summary>
        public BezierSplineRealtimeSignatureRenderer(Color penColor) : base(penColor)
        {
            _interpolatedPointList = new List<Point>();
            _penPressureList = new List<int>();
            _splineDescriptor = new BezierSplineDescriptor();
            _velocityFilter = 3;
            _filter = 3;
            _maxColorShift = 20;
            _strokeCounter = 0;
        }

        #region abstract methods

        /// <summary>
        /// draws a packet of points and the border in the realtime signature image.
        /// </summary>
        /// <param name="signaturePacket">signature points that should be drawn</param>
        /// <param name="deviceInformation">information of the signature device</param>
        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket,
            DeviceInformation deviceInformation)
        {
            // get next coordinate and its pressure value
            var pixelX = signaturePacket.X;
            // Y is flipped against the top of the signature area before scaling.
            var pixelY = deviceInformation.SignatureArea.Top - signaturePacket.Y;
            var pressure = signaturePacket.Pressure;

            // Guards the divisions by width and height below.
            if (deviceInformation.SignatureArea.Width <= 0 || deviceInformation.SignatureArea.Height <= 0)
                return;

            // No canvas exists while the control has zero size.
            if (RealtimeSignatureImage == null)
                return;

            // create x and y coordinates for control image
            var x = pixelX*ControlDimension.Width/deviceInformation.SignatureArea.Width;
            var y = pixelY*ControlDimension.Height/deviceInformation.SignatureArea.Height;

            // calculate velocity
            int velocity;
            // Manhattan distance to the last accepted point, e.g. moving from (10,10) to (13,15)
            // gives 8; the first point of a stroke has none.
            if (_strokeCounter == 0)
                velocity = 0;
            else
            {
                velocity = Math.Abs(x - _previousX) + Math.Abs(y - _previousY);
            }

            // Zero pressure marks a pen lift.
            if (pressure == 0)
            {
                if (_strokeCounter > 0)
                {
                    _interpolatedPointList.Add(new Point(x, y));
                    _penPressureList.Add(pressure);
                    // With fewer than four points the spline never drew anything, so the stroke is
                    // drawn here instead.
                    if (_strokeCounter < 4)
                    {
                        if (_strokeCounter == 1)
                        {
                            // The lift point was just appended, so Count - 2 is the last accepted
                            // point of the stroke.
                            var pt = _interpolatedPointList[_interpolatedPointList.Count - 2];
                            var rx = pt.X - LineWidth;
                            pt = _interpolatedPointList[_interpolatedPointList.Count - 2];
                            var ry = pt.Y - LineWidth;

                            SetRectangleBounds(rx, ry);

                            using (var solidBrush = new SolidBrush(PenColor))
                            {
                                RealtimeSignatureImageGraphics
                                    .FillEllipse(solidBrush, rx, ry, LineWidth, LineWidth);
                            }
                        }
                        else
                        {
                            // For a stroke of 3 points and Count n, the points sit at n-4..n-2, so
                            // Count - _strokeCounter - 1 is the first one; the line joins the
                            // first and last point only.
                            var pt = _interpolatedPointList[_interpolatedPointList.Count - _strokeCounter - 1];
                            var xa = pt.X;
                            var ya = pt.Y;
                            SetRectangleBounds(xa, ya);
                            pt = _interpolatedPointList[_interpolatedPointList.Count - 2];
                            xa = pt.X;
                            ya = pt.Y;
                            SetRectangleBounds(xa, ya);

                            using (var cpen = new Pen(PenColor, 2))
                            {
                                RealtimeSignatureImageGraphics.DrawLine
                                    (cpen, _interpolatedPointList[_interpolatedPointList.Count - _strokeCounter - 1],
                                        _interpolatedPointList[_interpolatedPointList.Count - 2]);
                            }
                        }
                    }
                    // Ends the stroke so the next pen-down packet starts a fresh spline.
                    _splineDescriptor.Clear();
                    _strokeCounter = 0;
                    _filter = _velocityFilter;
                }
            }
            else if ((velocity > _velocityFilter) || (_strokeCounter == 0))
            {
                // Reached for the first point of a stroke, or for a move larger than
                // _velocityFilter; smaller moves are dropped.
                _interpolatedPointList.Add(new Point(x, y));
                _penPressureList.Add(pressure);

                _splineDescriptor.AddPoint(x, y, pressure);
                _strokeCounter++;
                _previousX = x;
                _previousY = y;

                // draw stroke
                if (_strokeCounter >= 4)
                {
                    // Example: filter 3 and velocity 9 give filter 6 and an interval of 1/9, so
                    // faster strokes get more, finer-spaced points per segment.
                    _filter = (_filter + velocity)/2;
                    var interval = (float) (1.0/(_filter*1.5f));
                    _splineDescriptor.SetInterval(interval);
                    // SetInterval only works between AddPoint and this call, because fetching
                    // points locks the interval until the next point is added.
                    var pointList = _splineDescriptor.InterpolatedPoints();
                    var pointListCount = pointList.Length;

                    var r = PenColor.R;
                    var g = PenColor.G;
                    var b = PenColor.B;

                    var hasPressure = deviceInformation.Pressure.Supported;
                    var pressureMax = deviceInformation.Pressure.Maximum;

                    for (var i = 0; i < pointListCount; i++)
                    {
                        // Points with no pressure are not drawn.
                        if (pointList[i].Z <= 0)
                            continue;

                        // When the device reports pressure, z is scaled by its maximum so a full
                        // press gives 1.
                        var z = pointList[i].Z;
                        if (hasPressure)
                            z /= pressureMax;

                        // Example: z of 0.5 gives c of 10, so black becomes (10,10,10); each
                        // channel is capped at 255 below.
                        var c = (int) ((1f - z)*_maxColorShift);
                        c = c >= 0 ? c : 0;
                        var tmpRed = r + c;
                        var tmpGreen = g + c;
                        var tmpBlue = b + c;
                        using (var solidBrush = new SolidBrush(Color.FromArgb(tmpRed > 255 ? 255 : tmpRed
                            , tmpGreen > 255 ? 255 : tmpGreen
                            , tmpBlue > 255 ? 255 : tmpBlue)))
                        {

                            // Dot size follows pressure but never drops below one pixel.
                            var radius = z*LineWidth/2f;

                            radius = Math.Max(1.0f, radius);

                            var crx = pointList[i].X - radius;
                            var cry = pointList[i].Y - radius;


                            SetRectangleBounds(crx, cry);


                            RealtimeSignatureImageGraphics
                                .FillEllipse(solidBrush, crx, cry, radius, radius);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// resets the internal state
        /// </summary>
        protected override void Reset()
        {
            // Drops all stroke data and returns the filter and counter to their starting values.
            _interpolatedPointList.Clear();
            _penPressureList.Clear();
            _splineDescriptor.Clear();
            _filter = _velocityFilter;
            _strokeCounter = 0;
            _previousX = 0;
            _previousY = 0;
        }

        #endregion
    }
}
