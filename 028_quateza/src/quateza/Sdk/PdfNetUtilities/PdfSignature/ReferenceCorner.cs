namespace quateza.Sdk.PdfNetUtilities.PdfSignature
{
    /// <summary>
    /// Enumeration of the different corners of a rectangle
    /// </summary>
    public enum ReferenceCorner
    {
        /// <summary>
        /// Represents the lower left corner of a rectangle
        /// </summary>
        LowerLeft,

        /// <summary>
        /// Represents the lower right corner of a rectangle
        /// </summary>
        LowerRight,

        /// <summary>
        /// Represents the upper left corner of a rectangle
        /// </summary>
        UpperLeft,

        /// <summary>
        /// Represents the uppper right corner of a rectangle
        /// </summary>
        UpperRight
    }
}
