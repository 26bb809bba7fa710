namespace quateza.Sdk.Utilities.Conversion
{
    /// <summary>
    /// Defines the metric unit that is used for conversion.
    /// </summary>
    public enum MetricUnits
    {
        /// <summary>
        /// PDF units are as follows: 10'000'000 PDF units = Signature field height / width per pixel.
        /// https://www.adobe.io/open/standards/pdfbox/core/docs/interfaceorg_1_1apache_1_1pdfbox_1_1cos_1_1_c_o_s_numeric.html
        /// ISO32000 : 1 point = 1/72 inch = 0.3528 mm
        /// </summary>
        PdfUnits,

        /// <summary>
        /// Millimeters.
        /// </summary>
        Millimeters,

        /// <summary>
        /// Inches.
        /// </summary>
        Inches,

        /// <summary>
        /// Pixels.
        /// </summary>
        Pixels,

        /// <summary>
        /// Points
        /// ISO32000 : 1 point = 1/72 inch = 0.3528 mm
        /// </summary>
        Points
    }
}
