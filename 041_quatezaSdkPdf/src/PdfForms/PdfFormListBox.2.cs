/*
 * Configures a list-box choice field whose multiselect flag and multiselect allowance both follow
 * IsMultiselect.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormListBox : PdfFormChoice {
        public bool IsMultiselect { get; set; }
        protected internal override void SetFlags(pdftron.PDF.Field field) { field.SetFlag(pdftron.PDF.Field.Flag.e_multiselect, IsMultiselect); }
        internal override bool IsSameForm(object other) { if (!base.IsSameForm(other) || !(other is PdfFormListBox)) { return false; } PdfFormListBox listBox = (PdfFormListBox)other; return IsMultiselect == listBox.IsMultiselect; }
        protected internal override bool IsMultiselectAllowed() { return IsMultiselect; }
        /// <summary>
        /// A list box supplies no single value, so this always returns null.
        /// </summary>
        protected internal override string GetValue() => null;
    }
}
