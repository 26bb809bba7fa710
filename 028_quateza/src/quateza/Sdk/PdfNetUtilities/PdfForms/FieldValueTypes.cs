namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// List of types for PDF field values supported by the SDK
    /// </summary>
    public enum FieldValueTypes
    {
        /// <summary>
        /// A string value on a PDF form
        /// </summary>
        String,

        /// <summary>
        /// A bool value on a PDF form
        /// </summary>
        Bool,

        /// <summary>
        /// A radiobutton value on a PDF form
        /// </summary>
        RadioButton,

        /// <summary>
        /// A listbox value on a PDF form, handled as a multiple select value on a PDF form
        /// </summary>
        ListBox,

        /// <summary>
        /// A combobox value on a PDF form, handled as a single select value on a PDF form
        /// </summary>
        ComboBox
    }
}
