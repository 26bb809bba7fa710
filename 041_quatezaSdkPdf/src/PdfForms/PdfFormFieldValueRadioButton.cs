/*
 * Holds a radio button id for the field named by Key; the constructor tags it RadioButton.
 */
namespace quateza.Sdk.Pdf.PdfForms
{
	public class PdfFormFieldValueRadioButton : PdfFormFieldValue
	{
		public PdfFormFieldValueRadioButton()
		{
			this.FieldValueType = FieldValueTypes.RadioButton;
		}

		private string _selectedRadioButtonId;

		public string SelectedRadioButtonId
		{
			get { return _selectedRadioButtonId; }
			set { _selectedRadioButtonId = value; }
		}
	}
}
