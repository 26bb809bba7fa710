namespace quateza.Sdk.Biometric.Signature.Rendering.CubicSpline
{
  /// <summary>
  /// This class represents a three dimensional point on the signature area.
  /// The values inside this class are always in device coordinates.
  /// </summary>
  public class ThreeDimensionalCoordinate
  {
    public float X;
    public float Y;
    public float Z;

    /// <summary>
    /// Stores the three values exactly as passed, with no range checks or conversion.
    /// </summary>
    public ThreeDimensionalCoordinate(float x, float y, float z)
    {
      X = x;
      Y = y;
      Z = z;
    }
  }
}
