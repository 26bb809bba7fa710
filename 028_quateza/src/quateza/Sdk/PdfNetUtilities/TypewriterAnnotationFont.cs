using System.Drawing;

namespace quateza.Sdk.PdfNetUtilities
{
    /// <summary>
    ///Contains font information for PDFTron TypewriterAnnotations.
    /// </summary>
    public class TypewriterAnnotationFont
    {
        #region Properties
        /// <summary>
        /// System.Drawing.Color is a value type, so until it is set this holds Color.Empty rather
        /// than any visible color.
        /// </summary>
        private Color m_TextColor;
        /// <summary>
        ///The color of the text.
        /// </summary>
        public Color TextColor
        {
            get { return m_TextColor; }

            set { m_TextColor = value; }
        }

        /// <summary>
        /// Null until assigned. The setter stores any string without checking it.
        /// </summary>
        private string m_FontName;
        /// <summary>
        ///Font name
        /// </summary>
        public string FontName
        {
            get { return m_FontName; }

            set { m_FontName = value; }
        }

        /// <summary>
        /// Starts at 0, and the setter does no range check, so zero or negative sizes are kept as
        /// given.
        /// </summary>
        private double m_FontSize;
        /// <summary>
        ///Font size in points.
        /// </summary>
        public double FontSize
        {
            get { return m_FontSize; }

            set { m_FontSize = value; }
        }

        /// <summary>
        /// Bold and italic are independent flags and may both be true.
        /// </summary>
        private bool m_FontStyleBold;
        /// <summary>
        ///Whether text should be displayed bold.  
        /// </summary>
        public bool FontStyleBold
        {
            get { return m_FontStyleBold; }

            set { m_FontStyleBold = value; }
        }

        private bool m_FontStyleItalic;
        /// <summary>
        ///Whether text should be displayed italic.  
        /// </summary>
        public bool FontStyleItalic
        {
            get { return m_FontStyleItalic; }

            set { m_FontStyleItalic = value; }
        }
        #endregion
    }
}
