namespace quateza.Sdk.Pdf.PdfWatermark
{
    /// <summary>
    /// A watermark position.
    /// </summary>
    public enum PdfWatermarkPosition
    {
        /// <summary>
        /// The signature will be placed in the center of the PDF.
        /// </summary>
        Center = 0,

        /// <summary>
        /// The signature will be placed in the lower left corner of the PDF.
        /// </summary>
        LowerLeft = 1,

        /// <summary>
        /// The signature will be placed in the center left of the PDF.
        /// </summary>
        CenterLeft = 2,

        /// <summary>
        /// The signature will be placed in the upper left corner of the PDF.
        /// </summary>
        UpperLeft = 3,

        /// <summary>
        /// The signature will be placed in the lower center of the PDF.
        /// </summary>
        LowerCenter = 4,

        /// <summary>
        /// The signature will be placed in the upper center of the PDF.
        /// </summary>
        UpperCenter = 5,

        /// <summary>
        /// The signature will be placed in the lower right corner of the PDF.
        /// </summary>
        LowerRight = 6,

        /// <summary>
        /// The signature will be placed in the center right of the PDF.
        /// </summary>
        CenterRight = 7,

        /// <summary>
        /// The signature will be placed in the upper right corner of the PDF.
        /// </summary>
        UpperRight = 8,

        /// <summary>
        /// The signature will be placed at absolute coordinates. 
        /// </summary>
        Absolute = 9
    }
}
