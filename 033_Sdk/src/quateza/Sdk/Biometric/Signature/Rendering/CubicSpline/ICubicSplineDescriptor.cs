/*
 * Takes 3-D points and an interval, and returns interpolated points as an array or one at a time.
 */
namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
	public interface ICubicSplineDescriptor
	{
		void AddPoint(float x, float y, float z);

		void Clear();

		ThreeDimensionalCoordinate GetNextPoint();

		ThreeDimensionalCoordinate[] InterpolatedPoints();

		void Reset();

		void SetInterval(float interval);
	}
}
