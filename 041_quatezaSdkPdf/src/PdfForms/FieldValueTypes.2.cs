/*
 * Numbered kinds of form field value, from plain string to combo box.
 */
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
