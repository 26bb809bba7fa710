using System.Collections.Generic;

namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Contains the data of a pdf form.
    /// </summary>
    public class PdfFormComboBox : PdfForm
    {
        /// <summary>
        /// Gets or sets the items of the combobox.
        /// </summary>
        public List<PdfFormListBoxEntry> Items { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the combo box is editable.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Gets or sets the selected item value.
        /// </summary>
        public string Value { get; set; }
    }
}
