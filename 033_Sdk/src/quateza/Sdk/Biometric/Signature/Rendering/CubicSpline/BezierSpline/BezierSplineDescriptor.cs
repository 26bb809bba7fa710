/*
 * Turns a growing list of control points (X, Y position and Z pressure) into evenly stepped points
 * along a smooth curve, one segment for each run of four consecutive points. AddPoint appends
 * points, GetNextPoint computes one point and moves the parameter and segment index forward, and
 * InterpolatedPoints calls it until no complete segment is left. The segment index survives
 * between calls, so after each new point only the newly completed segment is produced. SetInterval
 * must come after AddPoint or Clear and before the next GetNextPoint, or it throws.
 */
using System;
using System.Collections.Generic;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline
{
    public class BezierSplineDescriptor : ICubicSplineDescriptor
    {
        /// <summary>
        /// Kept in insertion order until Clear, so every segment can read back to its own four
        /// points.
        /// </summary>
        private readonly List<ThreeDimensionalCoordinate> _bezierSplinePoints;
        /// <summary>
        /// Index of the first of the four points that form the current segment; it moves up by one
        /// each time _t passes 1.
        /// </summary>
        private int _bezierSplinePointIndex;
        /// <summary>
        /// Set by AddPoint and Clear, cleared by GetNextPoint; SetInterval is only accepted while
        /// it is true.
        /// </summary>
        private bool _canAddPoints = true;
        private float _interval = 0.1f;
        /// <summary>
        /// True while four points exist from the current index (index + 3 &lt; Count); this is what
        /// stops the loop in InterpolatedPoints.
        /// </summary>
        private bool _nextPoints = true;
        private float _t;

        public BezierSplineDescriptor()
        {
            _bezierSplinePoints = new List<ThreeDimensionalCoordinate>();
        }

        public void AddPoint(float x, float y, float z)
        {
            _canAddPoints = true;
            _bezierSplinePoints.Add(new ThreeDimensionalCoordinate(x, y, z));
            // For example, with the index at 0 the fourth point makes this true.
            _nextPoints = _bezierSplinePointIndex + 3 < _bezierSplinePoints.Count;
        }

        public void Clear()
        {
            _canAddPoints = true;
            _bezierSplinePoints.Clear();
            // Clear also rearms _canAddPoints, which Reset alone leaves unchanged.
            Reset();
        }

        /// <summary>
        /// Needs index + 3 &lt; Count, otherwise the list indexer throws; only InterpolatedPoints
        /// checks this first.
        /// </summary>
        public ThreeDimensionalCoordinate GetNextPoint()
        {
            _canAddPoints = false;
            var bezierSplinePointIndex = _bezierSplinePointIndex + 3;
            var num3 = _bezierSplinePointIndex;
            var num2 = bezierSplinePointIndex - 2;
            var num1 = bezierSplinePointIndex - 1;
            var num0 = bezierSplinePointIndex;
            // Weights on points i to i+3 are 1/6, 4/6, 1/6, 0 at t=0 and 0, 1/6, 4/6, 1/6 at t=1,
            // and they always sum to 1, so each segment ends where the next one starts, and the
            // curve usually passes near the control points rather than through them.
            var basis0 = Bezier3(_t);
            var basis1 = Bezier1(_t);
            var basis2 = Bezier2(_t);
            var basis3 = Bezier0(_t);
            var x0 = _bezierSplinePoints[num3].X;
            var x1 = _bezierSplinePoints[num2].X;
            var x2 = _bezierSplinePoints[num1].X;
            var x3 = _bezierSplinePoints[num0].X;
            var y0 = _bezierSplinePoints[num3].Y;
            var y1 = _bezierSplinePoints[num2].Y;
            var y2 = _bezierSplinePoints[num1].Y;
            var y3 = _bezierSplinePoints[num0].Y;
            // Pressure uses only the two middle points of the segment.
            var z1 = _bezierSplinePoints[num2].Z;
            var z2 = _bezierSplinePoints[num1].Z;
            var dx = x0*basis0 + x1*basis1 + x2*basis2 + x3*basis3;
            var dy = y0*basis0 + y1*basis1 + y2*basis2 + y3*basis3;
            float dz;
            // If the second middle point has no pressure but the first does, the whole segment is
            // given pressure 0; if both are zero, the linear case below runs instead.
            if (Math.Abs(z2) < 0.01f)
            {
                if (z1 > 0)
                {
                    dz = 0;
                    _t += _interval;
                    if (_t > 1)
                    {
                        _t = 0;
                        ++_bezierSplinePointIndex;
                        _nextPoints = _bezierSplinePointIndex + 3 < _bezierSplinePoints.Count;
                    }
                    return new ThreeDimensionalCoordinate(dx, dy, dz);
                }
            }

            // Linear from z1 at t=0 to z2 at t=1; for example, z1=100, z2=200 and t=0.25 give 200
            // + 0.75*(-100) = 125.
            dz = z2 + (1 - _t)*(z1 - z2);
            _t += _interval;
            // Once t passes 1, the next segment starts at t=0; with an interval of 0.1, float
            // rounding gives about ten or eleven samples per segment.
            if (_t > 1)
            {
                _t = 0;
                ++_bezierSplinePointIndex;
                _nextPoints = _bezierSplinePointIndex + 3 < _bezierSplinePoints.Count;
            }
            return new ThreeDimensionalCoordinate(dx, dy, dz);
        }

        /// <summary>
        /// Returns an empty array if fewer than four points remain from the current index.
        /// </summary>
        public ThreeDimensionalCoordinate[] InterpolatedPoints()
        {
            var interpolatedPointsList = new List<ThreeDimensionalCoordinate>();
            while (_nextPoints)
            {
                var point = GetNextPoint();
                interpolatedPointsList.Add(point);
            }
            return interpolatedPointsList.ToArray();
        }

        public void Reset()
        {
            _bezierSplinePointIndex = 0;
            _t = 0.0f;
            _nextPoints = _bezierSplinePointIndex + 3 < _bezierSplinePoints.Count;
        }

        public void SetInterval(float interval)
        {
            if (!_canAddPoints)
                throw new Exceptions.CubicSplineRenderingException("Interval is a read-only property if points have been added");
            _interval = interval;
        }

        /// <summary>
        /// Weight of point i+3.
        /// </summary>
        private static float Bezier0(float t)
        {
            // Refer to book "Mathematical elements for Computer Graphics" by D. Rogers and J.Adams
            // page 419
            return 1f/6*t*t*t;
        }

        /// <summary>
        /// Weight of point i+1.
        /// </summary>
        private static float Bezier1(float t)
        {
            // Refer to book "Mathematical elements for Computer Graphics" by D. Rogers and J.Adams
            // page 419
            var t2 = t*t;
            return 1f/6*(4 - 6*t2 + 3*t*t2);
        }

        /// <summary>
        /// Weight of point i+2.
        /// </summary>
        private static float Bezier2(float t)
        {
            // Refer to book "Mathematical elements for Computer Graphics" by D. Rogers and J.Adams
            // page 419
            var t2 = t*t;
            return 1f/6*(1 + 3*t + 3*t2 - 3*t*t2);
        }

        /// <summary>
        /// Weight of point i.
        /// </summary>
        private static float Bezier3(float t)
        {
            // Refer to book "Mathematical elements for Computer Graphics" by D. Rogers and J.Adams
            // page 419
            var t2 = t*t;
            return 1f/6*(1 - 3*t + 3*t2 - t*t2);
        }
    }
}
