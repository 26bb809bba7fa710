namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Contains the data of a pdf form checkbox.
    /// </summary>
    public class PdfFormCheckBox : PdfForm
    {
        /// <summary>
        /// Gets or sets a value indicating whether the box is checked.
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Gets or sets the Value when the CheckBox is checked.
        /// </summary>
        public string Value { get; set; }
    }
}
