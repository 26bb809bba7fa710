namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// The Pdf form field value class for boolean values.
    /// </summary>
    public class PdfFormFieldValueBool : PdfFormFieldValue
    {
        /// <summary>
        /// Gets or sets the value whether the checkbox so be checked.
        /// </summary>
        public bool Value { get; set; }
    }
}
