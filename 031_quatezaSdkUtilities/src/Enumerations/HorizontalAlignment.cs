namespace quateza.Sdk.Utilities.Enumerations
{
  /// <summary>
  /// provides an enumeration for the individual forms of horizontal alignments
  /// </summary>
  public enum HorizontalAlignment
  {
    /// <summary>
    /// draw left
    /// </summary>
    Left,
    /// <summary>
    /// draw right
    /// </summary>
    Right,
    /// <summary>
    /// draw centered
    /// </summary>
    Center
  }
}
