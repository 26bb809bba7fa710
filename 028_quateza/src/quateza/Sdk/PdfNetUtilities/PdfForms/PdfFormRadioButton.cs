namespace quateza.Sdk.PdfNetUtilities.PdfForms
{
    /// <summary>
    /// Contains the data of a pdf form radio button.
    /// </summary>
    public class PdfFormRadioButton : PdfForm
    {
        /// <summary>
        /// Gets or sets a value indicating whether the radio button is checked.
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the radio button selection is switched in unison.
        /// </summary>
        public bool IsSelectInUnison { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the selected radio button is toggled off.
        /// </summary>
        public bool IsToggleToOff { get; set; }

        /// <summary>
        /// Gets or sets the name of the radio button group.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the value of the referenced form field.
        /// </summary>
        public string Value { get; set; }
    }
}
