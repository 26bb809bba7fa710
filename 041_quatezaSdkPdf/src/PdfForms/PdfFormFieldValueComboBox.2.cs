/*
 * Combo-box value: the base constructor tags it String, then this constructor retags it ComboBox,
 * and the last write wins.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormFieldValueComboBox : PdfFormFieldValueString {
        public PdfFormFieldValueComboBox() => SetValueType(FieldValueTypes.ComboBox);
    }
}
