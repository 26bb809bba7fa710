using quateza.Sdk.Utilities.Enumerations;

using System;
using System.Drawing;

namespace quateza.Sdk.Pdf.PdfForms
{
    /// <summary>
    /// Options for handling the appearance of the text of PDF forms 
    /// </summary>
    public class FontSettings
    {
        #region Constructors

        /// <summary>
        /// Creates a new FontSettings object with default (black) text color
        /// </summary>
        public FontSettings()
        {
            TextColor = Color.Black;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of the font to use when displaying the text of the associated PDF form
        /// </summary>
        public string FontName { get; set; }

        /// <summary>
        /// this is the font file 
        /// </summary>
        public string FontFamily { get; set; }

        /// <summary>
        /// Size of the font to use when displaying the text of the associated PDF form
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// Indicates whether or not the text of the associated PDF form should be displayed with italic font style
        /// </summary>
        public bool FontStyleItalic { get; set; }

        /// <summary>
        /// Indicates whether or not the text of the associated PDF form should be displayed with bold text style
        /// </summary>
        public bool FontStyleBold { get; set; }

        /// <summary>
        /// Horizontal text alignment of the associated PDF form
        /// </summary>
        public HorizontalAlignment Align { get; set; }

        /// <summary>
        /// Color of the text of the associated PDF form
        /// </summary>
        public Color TextColor { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Value equality on the font attributes that affect rendering. Returns false for null or
        /// non-FontSettings input. FontFamily is not compared.
        /// </summary>
        internal bool Compare(object obj)
        {
            if (!(obj is FontSettings))
            {
                return false;
            }

            var fs = (FontSettings)obj;

            // Sizes match within a tolerance, so 12.0 and 12.05 match but 12.0 and 12.1 do not.
            // FontName is compared ordinally, and two null names are equal.
            if (Math.Abs(FontSize - fs.FontSize) < 0.1 && FontStyleItalic == fs.FontStyleItalic && FontStyleBold == fs.FontStyleBold && Align == fs.Align && string.Equals(FontName, fs.FontName))
            {
                // Packed ARGB values are compared, so a named color and the same ARGB literal
                // count as equal.
                return TextColor.ToArgb() == fs.TextColor.ToArgb();
            }

            return false;
        }

        #endregion
    }
}
