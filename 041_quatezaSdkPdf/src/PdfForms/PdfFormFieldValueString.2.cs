/*
 * String field value, tagged String when constructed; subclasses may retag it.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormFieldValueString : PdfFormFieldValue {
        public PdfFormFieldValueString() => SetValueType(FieldValueTypes.String);
        public string Value { get; set; }
    }
}
