/*
 * Holds a mutable point with three float components, set by the constructor and writable
 * afterwards through public fields.
 */
namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
    public class ThreeDimensionalCoordinate
    {
        public ThreeDimensionalCoordinate(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X;
        public float Y;
        public float Z;
    }
}
