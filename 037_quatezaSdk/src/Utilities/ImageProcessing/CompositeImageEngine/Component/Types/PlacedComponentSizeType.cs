namespace quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types
{
    /// <summary>
    /// Indicates if a value should be interpreted in mm as absolute value or as percentage value of
    /// the size of the parent size
    /// </summary>
    public enum PlacedComponentSizeType
    {
        /// <summary>
        /// Absolute value in mm
        /// </summary>
        Absolute,

        /// <summary>
        /// Relative value to the parent size in percent
        /// </summary>
        Percent
    }
}
