namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// The Pdf form field value class for string values.
    /// </summary>
    public class PdfFormFieldValueString : PdfFormFieldValue
    {
        /// <summary>
        /// Gets or sets the value of the referenced form field.
        /// </summary>
        public string Value { get; set; }
    }
}
