namespace quateza.Sdk.Utilities.Enumerations
{
    /// <summary>
    /// Defines possible clockwise rotation angles available in <code>SignatureControl</code>
    /// </summary>
    public enum ClockwiseRotation
    {
        /// <summary>
        /// Values are the angles in degrees, so they can be used directly in rotation math.
        /// </summary>
        NoRotation = 0,
        By90Degrees = 90,
        By180Degrees = 180,
        By270Degrees = 270
    }
}
