namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Base class for the value of a Pdf form field.
    /// </summary>
    public abstract class PdfFormFieldValue
    {
        /// <summary>
        /// Gets or sets the key/fully qualified name of the form field.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Only SetType changes this; until it is called it holds the enum's default value.
        /// </summary>
        internal FieldValueTypes Type { get; private set; }

        internal void SetType(FieldValueTypes type)
        {
            Type = type;
        }
    }
}
