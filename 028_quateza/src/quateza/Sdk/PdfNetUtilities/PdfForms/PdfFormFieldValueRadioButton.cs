namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// The Pdf form field value class for pdf form radio buttons.
    /// </summary>
    public class PdfFormFieldValueRadioButton : PdfFormFieldValue
    {
        /// <summary>
        /// Gets or sets the Id of the selected radio button.
        /// </summary>
        public string SelectedRadioButtonId { get; set; }
    }
}
