namespace quateza.Sdk.Utilities.Enumerations
{
  /// <summary>
  /// provides an enumeration for the individual forms of vertical alignment
  /// </summary>
  public enum VerticalAlignment
  {
    /// <summary>
    /// drawn at top
    /// </summary>
    Top,
    /// <summary>
    /// drawn centered
    /// </summary>
    Center,
    /// <summary>
    /// drawn at bottom
    /// </summary>
    Bottom
  }
}
