/*
 * Base for field values that carry a key and a FieldValueTypes tag, which each subclass
 * constructor sets.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public abstract class PdfFormFieldValue {
        private FieldValueTypes valueType;
        public string Key { get; set; }
        internal FieldValueTypes GetValueType() { return valueType; }
        internal void SetValueType(FieldValueTypes type) => valueType = type;
    }
}
