using System.Collections.Generic;

namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// The Pdf form field value class for list box forms.
    /// </summary>
    public class PdfFormFieldValueListBox : PdfFormFieldValue
    {
        /// <summary>
        /// Gets or sets the selected list box entry value.
        /// </summary>
        public List<string> SelectedItems { get; set; }
    }
}
