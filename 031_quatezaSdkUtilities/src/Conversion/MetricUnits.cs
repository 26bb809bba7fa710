namespace quateza.Sdk.Utilities.Conversion
{
  /// <summary>
  /// this enumeration provides different ways of specifying a size in various units
  /// </summary>
  public enum MetricUnits
  {
    /// <summary>
    /// The size in "pdf units".
    /// 1 unit is 1/72 of an inch, a point, a "letpt" or about 0.353 mm.
    /// </summary>
    PdfUnits,
    /// <summary>
    /// The size in millimeters 
    /// </summary>
    Millimeters,
    /// <summary>
    /// The size in inches 
    /// </summary>
    Inches,
    /// <summary>
    /// The size in pixel (if at 300 dpi) 
    /// </summary>
    Pixels,
    /// <summary>
    /// The size in points
    /// </summary>
    Points,
    /// <summary>
    /// The size in centimeters
    /// </summary>
    Centimeters,
    /// <summary>
    /// The size in micrometers
    /// </summary>
    Micrometers,
    /// <summary>
    /// The unit is not known
    /// </summary>
    Unknown
  }
}
