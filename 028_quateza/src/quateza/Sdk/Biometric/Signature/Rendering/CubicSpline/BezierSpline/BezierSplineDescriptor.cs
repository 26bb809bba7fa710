using System;
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline
{
    /// <summary>
    /// The BezierSplineDescriptor class.
    /// </summary>
    public class BezierSplineDescriptor : ICubicSplineDescriptor
    {
        private readonly List<ThreeDimensionalCoordinate> _dataPointList;
        private int _dataPointListIndex;

        private float _valT;

        private bool _first = true;
        private float _interval = 0.1F;
        private bool _isDataAvailable = true;

        /// <summary>
        /// default constructor.
        /// </summary>
        public BezierSplineDescriptor()
        {
            _dataPointList = new List<ThreeDimensionalCoordinate>();
        }

        /// <summary>
        /// Adds the given point to datapointlist.
        /// </summary>
        /// <param name="x"> Xvalue ofthe point. </param>
        /// <param name="y"> Yvalue of the point. </param>
        /// <param name="z"> Height of the point. </param>
        public void AddPoint(float x, float y, float z)
        {
            // Adding points re-enables SetInterval even after interpolation has started.
            _first = true;
            int index = 0;
            _dataPointList.Add(new ThreeDimensionalCoordinate(x, y, z));

            index = _dataPointList.Count;

            // Data is available only while a full window of four points exists from the current
            // index; e.g. index 0 needs at least 4 points.
            _isDataAvailable = _dataPointListIndex + 3 < index;
        }

        /// <summary>
        /// Clears all of the datastructure.
        /// </summary>
        public void Clear()
        {
            // Reset alone keeps the points; Clear drops them and also rewinds the index and t.
            _first = true;
            _dataPointList.Clear();
            Reset();
        }

        /// <summary>
        /// Gets the next interpolated point.
        /// </summary>
        /// <returns>ThreeDimensionalCoordinate.</returns>
        public ThreeDimensionalCoordinate GetNextPoint()
        {
            _first = false;

            // These are the uniform cubic B-spline basis functions; for any t they sum to 1, so
            // the curve stays within the hull of the four points. At t=0 they are 1/6, 4/6, 1/6,
            // 0.
            float valB0 = BlendingFunc0(_valT);
            float valB1 = BlendingFunc1(_valT);
            float valB2 = BlendingFunc2(_valT);
            float valB3 = BlendingFunc3(_valT);

            // GetNextPoint needs _dataPointListIndex + 3 to be a valid index; calling it without
            // at least four points, or after _isDataAvailable turns false, throws
            // ArgumentOutOfRangeException.
            int indexA = _dataPointListIndex;
            int indexD = _dataPointListIndex + 3;

            float xa = _dataPointList[indexA].X;
            float xb = _dataPointList[indexA + 1].X;
            float xc = _dataPointList[indexD - 1].X;
            float xd = _dataPointList[indexD].X;

            float ya = _dataPointList[indexA].Y;
            float yb = _dataPointList[indexA + 1].Y;
            float yc = _dataPointList[indexD - 1].Y;
            float yd = _dataPointList[indexD].Y;

            int indexC = indexD - 1;
            int indexB = indexA + 1;

            // Pressure is not spline-blended: it is a straight line between the two middle points,
            // equal to zb at t=0 and to z at t=1.
            float z = _dataPointList[indexC].Z;
            float zb = _dataPointList[indexB].Z;

            // resulting x value
            float resultX = (xa * valB0) + (xb * valB1) + (xc * valB2) + (xd * valB3);
            // resulting y value
            float resultY = (ya * valB0) + (yb * valB1) + (yc * valB2) + (yd * valB3);

            float resultZ;

            // If the current z value is about zero and the previous one is positive, the result is zero.
            if (Math.Abs(z) < 0.01f)
            {
                if (zb > 0f)
                {
                    resultZ = 0f;
                }
                else
                {
                    resultZ = z + (1f - _valT) * (zb - z);
                }
            }
            else
            {
                // else use the new calculated value
                resultZ = z + (1f - _valT) * (zb - z);
            }

            _valT += _interval;
            // The window advances only once _valT passes 1, so t=1 is sampled only if rounding
            // lands exactly on it.
            if (_valT > 1f)
            {
                _valT = 0f;
                _dataPointListIndex++;

                int index = _dataPointList.Count;
                _isDataAvailable = _dataPointListIndex + 3 < index;
            }

            return new ThreeDimensionalCoordinate(resultX, resultY, resultZ);
        }

        /// <summary>
        /// Gets the interpolated points, based on the recently given interval.
        /// </summary>
        /// <returns> ThreeDimensionalCoordinate[] </returns>
        public ThreeDimensionalCoordinate[] InterpolatedPoints()
        {
            List<ThreeDimensionalCoordinate> result = new List<ThreeDimensionalCoordinate>();

            // Each window of four points gives about 1/interval + 1 samples; with the default 0.1
            // that is 11 per window. Float rounding in _valT can add or drop one.
            while (_isDataAvailable)
            {
                ThreeDimensionalCoordinate point = GetNextPoint();
                result.Add(point);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Resets the interpolation state.
        /// </summary>
        public void Reset()
        {
            _dataPointListIndex = 0;
            _valT = 0f;
            _isDataAvailable = _dataPointListIndex + 3 < _dataPointList.Count;
        }

        /// <summary>
        /// Sets the interval between each calculated coordinate. smaller values results in better representation.
        /// </summary>
        /// <param name="interval"> float interval between 0 and 1. </param>
        public void SetInterval(float interval)
        {
            // The interval can change only before the first GetNextPoint call since creation, the
            // last AddPoint or Clear; otherwise this throws. The value is not range-checked; zero
            // or less would make the interpolation loop never end.
            if (_first)
            {
                _interval = interval;
            }
            else
            {
                throw new CubicSplineRenderingException("Set the interval before calculating any points. Before calling GetNextPoint()");
            }
        }

        /// <summary>
        /// B3 - blendingFunction.
        /// </summary>
        /// <param name="t"> The t value. </param>
        /// <returns> float B3 result. </returns>
        private static float BlendingFunc3(float t)
        {
            return 1f / 6f * t * t * t;
        }

        /// <summary>
        /// B2 blending function.
        /// </summary>
        /// <param name="t"> the v1 value. </param>
        /// <returns> result as float. </returns>
        private static float BlendingFunc2(float t)
        {
            float t2 = t * t;

            return (1f / 6f) * (1 + (3 * t) + (3 * t2) - (3 * t * t2));
        }

        /// <summary>
        /// B1 blending function.
        /// </summary>
        /// <param name="t"> t value. </param>
        /// <returns> result as float. </returns>
        private static float BlendingFunc1(float t)
        {
            float t2 = t * t;

            return (1f / 6f) * (4 - (6 * t2) + (3 * t * t2));
        }

        /// <summary>
        /// B0 Blending function.
        /// </summary>
        /// <param name="t"> t value. </param>
        /// <returns> resulting value of B0. </returns>
        private static float BlendingFunc0(float t)
        {
            float t2 = t * t;

            return (1f / 6f) * (1 - (3 * t) + (3 * t2) - (t * t2));
        }
    }
}
