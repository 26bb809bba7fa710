/*
 * Data for one choice-field entry: its key, export value and selection state.
 */
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormChoiceItem {
        public string Key { get; set; }
        public string ExportValue { get; set; }
        public bool IsSelected { get; set; }
    }
}
