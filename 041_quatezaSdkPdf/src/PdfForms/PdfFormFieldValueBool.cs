/*
 * Holds a bool value for the field named by Key, tagged Bool on construction.
 */
namespace quateza.Sdk.Pdf.PdfForms
{
	public class PdfFormFieldValueBool : PdfFormFieldValue
	{
		public PdfFormFieldValueBool()
		{
			this.FieldValueType = FieldValueTypes.Bool;
		}

		private bool _value;

		public bool Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
