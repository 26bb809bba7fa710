/*
 * Text value for the field named by Key, tagged String unless a subclass constructor retags it.
 */
namespace quateza.Sdk.Pdf.PdfForms
{
	public class PdfFormFieldValueString : PdfFormFieldValue
	{
		public PdfFormFieldValueString()
		{
			this.FieldValueType = FieldValueTypes.String;
		}

		private string _value;

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
