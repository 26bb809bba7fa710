/*
 * Numbers the form field value kinds with explicit values zero to four.
 */
using pdftron.PDF;

namespace quateza.Sdk.Pdf.PdfForms
{
    public enum FieldValueTypes
    {
        String = 0,
        Bool = 1,
        RadioButton = 2,
        ListBox = 3,
        ComboBox = 4,
    }
}
