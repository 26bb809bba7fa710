/*
 * Holds a point of three public float fields that the constructor sets and callers may change
 * later.
 */
namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
    public class ThreeDimensionalCoordinate
    {
        public float X;
        public float Y;
        public float Z;

        #region constructor
        public ThreeDimensionalCoordinate(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
		}
        #endregion
    }
}
