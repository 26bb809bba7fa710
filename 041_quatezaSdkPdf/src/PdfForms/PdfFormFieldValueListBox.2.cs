/*
 * List-box value that holds the selected item names, tagged ListBox when it is constructed.
 */
using System.Collections.Generic;
namespace quateza.Sdk.Pdf.PdfForms {
    public class PdfFormFieldValueListBox : PdfFormFieldValue {
        public PdfFormFieldValueListBox() => SetValueType(FieldValueTypes.ListBox);
        public List<string> SelectedItems { get; set; }
    }
}
