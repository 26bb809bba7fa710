using System.Collections.Generic;

namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Contains the data of a pdf form.
    /// </summary>
    public class PdfFormListBox : PdfForm
    {
        /// <summary>
        /// Gets or sets the items of the list box.
        /// </summary>
        public List<PdfFormListBoxEntry> Items { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is multi select.
        /// </summary>
        public bool IsMultiselect { get; set; }
    }
}
