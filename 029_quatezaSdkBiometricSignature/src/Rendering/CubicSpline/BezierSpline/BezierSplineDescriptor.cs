using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.Exceptions;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline
{
    /// <summary>
    /// A <see cref="ICubicSplineDescriptor"/> implementation that describes
    /// Bezier splines.
    /// </summary>
    /// <remarks>
    /// The general procedure is to use a <see cref="BezierSplineDescriptor"/>
    /// object to define each "segment" of a signature (i.e. each set of points
    /// between two moves of the pen).  So, if there are four (or more) points in a
    /// segment, it should be possible to draw a spline; if there are 1-3 points,
    /// only straight lines can be drawn.  Multiple segments can be interleaved with
    /// line drawings, of course (so pen lifts can be done between two segments).
    /// It is recommended that any splines are drawn first, then any lines drawn over
    /// them so the lines make the coordinates appear correctly.  If you do not require
    /// any lines, this will not be an issue.
    /// </remarks>
    public class BezierSplineDescriptor : ICubicSplineDescriptor
    {
        /// <summary>
        /// Anchor points in insertion order; Z carries the pen pressure for each point.
        /// </summary>
        private readonly List<ThreeDimensionalCoordinate> _threeDimensionalCoordinates;
        private int _currentSegment;
        /// <summary>
        /// Parameter advance per GetNextPoint call; at the default 0.1 each segment yields about
        /// ten points before it rolls over.
        /// </summary>
        private float _step = 0.1f;
        /// <summary>
        /// Stays true until GetNextPoint runs, and SetInterval is only accepted while it is true.
        /// </summary>
        private bool _intervalChanged = true;
        private float _coordinate;
        private bool _nextPointAvailable = false;

        /// <summary>
        /// Creates a new <see cref="BezierSplineDescriptor"/> object.
        /// </summary>
        public BezierSplineDescriptor()
        {
            _threeDimensionalCoordinates = new List<ThreeDimensionalCoordinate>();
        }

        /// <summary>
        /// Adds an anchor point to the list of points that define the line being
        /// drawn.
        /// </summary>
        /// <param name="x">the X coordinate</param>
        /// <param name="y">the Y coordinate</param>
        /// <param name="z">the Z coordinate</param>
        /// <remarks>At least four anchor points must be added to produce a spline.</remarks>
        public void AddPoint(float x, float y, float z)
        {
            _intervalChanged = true;
            _threeDimensionalCoordinates.Add(new ThreeDimensionalCoordinate(x, y, z));

            // A segment needs four consecutive anchors, so with 4 points only segment 0 is
            // available, with 5 points segments 0 and 1.
            _nextPointAvailable = _currentSegment + 3 < _threeDimensionalCoordinates.Count;
        }

        /// <summary>
        /// Clears the list of coordinates and resets the descriptor.
        /// </summary>
        public void Clear()
        {
            _intervalChanged = true;
            _threeDimensionalCoordinates.Clear();
            // Reset alone keeps the points, so Clear must empty the list first or old anchors
            // would leak into the next stroke.
            Reset();
        }

        /// <summary>
        /// Get the next ordinate along the interpolated line.
        /// </summary>
        /// <returns>the next <see cref="ThreeDimensionalCoordinate"/> coordinate</returns>
        public ThreeDimensionalCoordinate GetNextPoint()
        {
            // From here on SetInterval throws until AddPoint or Clear sets the flag again.
            _intervalChanged = false;

            var p3 = _currentSegment + 3;
            var p0 = _currentSegment;
            var p1 = p3 - 2;
            var p2 = p3 - 1;

            // Uniform cubic B-spline weights; for any t they sum to 1, e.g. at t = 0 they are 1/6,
            // 4/6, 1/6, 0, so the curve starts near p1 rather than on p0.
            var c0 = B0(_coordinate);
            var c1 = B1(_coordinate);
            var c2 = B2(_coordinate);
            var c3 = B3(_coordinate);

            var x = _threeDimensionalCoordinates[p0].X * c0 +
                    _threeDimensionalCoordinates[p1].X * c1 +
                    _threeDimensionalCoordinates[p2].X * c2 +
                    _threeDimensionalCoordinates[p3].X * c3;
            var y = _threeDimensionalCoordinates[p0].Y * c0 +
                    _threeDimensionalCoordinates[p1].Y * c1 +
                    _threeDimensionalCoordinates[p2].Y * c2 +
                    _threeDimensionalCoordinates[p3].Y * c3;

            // Pressure is not spline-blended: it is interpolated linearly from p1 at t = 0 to p2
            // at t = 1.
            float z;
            // When p2 is near zero pressure and p1 still has pressure, Z is forced to 0 so the
            // renderer skips the whole tail of the segment.
            if (System.Math.Abs(_threeDimensionalCoordinates[p2].Z) < 0.01f)
            {
                if (_threeDimensionalCoordinates[p1].Z > 0)
                    z = 0.0f;
                else
                    z = _threeDimensionalCoordinates[p2].Z + (1.0f - _coordinate)*
                                                             (_threeDimensionalCoordinates[p1].Z -
                                                              _threeDimensionalCoordinates[p2].Z);
            }
            else
            {
                z = _threeDimensionalCoordinates[p2].Z +
                    (1.0f - _coordinate) * (_threeDimensionalCoordinates[p1].Z - _threeDimensionalCoordinates[p2].Z);
            }

            // The step is added after the point is computed, so t = 0 is always emitted and t = 1
            // only when rounding lands on it exactly.
            _coordinate += _step;

            // On rollover the next segment restarts at t = 0, which equals the previous segment's
            // t = 1 point, so no gap appears.
            if (_coordinate > 1.0f)
            {
                _coordinate = 0f;
                _currentSegment++;
                _nextPointAvailable = _currentSegment + 3 < _threeDimensionalCoordinates.Count;
            }

            return new ThreeDimensionalCoordinate(x, y, z);
        }

        /// <summary>
        /// Gets all of the points that should be plotted.
        /// </summary>
        /// <returns>An array of interpolated points</returns>
        public ThreeDimensionalCoordinate[] InterpolatedPoints()
        {
            var pointList = new List<ThreeDimensionalCoordinate>();
            // Drains every point up to the last complete segment; segments already walked are not
            // revisited, so repeated calls return only the new part of the curve.
            while (_nextPointAvailable)
            {
                var coordinate = GetNextPoint();
                pointList.Add(coordinate);
            }
            return pointList.ToArray();
        }

        /// <summary>
        /// Resets the line descriptor for another drawing.
        /// </summary>
        public void Reset()
        {
            // The anchor list is kept, so a later InterpolatedPoints call replays the curve from
            // the first segment.
            _currentSegment = 0;
            _coordinate = 0.0f;
            _nextPointAvailable = _currentSegment + 3 < _threeDimensionalCoordinates.Count;
        }

        /// <summary>
        /// Sets the spacing of the points.
        /// </summary>
        /// <param name="interval">the new interval</param>
        /// <remarks>The interval can only be set prior to any points being added, after which it
        /// cannot be changed.
        /// </remarks>
        public void SetInterval(float interval)
        {
            // With the shown renderer this passes on every call, because AddPoint sets the flag
            // just before SetInterval and GetNextPoint clears it after.
            if (!_intervalChanged)
                throw new CubicSplineRenderingException(
                    "Cannot set interval after points have been added to this Bezier Spline descriptor.");
            _step = interval;
        }

        private static float B3(float tt)
        {
            var pp = tt*tt;
            var ppp = pp*tt;
            const float oneOverSix = 1.0f/6.0f;
            return oneOverSix*ppp;
        }

        private static float B2(float tt)
        {
            var pp = tt*tt;
            const float oneOverSix = 1.0f/6.0f;
            return oneOverSix*(1 + 3*tt + 3*pp - 3*tt*pp);
        }

        private static float B1(float tt)
        {
            var pp = tt*tt;
            const float oneOverSix = 1.0f/6.0f;
            return oneOverSix*(4 - 6*pp + 3*tt*pp);
        }

        private static float B0(float tt)
        {
            var pp = tt*tt;
            const float oneOverSix = 1.0f/6.0f;
            return oneOverSix*(1 - 3*tt + 3*pp - tt*pp);
        }
    }
}
