namespace quateza.Sdk.Pdf.PdfWriter.Elements
{
    /// <summary>
    /// Represents an single Element that is located inside a Textblock
    /// </summary>
    public class TextElement
    {
        /// <summary>
        /// The offset of the Textblock, defined by the horizontal Alignment
        /// </summary>
        public double OffsetX { get; set; }

        /// <summary>
        /// The text that should be displayed
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The length of the Text
        /// </summary>
        public double TextLength { get; set; }
    }
}
