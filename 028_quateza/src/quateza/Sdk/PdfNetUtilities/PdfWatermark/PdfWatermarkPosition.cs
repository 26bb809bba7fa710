namespace quateza.Sdk.PdfNetUtilities.PdfWatermark
{
    /// <summary>
    /// List of possible watermark positions. Instead of "Absolute", a relative position can be specified (e.g. "Center").
    /// </summary>
    public enum PdfWatermarkPosition
    {
        /// <summary>
        /// Watermark in center of the paper
        /// </summary>
        Center,

        /// <summary>
        /// Watermark on lower left of the paper
        /// </summary>
        LowerLeft,

        /// <summary>
        /// Watermark in center left of the paper
        /// </summary>
        CenterLeft,

        /// <summary>
        /// Watermark on upper left of the paper
        /// </summary>
        UpperLeft,

        /// <summary>
        /// Watermark on lower center of the paper
        /// </summary>
        LowerCenter,

        /// <summary>
        /// Watermark on upper center of the paper
        /// </summary>
        UpperCenter,

        /// <summary>
        /// Watermark on lower right of the paper
        /// </summary>
        LowerRight,

        /// <summary>
        /// Watermark on center right of the paper
        /// </summary>
        CenterRight,

        /// <summary>
        /// Watermark on upper right of the paper
        /// </summary>
        UpperRight,

        /// <summary>
        /// Watermark in an absolute position (use PdfWatermark.LowerLeftX/Y instead)
        /// </summary>
        Absolute
    }
}
