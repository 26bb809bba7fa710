namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
    public interface ICubicSplineDescriptor
    {
        /// <summary>
        /// Points are added in drawing order; z carries pressure.
        /// </summary>
        void AddPoint(float x, float y, float z);

        /// <summary>
        /// Reset this instance.
        /// This will clear all points that have been added to the algorithm before the last Clear or Reset occured.
        /// </summary>
        void Clear();

        /// <summary>
        /// Call after SetInterval and the points are added; each call advances one interpolated
        /// step.
        /// </summary>
        ThreeDimensionalCoordinate GetNextPoint();

        ThreeDimensionalCoordinate[] InterpolatedPoints();

        void Reset();

        /// <summary>
        /// Interval between interpolated points; smaller values yield more points.
        /// </summary>
        void SetInterval(float interval);
    }
}
