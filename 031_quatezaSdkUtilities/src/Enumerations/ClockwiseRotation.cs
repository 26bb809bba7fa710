namespace quateza.Sdk.Utilities.Enumerations
{
  /// <summary>
  /// provides an enumeration for the different cases of clockwise rotations
  /// </summary>
  public enum ClockwiseRotation
  {
    /// <summary>
    /// no rotation
    /// </summary>
    NoRotation = 0,
    /// <summary>
    /// rotate by 90 degrees clockwise
    /// </summary>
    By90Degrees = 90,
    /// <summary>
    /// rotate by 180 degrees clockwise
    /// </summary>
    By180Degrees = 180,
    /// <summary>
    /// rotate by 270 degrees clockwise
    /// </summary>
    By270Degrees = 270
  }
}
