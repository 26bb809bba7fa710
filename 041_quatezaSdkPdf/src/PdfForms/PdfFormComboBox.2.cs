/*
 * Configures a combo-box choice field. It always sets the combo flag and sets the edit flag from
 * IsEditable. It compares itself with other forms and supplies the field's value.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormComboBox : PdfFormChoice {
        public bool IsEditable { get; set; }
        public string Value { get; set; }
        protected internal override void SetFlags(pdftron.PDF.Field field) { field.SetFlag(pdftron.PDF.Field.Flag.e_combo, true); field.SetFlag(pdftron.PDF.Field.Flag.e_edit, IsEditable); }
        internal override bool IsSameForm(object other) { if (!base.IsSameForm(other) || !(other is PdfFormComboBox)) { return false; } PdfFormComboBox comboBox = (PdfFormComboBox)other; if (IsEditable != comboBox.IsEditable || Value != comboBox.Value) { return false; } return true; }
        protected internal override bool IsMultiselectAllowed() => false;
        /// <summary>
        /// A value is only allowed when IsEditable is true. For example, a non-editable box with
        /// Value "x" throws, a non-editable box with an empty Value yields null, and an editable
        /// box returns Value unchanged.
        /// </summary>
        protected internal override string GetValue() { if (!IsEditable && !string.IsNullOrEmpty(Value)) { throw new quateza.Sdk.Pdf.Exceptions.AddPdfFormsConfigurationException(global::ResourceStrings.GetString(-469346240) + Id + global::ResourceStrings.GetString(-469344564)); } if (!IsEditable) { return null; } return Value; }
    }
}
