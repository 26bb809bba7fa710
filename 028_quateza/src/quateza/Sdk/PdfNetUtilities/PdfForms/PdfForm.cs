using System.Drawing;

namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Contains the data of a pdf form.
    /// </summary>
    public abstract class PdfForm
    {
        /// <summary>
        /// Gets or sets the id. (This may be the exact name of the widget.)
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public SizeF Size { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        public PointF Position { get; set; }

        /// <summary>
        /// Gets or sets the name, i.e. human readable name).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the form element is a required input.
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the form element is readonly (and thus can not be changed).
        /// </summary>
        public bool IsReadonly { get; set; }
    }
}
