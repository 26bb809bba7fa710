/*
 * Radio-button value that names the selected button, tagged RadioButton when it is constructed.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormFieldValueRadioButton : PdfFormFieldValue {
        public PdfFormFieldValueRadioButton() => SetValueType(FieldValueTypes.RadioButton);
        public string SelectedRadioButtonId { get; set; }
    }
}
