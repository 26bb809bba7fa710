/*
 * Boolean field value, tagged Bool when it is constructed.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormFieldValueBool : PdfFormFieldValue {
        public PdfFormFieldValueBool() => SetValueType(FieldValueTypes.Bool);
        public bool Value { get; set; }
    }
}
