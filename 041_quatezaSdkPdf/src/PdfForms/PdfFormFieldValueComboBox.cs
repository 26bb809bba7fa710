/*
 * Its constructor runs after the base one, so String becomes ComboBox.
 */
namespace quateza.Sdk.Pdf.PdfForms
{
	public class PdfFormFieldValueComboBox : PdfFormFieldValueString
	{
		public PdfFormFieldValueComboBox()
		{
			this.FieldValueType = FieldValueTypes.ComboBox;
		}
	}
}
