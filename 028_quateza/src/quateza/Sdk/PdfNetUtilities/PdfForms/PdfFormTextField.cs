using System.Drawing;

namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Contains the data of a pdf form textbox.
    /// </summary>
    public class PdfFormTextField : PdfForm
    {
        /// <summary>
        /// Gets or sets the default value of the textbox.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets the value of the referenced form field.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the font used to render the text.
        /// </summary>
        public Font Font { get; set; }

        /// <summary>
        /// Gets or sets the maximum amount of characters.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the textbox must contain multiple lines of text.
        /// </summary>
        public bool IsMultiline { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the textbox could be used to store password content.
        /// </summary>
        public bool IsPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the textbox is of type selectable file
        /// </summary>
        public bool IsFileSelect { get; set; }
    }
}
