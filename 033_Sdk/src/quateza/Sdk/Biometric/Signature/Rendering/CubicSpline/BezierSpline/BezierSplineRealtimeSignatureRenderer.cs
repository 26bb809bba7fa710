/*
 * Draws a signature live as packets arrive, scaling each device sample into control coordinates
 * and filling small ellipses along a smoothed curve. Pressed samples that have moved far enough
 * since the last accepted one become spline control points. From the fourth point on, each new
 * point draws the newly completed segment, with sample spacing set by a running average of step
 * length. Colour and dot size follow pressure. A pressure-zero sample ends the stroke: short
 * strokes with fewer than four points are drawn as a dot or a straight line, then the spline is
 * cleared so the next stroke starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline
{
    public class BezierSplineRealtimeSignatureRenderer : RealtimeSignatureRenderer
    {
        /// <summary>
        /// Holds every accepted sample and pen-up point of all strokes until Reset; it is indexed
        /// from the end to find the current stroke's first and last points.
        /// </summary>
        private readonly List<Point> _points;
        private readonly List<int> _pressures;
        /// <summary>
        /// Upper limit on how much is added to each colour channel for light pressure.
        /// </summary>
        private readonly int MAX_INTENSITY_MODIFICATION = 20;
        /// <summary>
        /// A pressed sample must move more than this Manhattan distance to become a control point.
        /// </summary>
        private readonly int _minimalSamplingDistance;
        private readonly BezierSplineDescriptor _spline;
        /// <summary>
        /// Number of control points in the current stroke, matching the points in _spline.
        /// </summary>
        private int _controlPointCount;
        private int _lastX;
        private int _lastY;
        /// <summary>
        /// Running average of step length, which sets how densely each segment is sampled.
        /// </summary>
        private int _objectiveInterval;

        public BezierSplineRealtimeSignatureRenderer(Color penColor)
            : base(penColor)
        {
            _points = new List<Point>();
            _pressures = new List<int>();
            _spline = new BezierSplineDescriptor();
            _minimalSamplingDistance = 3;
            _objectiveInterval = _minimalSamplingDistance;
            _controlPointCount = 0;
        }

        protected override void OnDrawSignaturePacketToRealtimeImage(RawSignaturePacket signaturePacket, DeviceInformation deviceInformation)
        {
            var signatureX = signaturePacket.X;
            // The vertical position is measured from SignatureArea.Top.
            var signatureY = deviceInformation.SignatureArea.Top - signaturePacket.Y;
            var penPressure = signaturePacket.Pressure;
            // Prevents division by zero in the scaling below.
            if (deviceInformation.SignatureArea.Width <= 0 || deviceInformation.SignatureArea.Height <= 0)
            {
                return;
            }

            // Integer scaling truncates; for example, area width 1000, control width 500 and X=301
            // give 150.
            var x = signatureX*ControlDimension.Width/deviceInformation.SignatureArea.Width;
            var y = signatureY*ControlDimension.Height/deviceInformation.SignatureArea.Height;

            // Manhattan distance from the last accepted control point.
            int intervalDistance; // distance between the point calculated to the last registered points 
            // for the first point set distance always to zero
            if (_controlPointCount == 0)
                intervalDistance = 0;
            else intervalDistance = Math.Abs(x - _lastX) + Math.Abs(y - _lastY);

            // Pen off the surface; if no stroke is in progress, the sample is ignored.
            if (penPressure == 0)
            {
                // if the last points had a penpressure of zero to an we have a new entering point 
                // => re-initialize drawing context to size 
                if (_controlPointCount > 0)
                {
                    // Appending the pen-up point makes Count-2 the stroke's last pressed point.
                    _points.Add(new Point(x, y));
                    _pressures.Add(penPressure);

                    #region draw points as the last control points. this step is necessary if the signature ends with a steep gradient

                    // With fewer than four points no spline segment has been drawn yet, so one
                    // point becomes a dot and two or three points become a line from the first
                    // point to the last.
                    if (_controlPointCount < 4)
                    {
                        if (_controlPointCount == 1)
                        {
                            var cx1 = _points[_points.Count - 2].X - LineWidth;
                            var cy1 = _points[_points.Count - 2].Y - LineWidth;
                            SetRectangleBounds(cx1, cy1);
                            using (var pressureBrush = new SolidBrush(PenColor))
                            {
                                RealtimeSignatureImageGraphics.FillEllipse(pressureBrush, cx1, cy1, LineWidth, LineWidth);
                            }
                        }
                        else
                        {
                            // Count - _controlPointCount - 1 is the stroke's first point; three
                            // points plus the pen-up point give Count-4.
                            var cx1 = _points[_points.Count - _controlPointCount - 1].X;
                            var cy1 = _points[_points.Count - _controlPointCount - 1].Y;
                            SetRectangleBounds(cx1, cy1);

                            var cx2 = _points[_points.Count - 2].X;
                            var cy2 = _points[_points.Count - 2].Y;
                            SetRectangleBounds(cx2, cy2);
                            using (var pressurePen = new Pen(PenColor, 2))
                            {
                                RealtimeSignatureImageGraphics.DrawLine(pressurePen, _points[_points.Count - _controlPointCount - 1], _points[_points.Count - 2]);
                            }
                        }
                    }

                    #endregion

                    // The next pressed sample starts a new curve instead of joining this one.
                    _spline.Clear();
                    _controlPointCount = 0;
                    _objectiveInterval = _minimalSamplingDistance;

                    return;
                }
            }
            else if ((intervalDistance > _minimalSamplingDistance) || _controlPointCount == 0)
            {
                // Reached for a pressed sample that is the first of its stroke or moved more than
                // the minimum distance; closer pressed samples are dropped.
                _points.Add(new Point(x, y));
                _pressures.Add(penPressure);
                _spline.AddPoint(x, y, penPressure);
                _controlPointCount++;

                _lastX = x;
                _lastY = y;

                // The first segment needs four control points.
                if (_controlPointCount < 4)
                    return;

                // For example, 3 averaged with a step of 9 gives 6 (integer division), so the
                // interval is 1/9 ≈ 0.111, about ten samples per segment; longer steps give denser
                // sampling. SetInterval is accepted because AddPoint above rearmed it.
                _objectiveInterval = (_objectiveInterval + intervalDistance)/2;
                var interval = (float) (1d/(_objectiveInterval*1.5f));
                _spline.SetInterval(interval);
                var interpolatedPoints = _spline.InterpolatedPoints();

                var pointCount = interpolatedPoints.Length;
                var r = PenColor.R;
                var g = PenColor.G;
                var b = PenColor.B;
                var pressureIsSupported = deviceInformation.Pressure.Supported;
                short maxPenPressure = deviceInformation.Pressure.Maximum;
                for (var i = 0; i < pointCount; i++)
                {
                    // Skips samples with zero pressure, such as those from the spline's pen-up
                    // case.
                    if (interpolatedPoints[i].Z <= 0)
                        continue;

                    var pressureValue = interpolatedPoints[i].Z;

                    if (pressureIsSupported)
                    {
                        // When pressure is supported the value is normalised to 0..1; otherwise
                        // the raw value is used, and any value of 1 or more adds no lightening.
                        pressureValue = pressureValue/maxPenPressure;
                    }

                    // value from 0 to MAX_INTENSITY_MODIFICATION
                    var intensityModification = (int) ((1 - pressureValue)*MAX_INTENSITY_MODIFICATION);
                    intensityModification = (intensityModification >= 0) ? intensityModification : 0;
                    // Lighter pressure gives a paler colour; pressure 0.5 adds 10 to each channel,
                    // capped at 255.
                    var newRed = r + intensityModification;
                    var newGreen = g + intensityModification;
                    var newBlue = b + intensityModification;

                    float penWidth;

                    using (
                        var pressureBrush = new SolidBrush(Color.FromArgb((newRed > 255) ? 255 : newRed, (newGreen > 255) ? 255 : newGreen, (newBlue > 255) ? 255 : newBlue)))
                    {
                        // For example, LineWidth 4 and pressure 0.5 give 1; the width never falls
                        // below 1.
                        penWidth = pressureValue*LineWidth/2f;
                        penWidth = Math.Max(1f, penWidth);
                        // The ellipse's top-left corner is offset by penWidth, and its diameter is
                        // penWidth.
                        var cx = interpolatedPoints[i].X - penWidth;
                        var cy = interpolatedPoints[i].Y - penWidth;

                        SetRectangleBounds(cx, cy);
                        RealtimeSignatureImageGraphics.FillEllipse(pressureBrush, cx, cy, penWidth, penWidth);
                    }
                }
            }
        }

        protected override void Reset()
        {
            _points.Clear();
            _pressures.Clear();

            // parameter for drawing signature
            _spline.Clear();
            // Same starting value as _minimalSamplingDistance.
            _objectiveInterval = 3;
            _controlPointCount = 0;
            _lastX = 0;
            _lastY = 0;
        }
    }
}
